/*
 * Explicit layout overlays the int Value with a byte index, a byte subtype and a 16-bit flag
 * field, so writing either view changes the other.
 */
using System.Runtime.InteropServices;

namespace PrinoRia.LanguagePackage.Irony.Parsing.Parser
{
	[StructLayout(LayoutKind.Explicit)]
	public struct VsScannerStateMap
	{
		[FieldOffset(0)]
		public int Value;

		[FieldOffset(0)]
		public byte TerminalIndex;

		[FieldOffset(1)]
		public byte TokenSubType;

		[FieldOffset(2)]
		public short TerminalFlags;
	}
}
