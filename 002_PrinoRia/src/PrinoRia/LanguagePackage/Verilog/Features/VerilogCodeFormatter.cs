/*
 * Connects Verilog to the shared code formatter, but only partly: tokenizing just records the
 * requested span, and the keyword and symbol formatting overrides have empty bodies, so neither
 * changes any text.
 */
using Dravotro.Common;
using Dravotro.Core.Types;
using Microsoft.VisualStudio.TextManager.Interop;
using EnvDTE;
using PrinoRia.ProjectPackage.Preferences;
using Dravotro.Core.Scope;

namespace PrinoRia.LanguagePackage.Verilog.Features
{
    class VerilogCodeFormatter : DravotroCodeFormatter
    {
        public VerilogCodeFormatter(V3sSource source) : base(source)
        {
        }

        public override void Tokenize(TextSpan span)
        {
            // The span goes into the inherited field; no tokens are produced here.
            _span = span;
        }

        public override void FormatKeywords(CodeFormatKeywordStyle style)
        {
        }

        public override void FormatSymbols(CodeFormatLibraryCapitalization libStyle, CodeFormatLibraryCapitalization customStyle)
        {
        }
    }
}
