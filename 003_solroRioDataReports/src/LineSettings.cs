/*
 * Copies an obtaDexLine's style, color and weight into fields when constructed.
 */
using System.Drawing;
namespace solroRio.DataReports
{
    internal class LineSettings
    {
        internal Color Color;
        internal LineStyle Style;
        internal float Weight;
        internal LineSettings(ref obtaDexLine line)
        {
            Style = line.LineStyle;
            Color = line.LineColor;
            Weight = line.LineWeight;
        }
    }
}
