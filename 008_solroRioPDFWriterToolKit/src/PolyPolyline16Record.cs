/*
 * Reads a record of several polylines with 16-bit points into PolyCounts and PolyPoints for
 * PolyPolylineRecord. The polyline count is kept in a local, and the value after it is read and
 * dropped.
 */
namespace solroRio.PDFWriter.ToolKit
{
    internal class PolyPolyline16Record : PolyPolylineRecord
    {
        internal PolyPolyline16Record()
            : base(MetaRecordType.EMR_POLYPOLYLINE16)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool result = false;

            try
            {
                Bounds = reader.ReadRectangle();
                int polyCount = reader.ReadUIntAsInt();
                reader.ReadUIntAsInt();
                // available is the number of 4-byte units after the fixed part, and each count and
                // each point takes one. With len 44 it is 5; one polyline leaves 4, and a count of
                // 4 leaves 0.
                int available = (len - 24) / 4;

                if (polyCount < 0 || polyCount > available)
                {
                    return false;
                }

                available -= polyCount;
                PolyCounts = new int[polyCount];
                PolyPoints = new System.Drawing.Point[polyCount][];

                for (int i = 0; i < polyCount; i++)
                {
                    PolyCounts[i] = reader.ReadUIntAsInt();

                    if (PolyCounts[i] < 0 || PolyCounts[i] > available)
                    {
                        return false;
                    }

                    available -= PolyCounts[i];
                    PolyPoints[i] = new System.Drawing.Point[PolyCounts[i]];
                }

                // Points follow all the counts in the record, so they are read only after every
                // count has passed its check.
                for (int i = 0; i < polyCount; i++)
                {
                    PolyPoints[i] = reader.ReadPointSArray(PolyCounts[i]);
                }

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
