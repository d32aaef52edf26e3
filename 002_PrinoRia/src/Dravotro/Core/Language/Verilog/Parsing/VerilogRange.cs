/*
 * Holds the bracketed ranges of a Verilog declaration or select, one entry per dimension, each
 * with left and right text and an operator of ":", "+:" or "-:", or none for a single index.
 * Constructors and Add append entries in order. The getters read an entry by zero-based dimension,
 * and ToString rebuilds source-like text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravotro.Common;
using Dravotro.Core;

namespace Dravotro.Core.Language.Verilog.Parsing
{
	public class VerilogRange
	{
		/// <summary>
		/// Immutable record of one dimension; a Single entry uses only Left.
		/// </summary>
		private class RangeInfo
		{
			public OperatorMode Operator { get; }

			public string Left { get; }

			public string Right { get; }

			public RangeInfo(string left, string right, OperatorMode op)
			{
				this.Left = left;
				this.Right = right;
				this.Operator = op;
			}

			/// <summary>
			/// Example: Left "7", Right "0", Absolute gives "[7 : 0]"; Single with Left "3" gives
			/// "[3]".
			/// </summary>
			public override string ToString()
			{
				if (this.Operator == OperatorMode.Single)
					return "[" + this.Left + "]";
				else
					return "[" + this.Left + " " + this.Operator.DisplayName + " " + this.Right + "]";
			}
		}

		public int Dimensions => _ranges.Count;

		public bool HasValue => _ranges.Count > 0;

		public class OperatorMode : V3sEnumBase<OperatorMode>
		{
			public OperatorMode()
			{
			}

			private OperatorMode(string name, string displayName) : base(name, displayName)
			{
			}

			public static readonly OperatorMode Single = new OperatorMode("Single", "");
			public static readonly OperatorMode RelativeUp = new OperatorMode("RelativeUp", "+:");
			public static readonly OperatorMode RelativeDown = new OperatorMode("RelativeDown", "-:");
			public static readonly OperatorMode Absolute = new OperatorMode("Absolute", ":");
		}

		private List<RangeInfo> _ranges = new List<RangeInfo>(1);

		// Constructors
		public VerilogRange()
		{
		}

		/// <summary>
		/// Resolves the mode by its display text, so "+:" selects RelativeUp.
		/// </summary>
		public VerilogRange(string left, string right, string mode) : this(left, right, V3sEnumBase<OperatorMode>.GetByDisplayName(mode))
		{
		}

		public VerilogRange(string left, string right) : this(left, right, OperatorMode.Absolute)
		{
		}

		public VerilogRange(string index) : this(index, "", OperatorMode.Single)
		{
		}

		public VerilogRange(string left, string right, OperatorMode mode)
		{
			this.Add(left, right, mode);
		}

		/// <summary>
		/// An out-of-range dimension yields InvalidNull instead of throwing; GetLeft and GetRight
		/// return null in that case.
		/// </summary>
		public OperatorMode GetOperator(int dimension)
		{
			return this.GetAt(dimension)?.Operator ?? V3sEnumBase<OperatorMode>.InvalidNull;
		}

		public string GetLeft(int dimension)
		{
			return this.GetAt(dimension)?.Left.NullToEmpty();
		}

		public string GetRight(int dimension)
		{
			return this.GetAt(dimension)?.Right.NullToEmpty();
		}

		private RangeInfo GetAt(int dimension)
		{
			if (dimension >= 0 && dimension < _ranges.Count)
				return _ranges[dimension];
			else
				return null;
		}

		public void Add(string left, string right, string mode)
		{
			// Looks the mode up with Get, not with GetByDisplayName as the three-string
			// constructor does.
			this.Add(left, right, V3sEnumBase<OperatorMode>.Get(mode));
		}

		public void Add(string left, string right, OperatorMode mode)
		{
			_ranges.Add(new RangeInfo(left, right, mode));
		}

		public void Add(VerilogRange other)
		{
			// Appends the other range's dimensions after this one's, sharing its immutable entry
			// objects.
			_ranges.AddRange(other._ranges);
		}

		public override string ToString()
		{
			// Dimensions are joined by a space, e.g. "[7 : 0] [3]"; with no dimensions the result
			// is an empty string.
			if (this.HasValue)
				return string.Join(" ", this._ranges);
			else
				return "";
		}
	}
}
