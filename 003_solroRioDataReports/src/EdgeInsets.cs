/*
 * Plain holder for four distances (left, top, right and bottom), set in the constructor and stored
 * without checks.
 */
namespace solroRio.DataReports
{
    internal class EdgeInsets
    {
        internal float Left;
        internal float Top;
        internal float Right;
        internal float Bottom;
        internal EdgeInsets(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
