/*
 * Holds a picture's alignment, size mode and color, and compares two styles by value.
 */
using System.Drawing;
namespace solroRio.DataReports
{
    internal class PictureStyle
    {
        internal PictureAlignment Alignment;
        internal SizeMode SizeMode;
        internal Color Color;
        internal PictureStyle(PictureAlignment alignment, SizeMode sizeMode, Color color)
        {
            Alignment = alignment;
            SizeMode = sizeMode;
            Color = color;
        }
        /// <summary>
        /// Two styles are equal if they are the same reference or if all three settings match.
        /// </summary>
        internal static bool AreEqual(PictureStyle first, PictureStyle second)
        {
            return first == second || (first.Alignment == second.Alignment && first.SizeMode == second.SizeMode && first.Color == second.Color);
        }
    }
}
