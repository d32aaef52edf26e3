/*
 * Navigation bar for the Verilog language service that reuses the shared base class but turns off
 * dropdown synchronization.
 */
using System.Collections;

using Dravotro.Common;

using Dravotro.Core.Language.Verilog.Parsing;

using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Core.Types;
using System.Windows.Forms;
using Microsoft.VisualStudio.PlatformUI;
using Dravotro.Core.Scope;

namespace PrinoRia.LanguagePackage.Verilog.Features
{
    public class VerilogNavigationBar : V3sNavigationBar
    {

        public VerilogNavigationBar(VerilogLanguageService lang) : base(lang)
        {
        }

        public override bool OnSynchronizeDropdowns(LanguageService languageService, IVsTextView textView, int line, int col, ArrayList dropDownTypes, ArrayList dropDownMembers, ref int selectedType, ref int selectedMember)
        {
            // Returning false reports that the type and member lists did not change, so the
            // dropdowns and their selections are not updated.
            return false;   // don't support language services dropdown
        }
    }
}
