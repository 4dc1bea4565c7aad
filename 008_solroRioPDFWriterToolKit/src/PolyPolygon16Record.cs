/*
 * Reads a single polygon with 16-bit points under the EMR_POLYGON16 type and leaves drawing to
 * PolygonRecord2.
 */
namespace solroRio.PDFWriter.ToolKit
{
    internal class PolyPolygon16Record : PolygonRecord2
    {
        internal PolyPolygon16Record()
        : base(MetaRecordType.EMR_POLYGON16)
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

                // 4 bytes per point cap the count at len less 20, divided by 4; len 52 allows 8
                // points, and a negative count is refused.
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
