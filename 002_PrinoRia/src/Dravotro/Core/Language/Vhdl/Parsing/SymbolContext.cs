/*
 * Represents a VHDL context declaration whose content comes from the use clauses gathered in its
 * associated scope. HdlCode rebuilds the declaration with one indented line per use entry and per
 * context entry. The two public getters expose the same entries, returning empty lists when there
 * is no associated scope or no use clause symbol.
 */
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Parser;
using System;
using System.Collections.Generic;

namespace Dravotro.Core.Language.Vhdl.Parsing
{
    public class SymbolContext : VhdlSymbolBase
    {
        public SymbolContext(SourceLocation location, V3sCiString name, V3sFlatTreeNode treeNode) :
            base(location, name, null, null, null, false, "", treeNode)
        {
        }

        public override V3sTokenColor TokenColorIndex => V3sTokenColor.VhdlHierarchy;
        public override int GlyphIndex => 038;
        public override SymbolTypeID TypeId => SymbolTypeID.Context;
        public override bool EnableQuickinfo => true;

        public override string ShortSignature(uint options = 0)
        {
            return Name.Value + ": context";
        }

        private SymbolUseClause GetCorrespondingUseClauses()
        {
            // Null when there is no associated scope, which each caller below checks.
            return AssociatedScope?.UseClauses;
        }

        public override string HdlCode(uint options = 0)
        {
            // The header ends with a newline so the references start on their own line.
            string res = "context " + Name.Value + " is " + Environment.NewLine;
            res += GetReferences();
            res += "end context;";
            return res;
        }

        public IEnumerable<SymbolUseClause.UseClauseInfo> GetUseClauses()
        {
            return GetCorrespondingUseClauses()?.UseClauses ?? new List<SymbolUseClause.UseClauseInfo>();
        }

        public IEnumerable<SymbolUseClause.ContextInfo> GetContextClauses()
        {
            return GetCorrespondingUseClauses()?.Contexts ?? new List<SymbolUseClause.ContextInfo>();
        }

        private string GetReferences()
        {
            string ret = "";
            var uc = GetCorrespondingUseClauses();
            if (uc != null)
            {
                // Use lines are written before context lines, and each ends with a newline ahead
                // of "end context;".
                uc.UseClauses.ForEach(it => ret += "  use " + it.ToString() + ";" + Environment.NewLine);
                uc.Contexts.ForEach(it => ret += "  context " + it.ToString() + ";" + Environment.NewLine);
            }
            return ret;
        }
    }
}
