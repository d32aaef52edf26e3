/*
 * Evaluates an expression text within a code scope at construction time and exposes the outcome as
 * Value and ParseOk. The constructor runs Evaluate, which passes the text through the subclass's
 * PreProcess, EncapsulateInCode and Execute steps in that order and turns any exception into a
 * failed result. The nested Calc class does arithmetic on boxed int, long, double and string
 * operands. It uses long math when both sides are integers and double otherwise, and follows VHDL
 * rules for mod and rem.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Management.Instrumentation;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using Dravotro.Common;
using Dravotro.Core.Types;

namespace Dravotro.Core.Types
{
	public abstract class V3sExpressionEvaluator
	{
		public static bool EnableEvaluation { get; set; } = true;

		#region +++++ Constructor

		/// <summary>
		/// The abstract steps are called from this base constructor, so overrides run before any
		/// derived constructor body. When EnableEvaluation is false nothing is set: Value stays
		/// null and ParseOk stays false.
		/// </summary>
		public V3sExpressionEvaluator(IV3sCodeScope scope, string expression)
		{
			if (EnableEvaluation)
			{
				_expression = expression;
				_scope = scope;
				string result = Evaluate();
				// A null result from a caught exception and an empty result both count as a failed
				// parse.
				if (String.IsNullOrEmpty(result))
				{
					ParseOk = false;
					Value = "";
					return;
				}
				ParseOk = true;
				Value = result;
			}
		}

		#endregion

		#region +++++ Properties

		public string Value { get; private set; }

		public bool ParseOk { get; private set; }

		protected bool Error { get; set; }

		public bool OutputSanityCheck()
		{
			// Rejects results that merely echo the input. For an expression "A + 1" and a Value of
			// "a+1", the two match once spaces are removed and case is lowered, so the check
			// returns false.
			return ParseOk && !String.IsNullOrEmpty(Value) &&
				   Value.RemoveChars(' ').ToLowerInvariant() != _expression.RemoveChars(' ').ToLowerInvariant();
		}

		public bool InputSanityCheck(string input)
		{
			// Text containing "=" is not evaluated. Evaluate then returns the input itself, which
			// gives ParseOk true but a Value that OutputSanityCheck rejects.
			return !input.ContainsAnyOf("=", "=>", "<=");
		}

		#endregion


		/********************** Generic Members ************************/

		#region ++++++++ Process Expression

		protected abstract string PreProcess(string exp);
		protected abstract string EncapsulateInCode(string exp);
		protected abstract string Execute(string code);

		#endregion

		#region ------- Private members

		protected string _expression;
		protected IV3sCodeScope _scope;

		private string Evaluate()
		{
			string result = _expression;
			try
			{
				// No expresion evaluations for direct assignments
				if (InputSanityCheck(result))
				{
					result = PreProcess(result);
					result = EncapsulateInCode(result);
					result = Execute(result);
				}

			}
			catch
			{
				result = null;
			}

			return result;
		}

		#endregion

		protected static class Calc
		{
			/// <summary>
			/// Null counts as 0, and any type other than int, long or double throws.
			/// </summary>
			private static long ToLong(object a)
			{
				if (a == null)
					return 0;
				if (a.GetType() == typeof(long))
					return (long)a;
				if (a.GetType() == typeof(double))
					return (long)((double)a);
				if (a.GetType() == typeof(int))
					return (int)a;
				throw new Exception("Cannot convert to long!");
			}

			private static double ToDouble(object a)
			{
				if (a == null)
					return 0;
				if (a.GetType() == typeof(double))
					return (double)a;
				if (a.GetType() == typeof(long))
					return (long)a;
				if (a.GetType() == typeof(int))
					return (int)a;
				throw new Exception("Cannot convert to double!");
			}

			private static bool IsInteger(object a, object b)
			{
				if (a == null || b == null)
					return false;
				return (a is long || a is int) && (b is long  || b is int );
			}
			private static bool IsDouble(object a, object b)
			{
				if (a == null || b == null)
					return false;
				return a is double && b is double;
			}
			public static object Add(object a, object b)
			{
				if (IsInteger(a, b))
					return ToLong(a) + ToLong(b);
				else if (a == null || a is string)
				{
					if (b is string)
					{
						return (a as string ?? "").Trim('"') + (b as string).Trim('"');
					}
				}
				if (a == null)
				{
					if (b is string)
						return Add("", b);
					return Add(0L, b);
				}
				if (b == null)
				{
					if (a is string)
						return Add(a, "");
					return Add(a, 0L);
				}
				
				return ToDouble(a) + ToDouble(b);
			}
			public static object Subtract(object a, object b)
			{
				if (IsInteger(a, b))
					return ToLong(a) + -ToLong(b);
				return ToDouble(a) + -ToDouble(b);
			}
			public static object Multiply(object a, object b)
			{
				if (IsInteger(a, b))
					return ToLong(a) * ToLong(b);
				return ToDouble(a) * ToDouble(b);
			}

			public static object Divide(object a, object b)
			{
				// Integer division truncates toward zero and throws on a zero divisor.
				if (IsInteger(a, b))
					return ToLong(a) / ToLong(b);
				return ToDouble(a) / ToDouble(b);
			}

			public static object VhdlModulo(object a, object b)
			{
				if (IsInteger(a, b))
				{
					long result = ToLong(a) % ToLong(b);
					// Gives the result the divisor's sign, as VHDL mod requires. For -7 mod 3, %
					// gives -1; -1*3 is negative, so 3 is added and the result is 2. Non-integer
					// operands return null.
					if (result * ToLong(b) >= 0)
						return result;
					return result + ToLong(b);
				}
				return null;
			}

			public static object VhdlRemainder(object a, object b)
			{
				// C# % keeps the dividend's sign, which matches VHDL rem: -7 rem 3 is -1.
				if (IsInteger(a, b))
					return ToLong(a) % ToLong(b);
				return null;
			}

			public static object Abs(object a)
			{
				if (IsInteger(a, a))
					return Math.Abs(ToLong(a));
				return Math.Abs(ToDouble(a));
			}

			public static object Power(object a, object b)
			{
				// Computed in double and then truncated: 2**10 gives 1024, while 2**-1 gives 0.5,
				// which truncates to 0.
				if (IsInteger(a, b))
					return (long)Math.Pow(ToLong(a), ToLong(b));
				return Math.Pow(ToDouble(a), ToDouble(b));
			}
		}
	}
}
