/*
 * One horizontal metric entry: a ushort advance width and a short bearing, two bytes each, hence
 * Size 4.
 */
namespace solroRio.PDFWriter
{
    internal struct HorizontalMetric
    {
        internal ushort AdvanceWidth;
        internal short LeftSideBearing;

        internal static int Size()
        {
            return 4;
        }
    }
}
