/*
 * Describes how a block of text is drawn (font, alignment, wrapping, direction, angle and text)
 * and turns it into a StringFormat. Format reconfigures one static StringFormat cloned from
 * GenericTypographic and returns it, so every instance hands out the same object. A caller must
 * finish with it before the next Format call changes it.
 */
using System.Drawing;
namespace solroRio.DataReports
{
    internal class TextStyle
    {
        internal Font Font;
        internal bool WordWrap;
        internal string Text;
        internal ContentAlignment Alignment;
        internal bool RightToLeft;
        internal Angle Angle;
        private static StringFormat stringFormat;
        static TextStyle()
        {
            stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
        }
        internal TextStyle(Font font, ContentAlignment alignment, bool wordWrap, string text, bool rightToLeft, Angle angle)
        {
            Font = font;
            Alignment = alignment;
            WordWrap = wordWrap;
            Text = text;
            RightToLeft = rightToLeft;
            Angle = angle;
        }
        internal TextStyle(Font font, ContentAlignment alignment, bool wordWrap, bool rightToLeft, Angle angle)
        {
            Font = font;
            Alignment = alignment;
            WordWrap = wordWrap;
            RightToLeft = rightToLeft;
            Angle = angle;
        }
        /// <summary>
        /// Alignment and angle are applied first, and then the wrap and direction flags replace
        /// whatever flags the previous caller left.
        /// </summary>
        internal StringFormat Format()
        {
            ReportDrawing.ApplyAlignment(Alignment, Angle, ref stringFormat);
            if (WordWrap)
            {
                // Assigning rather than OR-ing clears old flags. LineLimit lays out only whole
                // lines, and NoWrap keeps the text on one line.
                stringFormat.FormatFlags = StringFormatFlags.LineLimit;
            }
            else
            {
                stringFormat.FormatFlags = StringFormatFlags.NoWrap;
            }
            if (RightToLeft)
            {
                stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }
            return stringFormat;
        }
        /// <summary>
        /// Font has no == operator, so fonts are compared by reference; the text is compared by
        /// value.
        /// </summary>
        internal static bool AreEqual(TextStyle first, TextStyle second)
        {
            return first == second || (first.Font == second.Font && first.WordWrap == second.WordWrap && first.Text == second.Text && first.Alignment == second.Alignment && first.RightToLeft == second.RightToLeft && first.Angle == second.Angle);
        }
    }
}
