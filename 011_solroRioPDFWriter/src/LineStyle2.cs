/*
 * Immutable holder of a width, a height and a PDFColor, set once in the constructor and read back
 * through getters.
 */
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    internal class LineStyle2
    {
        private float width;
        private float height;
        private PDFColor color;

        internal LineStyle2(float width, float height, PDFColor color)
        {
            this.width = width;
            this.height = height;
            this.color = color;
        }

        internal float Width() => width;

        internal float Height() => height;

        internal PDFColor Color() => color;
    }
}
