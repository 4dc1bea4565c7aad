/*
 * Immutable record of a start and an end value, a PDFColor and an enabled flag, all fixed at
 * construction and read back through getters.
 */
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    internal class StrokeStyle
    {
        private float start;
        private bool enabled;
        private float end;
        private PDFColor color;

        internal StrokeStyle(float start, float end, PDFColor color, bool enabled)
        {
            this.start = start;
            this.end = end;
            this.enabled = enabled;
            this.color = color;
        }

        internal float Start() => start;

        internal float End() => end;

        internal PDFColor Color() => color;

        internal bool Enabled() => enabled;
    }
}
