/*
 * Reads a record of several polygons with 16-bit points into PolyCounts and PolyPoints for
 * PolyPolygonRecord2. Here PointCount holds the number of polygons, and the value after it is read
 * and dropped.
 */
namespace solroRio.PDFWriter.ToolKit
{
    internal class PolyPolygon16ArrayRecord : PolyPolygonRecord2
    {
        internal int PointCount;
        internal PolyPolygon16ArrayRecord()
        : base(MetaRecordType.EMR_POLYPOLYGON16)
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
                reader.ReadUIntAsInt();
                // available counts 4-byte units left after the fixed part, and each polygon count
                // and each point uses one. With len 64, available is 10; two polygons leave 8,
                // counts 3 and 4 then leave 1, and a count of 9 would be refused.
                int available = (len - 24) / 4;

                if (PointCount < 0 || PointCount > available)
                {
                    return false;
                }

                available -= PointCount;
                PolyCounts = new int[(PointCount)];
                PolyPoints = new System.Drawing.Point[(PointCount)][];

                for (int i = 0; i < (PointCount); i++)
                {
                    PolyCounts[i] = reader.ReadUIntAsInt();

                    if (PolyCounts[i] < 0 || PolyCounts[i] > available)
                    {
                        return false;
                    }

                    available -= PolyCounts[i];
                    PolyPoints[i] = new System.Drawing.Point[PolyCounts[i]];
                }

                // All counts come before all points in the record, so the points are read in a
                // second pass, which replaces the arrays allocated in the first.
                for (int i = 0; i < (PointCount); i++)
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
