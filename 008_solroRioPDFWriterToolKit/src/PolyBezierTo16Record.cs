/*
 * Reads a Bezier-to record with 16-bit points and leaves drawing to PolyBezierToRecord.
 */
namespace solroRio.PDFWriter.ToolKit
{
    internal class PolyBezierTo16Record : PolyBezierToRecord
    {
        internal PolyBezierTo16Record()
        : base(MetaRecordType.EMR_POLYBEZIERTO16)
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

                // The count is checked against the record length before any point is read; len 100
                // allows at most 20 points of 4 bytes, and a negative count fails as well.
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
