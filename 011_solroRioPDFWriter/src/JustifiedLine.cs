/*
 * Line snapshot whose TrailingWidth reports the builder's MaxWidth captured at construction
 * instead of the base zero.
 */
namespace solroRio.PDFWriter
{
    internal class JustifiedLine : LineSnapshot
    {
        private float maxWidth;

        internal JustifiedLine(LineBuilder builder)
          : base(builder)
        {
            maxWidth = builder.MaxWidth();
        }

        internal override float TrailingWidth() => maxWidth;
    }
}
