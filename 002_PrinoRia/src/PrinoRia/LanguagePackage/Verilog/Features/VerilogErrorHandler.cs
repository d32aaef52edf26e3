/*
 * Connects Verilog to the shared error handler, built with the Verilog settings, the file name and
 * the scope tree; checking a tree and adding an error are both empty overrides, so nothing is
 * found or recorded.
 */
using Dravotro.Common;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.ProjectPackage.Preferences;
using Dravotro.Core.Types;
using Dravotro.Core.Scope;

namespace PrinoRia.LanguagePackage.Verilog.Features
{
    public class VerilogErrorHandler : DravotroErrorHandler
    {
        public VerilogErrorHandler(string filename, VerilogScopeTree scopeTree) : base(V3sCore.Settings.Verilog, filename, scopeTree) { }

        public override void CheckForErrors(V3sFlatTreeNode root)
        {
        }

        protected override void AddError(CodeCheckType errorType, IV3sSymbolBase symbol, IV3sSymbolBase reference)
        {
        }
    }
}
