using System;
using System.Drawing;

namespace solroRio.DataReports
{
    /// <summary>
    /// Size-independent metrics of a font name and style, scaled to a point size on request:
    /// ascent and descent from the family's design units, widths measured once at a reference
    /// size. j is set when the font cannot be used this way (its family lacks the style).
    /// </summary>
    internal class FontMetrics
    {
        private const float ReferenceSize = 100f;

        internal bool j;

        private readonly Font reference;
        private readonly float ascent;
        private readonly float descent;

        internal FontMetrics(Font font)
        {
            FontFamily family = font.FontFamily;
            if (!family.IsStyleAvailable(font.Style))
            {
                j = true;
                return;
            }
            float em = family.GetEmHeight(font.Style);
            ascent = family.GetCellAscent(font.Style) / em;
            descent = family.GetCellDescent(font.Style) / em;
            reference = new Font(family, ReferenceSize, font.Style, GraphicsUnit.Point);
        }

        /// <summary>Width of text in points at the given size.</summary>
        internal float a(string text, float size)
        {
            Graphics graphics = ReportDrawing.GetMeasureGraphics();
            GraphicsUnit pageUnit = graphics.PageUnit;
            try
            {
                graphics.PageUnit = GraphicsUnit.Point;
                return graphics.MeasureString(text, reference, PointF.Empty, TextWrapper.Format).Width * size / ReferenceSize;
            }
            finally
            {
                graphics.PageUnit = pageUnit;
            }
        }

        /// <summary>Ascent in points at the given size.</summary>
        internal float a(float size)
        {
            return ascent * size;
        }

        /// <summary>Descent in points at the given size.</summary>
        internal float b(float size)
        {
            return descent * size;
        }
    }
}
