namespace solroRio.PDFWriter.ToolKit
{
    internal class PolyBezier16Record : PolyBezier16Base
    {
        internal PolyBezier16Record()
        : base(MetaRecordType.EMR_POLYBEZIER16)
        {
        }

        internal override bool Read(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool result = false;

            try
            {
                xg = reader.ReadRectangle();
                xh = reader.ReadUIntAsInt();

                if (xh < 0 || xh > (len - 20) / 4)
                {
                    return false;
                }
                xi = reader.ReadPointSArray(xh);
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
