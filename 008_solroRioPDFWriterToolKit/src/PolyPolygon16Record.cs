namespace solroRio.PDFWriter.ToolKit
{
    internal class PolyPolygon16Record : PolyPolygon16Base
    {
        internal PolyPolygon16Record()
        : base(MetaRecordType.EMR_POLYPOLYGON16)
        {
        }

        internal override bool Read(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool result = false;

            try
            {
                xj = reader.ReadRectangle();
                xk = reader.ReadUIntAsInt();

                if (xk < 0 || xk > (len - 20) / 4)
                {
                    return false;
                }
                xl = reader.ReadPointSArray(xk);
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
