namespace solroRio.PDFWriter.ToolKit
{
    internal class PolyLine16Record : PolyLine16Base
    {
        internal PolyLine16Record()
        : base(MetaRecordType.EMR_POLYLINE16)
        {
        }

        internal override bool Read(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool result = false;

            try
            {
                xm = reader.ReadRectangle();
                xn = reader.ReadUIntAsInt();

                if (xn < 0 || xn > (len - 20) / 4)
                {
                    return false;
                }
                xo = reader.ReadPointSArray(xn);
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
