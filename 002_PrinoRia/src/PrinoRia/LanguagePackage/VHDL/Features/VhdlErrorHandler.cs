/*
 * Checks a VHDL file's parse tree for semantic errors: unresolved names, wrong name casing,
 * illegal reads and writes, misuse inside pure functions, missing sensitivity-list entries,
 * duplicate declarations and signals never read or written. CheckForErrors walks the tree on the
 * calling thread and collects name references into batches, and each batch is resolved on a
 * thread-pool worker by CheckErrorInternal. Workers report through AddError, which appends
 * messages under a lock, and they mark resolved signals with ReadFrom and WrittenTo flags.
 * CheckForErrors waits until the job counter drops to zero before CheckUnusedSignals runs, because
 * that pass reads the flags the workers set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Microsoft.VisualStudio.Package;

using Dravotro.Core.Scope;
using Dravotro.Core.Language;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Types;

using Dravotro.Common;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Parser;

using Preferences = PrinoRia.ProjectPackage.Preferences;

namespace PrinoRia.LanguagePackage.VHDL.Features
{
    public class VhdlErrorHandler : DravotroErrorHandler
    {
        /// <summary>
        /// One name reference, captured on the walking thread so that a worker can resolve it
        /// later. Walker is a clone positioned at the reference node. Name is the text used for
        /// lookup, and FullName is the text shown for a failed selected name. NamePrefix is
        /// prepended in messages, and Selected chooses dotted-name resolution over a plain lookup.
        /// </summary>
        private struct CheckErrorStruct
        {
            public V3sFlatTreeWalker Walker;
            public VhdlScopeTree ScopeTree;
            public string Name;
            public string FullName;
            public string NamePrefix;
            public bool Selected;

            public CheckErrorStruct(V3sFlatTreeWalker walker, VhdlScopeTree scopeTree, string name, string fullname, string namePrefix, bool selected)
            {
                Walker = walker;
                ScopeTree = scopeTree;
                Name = name;
                FullName = fullname;
                NamePrefix = namePrefix;
                Selected = selected;
            }
        }

        #region Evaluation
        /// <summary>
        /// Number of references per thread-pool job. CheckForErrors flushes a batch once it holds
        /// at least this many, and CheckWalker sizes its lists with it.
        /// </summary>
        private const int BucketSize = 32;
        /// <summary>
        /// Number of queued batches that have not finished yet. It is incremented before each batch
        /// is queued and decremented in CheckErrorInternal's finally block, so CheckForErrors can
        /// wait for it to reach zero.
        /// </summary>
        private long _jobCnt;
        /// <summary>
        /// Guards _semanticErrors and _errorCnt in AddError, because workers on several pool
        /// threads report errors at the same time.
        /// </summary>
        private object _lock = new object();

        public VhdlErrorHandler(string filename, IV3sScopeTree scopeTree) : base(V3sCore.Settings.Vhdl, filename, scopeTree) { }

        public override void CheckForErrors(V3sFlatTreeNode root)
        {
            // Counting starts from the number of syntax errors, so the MaxErrors cap applies to
            // syntax and semantic errors together. Semantic errors from the previous run are
            // dropped.
            _errorCnt = _scopeTree.SyntaxErrors.Count;
            _semanticErrors.Clear();

            // Check error of local file
            if (root == null)
                return;
            // The walker visits the tree node by node. CheckWalker reads each node, and MoveNext
            // below advances to the next one.
            var walker = root.GetWalker();
            
            // The batch being filled. Once a batch is queued it belongs to its worker, and a new
            // list replaces it here.
            var q = new List<CheckErrorStruct>(BucketSize);
            bool more;

            do
            {
                q.AddRange(CheckWalker(walker));
                // Walking stops when the tree ends or once _errorCnt reaches MaxErrors. Workers
                // raise _errorCnt concurrently, so the cap is only seen after earlier batches have
                // reported, and a few more batches may already be queued.
                more = walker.MoveNext() && _errorCnt < MaxErrors;

                // A batch is sent when it is full, or when walking ends with a partial batch left.
                // For example, 70 references become jobs of 32, 32 and 6. CheckWalker can return
                // several entries at once, so a batch may go slightly past 32.
                if (q.Count >= BucketSize || (!more && q.Count > 0))
                {
                    // The counter is incremented before queueing so that a worker finishing
                    // quickly cannot bring it to zero while walking is still going on.
                    Interlocked.Increment(ref _jobCnt);
                    ThreadPool.QueueUserWorkItem(p => CheckErrorInternal(p), q);
                    q = new List<CheckErrorStruct>(BucketSize);
                }

            } while (more);

            // Polls every 5 ms until every batch has finished. The unused-signal pass depends on
            // the flags set by all workers, so it must not start earlier.
            while (Interlocked.Read(ref _jobCnt) != 0)
                Thread.Sleep(5);
            CheckUnusedSignals();

        }

        /// <summary>
        /// Classifies the node at the walker's position and returns zero or more entries. A simple
        /// or attributed identifier gives one entry. A selected name gives its own entry and,
        /// recursively, entries for names in its parenthesized parts and in a trailing attributed
        /// identifier.
        /// </summary>
        private List<CheckErrorStruct> CheckWalker(V3sFlatTreeWalker walker)
        {
            var queue = new List<CheckErrorStruct>(BucketSize);

            // Initialize some values
            var node = walker.Current;
            // Keeps the node where the reference starts. The stored entry and the parameter scans
            // use this clone, while the text-reading calls below are made on walker itself.
            var walkerClone = walker.Clone();
            string name = "", text = "", prefix = "";
            bool selected = false;

            // Check for error types:
            // 1) A (simple) identifier
            if (node.CheckNodeForName(V3sNodeID.identifier))
            {
                // For a simple identifier, the lookup name and the reported text are the same.
                text = walker.MoveAndGetFullText(false);
                name = text;
            }
            // 2) A prefixed name (selected name as they are actually called)
            else if (node.CheckNodeForName(V3sNodeID.selected_name))
            {
                // The lookup name is read from a separate clone with the flag set to true, and any
                // attribute suffix is then removed from it. The reported text is read from walker
                // with the flag set to false.
                name = walker.Clone().MoveAndGetFullText(true);
                text = walker.MoveAndGetFullText(false);
                name = name.RemoveAttributeFromEnd();
                selected = true;

                // Check if parameters need to be checked as well
                if (name != text)
                {
                    var localWalker = walkerClone.Clone();
                    // For each "(" found at the reference's level, every deeper node until the
                    // level drops back is checked recursively. Names used as arguments therefore
                    // get separate entries.
                    while (localWalker.GotoNodeWithText("(", walkerClone.Current.Level))
                    {
                        var lvl = localWalker.Current.Level;
                        while (localWalker.MoveNext() && localWalker.Current.Level >= lvl)
                            queue.AddRange(CheckWalker(localWalker));
                    }

                    // A fresh clone is used so that the attribute search starts at the reference
                    // again, not where the parameter scan stopped.
                    localWalker = walkerClone.Clone();
                    if (localWalker.GotoNodeWithName(V3sNodeID.attributedIdentifier, walkerClone.Current.Level))
                        queue.AddRange(CheckWalker(localWalker));
                }
            }
            // 3) An attributed identifier
            else if (node.CheckNodeForName(V3sNodeID.attributedIdentifier))
            {
                // Leading quotes are removed for lookup, and one quote is kept as the prefix for
                // messages. For example, text "'high" gives the name "high", and a failed lookup
                // is reported as "'high".
                text = walker.MoveAndGetFullText(false);
                name = text.TrimStart('\'');
                prefix = "'";
            }

            // An empty name means the node was none of the three kinds, so no entry is produced
            // for it.
            if (name != "")
                queue.Add(new CheckErrorStruct(walkerClone.Clone(), _scopeTree as VhdlScopeTree, name, text, prefix, selected));
            return queue;
        }

        /// <summary>
        /// Returns true when scope belongs to a pure subroutine and every symbol in syms is
        /// forbidden there. A symbol is forbidden when it is a non-constant signal, or an impure
        /// non-procedure subroutine, that is not a subroutine parameter, not a member of a type,
        /// not generic, and not declared inside scope. Any other symbol makes the predicate true,
        /// so a single allowed candidate clears the error. An empty list returns false.
        /// </summary>
        bool CheckPureFunctionError(VhdlCodeScope scope, VhdlSymbolList syms)
        {
            if (syms.Count > 0 && scope.AssociatedSymbol?.TypeId == SymbolTypeID.Subroutine && (scope.AssociatedSymbol as SymbolSubroutine).PurityType == SymbolSubroutine.Purity.Pure)
            {
                // If this function is pure, check for global signals
                return syms.Where(x =>
                {
                    if (x.TypeId == SymbolTypeID.Signal || x.TypeId == SymbolTypeID.Subroutine)
                    {
                        if ((x as SymbolSignal)?.Category.IsConstant() != true)
                        {
                            if (!((x as SymbolSignal)?.Category.IsPort() == true && x.Parent?.TypeId == SymbolTypeID.Subroutine))
                            {
                                if (x.Parent?.TypeId != SymbolTypeID.Type)
                                {
                                    if ((x as SymbolSubroutine)?.PurityType != SymbolSubroutine.Purity.Pure)
                                    {
                                        if ((x as SymbolSubroutine)?.SubType != SymbolSubroutine.SubroutineType.Procedure && !x.IsGeneric)
                                            return x.Scope.IsChildOf(scope);
                                    }
                                }
                            }
                        }
                    }
                    return true;
                }).Count() == 0;
            }
            return false;
        }

        /// <summary>
        /// True when the scope lies in a process whose sensitivity list neither is "all" nor names
        /// the signal, and the read is not under a clock edge condition (rising_edge, falling_edge,
        /// 'event). Reads inside a subprogram declared in the process do not count.
        /// </summary>
        private static bool IsMissingFromSensitivityList(VhdlCodeScope scope, SymbolSignal sig, V3sFlatTreeNode read)
        {
            // Climbs to the nearest process, function or procedure scope. If a subprogram is
            // reached first, there is no process, so reads inside subprograms declared within a
            // process are not checked.
            while (scope != null && scope.Type != ScopeType.Process && scope.Type != ScopeType.Function && scope.Type != ScopeType.Procedure)
                scope = scope.Parent;
            // With no enclosing process, or a process without a sensitivity list, there is nothing
            // to check. The keyword "all" is matched in lowercase, while the signal name is
            // compared as written.
            var list = scope?.Type == ScopeType.Process ? (scope.AssociatedSymbol as SymbolProcess)?.TreeNode?.GetWalker().GetAllChildrenByName(V3sNodeID.process_sensitivity_list).FirstOrDefault() : null;
            if (list == null || Terminals(list).Any(n => n.ToLowerFast() == "all" || sig.Name == n))
                return false;
            // Walks up from the read node. At every if or elsif ancestor, its condition is
            // searched for an edge test. The condition != node check skips the branch whose
            // condition contains the read itself. For example, in "process(clk) ... if
            // rising_edge(clk) then q <= d;", the read of d finds rising_edge in an ancestor's
            // condition and gives no error.
            for (var node = read; node.Parent != null; node = node.Parent)
            {
                var condition = node.Parent.Name.MatchesAnyOf("if_main", "if_elsif") ? node.Parent.Children.FirstOrDefault(c => c.Name == "condition") : null;
                if (condition != null && condition != node && Terminals(condition).Any(t => t.ToLowerFast().MatchesAnyOf("rising_edge", "falling_edge", "'event")))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The token texts below the node.
        /// </summary>
        private static IEnumerable<string> Terminals(V3sFlatTreeNode node)
        {
            // The walker starts at node and stops once the level returns to node's level or above,
            // so only descendants are visited. Terminals with null text are skipped. Enumeration
            // is lazy, and each enumeration starts a new walker.
            var walker = node.GetWalker();
            while (walker.MoveNext() && walker.Current.Level > node.Level)
                if (walker.IsTerminal() && walker.Current.Text != null)
                    yield return walker.Current.Text;
        }

        /// <summary>
        /// Worker body for one batch. It resolves each entry, reports errors and sets ReadFrom or
        /// WrittenTo on resolved signals. An exception in one entry is swallowed, and the remaining
        /// entries still run. The finally block decrements the job counter even if the whole batch
        /// fails, so CheckForErrors can always stop waiting.
        /// </summary>
        private void CheckErrorInternal(object p)
        {
            List<CheckErrorStruct> queue = (List<CheckErrorStruct>)p;
            try
            {
                foreach (var item in queue)
                {
                    try
                    {
                        // Works on a fresh clone because the steps below move walker around, while
                        // item.Walker has to stay at the reference node for later checks.
                        var walker = item.Walker.Clone();
                        var oldCurrent = walker.Current;
                        // References whose location maps to no scope are skipped without an error.
                        var testScope = item.ScopeTree.GetScopeOfLocation(oldCurrent.Span.Location);
                        if (testScope == null)
                            continue;

                        // Search
                        VhdlSymbolBase resolvedSymbol = null;
                        bool unresolvedAssociation = false;
                        if (item.Selected)
                        {
                            //Check for call as it is interpreted as a subroutine in the case of attributes that are landed on a selected name in their initial resolving step, e.g. a'VALUE, where a is a signal with a designtype)
                            bool calledAsAttribute = item.Walker.HasFollowerWithName(V3sNodeID.attributedIdentifier, item.Walker.Current.Level);

                            // Check for selected
                            var sel = item.Name.Split('.');
                            var syms = testScope.ResolveSelectedName(item.Name, oldCurrent.Span.Location);
                            // Because && binds tighter than ||, the exception for a last part
                            // "all" only covers an invalid last symbol or too few symbols. An
                            // empty result or an invalid first symbol is always an error. For
                            // example, "work.pkg.all" resolving to two symbols passes, but "a.b"
                            // with only "a" resolved fails.
                            if (syms.Count == 0 || !syms.First().IsValid() || (!syms.Last().IsValid() || syms.Count < sel.Length) && sel.Last().ToLowerFast() != "all")
                            {
                                // Check if only a signal inside a design aggregate could not be resolved. This is fine for unresolvable/generic design aggregates
                                if (syms.Count > 1 && !syms.Last().IsValid())
                                {
                                    var aliasAgg = syms.ResolveAliases()[syms.Count - 2];
                                    if (aliasAgg.TypeId == SymbolTypeID.Signal && (aliasAgg as SymbolSignal).GetCorrespondingType()?.IsGeneric == true)
                                        continue;
                                    else if (aliasAgg is SymbolSubroutine sub && (sub.InstantiatedSubroutine ?? sub).GetReturnType()?.IsGeneric == true)
                                        continue;
                                }
                                AddError(Preferences.CodeCheckType.SymbolNotFound, new SymbolDummy(item.Walker.Current, item.NamePrefix + item.FullName));
                                continue;
                            }
                            // Compares each resolved symbol's declared name with the matching
                            // dotted part, with backslashes trimmed. An exact-text mismatch is
                            // reported as a casing difference. Symbols without a name,
                            // default-library symbols and libraries are exempt.
                            for (int i = 0; i < syms.Count; i++)
                            {
                                if (!syms[i].Name.IsEmpty() && syms[i].Name.Value != sel[i].Trim('\\') && !syms[i].IsDefaultLibSymbol && syms[i].TypeId != SymbolTypeID.Library)
                                    AddError(Preferences.CodeCheckType.SymbolCaseSensitive, new SymbolDummy(oldCurrent), syms[i]);
                            }
                            // The last symbol in the chain is normally the referenced one. When
                            // the chain starts with a signal, that signal is used instead, so its
                            // flags and checks apply.
                            resolvedSymbol = syms.LastOrDefault();
                            if (syms.FirstOrDefault()?.TypeId == SymbolTypeID.Signal) //This can be the case for alias\.TYPEvalue expressions --> alias maps t2bit_vector\ and is resolved to an entity signal (not the package name itself!)
                                resolvedSymbol = syms.FirstOrDefault();


                            if (CheckPureFunctionError(testScope, new VhdlSymbolList(resolvedSymbol)))
                                AddError(Preferences.CodeCheckType.NotAllowedInPureFunction, new SymbolDummy(oldCurrent, item.NamePrefix + item.Name));
                        }
                        else
                        {
                            bool calledAsAttribute = item.Walker.Next?.GetWalker()?.Next.CheckNodeForName(V3sNodeID.attributedIdentifier) == true;

                            // Gathers every declaration with this name that is visible at the
                            // reference location. If none of them is non-null, the name is
                            // unresolved.
                            var syms = testScope.GetAllElements(item.Name, true, true, oldCurrent.Span.Location);
                            if (syms.Count == 0 || syms.All(x => x == null))
                            {
                                AddError(Preferences.CodeCheckType.SymbolNotFound, new SymbolDummy(oldCurrent, item.NamePrefix + item.Name));
                                continue;
                            }

                            if (CheckPureFunctionError(testScope, syms))
                                AddError(Preferences.CodeCheckType.NotAllowedInPureFunction, new SymbolDummy(oldCurrent, item.NamePrefix + item.Name));

                            // If there are several matches, check if the last declaration precedes the symbol
                            if (syms.Count > 1)
                            {
                                // If one candidate is declared at this very node (its location
                                // lies in the node's span), the reference is a declaration, and it
                                // is compared with the other candidates. When no candidate is
                                // declared here, firstSym is null and CheckAlreadyDefined returns
                                // false.
                                var firstSym = syms.Where(it => oldCurrent.Span.Contains(it.Location))?.FirstOrDefault();
                                if (CheckAlreadyDefined(firstSym, syms))
                                    continue;
                            }

                            resolvedSymbol = syms.First();
                            // A casing error needs every candidate to differ from the written
                            // text, so one exact match clears it. The message names the first
                            // candidate.
                            if (syms.All(x => x.Name.Value != item.Name && !x.IsDefaultLibSymbol && x.TypeId != SymbolTypeID.Library))
                                AddError(Preferences.CodeCheckType.SymbolCaseSensitive, new SymbolDummy(oldCurrent), resolvedSymbol);
                        }

                        if (resolvedSymbol != null)
                        {
                            // An alias is followed to its final target, so the checks and flags
                            // below apply to the real symbol.
                            if (resolvedSymbol.TypeId == SymbolTypeID.Alias)
                                resolvedSymbol = (resolvedSymbol as SymbolAlias).GetResolvedAlias().Last();
                            if (resolvedSymbol.TypeId == SymbolTypeID.Signal)
                            {
                                var sig = resolvedSymbol as SymbolSignal;

                                // A signal that is the target of an assignment counts as written
                                // and is never counted as read here.
                                if (IsTargetOfAssignment(walker))
                                {
                                    // Check if symbol is readonly
                                    if (sig.ReadOnly)
                                        AddError(Preferences.CodeCheckType.SymbolIsReadonly, new SymbolDummy(oldCurrent));

                                    // Add assignment flag
                                    unresolvedAssociation.IfFalse(() => { sig.AddFlag(SymbolFlags.WrittenTo); });

                                    // Check if assignment type corresponds to symbol type
                                    walker.GotoParentWithName(V3sNodeID.target);
                                    walker.GotoNodeWithSameOrLowerLevel();
                                    if (walker.Current.CheckNodeForName(V3sNodeID.varAssign) && sig.Category.IsSignal() ||
                                        walker.Current.CheckNodeForName(V3sNodeID.sigAssign) && sig.Category.IsVariable())
                                        AddError(Preferences.CodeCheckType.InvalidAssignmentOperator, new SymbolDummy(oldCurrent), sig);
                                }
                                else
                                {
                                    bool readFrom = false;

                                    // If symbol is being passed to subroutine/instance, it can count as being read from (when it has modifiers like out or inout)
                                    var syms = VhdlSymbolProcessor.GetCalledSymbol(walker.Clone(), testScope, false);
                                    bool renaming = false;
                                    // When the node just above the reference inside an association
                                    // element is an "association" node, the reference names a
                                    // formal in "formal => actual". It is treated as a renaming,
                                    // and no read or write is recorded for it.
                                    if (walker.HasParentWithName("association_element", int.MaxValue))
                                    {
                                        var w = walker.Clone();
                                        w.GotoNodeWithLowerLevel(walker.Current.Level);
                                        if (w.Current.CheckNodeForName("association"))
                                            renaming = true;
                                    }
                                    // References inside a formal parameter list are declarations,
                                    // not uses, so they are not examined as arguments.
                                    if (syms.Count > 0 && !walker.HasParentWithName("formal_parameter_list", int.MaxValue) && !renaming)
                                    {
                                        foreach (var s in syms)
                                        {
                                            if (s != null)
                                            {
                                                VhdlSymbolBase formal = null;
                                                var idx = walker.Current.ParameterIndex;
                                                // A signal used as an actual in a generic map is
                                                // only read.
                                                if (walker.HasParentWithName("generic_map_aspect", int.MaxValue) && walker.HasParentWithName("actual_part", int.MaxValue))
                                                {
                                                    unresolvedAssociation.IfFalse(() => { sig.AddFlag(SymbolFlags.ReadFrom); });
                                                    readFrom = true;
                                                }
                                                else if (s.TypeId.MatchesAnyOf(SymbolTypeID.Subroutine, SymbolTypeID.Instance))
                                                {
                                                    var suba = s as SymbolSubroutine;
                                                    var insta = s as SymbolInstance;
                                                    VhdlSymbolBase parent = null;
                                                    if (suba != null)
                                                        parent = suba.InstantiatedSubroutine ?? suba;
                                                    else if (insta != null)
                                                        parent = insta.GetCorrespondingUnit() ?? insta;

                                                    // Check if it is named association
                                                    bool named = false;
                                                    // In a named association, the formal is the
                                                    // non-generic child whose name matches the
                                                    // identifier in the association element.
                                                    if (walker.HasParentWithName("actual_part", int.MaxValue) && walker.GotoParentWithName(V3sNodeID.association_element))
                                                    {
                                                        if (walker.Current.Children.Any(x => x.Name == "association"))
                                                        {
                                                            var name = walker.GotoNodeByNameAndGetText("identifier", walker.Current.Level);
                                                            formal = parent.Children.Where(x => (V3sString)x.Name == name && !x.IsGeneric).FirstOrDefault();
                                                            named = true;
                                                        }
                                                    }

                                                    // Otherwise it is positional association
                                                    if (!named)
                                                        formal = parent.Children.Where(x => !x.IsGeneric).ElementAtOrDefault(idx);
                                                }
                                                else
                                                {
                                                    // For any other called symbol kind, the argument is
                                                    // treated as a plain read.
                                                    unresolvedAssociation.IfFalse(() => { sig.AddFlag(SymbolFlags.ReadFrom); });
                                                    readFrom = true;
                                                }

                                                // If there's a modifier (in, out, inout), we can check them
                                                if (formal != null && formal.TypeId == SymbolTypeID.Signal && formal != sig)
                                                {
                                                    var psig = formal as SymbolSignal;
                                                    if (psig.Modifier == SymbolSignal.SignalModifier.Input)
                                                    {
                                                        unresolvedAssociation.IfFalse(() => { sig.AddFlag(SymbolFlags.ReadFrom); });
                                                        readFrom = true;
                                                    }
                                                    else if (psig.Modifier == SymbolSignal.SignalModifier.InOut)
                                                    {
                                                        unresolvedAssociation.IfFalse(() => { sig.AddFlag(SymbolFlags.WrittenTo); });
                                                        unresolvedAssociation.IfFalse(() => { sig.AddFlag(SymbolFlags.ReadFrom); });
                                                        readFrom = true;
                                                    }
                                                    else if (psig.Modifier.MatchesAnyOf(SymbolSignal.SignalModifier.Output, SymbolSignal.SignalModifier.Buffer))
                                                        unresolvedAssociation.IfFalse(() => { sig.AddFlag(SymbolFlags.WrittenTo); });
                                                }
                                            }
                                        }
                                    }
                                    else if (!renaming)
                                    {
                                        // In all other cases, we say the symbol has been read from
                                        if (sig.Location.Line != walker.Current.Span.Location.Line || sig.Location.Column != walker.Current.Span.Location.Column)
                                        {
                                            unresolvedAssociation.IfFalse(() => { sig.AddFlag(SymbolFlags.ReadFrom); });
                                            readFrom = true;
                                        }
                                    }
 
                                    // A signal read in a process with a sensitivity list must be named in that list
                                    if (readFrom && sig.Category.IsSignal() && IsMissingFromSensitivityList(testScope, sig, oldCurrent))
                                        AddError(Preferences.CodeCheckType.SymbolNotInSensitivityList, new SymbolDummy(oldCurrent), sig);

                                    // Check if symbol is writeonly
                                    // (if it has been used as target in assignment statement, we omit this check, as it can't be read from)
                                    if (sig.WriteOnly && readFrom)
                                    {
                                        // Make exceptions for inout ports, which can be declared writeonly inside the function subroutines)
                                        if (testScope.Type == ScopeType.Instance && item.Walker.Current.Callee?.Text.ToLowerFast() != "map" && item.Walker.HasParentWithName(V3sNodeID.association_element, int.MaxValue) && !item.Walker.HasParentWithName("actual_part", int.MaxValue))
                                            continue;
                                       
                                        AddError(Preferences.CodeCheckType.SymbolIsWriteonly, new SymbolDummy(oldCurrent), sig);
                                    }
                                }
                            }
                            else if (IsTargetOfAssignment(walker))
                                AddError(Preferences.CodeCheckType.CannotAssignToSymbol, new SymbolDummy(oldCurrent));
                        }

                    }
                    catch { }
                }
            }
            finally
            {
                Interlocked.Decrement(ref _jobCnt);
            }
        }

        /* Uses types Preferences.CodeCheckType & SymbolDummy*/
        protected override void AddError(Preferences.CodeCheckType errorType, IV3sSymbolBase symbol, IV3sSymbolBase reference = null)
        {
            // Builds a message for the check type and records it with the severity configured in
            // the VHDL settings. Severity None suppresses the check. A check type without a case,
            // or InvalidAssignmentOperator without a signal reference, leaves msg null, and
            // nothing is recorded.
            string msg = null;

            var severity = V3sCore.Settings.Vhdl.GetCheckSeverity(errorType);
            if (severity == Preferences.CodeCheckSeverity.None)
                return;
            var sev = severity.ToVsSeverity();

            switch (errorType)
            {
                case Preferences.CodeCheckType.NotAllowedInPureFunction:
                    msg = $"'{symbol.Name}' cannot be used in a pure function (it is defined in another scope, or it is an impure function).";
                    break;
                case Preferences.CodeCheckType.AttributeNotDeclared:
                    msg = "Attribute '" + symbol.Name + "' has not been declared in the associated scope.";
                    break;
                case Preferences.CodeCheckType.InvalidAssignmentOperator:
                    if (reference != null && reference.TypeId == SymbolTypeID.Signal)
                    {
                        SymbolSignal r = reference as SymbolSignal;
                        if (r != null)
                        {
                            // The reference's category decides which operator the message
                            // suggests: variables, port variables and shared variables get ':=',
                            // and everything else gets '<='.
                            if (r.Category == SymbolSignal.SignalCategory.Variable || r.Category == SymbolSignal.SignalCategory.PortVariable || r.Category == SymbolSignal.SignalCategory.SharedVariable)
                                msg = "Use the variable assignment operator ':=' for assignments to variable '" + r.Name + "'.";
                            else
                                msg = "Use the signal assignment operator '<=' for assignments to signal '" + r.Name + "'.";
                        }
                    }
                    break;
                case Preferences.CodeCheckType.LabelsDontMatch:
                    msg = "End-label '" + symbol.Name + "' does not match the original start-label.";
                    if (reference != null)
                        msg += " '" + reference.Name + "'";
                    msg += ".";
                    break;
                case Preferences.CodeCheckType.SymbolIsReadonly:
                    msg = "Symbol '" + symbol.Name + "' is readonly and cannot be modified.";
                    break;
                case Preferences.CodeCheckType.SymbolIsWriteonly:
                    msg = "Symbol '" + symbol.Name + "' is writeonly and cannot be read.";
                    break;
                case Preferences.CodeCheckType.CannotAssignToSymbol:
                    msg = "Symbol '" + symbol.Name + "' cannot be used as target for assignments (no L-value).";
                    break;
                case Preferences.CodeCheckType.RemoveSymbolFromSensitivityList:
                    msg = "Symbol '" + symbol.Name + "' is in the sensitivity list, but is not read within the process.";
                    break;
                case Preferences.CodeCheckType.SymbolAlreadyExists:
                    msg = "Symbol '" + symbol.Name + "' has already been defined.";
                    if (reference != null)
                        msg += " The other definition is located in file '" + Path.GetFileName(reference.Scope.FullPath) + " " + reference.Location.ToString() + "'.";
                    break;
                case Preferences.CodeCheckType.SymbolCaseSensitive:
                    msg = "Symbol '" + symbol.Name + "' differs from its declaration";
                    if (reference != null)
                        msg += " '" + reference.Name + "'";
                    msg += " in character casing.";
                    break;
                case Preferences.CodeCheckType.SymbolNotFound:
                    msg = "Symbol '" + symbol.Name + "' has not been found in the associated scope.";
                    break;
                case Preferences.CodeCheckType.SymbolNotInSensitivityList:
                    msg = "Symbol '" + symbol.Name + "' is not in the sensitivity list, but is read inside the process.";
                    break;
                case Preferences.CodeCheckType.SymbolNotRead:
                    msg = "Symbol '" + symbol.Name + "' is defined, but its value is never read.";
                    break;
                case Preferences.CodeCheckType.SymbolNotWritten:
                    msg = "Symbol '" + symbol.Name + "' is defined, but no value is ever assigned to it.";
                    break;
                case Preferences.CodeCheckType.UnknownAttributeEntity:
                    msg = "Symbol '" + symbol.Name + "' is not declared in the associated scope. Attributes cannot be specified for undeclared symbols.";
                    break;
            }
            if (!string.IsNullOrEmpty(msg))
            {
                try
                {
                    // Workers call this method concurrently, so the list and the counter are
                    // updated together under _lock. The increment feeds the MaxErrors checks in
                    // CheckForErrors and CheckAlreadyDefined, which read _errorCnt without the
                    // lock.
                    Monitor.Enter(_lock);
                    _semanticErrors.Add(new SinkError(msg, Filename, sev, symbol.Span));
                    _errorCnt++;
                }
                finally
                {
                    Monitor.Exit(_lock);
                }
            }
        }

        private bool IsTargetOfAssignment(V3sFlatTreeWalker walker)
        {
            // The reference must lie inside a target node, but not inside a hint+, nameHint+ or
            // paraExpression node. References in those sub-parts of a target are handled as
            // non-targets.
            return (walker.HasParentWithName(V3sNodeID.target, int.MaxValue) &&
                !walker.HasParentWithName("hint+", int.MaxValue) &&
                !walker.HasParentWithName("nameHint+", int.MaxValue) &&
                !walker.HasParentWithName("paraExpression", int.MaxValue));
        }

        /// <summary>
        /// Compares the declaration found at the reference (current) with every other candidate of
        /// the same name. It reports SymbolAlreadyExists for the first pair whose scopes compare as
        /// Matching or Connected, and it returns true then. last is set to current and is not
        /// changed, so each pair is current against one other item. It returns false at once when
        /// current is null or the error cap is reached.
        /// </summary>
        private bool CheckAlreadyDefined(VhdlSymbolBase current, VhdlSymbolList lst)
        {
            if (_errorCnt >= MaxErrors || current == null)
                return false;

            VhdlSymbolBase last = current;
            foreach (var item in lst)
            {
                if (item != null && last != null && item != current)
                {
                    // Exceptions, where it is allowed to declare twice, like in the case of functions & procedures, or the use of a library
                    if (last.TypeId == SymbolTypeID.Type && item.TypeId == SymbolTypeID.Type)
                    {
                        var t1 = last as SymbolType;
                        var t2 = item as SymbolType;
                        // Two types may share a name when the current one is a forward
                        // declaration, or when one is a protected head and the other its protected
                        // body.
                        if (t1.IsForwardDeclaration || t1.Category == SymbolType.TypeCategory.ProtectedHead && t2.Category == SymbolType.TypeCategory.ProtectedBody || t2.Category == SymbolType.TypeCategory.ProtectedHead && t1.Category == SymbolType.TypeCategory.ProtectedBody)
                            continue;
                    }
                    // Subroutine pairs may overload each other, and a library name never clashes.
                    if ((last.TypeId == SymbolTypeID.Subroutine && item.TypeId == SymbolTypeID.Subroutine) ||
                        last.TypeId == SymbolTypeID.Library || item.TypeId == SymbolTypeID.Library)
                        continue;
                    else if (last.TypeId == SymbolTypeID.Subroutine && item.TypeId == SymbolTypeID.Alias)
                    {
                        var t2 = item as SymbolAlias;
                        var allSubs = t2.GetResolvedAlias();
                        // resolvesToOther becomes true as soon as the alias
                        // resolves to something other than aliases or subroutines. In that case
                        // the pair still counts as a clash.
                        bool resolvesToOther = false;
                        // For example, a subroutine and an alias that resolves only to subroutines
                        // or aliases are allowed as an overload pair. An alias reaching a signal
                        // or a type still clashes.
                        foreach (var s in allSubs.Symbols)
                        {
                            if (s.TypeId != SymbolTypeID.Alias && s.TypeId != SymbolTypeID.Subroutine)
                            {
                                resolvesToOther = true;
                                break;
                            }
                        }
                        if (!resolvesToOther) // In the case only aliases on subroutines are found, this is fine
                            continue;
                    }
                    else if ((last.TypeId == SymbolTypeID.Type && item.TypeId == SymbolTypeID.Type) && ((last as SymbolType).IsForwardDeclaration || (item as SymbolType).IsForwardDeclaration))
                        continue; // Those two cases, which can be declared twice when one of the types has been declared as forward declaration (incomplete type)
                    else if (last.TypeId == SymbolTypeID.Alias && item.TypeId == SymbolTypeID.Alias)
                        continue;
                    else if (last.TypeId == SymbolTypeID.Attribute && item.TypeId != SymbolTypeID.Attribute)
                        continue;
                    else if (item.TypeId == SymbolTypeID.Attribute && last.TypeId != SymbolTypeID.Attribute)
                        continue;
                    else if (last.TypeId == SymbolTypeID.Architecture && item.TypeId == SymbolTypeID.Architecture)
                        continue;
                    else if (last.TypeId == SymbolTypeID.Library && item.TypeId == SymbolTypeID.Library)
                        continue;
                    else if (last.TypeId == SymbolTypeID.Component && item.TypeId == SymbolTypeID.Entity)
                        continue;
                    else if (item.TypeId == SymbolTypeID.Component && last.TypeId == SymbolTypeID.Entity)
                        continue;
                    else if (last.TypeId == SymbolTypeID.Package && item.TypeId == SymbolTypeID.Package)
                    {
                        var p1 = last as SymbolPackage;
                        var p2 = item as SymbolPackage;
                        // Two packages with the same name clash only when their categories are
                        // equal.
                        if (p1.Category != p2.Category)
                            continue;
                    }
                    // In the case that a loops iterator constant is called like a global signal that was declared in an outer scope, this is interpreted as a falsely declaration
                    else if (last.Scope.Type == ScopeType.Loop && item.TypeId == SymbolTypeID.Signal && (item as SymbolSignal).Category == SymbolSignal.SignalCategory.Variable)
                        continue;

                    // Enumeration literals may share their name with other literals or with subroutines
                    else if (last.TypeId == SymbolTypeID.Enum && item.TypeId == SymbolTypeID.Enum)
                        continue;
                    else if (last.TypeId == SymbolTypeID.Enum && item.TypeId == SymbolTypeID.Subroutine)
                        continue;
                    else if (last.TypeId == SymbolTypeID.Subroutine && item.TypeId == SymbolTypeID.Enum)
                        continue;
                  
                    // Once no exception applies, only symbols in the same or connected scopes
                    // clash. Symbols with the same name in unrelated scopes are left alone.
                    if (item.Scope.CompareTo(last.Scope).MatchesAnyOf(ScopeComparison.Matching, ScopeComparison.Connected))
                    {
                        AddError(Preferences.CodeCheckType.SymbolAlreadyExists, last, item);
                        return true;
                    }
                }
            }
            return false;
        }

        private void CheckAttributeSpecification(SymbolDummy attName, List<SymbolDummy> names, SymbolDummy entityClass, VhdlCodeScope scope)
        {
            // Takes the first Attribute among all visible declarations of the lowercased attribute
            // name. If there is none, the attribute is reported as undeclared.
            var syms = scope.GetAllElements(attName.Name.Lower, true, true);
            SymbolAttribute att = null;
            foreach (var item in syms)
            {
                if (item.TypeId == SymbolTypeID.Attribute)
                {
                    att = item as SymbolAttribute;
                    break;
                }
            }
            if (att == null)
                AddError(Preferences.CodeCheckType.AttributeNotDeclared, attName);

            // Check, if entity_designator names match entity class. Here, entity, function/procedure, type, subtype, constant, signal, variable, component, label, and unit and
            // the reserved words all are allowed.

            SymbolTypeID typeToCheck = SymbolTypeID.None;
            // Maps the entity class keyword to the symbol kind that each named item must have.
            // Several keywords share a kind: function and procedure map to Subroutine, type and
            // subtype to Type, and constant, signal and variable to Signal. Any other keyword
            // leaves None, and the names are not checked.
            if (!string.IsNullOrEmpty(entityClass.Name))
            {
                switch (entityClass.Name.Lower)
                {
                    case "entity": typeToCheck = SymbolTypeID.Entity; break;
                    case "architecture": typeToCheck = SymbolTypeID.Architecture; break;
                    case "procedure": typeToCheck = SymbolTypeID.Subroutine; break;
                    case "function": typeToCheck = SymbolTypeID.Subroutine; break;
                    case "package": typeToCheck = SymbolTypeID.Package; break;
                    case "type": typeToCheck = SymbolTypeID.Type; break;
                    case "subtype": typeToCheck = SymbolTypeID.Type; break;
                    case "constant": typeToCheck = SymbolTypeID.Signal; break;
                    case "signal": typeToCheck = SymbolTypeID.Signal; break;
                    case "variable": typeToCheck = SymbolTypeID.Signal; break;
                    case "component": typeToCheck = SymbolTypeID.Component; break;
                    case "label": typeToCheck = SymbolTypeID.Label; break;
                    case "units": typeToCheck = SymbolTypeID.Unit; break;
                }
            }
            if (typeToCheck != SymbolTypeID.None)
            {
                foreach (var item in names)
                {
                    // Each name's first visible declaration must exist and have the mapped kind.
                    // For example, a constant listed under the class "signal" passes, because both
                    // map to Signal.
                    var i = scope.GetFirstElement(item.Name, true, false);
                    if (i == null || i.TypeId != typeToCheck)
                        AddError(Preferences.CodeCheckType.UnknownAttributeEntity, item);
                }
            }
        }
        #endregion

        #region Error checking
        /// <summary>
        /// Runs after every worker has finished, using the ReadFrom and WrittenTo flags they set.
        /// It walks every signal symbol in the file's scope tree and reports signals that are never
        /// read and signals that are never written.
        /// </summary>
        private void CheckUnusedSignals()
        {
            var scopeTree = _scopeTree as VhdlScopeTree;

            // V3s library files are allowed to have unused signals
            if (scopeTree.FileScope.IsDravotroLibraryFile)
                return;

            foreach (var item in scopeTree.Root.GetAllChildrenRecursive().Where(x => x.TypeId == SymbolTypeID.Signal).Select(x => x as SymbolSignal))
            {
                // skip record fields, as they are not instantiated
                if ((item.Parent as SymbolType)?.Category.MatchesAnyOf(SymbolType.TypeCategory.Record, SymbolType.TypeCategory.ProtectedHead) == true ||
                    item.Parent?.TypeId == SymbolTypeID.Package ||
                    item.Parent?.TypeId == SymbolTypeID.Component)
                {
                    continue;
                }

                // Skip function subroutines, as they are automatically considered to be implemented/not instantiated
                if (item.Parent?.TypeId == SymbolTypeID.Subroutine && (item.Parent as SymbolSubroutine).ImplementationType == SymbolSubroutine.Implementation.Declaration)
                    continue;

                // Ignore protected types
                if (item.GetCorrespondingType()?.GetResolvedType().Last().Category.IsProtectedType() == true)
                    continue;

                // Not reported as unread when declared writeonly, when a read was flagged, or when
                // its mode is out or buffer, since an output is read outside the file.
                if (!item.WriteOnly && !item.Flags.HasFlag(SymbolFlags.ReadFrom) && !item.Modifier.MatchesAnyOf(SymbolSignal.SignalModifier.Output, SymbolSignal.SignalModifier.Buffer))
                    AddError(Preferences.CodeCheckType.SymbolNotRead, item);

                // Not reported as unwritten when declared readonly or when a write was flagged.
                if (!item.ReadOnly && !item.Flags.HasFlag(SymbolFlags.WrittenTo))
                    AddError(Preferences.CodeCheckType.SymbolNotWritten, item);
            }
        }
        #endregion

    }
}
