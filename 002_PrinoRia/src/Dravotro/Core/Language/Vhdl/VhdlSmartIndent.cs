/*
 * Computes and applies VHDL indentation for an editor. The constructor snapshots the document text
 * into _code, and every analysis step reads that snapshot. SetIndent and HandleBlockIndent write
 * through the V3sSource they are given, so an instance reflects the text as it was when the
 * instance was created. TokenizeLine is the shared base: it turns one line into tokens while
 * tracking parenthesis balance. GetEntireStatement uses TokenizeLine to walk upward and assemble
 * the statement preceding a line. CalculateIndent applies an ordered chain of keyword rules to
 * that statement and to the current line, with later rules overwriting earlier results.
 */
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.ProjectPackage.Preferences;

namespace Dravotro.Core.Language.Vhdl
{
    internal class VhdlSmartIndent : IV3sSmartIndent
    {
        #region fields and properties

        /// <summary>
        /// Only assigned in the constructor, so edits made through a V3sSource afterwards are not
        /// seen by the analysis methods.
        /// </summary>
        private V3sSourceCode _code;
        /// <summary>
        /// Read from the settings on every access, so a changed tab size takes effect without
        /// building a new indenter.
        /// </summary>
        private static int TabWidth => V3sCore.Settings.Vhdl.TabSize;
        private static bool UseTabs => V3sCore.Settings.Vhdl.InsertTabs;

        #endregion

        #region constructors

        public VhdlSmartIndent(string text)
        {
            _code = new V3sSourceCode(text); // backup document
        }

        #endregion

        #region IV3sSmartIndent interface implementation

