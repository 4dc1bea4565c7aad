/*
 * A layout line that has a height but no text. It reports an empty span at index 0 with null text
 * and always counts as empty.
 */
namespace solroRio.DataReports
{
    internal class BlankLine : LayoutSpan
    {
        internal BlankLine(float height) : base(height)
        {
        }
        internal override int StartIndex()
        {
            return 0;
        }
        internal override int Length()
        {
            return 0;
        }
        internal override string Text()
        {
            return null;
        }
        internal override bool IsEmpty()
        {
            return true;
        }
    }
}
