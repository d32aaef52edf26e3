/*
 * Checks the editing aids in the shared host through the commands and keystrokes the editor sends.
 * Open writes a text into a fresh folder, opens it and settles before handing the document to a
 * test. Matched turns the spans from Editing.Match into the buffer text they cover, and Line reads
 * one zero-based buffer line. Tests that change user options or general settings restore them in
 * finally, and every test closes its documents there, because the host and the V3sCore settings
 * carry over into later tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dravotro.Common;
using Microsoft.VisualStudio;
using PrinoRia.ProjectPackage.Preferences;
using PrinoRia.ProjectPackage.ToolWindows;
using V3sHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The editing aids as the editor reaches them: keyword and brace matching, formatting, smart
    /// indent, smart paste and snippets.
    /// </summary>
    [Collection("Host")]
    public class EditingTests
    {
        private readonly HostFixture _f;
        public EditingTests(HostFixture f) { _f = f; }

        private const string IfElse =
            "entity ife is\n" +
            "end entity ife;\n" +
            "\n" +
            "architecture rtl of ife is\n" +
            "    signal a, b, c : bit;\n" +
            "begin\n" +
            "    process (a)\n" +
            "    begin\n" +
            "        if a = '1' then\n" +
            "            b <= c;\n" +
            "        elsif b = '1' then\n" +
            "            c <= a;\n" +
            "        else\n" +
            "            b <= a;\n" +
            "        end if;\n" +
            "    end process;\n" +
            "end architecture rtl;\n";

        private HostDocument Open(string text, string name = "a.vhd")
        {
            // Each call writes into a new temporary folder, so documents of different tests never
            // share a path.
            var doc = _f.Host.Ide.Open(Path.Combine(HostFixture.Files((name, text)), name));
            _f.Host.Ide.Settle();
            return doc;
        }

        private void Close(HostDocument doc) => _f.Host.Ide.Close(doc);

        private string[] Matched(HostDocument doc, int line, int col)
        {
            // Each span is turned into its text, so tests compare keywords and brackets instead of
            // coordinates.
            return Editing.Match(_f.Host, doc, line, col).Select(s =>
            {
                doc.Buffer.GetLineText(s.iStartLine, s.iStartIndex, s.iEndLine, s.iEndIndex, out string t);
                return t;
            }).ToArray();
        }

        private static string Line(HostDocument doc, int line) => doc.Buffer.GetLine(line);

        [Fact]
        public void CaretOnEndIfHighlightsTheIfElsifElseAndEndIf()
        {
            var doc = Open(IfElse);
            try
            {
                Assert.Equal(new[] { "if a = '1' then", "elsif b = '1' then", "else", "end if;" }, Matched(doc, 14, 9));
            }
            finally { Close(doc); }
        }

        [Fact]
        public void CaretAtABraceHighlightsItsPairFromEitherSide()
        {
            var doc = Open(IfElse);
            try
            {
                // OrderBy makes the check independent of the order in which the two spans come
                // back.
                Assert.Equal(new[] { "(", ")" }, Matched(doc, 6, 12).OrderBy(t => t));
                Assert.Equal(new[] { "(", ")" }, Matched(doc, 6, 15).OrderBy(t => t));
            }
            finally { Close(doc); }
        }

        [Fact]
        public void AnUnbalancedEndHighlightsNothing()
        {
            // With end if; removed, the if has no end, and the match at the given position must
            // come back empty.
            var doc = Open(IfElse.Replace("        end if;\n", ""));
            try
            {
                Assert.Empty(Matched(doc, 13, 5));
            }
            finally { Close(doc); }
        }

        [Fact]
        public void FormatDocumentRecasesKeywordsAndReindentsInItsOwnUndoStep()
        {
            var options = V3sCore.Settings.UserOptions;
            var popup = options.LocalFormatShowPopup;
            // With the popup off, FORMATDOCUMENT formats at once; the earlier value is saved above
            // and put back in finally.
            options.LocalFormatShowPopup = CodeFormatShowPopup.Never;
            var doc = Open("ENTITY fmt IS\nEND ENTITY fmt;\nARCHITECTURE rtl OF fmt IS\nSIGNAL s : bit;\nBEGIN\nPROCESS (s)\nBEGIN\nIF s = '1' THEN\ns <= '0';\nEND IF;\nEND PROCESS;\nEND ARCHITECTURE rtl;\n");
            try
            {
                Keyboard.Send(_f.Host, doc, VSConstants.VSStd2KCmdID.FORMATDOCUMENT);
                // IndexOf looks for a lower-case architecture, which exists only after formatting
                // has recased the all-upper-case input.
                Assert.Equal("architecture rtl of fmt is\n    signal s : bit;\nbegin\n    process (s)\n    begin\n        if s = '1' then\n            s <= '0';\n        end if;\n    end process;\nend architecture rtl;\n",
                    doc.Buffer.Text.Substring(doc.Buffer.Text.IndexOf("architecture")));
                // MPF's ApplyEdits closes the command's compound action before the indentation, which
                // is one undo step of its own; the keywords stay as formatted.
                doc.Buffer.Undo();
                Assert.Equal(new[] { "if s = '1' then", "s <= '0';" }, new[] { Line(doc, 7), Line(doc, 8) });
            }
            finally
            {
                options.LocalFormatShowPopup = popup;
                Close(doc);
            }
        }
    
        [Fact]
        public void ThePopupAsksOnlyForTheFormattingItIsSetForAndCancelKeepsTheText()
        {
            var options = V3sCore.Settings.UserOptions;
            var popup = options.LocalFormatShowPopup;
            // This value makes the popup appear for Format Document only.
            options.LocalFormatShowPopup = CodeFormatShowPopup.FormatDocument;
            const string text = "ENTITY pop IS\nEND ENTITY pop;\nARCHITECTURE rtl OF pop IS\nBEGIN\nEND ARCHITECTURE rtl;\n";
            var doc = Open(text);
            try
            {
                // Shown grows over the whole run, so only the dialogs after this count are
                // compared.
                int shown = _f.Host.Dialogs.Shown.Count;
                // The handler cancels the form as it is shown, so the document keeps its text.
                _f.Host.Dialogs.Handle<FormattingForm>(form => form.DialogResult = DialogResult.Cancel);
                Keyboard.Send(_f.Host, doc, VSConstants.VSStd2KCmdID.FORMATDOCUMENT);
                Assert.Equal(new[] { "FormattingForm" }, _f.Host.Dialogs.Shown.Skip(shown));
                Assert.Equal(text, doc.Buffer.Text);

                // Format Selection, not asked for, formats the selected lines alone.
                _f.Host.Ui.Invoke(() => doc.View.SetSelection(0, 0, 1, 14));
                Keyboard.Send(_f.Host, doc, VSConstants.VSStd2KCmdID.FORMATSELECTION);
                // Still one dialog since the count was taken: Format Selection showed none.
                Assert.Single(_f.Host.Dialogs.Shown.Skip(shown));
                Assert.StartsWith("entity pop is\nend entity pop;\nARCHITECTURE rtl OF pop IS\n", doc.Buffer.Text);
            }
            finally
            {
                options.LocalFormatShowPopup = popup;
                Close(doc);
            }
        }

        [Fact]
        public void EnterIndentsTheNewLineAndEndOrAClosingBracketOutdentsIt()
        {
            var doc = Open("entity ind is\n    port (\n        clk : in bit\nend entity ind;\n\narchitecture rtl of ind is\nbegin\n    process (clk)\n    begin\n        if clk = '1' then\n    end process;\nend architecture rtl;\n");
            try
            {
                // Column 25 is the end of the if line, eight spaces plus 17 characters. Enter
                // indents the new line to 12 spaces, and typing end if; outdents it to the if's 8.
                _f.Host.Ui.Invoke(() => doc.View.SetCaretPos(9, 25));
                Keyboard.Type(_f.Host, doc, "\nnull;\nend if;");
                Assert.Equal(new[] { "            null;", "        end if;" }, new[] { Line(doc, 10), Line(doc, 11) });
                // Column 20 is the end of the clk port line; the ")" typed on the new line falls
                // back to the 4 spaces of "port (".
                _f.Host.Ui.Invoke(() => doc.View.SetCaretPos(2, 20));
                Keyboard.Type(_f.Host, doc, "\n);");
                Assert.Equal("    );", Line(doc, 3));
            }
            finally { Close(doc); }
            // After a when choice, the body of the block it opens is indented from the block's keyword.
            doc = Open("architecture rtl of ind is\nbegin\n    process (s)\n    begin\n        case s is\n            when '0' => if c = '1' then\n        end case;\n    end process;\nend architecture rtl;\n");
            try
            {
                // Column 39 ends the when line, and the if keyword starts at 24 (12 spaces plus
                // "when '0' => "). So end if; lands at 24 and null; one level deeper, at 28.
                _f.Host.Ui.Invoke(() => doc.View.SetCaretPos(5, 39));
                Keyboard.Type(_f.Host, doc, "\nnull;\nend if;");
                Assert.Equal(new[] { new string(' ', 28) + "null;", new string(' ', 24) + "end if;" }, new[] { Line(doc, 6), Line(doc, 7) });
            }
            finally { Close(doc); }
        }

        [Fact]
        public void PasteTurnsTabsIntoSpacesAndReindentsTheBlockUnlessSmartPastingIsOff()
        {
            var doc = Open(IfElse);
            var general = V3sCore.Settings.General;
            try
            {
                _f.Host.Ui.Invoke(() =>
                {
                    // The clipboard lines carry one and two tabs respectively; after pasting, both
                    // land at 16 spaces, one level inside the pasted if.
                    Clipboard.SetText("if c = '1' then\n\ta <= b;\n\t\tb <= a;\nend if;\n");
                    doc.View.SetCaretPos(10, 0);
                });
                Keyboard.Send(_f.Host, doc, VSConstants.VSStd97CmdID.Paste);
                Assert.Equal(new[] { "            if c = '1' then", "                a <= b;", "                b <= a;", "            end if;" },
                    Enumerable.Range(10, 4).Select(i => Line(doc, i)));

                // Over a selection, the selection is replaced.
                _f.Host.Ui.Invoke(() => doc.View.SetSelection(9, 12, 9, 19));
                Keyboard.Send(_f.Host, doc, VSConstants.VSStd97CmdID.Paste);
                Assert.Equal(new[] { "            if c = '1' then", "                a <= b;" }, Enumerable.Range(9, 2).Select(i => Line(doc, i)));

                // general is the live settings object, so the change applies to the next paste;
                // finally sets the value to true again.
                general.SmartPasting = false;
                _f.Host.Ui.Invoke(() => doc.View.SetCaretPos(20, 0));
                Keyboard.Send(_f.Host, doc, VSConstants.VSStd97CmdID.Paste);
                // With smart pasting off the text goes in unchanged, so the second pasted line
                // keeps its leading tab.
                Assert.Equal("\ta <= b;", Line(doc, 21));
            }
            finally
            {
                general.SmartPasting = true;
                Close(doc);
            }
        }

        private const string Counter =
            "entity {0} is\n" +
            "    port (\n" +
            "        clk   : in  bit;\n" +
            "        reset : in  bit;\n" +
            "        q     : out bit\n" +
            "    );\n" +
            "end entity {0};\n" +
            "\n" +
            "architecture rtl of {0} is\n" +
            "    type state_t is (idle, run, done);\n" +
            "    signal state : state_t;\n" +
            "begin\n" +
            "    \n" +
            "end architecture rtl;\n";

        [Fact]
        public void TabExpandsAShortcutWithTheClockResetAndEndLabelOfTheFile()
        {
            var doc = Open(string.Format(Counter, "tabexp"));
            try
            {
                // Column 4 is the end of that line. The expansion fills in the clk and reset ports
                // and repeats the p_reg label after end process.
                _f.Host.Ui.Invoke(() => doc.View.SetCaretPos(12, 4));
                Keyboard.Type(_f.Host, doc, "proc\t");
                Assert.Equal(new[] { "    p_reg: process (clk, reset)", "    begin", "        if reset = '1' then" }, Enumerable.Range(12, 3).Select(i => Line(doc, i)));
                Assert.Contains("        elsif rising_edge(clk) then\n", doc.Buffer.Text);
                Assert.Contains("    end process p_reg;\n", doc.Buffer.Text);

                // Escape ends the snippet; then a word that is no shortcut gets the Tab itself.
                Keyboard.Send(_f.Host, doc, VSConstants.VSStd2KCmdID.CANCEL);
                // Column 5 is the end of begin. Tab pads to the next stop at 8, so three spaces
                // follow.
                _f.Host.Ui.Invoke(() => doc.View.SetCaretPos(11, 5));
                Keyboard.Type(_f.Host, doc, "\t");
                Assert.Equal("begin   ", Line(doc, 11));
            }
            finally { Close(doc); }
        }

        [Fact]
        public void InsertSnippetAndSurroundWithGiveTheChosenSnippet()
        {
            var doc = Open(IfElse);
            // Expansions records the snippet titles offered and answers each command from the
            // Choices queue, hence one Enqueue before each command.
            var expansions = _f.Host.TextManager.Expansions;
            try
            {
                _f.Host.Ui.Invoke(() => doc.View.SetCaretPos(13, 0));
                expansions.Choices.Enqueue("while");
                Keyboard.Send(_f.Host, doc, VSConstants.VSStd2KCmdID.INSERTSNIPPET);
                // Insert Snippet offers the clocked process snippet; Surround With, below, does
                // not.
                Assert.Contains("process (clocked)", expansions.Offered);
                Assert.Equal(new[] { "            while condition loop", "", "            end loop;", "            b <= a;" }, Enumerable.Range(13, 4).Select(i => Line(doc, i)));

                _f.Host.Ui.Invoke(() => doc.View.SetSelection(9, 12, 9, 19));
                expansions.Choices.Enqueue("if");
                Keyboard.Send(_f.Host, doc, VSConstants.VSStd2KCmdID.SURROUNDWITH);
                Assert.DoesNotContain("process (clocked)", expansions.Offered);
                // The selected "b <= c;" ends up inside the if, one level deeper than before.
                Assert.Equal(new[] { "            if condition then", "                b <= c;", "            end if;" }, Enumerable.Range(9, 3).Select(i => Line(doc, i)));
            }
            finally { Close(doc); }
        }

        [Fact]
        public void ChoosingAnEntityFillsTheInstanceLabelAndPortMap()
        {
            var doc = Open(string.Format(Counter, "instfill"));
            try
            {
                _f.Host.Ui.Invoke(() => doc.View.SetCaretPos(12, 4));
                Keyboard.Type(_f.Host, doc, "inst\t");
                // SetField picks the entity for the instance field. The i_instfill label and the
                // port map follow from that choice, each port associated with the signal of the
                // same name.
                _f.Host.Ui.Invoke(() => doc.Buffer.Expansion.SetField("instance", "entity work.instfill"));
                Assert.Equal(new[] { "    i_instfill: entity work.instfill", "        port map (" }, Enumerable.Range(12, 2).Select(i => Line(doc, i)));
                Assert.Contains("reset => reset,", doc.Buffer.Text);
            }
            finally { Close(doc); }
        }

        [Fact]
        public void TheCaseSnippetListsEnumSignalsAndWritesABranchPerLiteral()
        {
            var doc = Open(string.Format(Counter, "casefill"));
            try
            {
                _f.Host.Ui.Invoke(() => doc.View.SetCaretPos(12, 4));
                Keyboard.Type(_f.Host, doc, "case\t");
                // Describe lists each field as text. The var field defaults to myVariable, and its
                // choices in brackets include state, whose type is an enumeration.
                var fields = _f.Host.Ui.Invoke(() => doc.Buffer.Expansion.Describe().ToList());
                Assert.Contains(fields, f => f.StartsWith("var = myVariable [") && f.Contains("state"));
                _f.Host.Ui.Invoke(() => doc.Buffer.Expansion.SetField("var", "state"));
                Assert.Contains("case state is", doc.Buffer.Text);
                // Each branch at the level of "when others", one deeper than the case.
                Assert.Equal(new[] { "        when idle =>", "        when run =>", "        when done =>", "        when others =>" },
                    doc.Buffer.Text.Split('\n').Where(l => l.Trim().StartsWith("when")));
            }
            finally { Close(doc); }
        }
    }
}
