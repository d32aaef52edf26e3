/*
 * Computes the value of a VHDL constant expression by running it through the VHDL parser.
 * PreProcess rewrites identifiers that name constants into their parenthesised default values.
 * EncapsulateInCode wraps the text as the default of a package constant, and Execute parses that
 * package and walks the flat tree with Eval. Eval works bottom-up over grammar node names, handing
 * back numbers or operator text, and sets the inherited Error flag to stop the walk when a value
 * cannot be found. The result is text with a '.' decimal point, quoted for strings, or empty on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core.Language.Vhdl.Parsing;
using Dravotro.Core.Types;
using PrinoRia.LanguagePackage.ScopeTree;
using PrinoRia.LanguagePackage.VHDL.Parser;
using static PrinoRia.LanguagePackage.VHDL.Parser.VhdlGrammar;

namespace PrinoRia.LanguagePackage.VHDL.Misc
{
    public class VhdlExpressionEvaluator : V3sExpressionEvaluator
    {
        /// <summary>
        /// Set once Eval reaches the default value assignment, and never reset on this instance.
        /// From then on, any identifier is a name PreProcess could not replace, which makes
        /// evaluation fail.
        /// </summary>
        bool _assignmentFound = false;

        public VhdlExpressionEvaluator(VhdlCodeScope scope, string expression ) : base(scope, expression)
        {
            _scope = scope;
        }
        protected override string PreProcess(string exp)
        {
            string txt = exp;
            string ntxt = exp;
            int count = 0;
            bool changed;
            // Repeats while a pass replaced something, because a default value can itself name
            // constants. With A := B + 1 and B := 2, A becomes (B + 1) and then ((2) + 1). The cap
            // of 32 substitutions ends the loop for constants that refer to each other.
            do
            {
                changed = false;
                // Tokens come from the text at the start of the pass, so offset shifts their
                // positions by the growth of earlier replacements in the same pass.
                VhdlTokenList tokens = new VhdlTokenList(txt, -1);
                int offset = 0;
                foreach(var it in tokens.Tokens)
                {
                    if(it.V3sColor.IsIdentifier)
                    {
                        foreach(var lookup in VhdlSymbolProcessor.GetAllElements(_scope as VhdlCodeScope, it.Text.AsCiString(), true, true))
                        {
                            if(lookup is SymbolSignal ss)
                            {
                                // Only constants with a default value are substituted, and only
                                // the first such lookup per token. The parentheses keep
                                // precedence, so a constant W := 4 + 4 used in W * 2 gives 16, not
                                // 12.
                                if (ss.Category.IsConstant()&&!string.IsNullOrEmpty(ss.DefaultValue))
                                {
                                    var ts = it.GetTextSpan();
                                    var len = ts.iEndIndex - ts.iStartIndex;
                                    ntxt = txt.Replace(ts.iStartIndex + offset, len, $"({ss.DefaultValue})");

                                    offset += ntxt.Length - txt.Length;

                                    if (ntxt != txt)
                                    {
                                        changed = true;
                                        count++;
                                        txt = ntxt;
                                    }

                                    break;
                                }
                            }
                        }
                    }
                }
            } while (changed && count < 32);
           
            return txt;
        }
        protected override string EncapsulateInCode(string exp)
        {
            return $@"
                library ieee;

                package pkg is
                  constant result : integer := {exp};
                end package;
                ";

        }

        protected override string Execute(string code )
        {

            // Parses the wrapped code with an empty file name and builds the scope tree whose flat
            // root Eval walks.
            VhdlParser pp = new(code, "");
            VhdlTreeParser treeParser = pp.GetTreeParser();
            treeParser.Process();

            if(pp.HasParseTree)
            {
                var result = Eval(treeParser.ScopeTree.FlatTreeRoot);

                if (result != null && !Error)
                {
                    // Strings are returned quoted. Numbers use ToString with ',' turned into '.',
                    // so a culture with a decimal comma still gives a dot.
                    if (result is string)
                        return "\"" + result + "\"";
                    else
                        return result.ToString().Replace(',', '.');
                }
            }

            return "";
        }
        /// <summary>
        /// Returns the value of a node, or null when it has none. Nodes not handled below, and
        /// identifiers before the assignment, fall through to the child loop at the end.
        /// </summary>
        object Eval(V3sFlatTreeNode node)
        {
            if (node == null||Error)
                return null;

            string textvalue = null;

            var walker = node.GetWalker();
            switch (walker.Current.Name)
            {
                case s_default_value_assignment:
                    _assignmentFound = true;
                    break;
                case s_shift_expression:
                    {
                        var list = EvaluateSubExpression(walker);
                        // Only a shift expression with a single operand has a value; one with a
                        // shift operator gives null.
                        if (list.Count == 1)
                            return list[0];
                        return null;
                    }
                case s_simple_expression:
                    {
                        var list = EvaluateSubExpression(walker);
                        int sign = 1;
                        object res = null;

                        // Children arrive as operands and as sign or operator text. A "-" marks
                        // the next operand for subtraction, and the mark clears after that
                        // operand; any null child makes the whole expression null.
                        foreach (var it in list)
                        {
                            if (it == null)
                                return null;

                            if (it.ToString() == "-")
                                sign = -1;
                            else
                            {
                                if (sign == -1)
                                    res = Calc.Subtract(res, it);
                                else
                                    res = Calc.Add(res, it);
                                sign = 1;
                            }
                        }
                        return res;
                    }
                case s_factor:
                    {
                        // One child passes through. Two children are abs and its operand, and
                        // three are base ** exponent; any other shape yields null.
                        var list = EvaluateSubExpression(walker);
                        if (list.Count == 1)
                            return list[0];
                        else if (list.Count == 2)
                        {
                            textvalue = list[0].ToString().ToLower();
                            if (textvalue == "abs")
                                return Calc.Abs(list[1]);
                        }
                        else if (list.Count == 3)
                        {
                            textvalue = list[1].ToString();
                            if (textvalue == "**")
                                return Calc.Power(list[0], list[2]);
                        }

                        return null;
                    }
                case s_term:
                    {
                        var list = EvaluateSubExpression(walker);
                        if (list.Count == 1)
                            return list[0];
                        else if (list.Count == 3)
                        {
                            textvalue = list[1] as string;
                            switch (textvalue.ToLower())
                            {
                                case "*": return Calc.Multiply(list[0], list[2]);
                                case "/": return Calc.Divide(list[0], list[2]);
                                case "mod": return Calc.VhdlModulo(list[0], list[2]);
                                case "rem": return Calc.VhdlRemainder(list[0], list[2]);
                            }
                        }
                        // A term with an operator other than *, /, mod and rem, or with a child
                        // count other than 1 or 3, yields the long 0.
                        return 0l;
                    }
                case s_sign:
                case s_tok_pow:
                case s_tok_abs:
                case s_multiplying_operator:
                case s_adding_operator:
                    // Operator and sign nodes return their source text, such as "**" or "mod", so
                    // the parent cases can compare it.
                    return walker.MoveAndGetFullText();
                case s_add_term_plus:
                    {
                        var list = EvaluateSubExpression(walker);
                        object res = null;

                        foreach (var it in list)
                        {
                            if (it == null)
                                return null;
                            res = Calc.Add(res, it);
                        }
                        return res;
                    }
                case s_add_term:
                    {
                        // The first child is the optional sign. For "- 3" the result is
                        // Calc.Multiply(-1, 3), and without a sign the second child is returned as
                        // is.
                        var list = EvaluateSubExpression(walker);

                        if (list[0].MatchesAnyOf("+", "-"))
                        {
                            long sign = list[0].ToString() == "-" ? -1 : 1;
                            return Calc.Multiply(sign, list[1]);
                        }          
                        else
                            return list[1];
                    }
                case s_identifier:
                    {
                        if (_assignmentFound)
                        {
                            Error = true;
                            return null;
                        }
                    }
                    break;
                case s_decimal_literal:
                    {
                        // Underscore separators are dropped first, so 1_000 reads as 1000. A
                        // literal with a point becomes a double, which is 0.0 when TryParse fails.
                        string stext = walker.MoveAndGetFullText().Replace("_", "");

                        if (stext.Contains('.'))
                        {
                            double.TryParse(stext, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out double value);
                            return value;
                        }
                        else
                        {
                            if (long.TryParse(stext, out long value))
                                return value;
                            // Integer literals may carry an exponent, e.g. "1E3".
                            if (double.TryParse(stext, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out double dvalue)
                                && dvalue >= long.MinValue && dvalue < long.MaxValue)
                                return (long)dvalue;
                            // A value outside the long range, such as 1E30, stops evaluation.
                            Error = true;
                            return null;
                        }
                    }
                case s_based_literal:
                    {
                        string text = walker.MoveAndGetFullText();
                        BasedLiteral.TryParse(text, out BasedLiteral val);
                        // Based literals always come back as double, even whole ones. For example,
                        // 16#FF# gives 255.0 after truncation through long.
                        if (val.IsInteger)
                            return (double)((long)val.Value);
                        return (double)val.Value;
                    }
                case s_bit_string_literal:
                    {
                        string text = walker.MoveAndGetFullText();
                        BitStringLiteral.TryParse(text, out BitStringLiteral val);
                        if(val!=null)
                            return val.IsSignedValue ? (long)val.SignedValue : val.UnsignedValue;
                        Error = true;
                        return null;
                    }
                case s_string_literal:
                    {
                        return walker.MoveAndGetFullText();
                    }
            }

            // Pass-through for wrapper nodes. Children are tried in order and the first non-null
            // value wins, while a set Error stops the search.
            foreach (var it in walker.Current.Children)
            {
                var val = Eval(it);
                if (val != null)
                    return val;
                if(Error)
                    return null;
            }
            return null;
        }

        List<object> EvaluateSubExpression( V3sFlatTreeWalker walker)
        {
            // Collects one entry per child, nulls included, so callers can rely on positions and
            // counts. Once Error is set, the partial list is dropped and an empty one is returned.
            List<object> list = new List<object>();
            if (walker != null)
            {
                foreach (var child in walker.Current.Children)
                {
                    if (Error)
                        return new List<object>();
                    list.Add(Eval(child));
                }
            }
            return list;
        }
    }
}
