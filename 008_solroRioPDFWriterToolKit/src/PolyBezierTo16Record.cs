namespace solroRio.PDFWriter.ToolKit
{
    internal class PolyBezierTo16Record : PolyBezierTo16Base
    {
        internal PolyBezierTo16Record()
        : base(MetaRecordType.EMR_POLYBEZIERTO16)
        {
        }

        internal override bool Read(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool result = false;

            try
            {
                xp = reader.ReadRectangle();
                xq = reader.ReadUIntAsInt();

                if (xq < 0 || xq > (len - 20) / 4)
                {
                    return false;
                }
                xr = reader.ReadPointSArray(xq);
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
