/*
 * Describes runs of text for layout. A TextSpan refers to a string by start index and length, and
 * carries a width that it inherits from LayoutSpan. TextSpan never reports itself as empty; its
 * parameterless constructor gives width 0 and no text.
 */
#region Imports

using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion
#region << USINGS >>

using solroRio;
using solroRio.DataReports;

#endregion
namespace solroRio.DataReports
{
    internal class TextSpan : LayoutSpan
    {
        private int firstCharAt;
        private int textLength;
        private string value;

        internal TextSpan() : base(0f)
        {
        }

        internal TextSpan(ref string text, int firstChar, int length, float width) : base(width)
        {
            // The whole string is kept, and Text() returns all of it rather than the part that
            // StartIndex and Length pick out.
            this.value = text;
            this.firstCharAt = firstChar;
            this.textLength = length;

        }

        internal override int StartIndex()
        {
            return firstCharAt;
        }

        internal override int Length()
        {
            return textLength;
        }

        internal override string Text()
        {
            return value;
        }

        internal override bool IsEmpty()
        {
            return false;
        }
    }
}
namespace solroRio.DataReports
{
    /// <summary>
    /// Stores only the width, and leaves start, length, text and emptiness to subclasses.
    /// </summary>
    internal abstract class LayoutSpan
    {
        private float offsetValue;
        internal abstract int StartIndex();
        internal abstract int Length();
        internal abstract string Text();
        internal abstract bool IsEmpty();

        internal LayoutSpan(float width)
        {
            this.offsetValue = width;
        }

        internal float Width()
        {
            return this.offsetValue;
        }
    }
}
