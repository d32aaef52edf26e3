// Stand-in for Visual Studio's code snippet engine: the expansion manager (IVsExpansionManager)
// finds the snippets that packages registered under Languages\CodeExpansions (the folders of the
// index file and the search paths), looks them up by shortcut and offers them in the insertion
// picker; the buffer's IVsExpansion inserts one, and an expansion session (IVsExpansionSession)
// keeps its fields: it fills them with their defaults and the values of their snippet functions
// (IVsExpansionFunction, from the client), has the client format the inserted text and the text a
// function puts in a field, and moves between the fields until the expansion ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.Win32;

namespace V3sHost
{
    /// <summary>
    /// A snippet of a .snippet file: its header and its CodeSnippet element.
    /// </summary>
    public class Snippet
    {
        public string Title, Shortcut, Path;
        public List<string> Types;
        public XmlElement Element;

        public static IEnumerable<Snippet> Load(string path)
        {
            var doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlElement e in doc.GetElementsByTagName("CodeSnippet"))
            {
                var header = e["Header"];
                yield return new Snippet
                {
                    Title = header?["Title"]?.InnerText, Shortcut = header?["Shortcut"]?.InnerText, Path = path, Element = e,
                    Types = header?["SnippetTypes"]?.ChildNodes.OfType<XmlElement>().Select(t => t.InnerText.Trim()).ToList() ?? new List<string>(),
                };
            }
        }
    }

    /// <summary>
    /// The text manager's expansion manager.
    /// </summary>
    public partial class TextManager
    {
        private ExpansionManager _expansions;
        public ExpansionManager Expansions => _expansions ?? (_expansions = new ExpansionManager(this));
        public int GetExpansionManager(out IVsExpansionManager pExpansionManager) { pExpansionManager = StandIn.For<IVsExpansionManager>(Expansions); return VSConstants.S_OK; }
    }

    /// <summary>
    /// The expansion manager. The user's choice in the insertion picker is taken from Choices;
    /// without one, the picker is cancelled.
    /// </summary>
    public class ExpansionManager : ConnectionPoints
    {
        private readonly TextManager _textManager;
        public readonly Queue<string> Choices = new Queue<string>();
        public readonly List<string> Offered = new List<string>();

        public ExpansionManager(TextManager textManager) { _textManager = textManager; }

        /// <summary>
        /// The tab size of the language when its tabs are inserted as spaces, else 0.
        /// </summary>
        internal int SpacesPerTab(Guid language)
        {
            var prefs = new[] { new LANGPREFERENCES { guidLang = language } };
            _textManager.GetUserPreferences(null, null, prefs, null);
            return prefs[0].fInsertTabs == 0 ? (int)prefs[0].uTabSize : 0;
        }

        /// <summary>
        /// The snippets of the language: the .snippet files in the folders of its index file and in
        /// its search paths.
        /// </summary>
        public IEnumerable<Snippet> Snippets(Guid language)
        {
            var folders = new List<string>();
            using (var expansions = Registry.CurrentUser.OpenSubKey(PackageRegistration.Root + @"\Languages\CodeExpansions"))
            {
                foreach (string name in expansions?.GetSubKeyNames() ?? new string[0])
                {
                    using (var key = expansions.OpenSubKey(name))
                    {
                        if (!Guid.TryParse(key.GetValue("") as string, out Guid id) || id != language)
                            continue;
                        string index = Expand(key.GetValue("IndexPath") as string);
                        if (File.Exists(index))
                        {
                            var doc = new XmlDocument();
                            doc.Load(index);
                            folders.AddRange(doc.GetElementsByTagName("DirPath").Cast<XmlNode>().Select(n => Expand(n.InnerText)));
                        }
                        using (var paths = key.OpenSubKey("Paths"))
                            folders.AddRange(paths?.GetValueNames().Select(v => Expand(paths.GetValue(v) as string)) ?? new string[0]);
                    }
                }
            }
            return folders.Where(Directory.Exists).Select(f => Path.GetFullPath(f).TrimEnd(Path.DirectorySeparatorChar)).Distinct()
                .SelectMany(f => Directory.GetFiles(f, "*.snippet")).OrderBy(f => f).SelectMany(Snippet.Load).ToList();
        }

        /// <summary>
        /// %VARIABLE% as Windows sets it (APPDATA is the roaming application data folder), with
        /// the path separator of the platform.
        /// </summary>
        private static string Expand(string path)
        {
            if (path == null)
                return "";
            path = Regex.Replace(path, "%(\\w+)%", m => m.Groups[1].Value.Equals("APPDATA", StringComparison.OrdinalIgnoreCase)
                ? Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) : Environment.GetEnvironmentVariable(m.Groups[1].Value) ?? m.Value);
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        private TextBuffer BufferOf(IVsTextView view, out TextView textView)
        {
            textView = (TextView)StandIn.TargetOf(view);
            textView.Buffer.ExpansionView = textView;
            textView.Buffer.ExpansionManager = this;
            return textView.Buffer;
        }

        /// <summary>
        /// The language's snippets, as the code completion list asks for their shortcuts.
        /// </summary>
        public int EnumerateExpansions(Guid guidLang, int fShortcutOnly, string[] bstrTypes, int iCountTypes, int fIncludeNULLType, int fIncludeDuplicates, out IVsExpansionEnumeration pEnum)
        {
            pEnum = StandIn.For<IVsExpansionEnumeration>(new ExpansionEnumeration(Snippets(guidLang)
                .Where(s => fShortcutOnly == 0 || !string.IsNullOrEmpty(s.Shortcut))
                .Select(s => new VsExpansion { path = s.Path, title = s.Title, shortcut = s.Shortcut })));
            return VSConstants.S_OK;
        }

        public int GetExpansionByShortcut(IVsExpansionClient pClient, Guid guidLang, string szShortcut, IVsTextView pView, TextSpan[] ts, int fShowDisambiguationUI, out string pszExpansionPath, out string pszTitle)
        {
            BufferOf(pView, out _);
            var found = Snippets(guidLang).FirstOrDefault(s => string.Equals(s.Shortcut, szShortcut, StringComparison.OrdinalIgnoreCase));
            pszExpansionPath = found?.Path;
            pszTitle = found?.Title;
            return found == null ? VSConstants.E_FAIL : VSConstants.S_OK;
        }

        /// <summary>
        /// The picker offers the snippets of the types asked for; the chosen one goes to the
        /// client. For Surround With, the selection is what the snippet surrounds.
        /// </summary>
        public int InvokeInsertionUI(IVsTextView pView, IVsExpansionClient pClient, Guid guidLang, string[] bstrTypes, int iCountTypes, int fIncludeNULLType,
            string[] bstrKinds, int iCountKinds, int fIncludeNULLKind, string bstrPrefixText, string bstrCompletionChar)
        {
            var buffer = BufferOf(pView, out TextView view);
            var types = bstrTypes?.Take(iCountTypes).ToList() ?? new List<string>();
            var offered = Snippets(guidLang).Where(s => types.Count == 0 || s.Types.Intersect(types).Any() || fIncludeNULLType != 0 && s.Types.Count == 0).ToList();
            Offered.Clear();
            Offered.AddRange(offered.Select(s => s.Title));
            string choice = Choices.Count > 0 ? Choices.Dequeue() : null;
            var chosen = offered.FirstOrDefault(s => s.Title == choice);
            if (chosen == null)
                return VSConstants.S_OK;
            var selection = new TextSpan[1];
            view.GetSelectionSpan(selection);
            bool selected = selection[0].iStartLine != selection[0].iEndLine || selection[0].iStartIndex != selection[0].iEndIndex;
            buffer.SurroundSpan = types.Contains("SurroundsWith") && selected ? selection[0] : (TextSpan?)null;
            try
            {
                return pClient.OnItemChosen(chosen.Title, chosen.Path);
            }
            finally
            {
                buffer.SurroundSpan = null;
            }
        }

        public int GetSnippetShortCutKeybindingState(out int fBound) { fBound = 1; return VSConstants.S_OK; }
    }

    /// <summary>
    /// The buffer's IVsExpansion: inserts a snippet at a span, or around the selection the picker
    /// was given for Surround With.
    /// </summary>
    public partial class TextBuffer
    {
        internal TextView ExpansionView;
        internal ExpansionManager ExpansionManager;
        internal TextSpan? SurroundSpan;
        public ExpansionSession Expansion { get; private set; }

        public int InsertNamedExpansion(string bstrTitle, string bstrPath, TextSpan tsInsertPos, IVsExpansionClient pExpansionClient, Guid guidLang, int fShowDisambiguationUI, out IVsExpansionSession pSession)
        {
            pSession = null;
            var snippet = File.Exists(bstrPath) ? Snippet.Load(bstrPath).FirstOrDefault(s => s.Title == bstrTitle) : null;
            if (snippet == null)
                return VSConstants.E_FAIL;
            var session = Expansion = new ExpansionSession(this, snippet, pExpansionClient, ExpansionManager?.SpacesPerTab(guidLang) ?? 0);
            pSession = session.Session;
            return session.Insert(SurroundSpan ?? tsInsertPos);
        }
    }

    /// <summary>
    /// An inserted snippet: its span, the places of its fields and of $end$, kept in step with the
    /// edits of the buffer, and the functions of its fields.
    /// </summary>
    public class ExpansionSession : IVsTextLinesEvents
    {
        /// <summary>
        /// A place in the buffer. A text inserted right at it goes before a start and after an
        /// end, so fields keep their own text; when the session sets a field, the order of the
        /// places decides between places at the same offset.
        /// </summary>
        private class Place { public int Offset; public bool IsEnd; public int Order; }

        private class Field
        {
            public string Id, Value, Function;
            public bool Editable;
            public XmlElement FunctionNode;
            public IVsExpansionFunction Func;
            public readonly List<Place[]> Marks = new List<Place[]>();
        }

        private readonly TextBuffer _buffer;
        private readonly Snippet _snippet;
        private readonly IVsExpansionClient _client;
        private readonly int _spacesPerTab;
        private readonly List<Field> _fields = new List<Field>();
        private readonly List<Place> _places = new List<Place>();
        private Place _start, _end, _caret;
        private Place _owner;
        private int _length, _current = -1;
        private uint _cookie;
        private bool _ended;

        public ExpansionSession(TextBuffer buffer, Snippet snippet, IVsExpansionClient client, int spacesPerTab)
        {
            _buffer = buffer;
            _spacesPerTab = spacesPerTab;
            _snippet = snippet;
            _client = client;
            var declarations = snippet.Element["Snippet"]?["Declarations"];
            foreach (XmlElement literal in declarations?.ChildNodes.OfType<XmlElement>() ?? Enumerable.Empty<XmlElement>())
            {
                _fields.Add(new Field
                {
                    Id = literal["ID"]?.InnerText, Value = literal["Default"]?.InnerText ?? "", FunctionNode = literal["Function"],
                    Function = literal["Function"]?.InnerText, Editable = literal.GetAttribute("Editable") != "false",
                });
            }
        }

        public IVsExpansionSession Session => StandIn.For<IVsExpansionSession>(this);

        /// <summary>
        /// The fields as "id = value", with the list of a list function.
        /// </summary>
        public IEnumerable<string> Describe()
        {
            foreach (var f in _fields)
            {
                string list = "";
                if (f.Func != null && f.Func.GetFunctionType(out uint type) == VSConstants.S_OK && type == (uint)_ExpansionFunctionType.eft_List)
                {
                    f.Func.GetListCount(out int count);
                    list = " [" + string.Join(", ", Enumerable.Range(0, count).Select(i => { f.Func.GetListText(i, out string t); return t; })) + "]";
                }
                GetFieldValue(f.Id, out string value);
                yield return f.Id + " = " + value?.Replace("\r", "").Replace("\n", "\\n") + list + (f.Function != null ? "  (" + f.Function + ")" : "");
            }
        }

        /// <summary>
        /// Inserts the snippet in place of the span: the client is told before and after, the
        /// fields get their values, and the client formats the text. The first field is selected;
        /// without one to edit, the expansion ends at once.
        /// </summary>
        public int Insert(TextSpan span)
        {
            _buffer.GetLineText(span.iStartLine, span.iStartIndex, span.iEndLine, span.iEndIndex, out string selected);
            ErrorHandler.ThrowOnFailure(_client.OnBeforeInsertion(Session));
            string line = _buffer.GetLine(span.iStartLine);
            string indent = line.Substring(0, line.Length - line.TrimStart(' ', '\t').Length);
            string text = Render(snippetCode(), indent, selected, span.iStartIndex);
            _buffer.GetPositionOfLineIndex(span.iStartLine, span.iStartIndex, out int offset);
            foreach (var p in _places)
                p.Offset += offset;
            _buffer.Replace(span.iStartLine, span.iStartIndex, span.iEndLine, span.iEndIndex, text);
            _buffer.GetSize(out _length);
            _buffer.Get(typeof(IVsTextLinesEvents)).Advise(this, out _cookie);

            foreach (var f in _fields.Where(f => f.FunctionNode != null))
                _client.GetExpansionFunction(StandIn.For<MSXML.IXMLDOMNode>(new XmlText(f.FunctionNode.OuterXml)), f.Id, out f.Func);
            foreach (var f in _fields.Where(f => f.Func != null))
                if (f.Func.GetDefaultValue(out string value, out int has) == VSConstants.S_OK && has != 0)
                    SetField(f, value);

            _client.FormatSpan(_buffer.Lines, new[] { Span(_start, _end) });
            _client.OnAfterInsertion(Session);
            if (Editable().Any())
                GoToNextExpansionField(0);
            else
                EndCurrentExpansion(0);
            return VSConstants.S_OK;
        }

        private string snippetCode() => _snippet.Element["Snippet"]?["Code"]?.InnerText ?? "";

        /// <summary>
        /// The code with the values of its fields, $selected$ and $$; the lines after the first
        /// are indented as the line of the insertion, and tabs become spaces when the language
        /// inserts spaces. The places are offsets into the text.
        /// </summary>
        private string Render(string code, string indent, string selected, int column)
        {
            string newLine = NewLine();
            var text = new StringBuilder();
            int lineStart = -column;
            _start = Add(0, false, int.MinValue);
            for (int i = 0; i < code.Length; i++)
            {
                if (code[i] == '\r')
                    continue;
                if (code[i] == '\n')
                {
                    text.Append(newLine);
                    lineStart = text.Length;
                    if (i + 1 < code.Length)
                        text.Append(indent);
                    continue;
                }
                if (code[i] == '\t' && _spacesPerTab > 0)
                {
                    text.Append(' ', _spacesPerTab - (text.Length - lineStart) % _spacesPerTab);
                    continue;
                }
                int close = code[i] == '$' ? code.IndexOf('$', i + 1) : -1;
                if (close < 0)
                {
                    text.Append(code[i]);
                    continue;
                }
                string id = code.Substring(i + 1, close - i - 1);
                var field = _fields.FirstOrDefault(f => f.Id == id);
                if (id == "end")
                    _caret = Add(text.Length, false, i);
                else if (id == "selected")
                    text.Append(selected);
                else if (field != null)
                {
                    var start = Add(text.Length, false, i);
                    text.Append(field.Value);
                    field.Marks.Add(new[] { start, Add(text.Length, true, i) });
                }
                else
                    text.Append(id.Length == 0 ? "$" : "$" + id + "$");
                i = close;
            }
            _end = Add(text.Length, true, int.MaxValue);
            return text.ToString();
        }

        private Place Add(int offset, bool isEnd, int order)
        {
            var p = new Place { Offset = offset, IsEnd = isEnd, Order = order };
            _places.Add(p);
            return p;
        }

        private string NewLine()
        {
            string text = _buffer.Text;
            int i = text.IndexOf('\n');
            return i > 0 && text[i - 1] == '\r' ? "\r\n" : i >= 0 ? "\n" : Environment.NewLine;
        }

        private TextSpan Span(Place start, Place end)
        {
            _buffer.GetLineIndexOfPosition(start.Offset, out int startLine, out int startCol);
            _buffer.GetLineIndexOfPosition(end.Offset, out int endLine, out int endCol);
            return new TextSpan { iStartLine = startLine, iStartIndex = startCol, iEndLine = endLine, iEndIndex = endCol };
        }

        /// <summary>
        /// Sets a field as the user does: every place of it gets the value, and the functions that
        /// ask for it are queried again.
        /// </summary>
        public void SetField(string id, string value) => SetField(_fields.First(f => f.Id == id), value);

        private void SetField(Field field, string value, int depth = 0)
        {
            GetFieldValue(field.Id, out string old);
            field.Value = value;
            foreach (var mark in field.Marks)
            {
                var span = Span(mark[0], mark[1]);
                _owner = mark[0];
                _buffer.Replace(span.iStartLine, span.iStartIndex, span.iEndLine, span.iEndIndex, value);
                _owner = null;
            }
            if (old == value || depth > 8)
                return;
            foreach (var f in _fields.Where(f => f.Func != null && f != field))
            {
                if (f.Func.FieldChanged(field.Id, out int requery) == VSConstants.S_OK && requery != 0
                    && f.Func.GetCurrentValue(out string v, out int has) == VSConstants.S_OK && has != 0)
                {
                    SetField(f, v, depth + 1);
                    // The client formats the field's new text, as it formatted the inserted snippet.
                    foreach (var mark in f.Marks)
                        _client.FormatSpan(_buffer.Lines, new[] { Span(mark[0], mark[1]) });
                }
            }
        }

        private List<Field> Editable() => _fields.Where(f => f.Editable && f.Marks.Count > 0).ToList();

        // IVsTextLinesEvents: the places move with the edits of the buffer.
        public void OnChangeLineText(TextLineChange[] pTextLineChange, int fLast)
        {
            var c = pTextLineChange[0];
            _buffer.GetSize(out int length);
            int delta = length - _length;
            _length = length;
            _buffer.GetPositionOfLineIndex(c.iStartLine, c.iStartIndex, out int start);
            _buffer.GetPositionOfLineIndex(c.iNewEndLine, c.iNewEndIndex, out int newEnd);
            int oldEnd = newEnd - delta;
            foreach (var p in _places)
            {
                if (p.Offset < start)
                    continue;
                if (start == oldEnd && p.Offset == start)
                {
                    // Text inserted right at the place.
                    bool after = _owner == null ? !p.IsEnd : p.Order > _owner.Order || p.Order == _owner.Order && p.IsEnd;
                    if (after)
                        p.Offset += delta;
                }
                else if (p.Offset >= oldEnd)
                    p.Offset += delta;
                else
                    p.Offset = p.IsEnd ? newEnd : start;
            }
        }

        public void OnChangeLineAttributes(int iFirstLine, int iLastLine) { }

        // IVsExpansionSession
        public int GetSnippetSpan(TextSpan[] pts) { pts[0] = Span(_start, _end); return VSConstants.S_OK; }
        public int GetEndSpan(TextSpan[] pts) { pts[0] = Span(_caret ?? _end, _caret ?? _end); return VSConstants.S_OK; }

        public int GetFieldValue(string bstrFieldName, out string pbstrValue)
        {
            var field = _fields.FirstOrDefault(f => f.Id == bstrFieldName);
            pbstrValue = field?.Value;
            if (field == null)
                return VSConstants.E_INVALIDARG;
            if (field.Marks.Count > 0 && !_ended)
            {
                var span = Span(field.Marks[0][0], field.Marks[0][1]);
                _buffer.GetLineText(span.iStartLine, span.iStartIndex, span.iEndLine, span.iEndIndex, out pbstrValue);
            }
            return VSConstants.S_OK;
        }

        public int GetFieldSpan(string bstrField, TextSpan[] ptsSpan)
        {
            var field = _fields.FirstOrDefault(f => f.Id == bstrField && f.Marks.Count > 0);
            if (field == null)
                return VSConstants.E_INVALIDARG;
            ptsSpan[0] = Span(field.Marks[0][0], field.Marks[0][1]);
            return VSConstants.S_OK;
        }

        public int SetFieldDefault(string bstrFieldName, string bstrNewValue)
        {
            var field = _fields.FirstOrDefault(f => f.Id == bstrFieldName);
            if (field == null)
                return VSConstants.E_INVALIDARG;
            field.Value = bstrNewValue;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Selects the next field to edit; after the last one, the expansion ends when asked to,
        /// or the first field is selected again.
        /// </summary>
        public int GoToNextExpansionField(int fCommitIfLast) => GoTo(_current + 1, fCommitIfLast != 0);

        public int GoToPreviousExpansionField() => GoTo(_current - 1, false);

        private int GoTo(int index, bool commitIfLast)
        {
            var editable = Editable();
            if (_ended || editable.Count == 0)
                return VSConstants.E_FAIL;
            if (index >= editable.Count && commitIfLast)
                return EndCurrentExpansion(0);
            _current = (index + editable.Count) % editable.Count;
            var span = Span(editable[_current].Marks[0][0], editable[_current].Marks[0][1]);
            _buffer.ExpansionView?.SetSelection(span.iStartLine, span.iStartIndex, span.iEndLine, span.iEndIndex);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Ends the expansion; the caret goes to $end$ (or the end of the snippet) unless it is to
        /// stay, and the client is told.
        /// </summary>
        public int EndCurrentExpansion(int fLeaveCaret)
        {
            if (_ended)
                return VSConstants.S_OK;
            _ended = true;
            _buffer.Get(typeof(IVsTextLinesEvents)).Unadvise(_cookie);
            if (fLeaveCaret == 0)
            {
                var caret = Span(_caret ?? _end, _caret ?? _end);
                _buffer.ExpansionView?.SetCaretPos(caret.iStartLine, caret.iStartIndex);
            }
            return _client.EndExpansion();
        }

        /// <summary>
        /// A snippet function's XML node, as the client reads it.
        /// </summary>
        private class XmlText
        {
            public XmlText(string xml) { this.xml = xml; }
            public string xml { get; }
        }
    }
}
