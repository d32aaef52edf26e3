/*
 * Represents one node of a Verilog scope tree, linking it to its tree, its parent and an
 * associated symbol. New child nodes are created through AddChild, which ties each one to this
 * node and to the same tree. Symbol lookup searches this node first and can then walk up the
 * parent chain. GetFirstNonLogicalScope climbs past logical scopes to the nearest enclosing real
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using Dravotro.Core.Language.Verilog.Parsing;
using Dravotro.Core.Language.Vhdl.Parsing;
using System.Collections;
using Dravotro.Common;

namespace PrinoRia.LanguagePackage.Verilog.Parser
{
  // ##############################################################################################

  public class VerilogCodeScope : V3sCodeScope<VerilogScopeTree, VerilogCodeScope , VerilogSymbolBase,
    V3sString, VerilogSymbolContainer>
  {

    // ----------------------------------------------------------------------------------

    public VerilogCodeScope(VerilogScopeTree scopeTree, SourceLocation start, V3sString label, V3sString name, ScopeType type,
      int level, VerilogCodeScope parent, VerilogSymbolBase associatedSymbol)
      : base(scopeTree, start, label, name, type, level, parent, associatedSymbol)
    {

    }

    // ----------------------------------------------------------------------------------

    public VerilogCodeScope AddChild(SourceLocation start, V3sCsString label, V3sCsString name, ScopeType type, int level, 
      VerilogSymbolBase associatedSymbol)
    {
      // The child shares this node's ScopeTree and takes this node as its parent; the level comes
      // from the caller and is not derived from this node's level.
      var item = new VerilogCodeScope(ScopeTree, start, label, name, type, level, this, associatedSymbol);
      AddChild(item);
      return item;
    }

    // ----------------------------------------------------------------------------------

    public VerilogCodeScope GetFirstNonLogicalScope()
    {
      var scope = this;
      // Climbs while the current scope is logical. For example, logical block inside logical block
      // inside module returns the module. If every ancestor is logical, the walk passes the root
      // to null and this node is returned instead.
      while (scope?.Type.IsLogicalScope == true)
        scope = scope.Parent;

      return scope ?? this;
    }

    // ----------------------------------------------------------------------------------

    public override IEnumerable<VerilogSymbolBase> GetAllVisibleSymbols(bool includeParents, bool includeAssociated, bool includeSymbols, bool includeReferences, V3sString name, Func<VerilogSymbolBase, bool> filter)
    {
      if (includeSymbols)
      {
        // Only includeSymbols, includeParents, name and filter affect the result. Matches in this
        // scope come first, so nearer declarations come before ones from enclosing scopes.
        foreach (var symbol in Symbols.FilterByName(name.AsCsString()).Where(filter))
          yield return symbol;

        if (includeParents && Parent != null)
        {
          // The recursive call always passes true for parents, so the search continues up to the
          // root once it starts.
          foreach (var symbol in Parent.GetAllVisibleSymbols(true, true, true, false, name, filter))
            yield return symbol;
        }
      }
    }

    // ----------------------------------------------------------------------------------
  }

  // ##############################################################################################
}
