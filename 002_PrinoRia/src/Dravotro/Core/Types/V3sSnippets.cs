/*
 * Supplies the computed fields and pick lists for VHDL code snippets, along with the shared
 * editor-buffer behaviour for the language. Each ExpansionFunction subclass answers the snippet
 * engine for one placeholder. Some build a cached list of choices from the symbols held by
 * V3sCore.ScopeTreeManager or a VhdlScopeTree. Others turn the value of another field into
 * generated VHDL, such as port declarations, generic and port maps, or case branches, indented
 * from the column where the snippet starts. V3sSource wraps comment, uncomment, reformat and smart
 * indentation in undo units, and keeps a change-count snapshot that decides when a reparse is due.
 */
using System;
using System.Linq;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

using Dravotro.Common;
using Dravotro.Core;
using Dravotro.Core.Language.Vhdl;
using Dravotro.Core.Language.Vhdl.Parsing;
using EnvDTE80;
using PrinoRia;
using Dravotro.Core.Scope;
using static Dravotro.Common.DteHelper;
using PrinoRia.ProjectPackage.Preferences;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace Dravotro.Core.Types
{
    /// <summary>
    /// Takes an entity name from the first argument and looks for an entity symbol with that name
    /// in every scope tree. If one is found, it returns that entity's port declaration indented to
    /// the snippet's line; otherwise it returns an empty string.
    /// </summary>
    public class SnippetFuncComponentBody : ExpansionFunction
    {
        public SnippetFuncComponentBody(ExpansionProvider provider) : base(provider)
        {
        }


        public override string GetCurrentValue()
        {

            V3sCiString vhdlString = "";
            SymbolEntity entity = null;
            if (this.ExpansionProvider?.ExpansionSession != null)
            {
                // The argument is trimmed so that surrounding blanks in the field do not stop the
                // name from matching below.
                vhdlString = this.GetArgument(0).Trim();

                var list = V3sCore.ScopeTreeManager.GetAllSymbols(sym => sym.TypeId == SymbolTypeID.Entity);
                // If several entities share the name, the first in list order is used; if none
                // match, entity stays null and the method returns "".
                list = list.Where(m => m.Name == vhdlString).ToVhdlList();
                if (list.Count > 0)
                    entity = list.First() as SymbolEntity;
            }

            if (entity != null)
            {
                TextSpan span = this.ExpansionProvider.GetExpansionSpan();
                // The column of the first non-blank character on the snippet's start line is the
                // base indentation, so the generated lines line up with the snippet.
                int startOfLine = this.ExpansionProvider.TextView.GetLine(span.iStartLine).IndexOfFirstNoneWhitespace();

                return entity.GetPortDeclaration(startOfLine);
        
            }

            return "";
        }
    }

    /// <summary>
    /// Keeps only the part after the last qualifier. "work.counter" gives "counter" and "entity
    /// counter" gives "counter". The dot test comes first, so "entity work.counter" also gives
    /// "counter".
    /// </summary>
    public class SnippetFuncName : ExpansionFunction
    {
        public SnippetFuncName(ExpansionProvider provider) : base(provider)
        {
        }


        public override string GetCurrentValue()
        {

            string text = "";
            if (this.ExpansionProvider != null && this.ExpansionProvider.ExpansionSession != null)
            {
                text = this.GetArgument(0).Trim();
                if (text.Contains("."))
                    text = text.Substring(text.LastIndexOf('.') + 1);
                else if (text.Contains(" "))
                    text = text.Substring(text.LastIndexOf(' ') + 1);

                return text;
            }

            return "";
        }


    }

    /// <summary>
    /// Offers a pick list of the components visible in _scope followed by every entity from all
    /// scope trees. The list is built on the first request and reused afterwards.
    /// </summary>
    public class SnippetFuncInstanceList : ExpansionFunction
    {

        private readonly VhdlScopeTree _scope;
        private string[] _entities;

        public SnippetFuncInstanceList(ExpansionProvider provider, VhdlScopeTree scope) : base(provider)
        {
            _scope = scope;
        }

        public override string[] GetIntellisenseList()
        {
            if (_entities == null)
            {
                VhdlSymbolList list = null;
                list = this.GetSymbolListByName(_scope, "*");
                list = list.Where(m => m.TypeId == SymbolTypeID.Component).ToVhdlList();
                // Entities are taken from every scope tree, not only _scope, so entities in other
                // files can be picked as well.
                list.Add(V3sCore.ScopeTreeManager.GetAllSymbols(sym => sym.TypeId == SymbolTypeID.Entity));

                // Components sort before entities. Components are then ordered by name, and
                // entities by "library.name", so entities from the same library stay together.
                list.Sort((e1, e2) =>
                {
                    if (e1.TypeId == SymbolTypeID.Component && e2.TypeId == SymbolTypeID.Entity)
                        return -1;
                    else if (e1.TypeId == SymbolTypeID.Entity && e2.TypeId == SymbolTypeID.Component)
                        return 1;
                    else if (e1.TypeId == SymbolTypeID.Entity)
                        return (e1.Scope.ScopeTree.FileScope.Library + "." + e1.CodeCompletionName).CompareTo(e2.Scope.ScopeTree.FileScope.Library + "." + e2.CodeCompletionName);
                    else
                        return e1.CodeCompletionName.CompareTo(e2.CodeCompletionName);
                });

                int i = 0;
                this._entities = new string[list.Count];
                foreach (VhdlSymbolBase entity in list)
                {
                    // Entities are listed as "entity lib.name", for example "entity work.counter".
                    // SnippetFuncInstanceBody strips that prefix and resolves the dotted name.
                    // Components are listed by bare name.
                    if (entity.TypeId == SymbolTypeID.Entity)
                        this._entities[i] = "entity " + entity.Scope.ScopeTree.FileScope.Library + "." + entity.CodeCompletionName;
                    else
                        this._entities[i] = entity.CodeCompletionName;
                    i++;
                }
            }


            return this._entities;
        }

        public override string GetCurrentValue()
        {

            // The current and default values are both the fixed placeholder "MyComponent".
            return "MyComponent";
        }

        public override string GetDefaultValue()
        {
            return "MyComponent";
        }
    }

    /// <summary>
    /// Resolves the component or entity chosen in the first argument at the snippet's position and
    /// generates its generic map and port map.
    /// </summary>
    public class SnippetFuncInstanceBody : ExpansionFunction
    {


        private VhdlScopeTree _scope;


        public SnippetFuncInstanceBody(ExpansionProvider provider, VhdlScopeTree scope) : base(provider)
        {
            this._scope = scope;
        }




        public override string GetCurrentValue()
        {

            V3sCiString vhdlString = "";
            VhdlSymbolBase entity = null;
            if (this.ExpansionProvider != null && this.ExpansionProvider.ExpansionSession != null)
            {
                vhdlString = this.GetArgument(0).Trim();
                // The prefix test uses the lower-cased form, so "Entity work.cnt" also becomes
                // "work.cnt". The slice is taken from the original value, so the name keeps its
                // own casing.
                if (vhdlString.Lower.StartsWith("entity "))
                    vhdlString = vhdlString.Value.Substring("entity ".Length);
                else if (vhdlString.Lower.StartsWith("component "))
                    vhdlString = vhdlString.Value.Substring("component ".Length);

                TextSpan[] spanArray = new TextSpan[1];
                // The snippet's start position is the location for the scope lookup, so visibility
                // is resolved where the instance is being inserted.
                this.ExpansionProvider.ExpansionSession.GetSnippetSpan(spanArray);



                SourceLocation location = new SourceLocation(0, spanArray[0].iStartLine, spanArray[0].iStartIndex);
                var scope = this._scope.GetScopeOfLocation(location);

                // A dotted name such as "work.cnt" is resolved as a selected name and its last
                // element is used, with an invalid result turned into null. A simple name is
                // looked up directly in the scope.
                if (vhdlString.Value.Contains("."))
                {
                    entity = VhdlSymbolProcessor.ResolveSelectedName(scope, vhdlString, location).Last().InvalidToNull();
                }
                else
                    entity = VhdlSymbolProcessor.GetFirstElement(scope, vhdlString, true, true, location);
                
            }

            int startOfLine = this.ExpansionProvider.TextView.GetLine(this.ExpansionProvider.GetExpansionSpan().iStartLine).IndexOfFirstNoneWhitespace();
            // If nothing was resolved, entity is null and CreateInstanceBody returns an empty
            // string.
            return CreateInstanceBody(entity, startOfLine);

        }


        /// <summary>
        /// Builds the association text for an entity or component; any other symbol, or null, gives
        /// "". With identity set, every signal generic is mapped to its own name instead of its
        /// default value.
        /// </summary>
        public static string CreateInstanceBody(VhdlSymbolBase inst, int start, bool identity = false)
        {
            if (inst != null && inst.TypeId.HasAnyFlagOf(SymbolTypeID.Entity, SymbolTypeID.Component))
            {
                string text = "";



                var gens = new VhdlSymbolList(inst.Children.Where(child => child.IsGeneric));
                // Ports are the signal children whose category is a port, excluding generics, so
                // no child is placed in both maps.
                var copts = new VhdlSymbolList(inst.Children.Where(child => child.TypeId == SymbolTypeID.Signal && ((SymbolSignal)child).Category.IsPort() && !child.IsGeneric));


                int lastIndent = -1;


                // One padding width is shared by both maps so every "=>" lines up. For example,
                // generics "W" and ports "clk" and "data_in" pad every name to 7 characters.
                int maxNameLen = Math.Max(gens.GetMaxNameLength(), copts.GetMaxNameLength());

                if (gens.Count > 0)
                {
                    // lastIndent starts at -1 for the first header and is set to 1 once a map is
                    // written. A port map that follows a generic map therefore gets the same level
                    // as that map's closing parenthesis.
                    text += VhdlSmartIndent.CreateIndent(start, lastIndent) + "generic map (" + Environment.NewLine;

                    foreach (VhdlSymbolBase child in gens)
                    {
                        string val = "";
                        if (child.TypeId == SymbolTypeID.Signal)
                        {
                            var symc = (SymbolSignal)child;
                            // A generic WIDTH with default 8 gives "WIDTH => 8". With no default,
                            // or when identity is set, it gives "WIDTH => WIDTH". Type and
                            // subroutine generics map to their own names, and any other kind gets
                            // an empty value.
                            val = (string)(identity || symc.DefaultValue.IsNullOrEmpty() ? symc.Name : symc.DefaultValue);
                        }
                        else if (child.TypeId == SymbolTypeID.Type)
                            val = child.Name;
                        else if (child.TypeId == SymbolTypeID.Subroutine)
                            val = child.Name;

                        text += VhdlSmartIndent.CreateIndent(start, 2) + child.CodeCompletionName.PadRight(maxNameLen) + " => " + val + "," + Environment.NewLine;
                    }
                    text = text.RemoveLastChar(',');
                    // The generic map closes with ")" and no semicolon because the port map
                    // continues the same statement. The port map closes with ");".
                    text += VhdlSmartIndent.CreateIndent(start, 1) + ")" + Environment.NewLine;
                    lastIndent = 1;
                }


                if (copts.Count > 0)
                {
                    text += VhdlSmartIndent.CreateIndent(start, lastIndent) + "port map (" + Environment.NewLine;

                    foreach (SymbolSignal optChild in copts)
                    {
                        // Each port is associated with a signal of the same name, for example "clk
                        // => clk".
                        text += VhdlSmartIndent.CreateIndent(start, 2) + optChild.CodeCompletionName.PadRight(maxNameLen) + " => " + optChild.CodeCompletionName + "," + Environment.NewLine;
                    }
                    text = text.RemoveLastChar(',');
                    text += VhdlSmartIndent.CreateIndent(start, 1) + ");" + Environment.NewLine;
                    lastIndent = 1;
                }
                return text;

            }


            return "";




        }



    }


    /// <summary>
    /// Lists the names of package declarations (heads, not bodies) from all scope trees, sorted by
    /// name. The list is built once per instance.
    /// </summary>
    public class SnippetFuncPackageList : ExpansionFunction
    {
        private string[] _pkgs;
        public SnippetFuncPackageList(ExpansionProvider provider) : base(provider)
        {
        }

        public override string[] GetIntellisenseList()
        {
            if (_pkgs == null)
            {
                _pkgs = V3sCore.ScopeTreeManager.GetAllSymbols(sym => sym.TypeId == SymbolTypeID.Package)
                        .Where(m => ((SymbolPackage)m).Category == SymbolPackage.PackageCategory.PackageHead)
                        .OrderBy(it => it.CodeCompletionName)
                        .Select(it => it.CodeCompletionName)
                        .ToArray();
            }
            return _pkgs;
        }

        public override string GetCurrentValue()
        {
            return null;
        }
    }


    /// <summary>
    /// Lists the names of signals whose type is an enumeration, sorted and cached after the first
    /// request.
    /// </summary>
    public class SnippetFuncEnumVars : ExpansionFunction
    {
        private readonly VhdlScopeTree _scope;
        private string[] _enumVars;

        public SnippetFuncEnumVars(ExpansionProvider provider, VhdlScopeTree scope) : base(provider)
        {
            _scope = scope;
        }

        public override string[] GetIntellisenseList()
        {
            if (_enumVars == null)
            {
                VhdlSymbolList list = null;
                list = this.GetSymbolListByName(_scope, "*");
                if (list.Count == 0)
                {
                    // If the lookup in _scope returns nothing, the symbol list is taken from all
                    // type symbols in every scope tree instead.
                    list = new VhdlSymbolList(V3sCore.ScopeTreeManager.GetAllSymbols(sym => sym.TypeId == SymbolTypeID.Type));
                }

                // Distinct runs after Select, so two signals named "state" in different scopes
                // appear once.
                _enumVars = list.Where(m => m.TypeId == SymbolTypeID.Signal && ((SymbolSignal)m).GetCorrespondingType() != null && ((SymbolSignal)m).GetCorrespondingType().Category == SymbolType.TypeCategory.Enum)
                .OrderBy(it => it.CodeCompletionName)
                .Select(it => it.CodeCompletionName)
                .Distinct()
                .ToArray();

            }
            return _enumVars;
        }

        public override string GetCurrentValue()
        {
            return "myVariable";
        }

        public override string GetDefaultValue()
        {
            return "myVariable";
        }


    }


    /// <summary>
    /// For the variable named in the first argument, emits one branch per literal of its
    /// enumeration type. Each branch is a "when literal =&gt;" line followed by an indented empty
    /// line. For literals IDLE and RUN, that gives four lines.
    /// </summary>
    public class SnippetFuncCaseBody : ExpansionFunction
    {
        private readonly VhdlScopeTree _scope;

        public SnippetFuncCaseBody(ExpansionProvider provider, VhdlScopeTree scope) : base(provider)
        {
            _scope = scope;
        }



        public override string GetCurrentValue()
        {

            string text = "";
            SymbolSignal enumVar = null;
            if (this.ExpansionProvider != null && this.ExpansionProvider.ExpansionSession != null)
            {
                VhdlSymbolList list = null;
                text = this.GetArgument(0).Trim();
                list = this.GetSymbolListByName(_scope, text);
                // Only the first symbol found under the name is checked; if it is not an
                // enumeration-typed signal, no branches are produced.
                if (list.Count > 0)
                    enumVar = list.First() as SymbolSignal;
            }

            if (enumVar != null && enumVar.GetCorrespondingType() != null && enumVar.GetCorrespondingType().Category == SymbolType.TypeCategory.Enum)
            {
                TextSpan span = this.ExpansionProvider.GetExpansionSpan();
                int startOfLine = ExpansionProvider.TextView.GetLine(span.iStartLine).IndexOfFirstNoneWhitespace();


                string content = "";
                int lastIndent = -1;

                foreach (var item in enumVar.GetCorrespondingType().Children)
                {
                    content += VhdlSmartIndent.CreateIndent(startOfLine, lastIndent) + "when " + item.CodeCompletionName + " =>" + Environment.NewLine;
                    content += VhdlSmartIndent.CreateIndent(startOfLine, 2) + Environment.NewLine;
                    lastIndent = 1;
                }

                return content;

            }

            // A lookup miss, or a type that is not an enumeration, returns a single space rather
            // than an empty string.
            return " ";
        }



    }

    /// <summary>
    /// Returns the file name given to the constructor unchanged.
    /// </summary>
    public class SnippetFuncFilename : ExpansionFunction
    {
        private readonly string _filename;
        public SnippetFuncFilename(ExpansionProvider provider, string filename) : base(provider)
        {
            _filename = filename;
        }

        public override string GetCurrentValue()
        {
            return _filename;
        }


    }

    public class SnippetFuncSeverity : ExpansionFunction
    {
        private string[] _entities;


        public SnippetFuncSeverity(ExpansionProvider provider) : base(provider)
        {
        }

        public override string[] GetIntellisenseList()
        {
            // The capitalization setting is read only when the list is first built, so a later
            // change to it is not seen by this instance.
            if (_entities == null)
            {
                var capitalization = Dravotro.Common.V3sCore.Settings.Vhdl.CodeFormattingLibraryCapitalization;
                _entities = new string[] { "note".Capitalization(capitalization), "warning".Capitalization(capitalization), "error".Capitalization(capitalization), "failure".Capitalization(capitalization) };
            }
            return _entities;
        }

        public override string GetCurrentValue()
        {
            return null;
        }
    }

    /// <summary>
    /// The vector types carry the range "(7 downto 0)", eight bits, which matches the
    /// eight-character default that SnippetFuncBaseTypeDefault produces for std_logic_vector.
    /// </summary>
    public class SnippetFuncBaseTypes : ExpansionFunction
    {
        private string[] _entities;


        public SnippetFuncBaseTypes(ExpansionProvider provider) : base(provider)
        {
        }

        public override string[] GetIntellisenseList()
        {
            if (_entities == null)
            {
                var capitalization = Dravotro.Common.V3sCore.Settings.Vhdl.CodeFormattingLibraryCapitalization;
                _entities = new string[] { 
                    "boolean".Capitalization(capitalization), 
                    "integer".Capitalization(capitalization),
                    "natural".Capitalization(capitalization),
                    "signed".Capitalization(capitalization)  + "(7 downto 0)",
                    "std_logic".Capitalization(capitalization),
                    "std_logic_vector".Capitalization(capitalization)+ "(7 downto 0)",
                    "unsigned".Capitalization(capitalization)+ "(7 downto 0)"};
            }
            return _entities;
        }

        public override string GetCurrentValue()
        {
            return null;
        }


    }




    /// <summary>
    /// Chooses an initial value from the type text in the first argument, using case-insensitive
    /// substring tests.
    /// </summary>
    public class SnippetFuncBaseTypeDefault : ExpansionFunction
    {


        public SnippetFuncBaseTypeDefault(ExpansionProvider provider) : base(provider)
        {
        }

        public override string GetCurrentValue()
        {
            string text = this.GetArgument(0);
            if (!string.IsNullOrEmpty(text))
            {

                // std_logic_vector is tested before std_logic because the latter is a substring of
                // the former. "std_logic_vector(7 downto 0)" gives "\"00000000\"".
                if (text.ToLowerFast().Contains("std_logic_vector"))
                    return "\"00000000\"";
                if (text.ToLowerFast().Contains("std_logic"))
                    return "'0'";
                if (text.ToLowerFast().Contains("integer"))
                    return "0";
                if (text.ToLowerFast().Contains("natural"))
                    return "0";
                if (text.ToLowerFast().Contains("boolean"))
                    return "true".Capitalization(Dravotro.Common.V3sCore.Settings.Vhdl.CodeFormattingLibraryCapitalization);
            }
            // Types that match no test, such as signed or unsigned, and an empty argument all fall
            // back to "'0'".
            return "'0'";
        }





    }






    /// <summary>
    /// Abstract base for language buffers. Subclasses supply the keyword style, the completion set
    /// and the smart-indent engine used when keys are typed.
    /// </summary>
    public abstract class V3sSource : Source
    {
        /// <summary>
        /// Snapshot of ChangeCount taken by UpdateChangeCount; NeedsReparse compares the live count
        /// against it.
        /// </summary>
        protected int _lastChangeCount = 0;
        public bool ShowFormattingPopup { get; set; }
        public bool RecolorizeRequest { get; set; }

        public abstract PrinoRia.ProjectPackage.Preferences.CodeFormatKeywordStyle GetKeywordStyle();

        public PrinoRia.ProjectPackage.Preferences.CodeFormatKeywordStyle AutoKeywordStyle { get; set; } = PrinoRia.ProjectPackage.Preferences.CodeFormatKeywordStyle.LowerCase;


        public V3sSource(Source src) : this(src.LanguageService, src.GetTextLines(), src.GetColorizer())
        {
        }

        public V3sSource(LanguageService srv, IVsTextLines buffer, Colorizer colorizer)
            : base(srv, buffer, colorizer)
        {
            // Taking the snapshot here means a freshly opened buffer does not report that it needs
            // a reparse.
            this.UpdateChangeCount();
        }


        public override abstract CompletionSet CreateCompletionSet();
        protected abstract IV3sSmartIndent CreateSmartIndent();

        /// <summary>
        /// Seam for the Mono stand-in of the IDE, where no method tip window can be created: the
        /// method data is then made without one.
        /// </summary>
        public override MethodData CreateMethodData()
        {
            // GetUninitializedObject builds the MethodData without running any constructor, so all
            // of its fields keep their default values.
            try { return base.CreateMethodData(); } catch (NotImplementedException) { return (MethodData)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MethodData)); }
        }

        public void Recolorize(int startLine, int endLine)
        {
            // The recolor is scheduled only when the language service is a V3sLanguageService; the
            // request flag is cleared in every case.
            if (LanguageService is PrinoRia.V3sLanguageService langService)
                langService.ScheduleRecolorize(this, startLine, endLine);

            this.RecolorizeRequest = false;
        }


        public override TextSpan CommentSpan(TextSpan span)
        {
            // Open and Close bracket the commenting so the whole span forms one undo step. Close
            // sits in finally so the unit is closed even if commenting throws.
            UndoOperation undoOperation = new UndoOperation();
            try
            {
                undoOperation.Open("V3sCommentSpanUndo");
                return V3sLineCommenting.CommentLines(span, this);
            }
            finally
            {
                undoOperation.Close();
            }
        }



        public override TextSpan UncommentSpan(TextSpan span)
        {

            // Uses the same undo name as commenting, and the same pattern of closing the unit in
            // finally.
            UndoOperation undoOperation = new UndoOperation();
            try
            {
                undoOperation.Open("V3sCommentSpanUndo");
                return V3sLineCommenting.UncommentLines(span, this);
            }
            finally
            {
                undoOperation.Close();
            }
        }

        public override void ReformatSpan(Microsoft.VisualStudio.Package.EditArray mgr, TextSpan span)
        {

            // Pending edits are applied first so the indentation is computed on the current text.
            if (mgr != null)
                mgr.ApplyEdits();

            UndoOperation undoOperation = new UndoOperation();
            try
            {
                undoOperation.Open("V3sReformatSpanUndo");

                for (int startLine = span.iStartLine; startLine <= span.iEndLine; ++startLine)
                {
                    // A new VhdlSmartIndent is built from the whole text for each line, because it
                    // holds a string and the previous iteration's reindent has just changed the
                    // buffer.
                    VhdlSmartIndent ind1 = new VhdlSmartIndent(GetText());
                    int indentOfLine = ind1.CalculateIndent(startLine);
                    // With trim set, whitespace-only lines are reduced to no indentation at all.
                    this.SetIndentOfLine(indentOfLine, startLine, trim: true);
                }
            }
            finally
            {
                undoOperation.Close();
            }
        }

        public override Microsoft.VisualStudio.Package.DocumentTask CreateErrorTaskItem(TextSpan span, string filename, string message, TaskPriority priority, TaskCategory category, MARKERTYPE markerType, TaskErrorCategory errorCategory)
        {
            return base.CreateErrorTaskItem(span, filename, message, priority, category, markerType, errorCategory);
        }



        public override void OnCommand(IVsTextView textView, VSConstants.VSStd2KCmdID command, char ch)
        {
            // The caret position is read before the base class inserts the character, so it refers
            // to the line being typed on.
            textView.GetCaretPos(out int iline, out int icol);


            // Tab and Return are mapped to characters so that one character test covers them
            // together with typed characters.
            if (command == VSConstants.VSStd2KCmdID.TAB)
                ch = '\t';
            else if (command == VSConstants.VSStd2KCmdID.RETURN)
                ch = '\n';

            bool handledCommand = command == VSConstants.VSStd2KCmdID.TAB || command == VSConstants.VSStd2KCmdID.RETURN || command == VSConstants.VSStd2KCmdID.TYPECHAR;

            if (handledCommand && V3sCore.Settings.General.SmartIndentation)
            {
                // Space, newline and tab trigger reindenting only without Shift, while ')' and ';'
                // trigger it regardless, because && binds tighter than ||.
                if ((" \n\t".Contains(ch) && !System.Windows.Forms.Control.ModifierKeys.HasFlag(System.Windows.Forms.Keys.Shift) || ");".Contains(ch)))
                {

                    var si = CreateSmartIndent();
                    // A null smart-indent engine leaves the line untouched.
                    if (si?.NeedsIndentation(iline, icol) ?? false)
                    {
                        this.SetCorrectLineIndent(iline);
                    }
                }
            }

            // The base handler always runs afterwards, so the typed character is inserted after
            // any indentation change.
            base.OnCommand(textView, command, ch);
        }


        public void ReformatSpan(int startLine, int lineCnt)
        {
            if (lineCnt > 0)
            {
                TextSpan span = new TextSpan();
                span.iStartIndex = 0;
                span.iStartLine = startLine;
                span.iEndLine = startLine + lineCnt - 1;
                span.iEndIndex = Utils.ClampNegative(this.GetLineLength(span.iEndLine) - 1);
                ReformatSpan(null, span);
            }
        }


        public void SetCorrectLineIndent(int line)
        {
            VhdlSmartIndent vhdlIndent = new VhdlSmartIndent(this.GetText());
            // Block handling gets the first chance. Only when it returns false is the computed
            // indent applied, without trimming.
            if (!vhdlIndent.HandleBlockIndent(line, this))
            {
                int newIndent = vhdlIndent.CalculateIndent(line);
                this.SetIndentOfLine(newIndent, line, false);
            }
        }


        /// <summary>
        /// Replaces the line's leading whitespace with the indentation for the given width.
        /// </summary>
        public void SetIndentOfLine(int spaces, int line, bool trim)
        {
            // Check, if there was already an indentation and if yes delete it first
            string lineText = GetLine(line);
            int indent = VhdlSmartIndent.GetIndent(lineText);

            int firstNoneWhitespace = lineText.IndexOfFirstNoneWhitespace(0);
            // A line that is blank or all whitespace has no non-blank character, so its full
            // length marks where the indentation ends.
            if (firstNoneWhitespace == -1)
                firstNoneWhitespace = lineText.Length;

            if (trim && lineText.TrimEnd(' ', '\t').Length == 0)
                spaces = 0;


            // Lines whose indentation already matches are not rewritten.
            if (indent != spaces)
            {
                TextSpan span = new TextSpan();
                span.iStartIndex = 0;
                span.iStartLine = line;
                span.iEndLine = line;
                // The end of the replaced span is the smaller of the measured indent and the first
                // non-blank column, so the replacement never reaches into the line's text.
                span.iEndIndex = Math.Min(indent, firstNoneWhitespace);
                SetText(span, VhdlSmartIndent.CreateIndent(spaces, 0));
            }
        }



        public void UpdateChangeCount()
        {
            _lastChangeCount = this.ChangeCount;
        }

        public bool NeedsReparse()
        {
            // Stays true after any edit until UpdateChangeCount takes a new snapshot.
            return _lastChangeCount < this.ChangeCount;
        }




        public void SaveToFile()
        {
            SaveToFile(this.GetFilePath());
        }
        public void SaveToFile(string file)
        {
            // File.WriteAllText writes the whole buffer text and replaces any existing content,
            // using UTF-8 without a byte order mark.
            System.IO.File.WriteAllText(file, this.GetText());
        }




        public void Refresh(bool colorize, bool parse)
        {
            // Without a language service, nothing happens. Recoloring needs both the colorize
            // argument and a pending RecolorizeRequest.
            if (this.LanguageService != null)
            {
                if (colorize && RecolorizeRequest)
                    this.Recolorize(-1, -1);
                if (parse)
                    BeginParse();
            }
        }



        public void Reparse()
        {
            // Parses synchronously by the buffer's file path, unlike Refresh, which starts the
            // service's own parse through BeginParse.
            V3sCore.Lang.ParseFileSync(this.GetFilePath());
        }



        public void TrimLine(int lineNr)
        {
            // Line numbers outside the buffer are ignored.
            if (lineNr < 0 || lineNr >= GetLineCount())
                return;

            string line = GetLine(lineNr);
            string trimmedLine = line.TrimEnd(' ', '\t');
            // Only trailing spaces and tabs are removed, and the buffer is edited only when
            // something changed.
            if (line != trimmedLine)
            {
                TextSpan span = new TextSpan();
                span.iEndLine = lineNr;
                span.iStartLine = lineNr;
                span.iStartIndex = 0;
                span.iEndIndex = line.Length;
                this.SetText(span, trimmedLine);
            }
        }



        public override void OnIdle(bool periodic)
        {
            base.OnIdle(periodic);
        }

    }




}
