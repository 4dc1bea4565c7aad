/*
 * Holds a text string with two rectangles, Box and TextBox. RectangleF is a struct, so the fields
 * hold copies.
 */
using System.Drawing;
namespace solroRio.DataReports
{
    internal class PositionedText
    {
        internal RectangleF Box;
        internal RectangleF TextBox;
        internal string Text;
        internal PositionedText(RectangleF box, RectangleF textBox, string text)
        {
            Box = box;
            TextBox = textBox;
            Text = text;
        }
    }
}
