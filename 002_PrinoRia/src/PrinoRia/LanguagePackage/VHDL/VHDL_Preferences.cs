/*
 * Hooks VHDL into the Visual Studio editor. The colorizer points the shared line scanner at a line
 * before each base colorizing call. The source supplies comment syntax, keyword style, completion,
 * formatting and smart indentation. The view filter handles Find All References and Rename.
 * Settings are read from V3sCore.Settings when each call runs, except the view filter's tab
 * options, which are read at construction.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Dravotro.Common;
using Dravotro.Core.Types;
using PrinoRia.ProjectPackage.Preferences;
using PrinoRia.ProjectPackage.ToolWindows;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Construction;

namespace PrinoRia.LanguagePackage.VHDL
{
    public class VhdlColorizer : V3sColorizer
    {
        public VhdlColorizer(Microsoft.VisualStudio.Package.LanguageService/*!*/ svc, Microsoft.VisualStudio.TextManager.Interop.IVsTextLines/*!*/ buffer, Microsoft.VisualStudio.Package.IScanner/*!*/ scanner) : base(svc, buffer, scanner) { }

        public override Microsoft.VisualStudio.Package.TokenInfo[] GetLineInfo(Microsoft.VisualStudio.TextManager.Interop.IVsTextLines buffer, int line, Microsoft.VisualStudio.TextManager.Interop.IVsTextColorState colorState)
        {
            // The lock keeps setting the scanner line and running the base call as one step, so no
            // other call can move the shared scanner in between.
            lock (this)
            {
                if (Scanner != null) ((VhdlLineScanner)Scanner).SetSourceLine(line);
                return base.GetLineInfo(buffer, line, colorState);
            }
        }

        public override int ColorizeLine(int line, int length, IntPtr ptr, int state, uint[] attrs)
        {
            lock (this)
            {
                if (Scanner != null) ((VhdlLineScanner)Scanner).SetSourceLine(line);
                return base.ColorizeLine(line, length, ptr, state, attrs);
            }
        }
    }

    public class VhdlSource : V3sSource
    {
        private Microsoft.VisualStudio.Package.MethodData _methodData;

        #region Constructors

        public VhdlSource(Microsoft.VisualStudio.Package.Source src) : this(src.LanguageService, src.GetTextLines(), src.GetColorizer()) { }

        public VhdlSource(Microsoft.VisualStudio.Package.LanguageService lang, Microsoft.VisualStudio.TextManager.Interop.IVsTextLines tl, Microsoft.VisualStudio.Package.Colorizer col) : base(lang, tl, col)
        {
            IsDirty = false;
        }
        #endregion

        public override Microsoft.VisualStudio.Package.CommentInfo GetCommentFormat()
        {
            // VHDL line comments start with "--"; UseLineComments makes comment commands prefix
            // each line rather than wrap a block.
            return new Microsoft.VisualStudio.Package.CommentInfo { LineStart = "--", BlockStart = "/*", BlockEnd = "*/", UseLineComments = true };
        }

        public override Microsoft.VisualStudio.Package.MethodData CreateMethodData()
        {
            // Keeps the latest MethodData so GetMethodData can return it; GetMethodData returns
            // null until this runs.
            _methodData = base.CreateMethodData();
            return _methodData;
        }

        public Microsoft.VisualStudio.Package.MethodData GetMethodData()
        {
            return _methodData;
        }

        public override CodeFormatKeywordStyle GetKeywordStyle()
        {
            // Automatic defers to AutoKeywordStyle from the base; any other setting is used as is.
            return V3sCore.Settings.Vhdl.CodeFormattingKeywordStyle == CodeFormatKeywordStyle.Automatic ? AutoKeywordStyle : V3sCore.Settings.Vhdl.CodeFormattingKeywordStyle;
        }

        public override Microsoft.VisualStudio.Package.CompletionSet CreateCompletionSet()
        {
            return new DravotroCompletionSet(V3sCore.Lang.Vhdl.LangService.GetImageList(), this);
        }

        public override void ReformatSpan(Microsoft.VisualStudio.Package.EditArray mgr, Microsoft.VisualStudio.TextManager.Interop.TextSpan span)
        {
            // check if the user wants to configure the formatting before the file gets changed
            if (!ShowFormattingPopup || new FormattingForm().ShowDialog() == DialogResult.OK)
            {
                Features.VhdlCodeFormatter f = new Features.VhdlCodeFormatter(this);
                // The span must be tokenized before the keyword and symbol passes, which work on
                // those tokens.
                f.Tokenize(span);
                // apply features from code formatter
                if (V3sCore.Settings.UserOptions.LocalFormatKeyword.Item1) f.FormatKeywords(V3sCore.Settings.UserOptions.LocalFormatKeyword.Item2);
                // Library and custom symbol capitalization are independent; each is passed as
                // InvalidNull when its option is off.
                f.FormatSymbols(V3sCore.Settings.UserOptions.LocalFormatLibSymbols.Item1 ? V3sCore.Settings.UserOptions.LocalFormatLibSymbols.Item2 : CodeFormatLibraryCapitalization.InvalidNull, V3sCore.Settings.UserOptions.LocalFormatCustomSymbols.Item1 ? V3sCore.Settings.UserOptions.LocalFormatCustomSymbols.Item2 : CodeFormatLibraryCapitalization.InvalidNull);
                // format the file using the default formatter built in into VS, as the tokenizer messes up some indentation and this formatter is very good
                if (V3sCore.Settings.UserOptions.LocalFormatIndentation) base.ReformatSpan(mgr, span);
            }

        }

        protected override IV3sSmartIndent CreateSmartIndent()
        {
            return new Dravotro.Core.Language.Vhdl.VhdlSmartIndent(GetText());
        }
    }

    public class VhdlViewFilter : DravotroViewFilter
    {
        /// <summary>
        /// Tab settings are captured once here, so later setting changes apply only to new views.
        /// </summary>
        public VhdlViewFilter(Microsoft.VisualStudio.Package.CodeWindowManager mgr, Microsoft.VisualStudio.TextManager.Interop.IVsTextView view) : base(mgr, view, V3sCore.Settings.Vhdl.InsertTabs, V3sCore.Settings.Vhdl.TabSize) { }

        protected override bool HandlePreExecInternal(ref Guid guidCmdGroup, uint nCmdId) => false;

        protected override bool HandlePostExecInternal(ref Guid guidCmdGroup, uint nCmdId) => false;

        protected override bool HandleFindAllReferences()
        {
            // The caret line and index become a SourceLocation with an absolute position, used to
            // find the enclosing scope.
            TextView.GetCaretPos(out int line, out int index);

            var location = new SourceLocation(Source.GetPositionOfLineIndex(line, index), line, index);
            VhdlAuthoringScope.IsProcOrFuncCall((V3sCore.ScopeTreeManager.GetFile(Source.GetFilePath())?.FileScope as Dravotro.Core.Scope.VhdlFileScope)?.Tree?.GetScopeOfLocation(location), location);

            // Symbols under the caret go to the find-references window; returning true marks the
            // command as handled.
            V3sFindReferences.ShowFindReferences(
                new VhdlCodeProcessor(TextView).GetSymbolsAtLocation(Source.GetFilePath(), line, index).ToVhdlList());

            return true;
        }

        protected override bool HandleRenameSymbol()
        {
            TextView.GetCaretPos(out int line, out int index);
            var codeProcessor = new VhdlCodeProcessor(TextView);
            var tokenInfo = codeProcessor.GetTokenInfoAtLocation(line, index);
            // A missing token, a non-identifier, or the library name work is rejected with a
            // message box, and true is still returned so the command counts as handled.
            if (tokenInfo == null || tokenInfo.Type != Microsoft.VisualStudio.Package.TokenType.Identifier || tokenInfo.Text.Lower == "work")
            {
                ShellHelper.ShowMessageBox("Error", "Please select a valid identifier/symbol for renaming.", MessageBoxIcon.Error, MessageBoxButtons.OK);
                return true;
            }
            // The result of the rename dialog becomes the handled result.
            return DravotroRenameSymbol.ShowRenameSymbol(Source, codeProcessor.GetSymbolsAtLocation(Source.GetFilePath(), line, index));
        }
    }
}
