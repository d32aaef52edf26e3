/*
 * Holds an immutable text range; the constructor's argument order is start line, start index, end
 * line, end index.
 */
namespace Dravotro.Core.Types {
	public struct V3sTextSpan {

		public int StartLine { get; }
		public int EndLine { get; }
		public int StartIndex { get; }
		public int EndIndex { get; }
		public V3sTextSpan(int startLine, int startIndex, int endLine, int endIndex) {
			StartLine = startLine;
			EndLine = endLine;
			StartIndex = startIndex;
			EndIndex = endIndex;
		}
	}
}
