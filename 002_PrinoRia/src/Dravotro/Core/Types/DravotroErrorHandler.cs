/*
 * Collects one file's diagnostics and publishes them into its scope tree. Derived classes walk a
 * tree in CheckForErrors and record semantic errors through AddError into _semanticErrors.
 * AssignSemanticErrorsToScopeTree then filters, orders and caps those errors before publishing
 * them. Syntax errors arrive ready-made through AssignSyntaxErrorsToScopeTree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Package;
using Dravotro.Common;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.ProjectPackage.Preferences;

namespace Dravotro.Core.Types
{
    public abstract class DravotroErrorHandler
    {
        /// <summary>
        /// Read once per handler instance, so a later change to the setting only affects handlers
        /// created afterwards.
        /// </summary>
        protected readonly int MaxErrors = V3sCore.Settings.General.MaxErrorMessages;
        protected List<SinkError> _semanticErrors = new List<SinkError>();

        public string Filename { get; }
        protected int _errorCnt;
        protected IV3sScopeTree _scopeTree;
        protected V3sSettings.LanguageOptionsType _options;

        protected DravotroErrorHandler(V3sSettings.LanguageOptionsType options, string filename, IV3sScopeTree scopeTree)
        {
            Filename = filename;
            _scopeTree = scopeTree;
            _options = options;
        }

        public abstract void CheckForErrors(V3sFlatTreeNode root);
        protected abstract void AddError(CodeCheckType errorType, IV3sSymbolBase symbol, IV3sSymbolBase reference = null);

        public void AssignSyntaxErrorsToScopeTree(IEnumerable<SinkError> errors, NotificationOptionProperty notify)
        {
            // The old list is cleared even when notifications are off, so turning them off empties
            // the tree instead of leaving stale entries; a null scope tree turns both calls into
            // no-ops.
            _scopeTree?.SyntaxErrors.Clear();
            if (_options.NotificationsEnabled && notify != NotificationOptionProperty.None)
            {
                _scopeTree?.SyntaxErrors.AddRange(errors);
            }
        }

        public void AssignSemanticErrorsToScopeTree(NotificationOptionProperty notify)
        {
            _scopeTree?.Errors.Clear();
            if (_options.NotificationsEnabled && !notify.MatchesAnyOf(
                NotificationOptionProperty.None,
                NotificationOptionProperty.SyntaxErrorsOnly))
            {
                // With All, warnings are kept; any other mode that reaches here keeps only
                // Severity.Error. Ordering runs before Take, so the cap drops the lowest
                // severities first: a cap of 2 over one error and three warnings keeps the error
                // and the first warning in TextSpanComparer order.
                _scopeTree?.Errors.AddRange(
                    _semanticErrors
                        .Where(x => 
                            notify == NotificationOptionProperty.All || 
                            x.MsgSeverity == Severity.Error
                            )
                        .OrderByDescending(err => err.MsgSeverity) // error, then warnings
                        .ThenBy(err => err.Span, new TextSpanComparer())
                        .Take(MaxErrors));
            }
        }
    }
}
