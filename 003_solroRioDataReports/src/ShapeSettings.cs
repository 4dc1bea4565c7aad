/*
 * Copies a shape's back and line colors, line style and weight, shape style and edge radius into
 * fields at construction. AreEqual treats two instances as equal when they are the same reference
 * or when all six values match, with floats compared exactly.
 */
using System.Drawing;
namespace solroRio.DataReports
{
    internal class ShapeSettings
    {
        internal Color BackColor;
        internal Color LineColor;
        internal LineStyle LineStyle;
        internal float LineWeight;
        internal ShapeStyle Style;
        internal float EdgeRadius;
        internal ShapeSettings(ref obtaDexShape shape)
        {
            BackColor = shape.BackColor;
            LineColor = shape.LineColor;
            LineStyle = shape.LineStyle;
            LineWeight = shape.LineWeight;
            Style = shape.Style;
            EdgeRadius = shape.EdgeRadius;
        }
        internal static bool AreEqual(ShapeSettings first, ShapeSettings second)
        {
            return first == second || (first.BackColor == second.BackColor && first.LineColor == second.LineColor && first.LineStyle == second.LineStyle && first.LineWeight == second.LineWeight && first.Style == second.Style && first.EdgeRadius == second.EdgeRadius);
        }
    }
}
