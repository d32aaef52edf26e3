/*
 * Renders VHDL source text into a V3sFormatter with syntax colours. AddAuto splits the text into
 * non-empty lines, tokenizes each with VhdlTokenList, turns leading whitespace into indent levels
 * and rebuilds the spacing between tokens. Each token is added with a colour taken from the
 * scanner, the keyword style setting or a symbol lookup.
 */
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace PrinoRia.LanguagePackage.VHDL.Misc
{
    public class VhdlFormatter : V3sFormatter
    {
        public override void AddKeyword(string text)
        {
            // Applies the configured keyword casing style before the base class adds the text.
            base.AddKeyword(text.AsKeyword(V3sCore.Settings.Vhdl.CodeFormattingKeywordStyle));
        }

        public override void AddAuto(string text, IV3sSymbolBase symbol = null)
        {
            if (string.IsNullOrEmpty(text))
                return;

            // Any symbol that is not a VhdlSymbolBase is treated as none, so identifiers then keep
            // the scanner colour.
            if (symbol is not VhdlSymbolBase vhdlsymbol)
                vhdlsymbol = null;

            // Splitting on both CR and LF with empty entries removed also drops blank lines inside
            // the text.
            var lines = text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

            int level = 0;
            foreach (var line in lines)
            {
                VhdlTokenList tokens = new VhdlTokenList(line, -1);

                string current = "";
                // Whole tab-size steps of leading whitespace become indent levels, raised before
                // the line and lowered after it, while the remainder stays as spaces. With TabSize
                // 4, ten leading spaces give level 2 and two padding spaces before the first
                // token.
                level = line.IndexOfFirstNoneWhitespace(0) / V3sCore.Settings.Vhdl.TabSize;

                int pos = level * V3sCore.Settings.Vhdl.TabSize;
                IncIndent(level);
                int currentpos = pos;

                bool hasComment = false;
                foreach (var it in tokens.Tokens)
                {
                    if (it.Text == "--")
                        hasComment = true;

                    // Pads from the end of the previous token: EndIndex is the token's last
                    // column, and currentpos is one past it.
                    current += "".PadRight(it.StartIndex - currentpos);
                    current += it.Text.Value;

                    // From the "--" token on, every token is added as comment text, and currentpos
                    // stays where the code part ended.
                    if (hasComment)
                    {
                        Add(current, V3sTokenColor.VhdlComment);
                        current = "";
                        continue;
                    }
                    else
                        currentpos = it.EndIndex + 1;

                    if (it.V3sColor.IsKeyword)
                    {
                        AddKeyword(current);
                    }
                    else if (it.V3sColor.IsIdentifier && vhdlsymbol?.Scope != null)
                    {
                        // The identifier colour comes first from the symbol's own lookup, then
                        // from its scope, and otherwise is the plain identifier colour.
                        if( vhdlsymbol.TryGetSymbol(new V3sCiString(it.Text), out VhdlSymbolList symbols) && symbols.Count > 0)
                        {
                            Add(current, symbols.First().TokenColorIndex);
                        }
                        else
                        {
                            var el = VhdlSymbolProcessor.GetFirstElement(vhdlsymbol.Scope, it.Text.AsCiString());
                            if (el != null)
                                Add(current, el.TokenColorIndex);
                            else
                                Add(current, V3sTokenColor.VhdlIdentifier);
                        }
                    }
                    else
                        Add(current, it.V3sColor);
                    
                    current = "";
                }
                AddNewLine(false);
                DecIndent(level);

            }

            // Drops empty lines left at the end of the output.
            RemoveTrailingEmptyLines(false);
        }
    }
}
