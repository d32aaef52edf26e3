/*
 * Abstract type-and-member dropdown bar that only passes its language service to the platform base
 * class.
 */
#region Using Directives

using Dravotro.Core.Language.Vhdl.Parsing;
using PrinoRia;
using Microsoft.VisualStudio.Package;

#endregion

namespace Dravotro.Core.Types {
    public abstract class V3sNavigationBar : TypeAndMemberDropdownBars {
        #region Constructors

        protected V3sNavigationBar(V3sLanguageService lang) : base(lang) { }
        #endregion
    }
}
