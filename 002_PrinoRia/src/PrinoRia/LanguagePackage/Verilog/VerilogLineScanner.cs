/*
 * Lexes one Verilog token per call and fills the editor's TokenInfo with its span, color, type and
 * IntelliSense triggers. It scans nothing when the license lacks Verilog support, parsing is
 * disabled or the content type is not Verilog. With SystemVerilog enabled, it also builds the
 * dotted name in front of the cursor across parentheses. It adds member-select and parameter
 * triggers and recolors identifiers by resolving them in the file's scope tree.
 */
using System;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using PrinoRia.LanguagePackage.Verilog.Parser;
using Dravotro.Core.Types;
using Dravotro.Common;
using Dravotro.Core.Language.Verilog.Parsing;
using Dravotro.Core.Scope;

namespace PrinoRia.LanguagePackage.Verilog
{
  // ##############################################################################################

  public class VerilogLineScanner : V3sLineScanner
  {
    /// <summary>
    /// Holds the most recently returned token.
    /// </summary>
    V3sTokenInfo _lastToken;

    // ------------------------------------------------------------------------------
    // # CTOR

    public VerilogLineScanner(IVsTextLines buffer) : base(buffer)
    {
      // The lexer carries the line state across calls through the ref state argument.
      _lexer = new VerilogLexer();
    }

    // ------------------------------------------------------------------------------
    // # SCANNER INTERFACE IMPLEMENTATION

    public override bool ScanTokenAndProvideInfoAboutIt(TokenInfo tokenInfo, ref int state)
    {
      // Do not execute if the corresponding license feature is not supported with the current config
      if (!V3sCore.License.SupportsFeature(Dravotro.Common.Licensing.LicenseFeatures.VerilogSupport))
        return false;

      // If parsing was disabled for this source, abort here
      if (V3sCore.ScopeTreeManager.GetProperty(Filename, V3sNodeProperties.ParsingOptions) == ParsingOptionProperty.None.Name ||
          V3sCore.ScopeTreeManager.GetProperty(Filename, V3sNodeProperties.ContentTypeProperty) != ContentTypeProperty.Verilog.Name)
        return false;

      V3sTokenInfo token;
      try
      {
        // Any exception from the lexer is logged and ends the scan of this line by returning
        // false.
        token = _lexer.NextToken(ref state);
      }
      catch (Exception ex)
      {
        var ex1 = new V3sException(ex.Message, ex);
        V3sCore.Log.Write(ex.Message + Environment.NewLine + ex.StackTrace);
        return false;
      }

      if (token != null)
      {
        var trigger = token.Trigger;
        var v3sColor = token.V3sColor;
        var type = token.Type;

        // General Path

        tokenInfo.StartIndex = token.StartIndex;
        // The token span is copied before any mode check, so even syntax-highlight-only sources
        // get token positions.
        tokenInfo.EndIndex = token.EndIndex;

        // In syntax-highlight-only mode the lexer's own color and triggers are kept unchanged.
        if (V3sCore.ScopeTreeManager.GetProperty(Filename, V3sNodeProperties.ParsingOptions) == ParsingOptionProperty.SyntaxHighlightOnly.Name)
        {
          // do nothing - this is only for the manual parse like for documentation generation
        }
        else if (V3sCore.Settings.General.EnableSystemVerilog)
        {
          // An opening parenthesis saves the name built so far and starts a new one. The matching
          // ")" restores it below, so "a.b(x)" ends with "a.b" again.
          if (token.Text.Value == "(")
          {
            _selectedNameStack.Push(_selectedName);
            _selectedName = "";
          }

          // Collect the name before the cursor of a hierarchical path and methods
          if ((string.IsNullOrEmpty(_selectedName) && token.V3sColor.IsIdentifier) ||
              (!string.IsNullOrEmpty(_selectedName) && !_selectedName.EndsWith(".") && (string)token.Text == ".") ||
              (!string.IsNullOrEmpty(_selectedName) && _selectedName.EndsWith(".") && (string)token.Text != "."))
          {
            // The name grows by alternating an identifier and a dot. For example, "top", ".",
            // "sub" gives "top.sub", while "top", "sub" resets the name to empty.
            _selectedName += token.Text;
          }
          else
            _selectedName = "";

          // A ")" with nothing saved on the stack leaves the name reset.
          if ((string)token.Text == ")" && _selectedNameStack.Count > 0)
            _selectedName = _selectedNameStack.Pop();
           
          // Set/remove triggers depending on context (declarations, method parameters) and language element color
          switch ((string)token.Text)
          {
            // Both the apostrophe and the dot start member selection.
            case "'" :
            case "." :
              trigger |= TokenTriggers.MemberSelect;
              break;

            case "(":
              trigger |= TokenTriggers.ParameterStart | TokenTriggers.MatchBraces;
              break;

            case ")":
              trigger |= TokenTriggers.ParameterEnd | TokenTriggers.MatchBraces;
              break;

            case ",":
              trigger |= TokenTriggers.ParameterNext;
              break;
          }

          // Attributes keep the lexer's color; only plain identifiers are resolved against the
          // scope tree.
          if (token.V3sColor != V3sTokenColor.VerilogAttribute)
          {
            if (token.V3sColor == V3sTokenColor.VerilogIdentifier)
            {
              VerilogSymbolBase sym = null;

              // If the file has no scope or no scope covers the token, the identifier keeps its
              // lexer color.
              V3sCore.ScopeTreeManager.TryGetFileScope<VerilogFileScope>(Filename, out VerilogFileScope scope);
              var scopeAtLoc = scope?.Tree?.GetScopeOfLocation(token.GetSourceLocation());

              if (scopeAtLoc != null)
              {
                var tokenString = (string)token.Text;
                var loc = token.GetSourceLocation();
                // The absolute buffer offset is computed so that the symbol lookup gets a full
                // source location.
                _buffer.GetPositionOfLineIndex(loc.Line, loc.Column, out int position);
                loc = new SourceLocation(position, loc.Line, loc.Column);

                // The first matching visible symbol decides the color through its TokenColorIndex.
                sym = VerilogSymbolProcessor.GetFirstElement(scopeAtLoc, (V3sCsString)tokenString, true, true, loc);
              }

              if (sym != null)
                v3sColor = sym.TokenColorIndex;
            }
          }
        }

        _lastToken = token;

        // The editor color is taken from the numeric value of the V3s color, which the identifier
        // lookup may have replaced.
        tokenInfo.Color = (TokenColor)v3sColor.Value;
        tokenInfo.Type = type;
        tokenInfo.Trigger = trigger;

        return true;
      }
      // A null token means the line has no more tokens.
      return false;
    }
  }

  // ##############################################################################################
}
