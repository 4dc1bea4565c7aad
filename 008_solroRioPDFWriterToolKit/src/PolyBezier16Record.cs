/*
 * Reads a Bezier record whose points are stored as 16-bit pairs and leaves drawing to
 * PolyBezierRecord.
 */
namespace solroRio.PDFWriter.ToolKit
{
    internal class PolyBezier16Record : PolyBezierRecord
    {
        internal PolyBezier16Record()
        : base(MetaRecordType.EMR_POLYBEZIER16)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool result = false;

            try
            {
                Bounds = reader.ReadRectangle();
                PointCount = reader.ReadUIntAsInt();

                // Each point takes 4 bytes, so the count may not exceed len less 20, divided by 4;
                // with len 60 at most 10 points pass. A count that comes out negative is refused
                // too, and Points is then not set.
                if (PointCount < 0 || PointCount > (len - 20) / 4)
                {
                    return false;
                }
                Points = reader.ReadPointSArray(PointCount);
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }
    }
}
