/*
 * Builds Verilog quick-info tooltips. It lists the syntax errors and other errors whose span
 * contains the cursor, then adds details about a numeric literal under the cursor. SetRequest must
 * run before V3sGetDataTipText, because it supplies the source that every tooltip depends on.
 * Declarations, method tips and goto queries answer with null or empty results.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Dravotro.Common;
using Dravotro.Core.Language.Verilog.Parsing;
using Dravotro.Core.Scope;
using Dravotro.Core.Types;
using System.Windows.Media;
using PrinoRia.LanguagePackage.Verilog.Misc;
using PrinoRia.LanguagePackage.VHDL.Misc;
using PrinoRia.LanguagePackage.VHDL.Parser;

namespace PrinoRia.LanguagePackage.Verilog
{
  // ##############################################################################################

  public class VerilogAuthoringScope : V3sAuthoringScope
  {
    // ----------------------------------------------------------------------------------
    // # LOCAL VARIABLES

    private VerilogTokenList _tokenizedLine;

    // ----------------------------------------------------------------------------------
    // # CTOR

    public VerilogAuthoringScope() : base()
    {

    }

    /// <summary>
    /// Passes the parse request to the base class, unlike the parameterless constructor, which
    /// leaves it to SetRequest.
    /// </summary>
    public VerilogAuthoringScope(ParseRequest request) : base(request)
    {

    }
   
    // ----------------------------------------------------------------------------------
    // # PUBLIC METHODS

    /// <summary>
    ///  This method is called, when V3sAuthoringScope was created without any
    ///  ParseRequest parameters (which is the case for any new scope created).
    ///  The original ParseRequest were set to null and must now be set by this method
    /// </summary>
    /// <param name="request"></param>
    public override void SetRequest(ParseRequest request)
    {
      _request = request;
      // The source is looked up by file name. The 'as' cast gives null when the source is not a
      // VerilogSource, and later tooltips then come back empty.
      _source = Dravotro.Common.V3sCore.Lang.Verilog.LangService.GetSource(_request.FileName) as VerilogSource;
    }

    public override V3sFormatter V3sGetDataTipText(TextSpan selection, out TextSpan span)
    {
      // Only the start of the selection is used as the cursor position.
      var line = selection.iStartLine;
      var col = selection.iStartIndex;
      span = new TextSpan();
      
      // Without a source, the result is an empty formatter and the span stays all zeros.
      if (_source == null)
        return new VerilogFormatter();

      var sloc = new SourceLocation(_source.GetPositionOfLineIndex(line, col), line, col);
      var formatter = new VerilogFormatter();

      // Until an error or number is found, the reported span is a zero-width point at the cursor.
      span.iStartLine = line;
      span.iEndLine = line;
      span.iStartIndex = col;
      span.iEndIndex = col;

      // If no current tree is available for quick info, the tooltip stays empty.
      if (!GetCurrentTree(out VerilogScopeTree tree, ParseReason.QuickInfo))
        return formatter;

      // -------------------------------------------------
      // check for syntax errors
      var list = tree.SyntaxErrors.Where(m => m.Span.Contains(line, col)).ToList();
      foreach (var error in list)
      {
        // When several errors overlap the cursor, the span ends up as the span of the last one
        // listed.
        span = error.Span;

        // A new line separates entries, so the first entry has no blank line before it.
        if (formatter.ContainsText)
          formatter.AddNewLine();

        formatter.AddDescription("Syntax Error: ", Colors.DarkRed, false, true);
        formatter.AddDescription(error.Text.FirstToUpper(), null);
      }

      // -------------------------------------------------
      // check locations for errors
      list = tree.Errors.Where(m => m.Span.Contains(line, col)).ToList();
      foreach (var error in list)
      {
        span = error.Span;
                
        if (formatter.ContainsText)
          formatter.AddNewLine();

        // Unlike syntax errors, these entries are labelled with their severity name.
        formatter.AddDescription(error.MsgSeverity.ToString() + ": ", Colors.DarkRed, false, true);
        formatter.AddDescription(error.Text.FirstToUpper(), null);
      }

      // The separator is added only when at least one error was written, which sets the number
      // details apart from the errors.
      if (formatter.ContainsText)
      {
        formatter.AddSeparatorLine();
        formatter.AddNewLine();
      }

      // The cursor line is tokenized again here, independently of the scope tree.
      _tokenizedLine = new VerilogTokenList(_source, line);
      var token = _tokenizedLine.GetTokenAtColumn(col);
      if (token != null)
      {
        switch (token.Type)
        {
          case TokenType.Literal:
            // Only literals colored as Verilog numbers get details; any other token leaves the
            // error text as it is.
            if (token.V3sColor == V3sTokenColor.VerilogNumber)
            {
              span = token.GetTextSpan();

              // Parsers are tried in order: based number, integer literal, float literal, then
              // plain int. A based number replaces the whole formatter, and the integer and float
              // cases clear it, so error text gathered above does not appear beside number
              // details.
              if (VerilogBasedNumber.TryParse(token.Text, out VerilogBasedNumber vn))
              {
                formatter = vn.QuickinfoFormatter;
                break;
              }

              if (IntegerLiteral.TryParse(token.Text, out IntegerLiteral intNum))
              {
                formatter.Clear();
                formatter.Add(intNum.QuickinfoFormatter);
                break;
              }

              if (FloatLiteral.TryParse(token.Text, out FloatLiteral floatNum))
              {
                formatter.Clear();
                formatter.Add(floatNum.QuickinfoFormatter);
                break;
              }

              // Fallback for plain decimals. For example, 10 gives Binary "1010" (4 bits) and Hex
              // 0xA.
              if (int.TryParse(token.Text, out int num))
              {
                var str = Convert.ToString(num, 2);
                formatter.AddText("Binary: ");
                formatter.AddNumber("\"" + str + "\"");
                formatter.AddText(" (" + str.Length + " bits)");
                formatter.AddNewLine();

                formatter.AddText("Hex: ");
                formatter.AddNumber("0x" + Convert.ToString(num, 16).ToUpperFast());
                break;
              }
              
            }
            break;
        }
      }


      return formatter;
    }

    // --------------------------------------------------------------------------------

    public override Declarations GetDeclarations(IVsTextView view, int line, int col, TokenInfo info, ParseReason reason)
    {
      // No declaration list is offered for Verilog.
      return null;
    }

    // --------------------------------------------------------------------------------

    public override Methods GetMethods(int line, int col, string name)
    {
      return null;
    }

    // --------------------------------------------------------------------------------

    public override string Goto(VSConstants.VSStd97CmdID cmd, IVsTextView textView, int line, int col, out TextSpan span)
    {
      // Goto finds nothing: an empty span and an empty string.
      span = new TextSpan();
      return "";
    }

    // --------------------------------------------------------------------------------

    public override VhdlSymbolList V3sGoto(VSConstants.VSStd97CmdID cmd, int line, int col)
    {
      // An empty list, rather than null, signals that there are no targets.
      return new VhdlSymbolList();
    }

    // --------------------------------------------------------------------------------

    // ----------------------------------------------------------------------------------

  }

  // ##############################################################################################
}