        /// <summary>
        /// Moves the else/elsif/end statements relative to the inside code.
        /// </summary>
        /// <param name="line">The line that contains the else/elsif/end keyword.</param>
        /// <param name="source">The source to perform the action on.</param>
        /// <returns>Whether a change was effectuated.</returns>
        public bool HandleBlockIndent(int line, V3sSource source)
        {
            int braceBalance = 0;
            // Comments are dropped and the brace balance is reset at every open parenthesis, so
            // only a line whose single remaining token is end, else or elsif triggers the
            // realignment.
            var tokenInfo = TokenizeLine(line, ref braceBalance, out _, true, false, true, false);
            if (tokenInfo.Count == 1 && tokenInfo[0].Text.Lower.MatchesAnyOf("end", "else", "elsif"))
            {
                // end_depth counts blocks closed between an opener and this line; it drops below
                // zero at the first opener left unclosed, which is the block this line belongs to.
                // else_depth counts else/elsif lines passed at depth zero.
                int end_depth = 0;
                int else_depth = 0;
                // The scan starts at the line itself, so a lone else already counts as an else
                // line before any earlier line is examined.
                for (int i = line; i >= 0; i--)
                {
                    var words = TokenizeLine(i, ref braceBalance, out _, true, false, true, false);
                    // A block closer needs at least three tokens and a trailing semicolon, e.g.
                    // "end if;" or "end loop label;".
                    if (words.Count >= 3 && words[0].Text.Lower == "end" && words[1].Text.Lower.MatchesAnyOf("if", "loop", "generate") && words.EndsWith(";"))
                    {
                        end_depth++;
                    }
                    else if (words.EndsWithAny("loop", "then", "generate", "begin", "else") && words.ContainsAny("if", "while", "for", "begin", "else", "elsif"))
                    {
                        // else and elsif lines continue an existing if rather than opening a new
                        // block, so they do not lower the depth.
                        if (!words.ContainsAny("elsif", "else"))
                        {
                            end_depth--;
                        }
                        else if (end_depth == 0)
                        {
                            else_depth++;
                        }
                        if (end_depth < 0)
                        {
                            // Realignment is skipped when this line is an else/elsif of an if,
                            // when the opener is itself an else/elsif line, or when an else/elsif
                            // was passed while climbing to an if.
                            if (tokenInfo[0].Text.Lower.MatchesAnyOf("elsif", "else") && words.ContainsAny("if")) return false;
                            if (words.ContainsAny("elsif", "else")) return false;
                            if (words.ContainsAny("if") && else_depth > 0) return false;
                            int whenIdx = -1;
                            // For an opener that is a case choice, such as "when A => if x then",
                            // the body is indented from the column GetIndexOfFirst reports for
                            // that keyword instead of from the line's indentation.
                            if (words.StartsWith("when"))
                            {
                                whenIdx = words.GetIndexOfFirst(_code.GetLine(i), TabWidth, "if", "case", "loop", "for", "while");
                            }
                            // ValidIndex falls back to the opener line's indentation when no
                            // keyword column was found (-1).
                            int newIndent = ValidIndex(whenIdx, GetIndent(_code.GetLine(i))) + TabWidth;
                            var undo = new DteHelper.UndoOperation();
                            try
                            {
                                undo.Open("V3sBlockIndentUndo");
                                // end_depth is negative here, so o_line is the line right after
                                // the opener; nothing changes when the opener sits directly above
                                // this line.
                                int o_line = i + (end_depth < 0 ? 1 : 2);
                                if (o_line <= line - 1)
                                {
                                    // note: reformatting here deletes and redraws the entire line, thereby removing all breakpoints
                                    source.SetIndentOfLine(newIndent, o_line, false);
                                    source.ReformatSpan(o_line + 1, line - o_line - 1);
                                    return true;
                                }
                            }
                            catch { V3sCore.Log.WriteError("Error in HandleBlockIndent() caught."); }
                            finally
                            {
                                // Closing in finally keeps the undo operation balanced on every
                                // exit, including the return inside try and a caught exception.
                                undo.Close();
                            }
                            return false;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the provided value @b if @a is negative, otherwise
        /// returns @a.
        /// </summary>
        /// <param name="a">Value to use if positive.</param>
        /// <param name="b">Value to use if @a is negative.</param>
        /// <returns>Either @a or @b</returns>
        private static int ValidIndex(int a, int b)
        {
            return a < 0 ? b : a;
        }

        #region indentation

        /// <summary>
        /// Derives the indent column for a line from the statement before it, which
        /// GetEntireStatement gathers starting one line up. Sections run in a fixed order and each
        /// may overwrite newIndent, so a later rule wins. Only the closing-keyword branch and the
        /// open-parenthesis case return early. The result is a column count; SetIndent or
        /// CreateIndent turn it into whitespace.
        /// </summary>
        public int CalculateIndent(int line)
        {
            // calculate indentation of this new line ///////////////////////////////
            int braceBalance = 0;
            var tokenInfo = TokenizeLine(line, ref braceBalance, out bool lineStartsAsComment,
                true, false, true, false);

            var subliminal_info = GetEntireStatement(line - 1, 0);
            if (lineStartsAsComment)
            {
                return GetIndent(_code.GetLine(line));
            }

            string prevLine = "";
            if (subliminal_info.FirstOrDefault() != null)
            {
                var startLine = subliminal_info.First().StartIndex;
                {
                    prevLine = _code.GetLine(subliminal_info.First().Line);
                    // Make this line's indentation follow the pattern of the spaces/tab characters.
                    prevLine = new string(prevLine.Select((c, i) => i < startLine ? c == '\t' ? '\t' : ' ' : c).ToArray());
                }
            }
            // Characters before the statement's first token were blanked while tabs were kept, so
            // prevIndent is the column where the statement starts. For example, a statement
            // beginning after "foo(" at index 10 of a space-indented line gives 10, not the line's
            // indent. With no previous statement, prevLine stays empty and prevIndent is 0.
            int prevIndent = GetIndent(prevLine);
            int newIndent = prevIndent;

            // indentation logic
            if (tokenInfo.StartsWithAny("begin", "end", "else", "elsif", ")"))
            {
                // After a finished statement, a closing keyword steps back one level, e.g.
                // prevIndent 8 and TabWidth 4 give 4 for "end".
                if (subliminal_info.EndsWith(";"))
                {
                    newIndent = prevIndent - TabWidth;
                }
                else if (subliminal_info.EndsWith("("))
                {
                    // A closing word right after an unclosed "(" aligns with the line holding that
                    // parenthesis and returns at once, skipping every override below.
                    newIndent = GetIndent(_code.GetLine(subliminal_info.Last().Line));
                    return newIndent;
                }
                else newIndent = prevIndent;

                // After an indented use clause under a library line, the closing keyword steps
                // back two levels: one for the use indent and one for the block.
                if (subliminal_info.StartsWith("use") && ScanForLibrary(line - 1) &&
                    V3sCore.Settings.Vhdl.GetCodeFormatting(CodeFormatType.IndentUseClause))
                    newIndent = prevIndent - 2 * TabWidth;
                else if (tokenInfo.StartsWith("end", "case"))
                {
                    // end case aligns with the matching case line, using the column of the case
                    // keyword when one was found and that line's indentation otherwise.
                    var res = GetCorrespondingLineForCase(line - 1, TabWidth, out int temp);
                    newIndent = ValidIndex(temp, GetIndent(_code.GetLine(res)));
                }
                else if (tokenInfo.StartsWith("end", "generate"))
                {
                    var res = GetCorrespondingLineForCaseGenerate(line - 1, TabWidth, out int temp);
                    newIndent = ValidIndex(temp, GetIndent(_code.GetLine(res)));
                }
                else if (tokenInfo.StartsWith(")"))
                {
                    newIndent = prevIndent - TabWidth;
                }

                return newIndent;
            }

            // A statement ending in an opener word, "(" or "=>" opens a nested level one tab width
            // past its start.
            if (subliminal_info.EndsWithAny("begin", "is", "then", "else", "protected", "record", "units",
                    "loop", "block", "generate", "(", "=>") || subliminal_info.EndsWith("protected", "body"))
            {
                newIndent = prevIndent + TabWidth;
                // A case choice that opens a construct on the same line indents from the column of
                // that construct's keyword rather than from the start of when.
                if (subliminal_info.StartsWith("when") &&
                    subliminal_info.ContainsAny("if", "then", "loop", "case"))
                {
                    newIndent =
                        ValidIndex(
                            subliminal_info.GetIndexOfFirst(prevLine, TabWidth, "if", "loop", "case", "for", "while"),
                            newIndent) + TabWidth;
                }

                // For an unclosed "(" the indent follows the line containing it rather than the
                // statement start.
                if (subliminal_info.EndsWith("("))
                {
                    newIndent = GetIndent(_code.GetLine(subliminal_info.Last().Line)) + TabWidth;
                }
            }

            // One else-if chain of continuation rules, applied after the opener rules and
            // overriding them: an if without then, a trailing operator, a trailing identifier, or
            // a line starting with "." each go one level past the statement start.
            if (subliminal_info.StartsWith("if") && !subliminal_info.EndsWithAny("then", "generate"))
                newIndent = prevIndent + TabWidth;
            else if (subliminal_info.EndsWithAny("&", "+", "-", "*", "/", "<=", "."))
                newIndent = prevIndent + TabWidth;
            else if (subliminal_info.Count > 0 && subliminal_info.Last().V3sColor.IsIdentifier)
                newIndent = prevIndent + TabWidth;
            else if (tokenInfo.StartsWith("."))
            {
                newIndent = prevIndent + TabWidth;
            }

            // A line holding only one token is treated as part of the previous header: "(" aligns
            // with the line of the statement's last token, while record, units and then stay level
            // with the statement start.
            if (tokenInfo.Count == 1)
            {
                if (tokenInfo.StartsWith("("))
                {
                    newIndent = GetIndent(_code.GetLine(subliminal_info.Last().Line));
                }
                else if (tokenInfo.StartsWith("record"))
                {
                    newIndent = prevIndent;
                }
                else if (tokenInfo.StartsWith("units"))
                {
                    newIndent = prevIndent;
                }
                else if (tokenInfo.StartsWith("then"))
                {
                    newIndent = prevIndent;
                }
            }

            // check if there is no return or semicolon in the subliminal/previous statement
            // that means that the subliminal item should probably be removed.
            var indexOfReturnInSubliminal = subliminal_info.FindIndex(x => x.Text == "when");
            // A conditional assignment still open after a when continues under the token after
            // "<=". For example, with "a <= b when c" on the previous line, the indent is the
            // character offset of b. Without a "<=" before the when, the line stays at the
            // statement start.
            if (indexOfReturnInSubliminal > 0 && !subliminal_info.EndsWith(";"))
            {
                int indexOfEqualityInSublimt =
                    subliminal_info.FindIndex(x => x.Text == "<=");
                if (indexOfEqualityInSublimt >= 0 && indexOfEqualityInSublimt < indexOfReturnInSubliminal)
                {
                    // set the indent to the equality sign
                    newIndent = subliminal_info[indexOfEqualityInSublimt + 1].StartIndex;
                }
                else
                {
                    newIndent = prevIndent;
                }
            }

            // IndentWhenChoices decides whether choices sit one level inside their case header or
            // level with it.
            bool doValidChecks = V3sCore.Settings.Vhdl.GetCodeFormatting(CodeFormatType.IndentWhenChoices);

            if (tokenInfo.StartsWith("when"))
            {
                // A first choice directly after the "case ... is" header goes one level in.
                if (subliminal_info.ContainsAny("case") && !subliminal_info.ContainsAny("end", "when"))
                {
                    //subliminal exists && is a when & it is a case block
                    newIndent = prevIndent + (doValidChecks ? TabWidth : 0);
                }
                else if (subliminal_info.StartsWith("when") &&
                         !subliminal_info.ContainsAll("case", "is"))
                {
                    // A further choice after a previous choice keeps that choice's indentation.
                    newIndent = prevIndent;
                }
                else
                {
                    // Otherwise the choice is aligned from the enclosing case, falling back to a
                    // case/if/for generate when no case is found before a scope boundary.
                    var res = GetCorrespondingLineForCase(line - 1, TabWidth, out int temp);
                    if (res == -1)
                        res = GetCorrespondingLineForCaseGenerate(line - 1, TabWidth, out temp);
                    prevIndent = ValidIndex(temp, GetIndent(_code.GetLine(res)));
                    newIndent = prevIndent + (doValidChecks ? TabWidth : 0);
                }
            }

            // use clause
            if (V3sCore.Settings.Vhdl.GetCodeFormatting(CodeFormatType.IndentUseClause))
            {
                // With IndentUseClause on, a use clause after a library line goes one level in,
                // and the first non-use line after such use clauses comes back out.
                if (tokenInfo.StartsWith("use") && subliminal_info.StartsWith("library"))
                {
                    newIndent = prevIndent + TabWidth;
                }

                if (!tokenInfo.StartsWith("use") && subliminal_info.StartsWith("use") && ScanForLibrary(line - 1))
                {
                    newIndent = prevIndent - TabWidth;
                }
            }

            if (V3sCore.Settings.Vhdl.GetCodeFormatting(CodeFormatType.IndentDeclarationArea))
            {
                // With IndentDeclarationArea on, an unfinished header containing entity, process,
                // function, procedure, architecture, generate or block indents the next line one
                // level. This does not apply when the header also contains end, port, generic or
                // map.
                if (
                    !subliminal_info.ContainsAny("end", "port", "generic", "map") &&
                    !subliminal_info.EndsWith(";") &&                        
                    subliminal_info.ContainsAny("entity", "process", "function", "procedure", "architecture",
                        "generate", "block") 
                )
                {
                    // A case choice carrying an if, for or case is indented from the column
                    // GetIndexOfLabelBeforeFirst reports, falling back to the current result when
                    // it gives -1.
                    if (subliminal_info.StartsWith("when") && subliminal_info.ContainsAny("if", "for", "case"))
                    {
                        newIndent =
                            ValidIndex(
                                subliminal_info.GetIndexOfLabelBeforeFirst(prevLine, TabWidth, "if", "case", "for"),
                                newIndent)
                            + TabWidth;
                    }
                    else
                    {
                        newIndent = prevIndent + TabWidth;
                    }
                }

                if (subliminal_info.EndsWith(";") && tokenInfo.StartsWith("begin"))
                {
                    newIndent = prevIndent - TabWidth;
                }
            }

            // Continuation lines of an unfinished subprogram header, such as "return integer" or
            // "(", go one level in.
            if (subliminal_info.StartsWithAny("function", "procedure", "pure", "impure") &&
                !subliminal_info.EndsWith(";") &&
                tokenInfo.StartsWithAny("generic", "parameter", "return", "("))
            {
                newIndent = prevIndent + TabWidth;
            }

            if (V3sCore.Settings.Vhdl.GetCodeFormatting(CodeFormatType.IndentPortGenericMap))
            {
                // port map and generic map lines go one level in, unless the previous statement is
                // itself a generic or port clause.
                if (tokenInfo.StartsWith("port", "map") || tokenInfo.StartsWith("generic", "map"))
                {
                    if (!subliminal_info.StartsWithAny("generic", "port"))
                    {
                        newIndent = prevIndent + TabWidth;
                    }
                }
            }

            if (V3sCore.Settings.Vhdl.GetCodeFormatting(CodeFormatType.IndentReportSeverity))
            {
                // With IndentReportSeverity on, lines after an unfinished assert or report, and
                // report/severity lines under an unfinished assert, go one level in.
                if (subliminal_info.StartsWithAny("assert", "report") &&
                    !subliminal_info.EndsWith(";"))
                {
                    newIndent = prevIndent + TabWidth;
                }

                if (tokenInfo.StartsWithAny("report", "severity") &&
                    subliminal_info.StartsWith("assert") && !subliminal_info.EndsWith(";"))
                {
                    newIndent = prevIndent + TabWidth;
                }
            }

            return newIndent;
        }


        /// <summary>
        /// Replaces the leading whitespace of a line in source with CreateIndent(spaces), reading
        /// the line from source rather than from the snapshot. The width read is in columns while
        /// charsCode is a character index, and the span ends at the smaller. With TabWidth 4, "\tx"
        /// has 4 columns and code at index 1, so exactly the single tab is replaced.
        /// </summary>
        public void SetIndent(int spaces, int line, V3sSource source, bool trimEmpty)
        {
            // prepare inputs
            var currentLine = source.GetLine(line);
            var charsSpaces = GetIndent(currentLine);
            var charsCode = currentLine.IndexOfFirstNoneWhitespace();
            // if no code on line 
            if (charsCode == -1)
                charsCode = currentLine.Length;

            // remove indentation of empty lines
            if (currentLine.TrimEnd(' ', '\t').Length == 0)
                spaces = 0;

            // only apply change when necessary
            if (charsSpaces != spaces)
            {
                // The line is rewritten only when its column width differs, so a line already at
                // the target width is left as it is even if it mixes tabs and spaces.
                TextSpan textSpan = new TextSpan();
                textSpan.iStartIndex = 0;
                textSpan.iStartLine = textSpan.iEndLine = line;
                textSpan.iEndIndex = Math.Min(charsSpaces, charsCode);
                source.SetText(textSpan, CreateIndent(spaces));
            }
        }

        /// <summary>
        /// Returns the closest line above the given one holding anything besides spaces, tabs or
        /// line breaks, or -1 when every earlier line is blank.
        /// </summary>
        private int GetPrevNonemptyLine(int line)
        {
            for (int i = line - 1; i >= 0; i--)
            {
                if (_code.GetLine(i).TrimEnd(' ', '\t', '\r', '\n').Length > 0)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Builds whitespace for a column count plus extra levels, clamping negatives to zero. With
        /// tabs enabled the width is filled with tabs first and the remainder with spaces: TabWidth
        /// 4 and 10 columns give two tabs and two spaces. Otherwise the result is all spaces.
        /// </summary>
        public static string CreateIndent(int spaces, int additionalLevels = 0)
        {
            if (spaces < 0)
                spaces = 0;
            if (additionalLevels < 0)
                additionalLevels = 0;
            spaces += additionalLevels * TabWidth;
            if (!UseTabs)
            {
                return "".PadLeft(spaces, ' '); // None
            }
            else
            {
                var s = "";
                while (spaces >= TabWidth)
                {
                    s += "\t";
                    spaces -= TabWidth;
                }

                return s.PadRight(s.Length + spaces, ' '); // mix
            }
        }

        /// <summary>
        /// Decides whether typing at col should trigger reindentation. Returns false while col is
        /// at or before the first non-whitespace character. Returns true when the lowercased line
        /// starts with a block keyword, library, use or ")".
        /// </summary>
        public bool NeedsIndentation(int lineNr, int col)
        {
            var s = _code.GetLine(lineNr).ToLowerFast();
            if (col <= s.IndexOfFirstNoneWhitespace())
                return false;

            var tokens = new PrinoRia.LanguagePackage.VHDL.Misc.VhdlTokenList(s, lineNr);
            if (tokens.StartsWithAnyOf(
                    new List<string> {"end", "begin", "when", "else", "elsif", "library", "use", ")"}))
                return true;
            // autoincrease when inside a multiline () parenthesis section
            if (tokens.Count == 1 && tokens.Tokens[0].Text.Value == ")" ||
                tokens.Count == 2 && tokens.Tokens[0].Text.Value == ")" &&
                tokens.Tokens[1].Text.Value == ";")
                return true;

            return false;
        }

        #endregion

        /// <summary>
        /// Calculates the indentation of a line.
        /// </summary>
        /// <param name="line">The line to get the indentation of.</param>
        /// <returns>The number of columns (a tab fills up to the next tab stop) before the first token.</returns>
        public static int GetIndent(string line)
        {
            if (string.IsNullOrEmpty(line))
                return 0;
            int indentation = 0;
            // Count # of spaces before the first token
            for (int i = 0; i < line.Length; i++)
                if ((line[i] == '\t'))
                {
                    // A tab advances to the next tab stop: with TabWidth 4 and 2 columns counted,
                    // (2+4)%4 is 2, so the tab adds 2 and indentation becomes 4.
                    var spaces_to_fill = TabWidth - (indentation + TabWidth) % TabWidth;
                    indentation += spaces_to_fill;
                }
                else if (line[i] == ' ')
                {
                    indentation++;
                }
                    
                else
                {
                    // Counting stops at the first character that is neither a space nor a tab.
                    break;
                }

            return Utils.ClampNegative(indentation);
        }

        #region helper methods

        /// <summary>
        /// Scans backwards to check whether a VHDL file is using libraries.
        /// </summary>
        /// <param name="line">The line we're on right now.</param>
        /// <returns>Whether the script should indent for a use clause.</returns>
        private bool ScanForLibrary(int line)
        {
            // Looks upward from line, inclusive, for a library clause, giving up at the first line
            // containing context, begin, is or end.
            return ScanBackwards(line, new[] {"library"}, new[] {"context", "begin", "is", "end"}) != -1;
        }

        private int ScanBackwards(int line, string[] lookFor, string[] stopAt)
        {
            int braceBalance = 0;
            for (; line >= 0; line--)
            {
                var words = TokenizeLine(line, ref braceBalance, out _, true, true, true, false);

                // lookFor is checked first, so a line holding both a searched word and a stop word
                // counts as found.
                if (words.ContainsAny(lookFor))
                    return line;

                if (words.ContainsAny(stopAt))
                    return -1;
            }

            return -1;
        }

        /// <summary>
        /// Returns a line that represents a corresponding case inside a case statement.
        /// Used for aligning when and end statements with the columns of the first when/case statements.
        /// </summary>
        /// <param name="line">The starting line.</param>
        /// <param name="tabWidth">The width of a tab.</param>
        /// <param name="idx_of_case">Contains the positional index of a case or generate statement.</param>
        /// <returns>The positional indentation of the case statement.</returns>
        private int GetCorrespondingLineForCase(int line, int tabWidth, out int idx_of_case)
        {
            // Depth starts at 1 for the case being closed. Each "end case;" met while climbing
            // belongs to a nested case and raises it; each "case ... is" lowers it. Example:
            // climbing past "end case;", "case b is" and then "case a is" gives depths 2, 1 and 0,
            // so the "case a is" line is returned.
            int braceBalance = 0;
            int case_depth = 1;
            idx_of_case = -1; // as fail case
            do
            {
                var words = TokenizeLine(line, ref braceBalance, out _, true, false, true, false);
                if (words.ContainsAll("end", "case", ";"))
                {
                    case_depth++;
                }
                else if (words.ContainsAll("case", "is"))
                {
                    case_depth--;
                    if (case_depth == 0)
                    {
                        idx_of_case = words.GetIndexOfFirst(_code.GetLine(line), tabWidth, "case");
                        return line;
                    }
                }
                else if (words.ContainsAny("begin", "process", "function", "procedure"))
                {
                    // we specifically encountered something where a new process is started
                    // therefore there shouldn't be a case in this scope.
                    return -1;
                }

                line--;
            } while (line >= 0);

            // Reaching the top of the file leaves line at -1, which callers treat as not found.
            return line;
        }

        /// <summary>
        /// Attempts to find an appropriate case or generate line
        /// from a supplied line.
        /// </summary>
        /// <param name="line">The line to start our search at.</param>
        /// <param name="tabWidth">The width of a tab.</param>
        /// <param name="idx_of_generate">A potential column for the line we found.</param>
        /// <returns>The line of the generate statement, or -1 if none was found.</returns>
        private int GetCorrespondingLineForCaseGenerate(int line, int tabWidth, out int idx_of_generate)
        {
            // Same depth walk for generate statements: "end generate;" raises the depth, and any
            // case/if/for generate header lowers it. The column reported is that of the label
            // before the keyword.
            int braceBalance = 0;
            int case_depth = 1;
            idx_of_generate = -1; // as fail case
            do
            {
                var words = TokenizeLine(line, ref braceBalance, out _, true, false, true, false);
                if (words.ContainsAll("end", "generate", ";"))
                {
                    case_depth++;
                }
                else if (words.ContainsAll("case", "generate") || words.ContainsAll("if", "generate") ||
                         words.ContainsAll("for", "generate"))
                {
                    case_depth--;
                    if (case_depth == 0)
                    {
                        idx_of_generate =
                            words.GetIndexOfLabelBeforeFirst(_code.GetLine(line), tabWidth, "case", "if", "for");
                        return line;
                    }
                }
                else if (words.ContainsAny("architecture"))
                {
                    // an architecture starts here, therefore there shouldn't be a generate in this scope.
                    return -1;
                }

                line--;
            } while (line >= 0);

            return line;
        }

        /// <summary>
        /// Gets entire statement, ending on ';' or on head of generate/process/etc
        /// </summary>
        /// <param name="line">Line nr</param>
        /// <returns>List of tokens representing statement</returns>
        private List<V3sTokenInfo> GetEntireStatement(int line, int braceBalance)
        {
            // Tokens that end a statement or open a block; where they appear decides where the
            // previous statement stops.
            var endWords = new List<string>()
                { ";", ",", "begin", "when", "is", "process", "component", "for", "block", "then", "type", "generate", "if", "elsif", "else", "case", "loop", "record", "units", "protected", "body", "end" };
            bool finished = false;
            var returnList = new List<V3sTokenInfo>();

            for (; line >= 0 && !finished; line--) // go up line by line until interrupt or start of file
            {
                bool addToReturn = false;
                // Tokens are collected bottom-up, each line right to left, and reversed at the
                // end. braceBalance carries across lines, so a parenthesised list spanning several
                // lines is skipped as a whole. hasElements stops an unmatched "(" from being reset
                // once tokens have been collected.
                var tokenListOfLine = TokenizeLine(line, ref braceBalance,
                    out _, true, true, false, returnList.Count != 0);

                if (returnList.Count >0)
                {
                    // check if it's a line start symbol
                    if (endWords.Contains(tokenListOfLine.LastOrDefault()?.Text.Lower) && !tokenListOfLine.ContainsAll("when","else") && !tokenListOfLine.ContainsAll("when",",") )
                    {
                        // Past the first collected line, a line ending in an end word belongs to
                        // an earlier statement, so the statement starts on the line below. The
                        // exception is a when ... else or when ... , line of a conditional
                        // assignment.
                        break;  // yes
                    }
                }

                // check if it's a start of a line still
                if (braceBalance > 0)
                {
                    // braceBalance is positive only when TokenizeLine stopped at an unmatched "(",
                    // so the statement starts inside that parenthesis and only the tokens right of
                    // it are kept.
                    returnList.AddRange(Enumerable.Reverse(tokenListOfLine));
                    break;
                }

                // A labelled line such as "u1 : entity work.foo" or "sig : std_logic" is a
                // statement head, so it is taken whole and the walk stops.
                if (tokenListOfLine.Count >= 3)
                {
                    // signal, entity : configuration etc
                    if (tokenListOfLine[0].V3sColor.IsIdentifier &&
                        tokenListOfLine[1].Text == ":")
                    {
                        // configuration unit_name : for lib_name.component_name
                        if (tokenListOfLine[2].V3sColor.IsIdentifier ||
                             tokenListOfLine[2].Text.Lower.MatchesAnyOf("entity", "component") &&
                             tokenListOfLine.Count > 3 && tokenListOfLine[3].V3sColor.IsIdentifier)
                        {
                            returnList.AddRange(Enumerable.Reverse(tokenListOfLine));
                            break;
                        }

                    }
                }


                var indexOfReturnInSubliminal = tokenListOfLine.FindIndex(x => x.Text == "when");
                var indexOfEquality = tokenListOfLine.FindIndex(x => x.Text == "=>");
                // A case choice line ("when ... =>") above already-collected tokens begins a
                // separate statement.
                if (returnList.Count > 0 && indexOfReturnInSubliminal == 0 && indexOfEquality > 0)
                {
                    break;
                }

                // A when after the first token marks a conditional assignment, whose lines are
                // collected whole.
                if (indexOfReturnInSubliminal > 0)
                {
                    addToReturn = true;
                }

                // check if the line has any of the endWords, if so; end it
                if (!addToReturn)
                {
                    // Right-to-left scan: an end word as the last token of the first collected
                    // line only terminates that statement, and scanning continues. Any other end
                    // word belongs to an earlier statement and ends the walk after this line.
                    for (int i = tokenListOfLine.Count - 1; i >= 0; i--)
                    {
                        if (endWords.Contains(tokenListOfLine[i].Text.Lower))
                        {
                            if (i == tokenListOfLine.Count - 1 && returnList.Count == 0)
                            {
                                addToReturn = true;
                                continue;
                            }

                            finished = true;
                            break;
                        }
                        else
                            addToReturn = true;


                    }


                }

                // Once addToReturn is set, the whole line is added, including a stopping end word
                // and the tokens left of it.
                if (addToReturn)
                    returnList.AddRange(Enumerable.Reverse(tokenListOfLine));

            }

            returnList.Reverse();
            return returnList;
        }

        /// <summary>
        /// Tokenizes one lowercased snapshot line and returns its tokens left to right. It scans
        /// right to left so that parentheses balance against lines below through braceBalance: ")"
        /// lowers the balance and "(" raises it. With removeBraces, tokens inside parentheses are
        /// dropped and only the outer pair is kept, so "foo(a, b);" yields foo ( ) ;.
        /// </summary>
        private List<V3sTokenInfo> TokenizeLine(int line, ref int braceBalance, out bool lineStartsAsComment, bool removeComments, bool removeBraces, bool ignorePositiveBalance, bool hasElements)
        {
            List<V3sTokenInfo> returnList = new List<V3sTokenInfo>();
            var prevline = _code.GetLine(line).ToLowerFast();
            var prevlineTokenList = new PrinoRia.LanguagePackage.VHDL.Misc.VhdlTokenList(prevline, line);
            V3sTokenInfo prevTokenInfo = null;


            lineStartsAsComment = false;
            for (int i = prevlineTokenList.Count - 1; i >= 0; i--)
            {
                if (prevlineTokenList[i].V3sColor.IsComment & removeComments)
                    continue;
                if (prevlineTokenList[i].Text == "(")
                {
                    braceBalance += 1;
                    // An unmatched "(" resets the balance when ignorePositiveBalance is set or
                    // nothing has been collected on this or earlier lines. Otherwise it stops the
                    // scan, leaving braceBalance positive for the caller.
                    if (braceBalance > 0)
                    {
                        if (ignorePositiveBalance || (returnList.Count == 0 && !hasElements))
                        {
                            braceBalance = 0;
                        }
                        else break;
                    }
                }
                else if (prevlineTokenList[i].Text == ")")
                {
                    if (braceBalance == 0 & removeBraces)
                        returnList.Add(prevlineTokenList[i]);
                    braceBalance -= 1;
                }
                else if (prevlineTokenList[i].Text == "*")
                {
                    if (prevTokenInfo?.Text == "/" && prevlineTokenList[i].StartIndex + 1 == prevTokenInfo.StartIndex)
                    {
                        lineStartsAsComment = true;
                        returnList.RemoveAt(returnList.Count - 1);
                        if (removeComments)
                            break;
                        int idx = prevlineTokenList[i].EndIndex + 2;
                        returnList.Add(new V3sTokenInfo((V3sString)prevline.Substring(0, idx).ToDravotroCiString(), line, 0, idx,
                            V3sTokenColor.VhdlComment, TokenType.Comment, TokenTriggers.None));
                        break;
                    }
                }

                if (lineStartsAsComment & removeComments)
                    continue;
                // Tokens inside a parenthesis, where the balance is negative, are skipped when
                // removeBraces is set.
                if (braceBalance < 0 & removeBraces)
                    continue;
                prevTokenInfo = prevlineTokenList[i];
                returnList.Add(prevlineTokenList[i]);
            }

            returnList.Reverse();
            return returnList;
        }

        #endregion

        #endregion
    }
}
