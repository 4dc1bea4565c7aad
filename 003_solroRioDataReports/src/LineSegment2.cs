/*
 * Stores a line segment's endpoints with the same copy-on-write ownership flag as Bounds2. Move
 * shifts both Y values: an owned segment is edited in place, and a shared one is replaced through
 * the ref by an owned, moved copy. Shifted builds a new segment moved along X.
 */
namespace solroRio.DataReports
{
    internal class LineSegment2
    {
        internal float X1;
        internal float Y1;
        internal float X2;
        internal float Y2;
        internal bool IsOwned;
        internal LineSegment2(float x1, float y1, float x2, float y2, bool isOwned)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
            IsOwned = isOwned;
        }
        /// <summary>
        /// Copy constructor that also moves both Y coordinates by offset. Move uses it to replace a
        /// shared segment.
        /// </summary>
        internal LineSegment2(ref LineSegment2 source, float offset, bool isOwned)
        {
            X1 = source.X1;
            Y1 = source.Y1 + offset;
            X2 = source.X2;
            Y2 = source.Y2 + offset;
            IsOwned = isOwned;
        }
        internal LineSegment2(ref obtaDexLine line, bool isOwned)
        {
            X1 = line.X1;
            Y1 = line.Y1;
            X2 = line.X2;
            Y2 = line.Y2;
            IsOwned = isOwned;
        }
        /// <summary>
        /// Example: a shared segment from (0,1) to (4,1) moved by 2 becomes a new owned segment
        /// from (0,3) to (4,3), and the original stays unchanged.
        /// </summary>
        internal static void Move(ref LineSegment2 line, float offset)
        {
            if (!line.IsOwned)
            {
                line = new LineSegment2(ref line, offset, true);
                return;
            }
            line.Y1 += offset;
            line.Y2 += offset;
        }
        internal static LineSegment2 Clone(ref LineSegment2 line)
        {
            return new LineSegment2(line.X1, line.Y1, line.X2, line.Y2, true);
        }
        /// <summary>
        /// Adds offset to both X values and always returns a new instance, with ownership chosen by
        /// the caller.
        /// </summary>
        internal static LineSegment2 Shifted(ref LineSegment2 line, float offset, bool isOwned)
        {
            return new LineSegment2(line.X1 + offset, line.Y1, line.X2 + offset, line.Y2, isOwned);
        }
    }
}
