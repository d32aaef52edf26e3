using PrinoRia.LanguagePackage;
using PrinoRia.ProjectPackage.Preferences;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace PrinoRia.LanguagePackage.Verilog.Features
{
    /// <summary>
    /// Settings go to the base unchanged; no Verilog-specific naming rules are added.
    /// </summary>
    class VerilogNamingChecker : V3sNamingChecker
    {
        public VerilogNamingChecker(V3sNamingSettings settings) : base(settings)
        {
        }

        public override void CheckFile(IV3sFileScope file)
        {
        }
    }
}
