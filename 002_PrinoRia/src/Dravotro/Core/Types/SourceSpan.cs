/*
 * Describes a stretch of source text as a start location plus a length, and tests whether a
 * position or location falls inside it.
 */
namespace Dravotro.Core.Types
{
   public struct SourceSpan
   {
      public readonly SourceLocation Location;
      public readonly int Length;
      public SourceSpan(SourceLocation location, int length)
      {
         Location = location;
         Length = length;
      }

      public int EndPosition
      {
         get { return Location.Position + Length; }
      }

      /// <summary>
      /// Both ends count here, unlike Contains: with Position 10 and Length 5, position 15 passes
      /// InRange but fails Contains.
      /// </summary>
      public bool InRange(int position)
      {
         return position >= Location.Position && position <= EndPosition;
      }
      public bool Contains(SourceLocation loc)
      {
         if (loc.Position >= Location.Position && loc.Position < EndPosition)
         {
            return true;
         }
         return false;
      }
   }
}
