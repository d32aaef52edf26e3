/*
 * Looks up Verilog symbols by name, starting from a code scope, and returns either the first match
 * or every match. Both public lookups return early on an empty name and pass a fresh list to one
 * recursive helper. The helper asks the scope for its visible symbols. When that yields nothing,
 * it retries in the scope of the alternate scope tree that contains the midpoint of the original
 * scope.
 */
using System.Linq;

using Dravotro.Common;
using Dravotro.Core.Types;

using PrinoRia.LanguagePackage.Verilog.Parser;

namespace Dravotro.Core.Language.Verilog.Parsing
{
    public static class VerilogSymbolProcessor
    {
        public static VerilogSymbolList ResolveSelectedName(VerilogCodeScope scope, V3sCsString selectedName, SourceLocation location)
        {
            return new VerilogSymbolList();
        }

        public static VerilogSymbolBase GetFirstElement(VerilogCodeScope scope, V3sCsString name, bool lookInParents, bool lookInReferences,
            SourceLocation location = default(SourceLocation))
        {
            if (name.IsEmpty())
            {
                return null;
            }
            VerilogSymbolList ret = new VerilogSymbolList();
            GetElementsInternal(ret, scope, name, lookInParents, lookInReferences, location, true);
            // Count can be positive while the list still holds null entries, so this takes the
            // first non-null entry and can still return null.
            if (ret.Count > 0)
                return ret.FirstOrDefault(it => it != null);
            return null;
        }

        public static VerilogSymbolList GetAllElements(VerilogCodeScope scope, V3sCsString name, bool lookInParents, bool lookInReferences,
            SourceLocation location = default(SourceLocation))
        {
            VerilogSymbolList ret = new VerilogSymbolList();
            if (name.IsEmpty())
            {
                return ret;
            }
            GetElementsInternal(ret, scope, name, lookInParents, lookInReferences, location, false);
            // The helper may add null entries, and these are filtered out here. The result is a
            // new list rather than the one the helper filled.
            return ret.Where(it => it != null).ToVerilogList();
        }

        /// <summary>
        /// Fills ret in place and returns that same list, so callers may ignore the return value.
        /// When findFirst is true, the search stops at the first hit. Otherwise every visible match
        /// from the first scope that yields any is added.
        /// </summary>
        private static VerilogSymbolList GetElementsInternal(VerilogSymbolList ret, VerilogCodeScope scope, V3sCsString name,
            bool lookInParents, bool lookInReferences, SourceLocation location, bool findFirst)
        {
            if (scope == null)
            {
                return ret;
            }
            if (findFirst)
            {
                var res = scope.GetAllVisibleSymbols(lookInParents,
                    true, true, lookInReferences, name, it => true).FirstOrDefault();

                // In find-first mode a hit returns at once, so the alternate tree is never
                // consulted.
                if (res != null)
                {
                    ret.Add(res);
                    return ret;
                }
            }
            else
            {
                var res = scope.GetAllVisibleSymbols(lookInParents,
                    true, true, lookInReferences, name, it => true);
                ret.Add(res);
            }
            // The fallback runs only when nothing has been collected. In all-matches mode, any
            // match in this scope suppresses the alternate lookup entirely.
            if (ret.Count == 0)
            {
                if (scope.ScopeTree.AlternateScopeTree != null)
                {
                    var loc = new SourceLocation(0, (scope.StartLocation.Line + scope.EndLocation.Line) / 2,
                        (scope.StartLocation.Column + scope.EndLocation.Column) / 2);
                    var alternate_scope = scope.ScopeTree.AlternateScopeTree.GetScopeOfLocation(loc);
                    if (alternate_scope != null)
                    {
                        // The recursive call can fall back again through the alternate scope's own
                        // tree, but only while ret is still empty.
                        GetElementsInternal(ret, alternate_scope, name, lookInParents, lookInReferences, location, findFirst);
                        if (findFirst)
                        {
                            return ret;
                        }
                    }
                }
            }

            return ret;
        }

    }
}
