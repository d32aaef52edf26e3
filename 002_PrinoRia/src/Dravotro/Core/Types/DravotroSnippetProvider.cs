/*
 * Specialises the MPF expansion provider for snippet sessions. Most overrides pass straight to the
 * base. Command handling intercepts TAB and BACKTAB to move between snippet fields and flags
 * snippet mode globally. Ending template editing and formatting inside a snippet are tied to the
 * owning V3sSource.
 */
using System;
using System.Xml;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;

namespace Dravotro.Core.Types
{
    public abstract class DravotroSnippetProvider : ExpansionProvider
    {
        /// <summary>
        /// Kept to reach members only V3sSource has, Reparse and ShowFormattingPopup, which the
        /// base Source type lacks.
        /// </summary>
        private readonly V3sSource _source;
        protected DravotroSnippetProvider(Source src) : base(src)
        {
            // Null when src is not a DravotroSource; EndTemplateEditing and FormatSpan would then
            // throw.
            _source = src as V3sSource;
        }

        /// <summary>
        /// Like most overrides here, this only forwards to ExpansionProvider; HandlePreExec,
        /// EndTemplateEditing and FormatSpan are the ones that add behaviour.
        /// </summary>
        public override bool GetFieldSpan(string field, out TextSpan pts)
        {
            return base.GetFieldSpan(field, out pts);
        }

        public override bool GetFieldValue(string field, out string value)
        {
            return base.GetFieldValue(field, out value);
        }

        public override TextSpan GetExpansionSpan()
        {
            return base.GetExpansionSpan();
        }

        public override bool HandleQueryStatus(ref Guid guidCmdGroup, uint nCmdId, out int hr)
        {
            return base.HandleQueryStatus(ref guidCmdGroup, nCmdId, out hr);
        }

        public override bool InsertNamedExpansion(IVsTextView view, string title, string path, TextSpan pos,
            bool showDisambiguationUI)
        {
            return base.InsertNamedExpansion(view, title, path, pos, showDisambiguationUI);
        }

        public override bool InsertSpecificExpansion(IVsTextView view, XmlElement snippet, TextSpan pos,
            string relativePath)
        {
            return base.InsertSpecificExpansion(view, snippet, pos, relativePath);
        }

        public override int OnItemChosen(string pszTitle, string pszPath)
        {
            return base.OnItemChosen(pszTitle, pszPath);
        }

        public override int PositionCaretForEditing(IVsTextLines pBuffer, TextSpan[] ts)
        {
            return base.PositionCaretForEditing(pBuffer, ts);
        }

        public override bool HandlePostExec(ref Guid guidCmdGroup, uint nCmdId, uint nCmdexecopt, bool commit,
            IntPtr pvaIn, IntPtr pvaOut)
        {
            return base.HandlePostExec(ref guidCmdGroup, nCmdId, nCmdexecopt, commit, pvaIn, pvaOut);
        }

        public override bool HandlePreExec(ref Guid guidCmdGroup, uint nCmdId, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            // Marks snippet mode for every command reaching the expansion session;
            // DravotroViewFilter.ExecCommand clears it.
            V3sCore.SnippetsModeActive = true;

            // Grab cmd id 
            if (guidCmdGroup == typeof(VSConstants.VSStd2KCmdID).GUID)
            {

                // Both cases return true, so neither the base provider nor the editor sees these
                // keys; other commands, and other command groups, fall through to the base
                // handler.
                switch ((VSConstants.VSStd2KCmdID) nCmdId)
                {
                    case VSConstants.VSStd2KCmdID.TAB: // Next Field!
                        ExpansionSession.GoToNextExpansionField(0);
                        return true;

                    case VSConstants.VSStd2KCmdID.BACKTAB: // Prev Field!
                        ExpansionSession.GoToPreviousExpansionField();
                        return true;

                    default:
                        break;
                }
            }

            return base.HandlePreExec(ref guidCmdGroup, nCmdId, nCmdexecopt, pvaIn, pvaOut);
        }


        public override int OnBeforeInsertion(IVsExpansionSession session)
        {
            return base.OnBeforeInsertion(session);
        }

        public override int OnAfterInsertion(IVsExpansionSession session)
        {
            return base.OnAfterInsertion(session);
        }

        public override void EndTemplateEditing(bool leaveCaret)
        {
            // MPF also ends editing when the source is disposed on close, with no template open;
            // a reparse then would bring the closed file back into the scope tree.
            bool editing = InTemplateEditingMode;
            base.EndTemplateEditing(leaveCaret);

            // Ensure the buffer looks legit
            if (editing)
                _source.Reparse();
        }

        public override int FormatSpan(IVsTextLines buffer, TextSpan[] ts)
        {
            // Formatting that runs as part of snippet insertion never shows the formatting popup,
            // whatever the user's popup option is.
            _source.ShowFormattingPopup = false;
            return base.FormatSpan(buffer, ts);
        }
    }
}
