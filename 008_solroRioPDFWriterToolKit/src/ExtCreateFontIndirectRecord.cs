/*
 * Reads a font creation record, binds it to its handle through renderer.SetObject, and on
 * selection makes its logical font the one TextRun.Draw applies. The font takes effect in Prepare,
 * which sets renderer.LogFont; Apply writes nothing.
 */
namespace solroRio.PDFWriter.ToolKit
{
    internal class ExtCreateFontIndirectRecord : MetaRecordHandler
    {
        internal int FontHandle;
        internal FontSpec FontData;

        internal ExtCreateFontIndirectRecord()
        : base(MetaRecordType.EMR_EXTCREATEFONTINDIRECTW)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool flag = false;

            try
            {
                FontHandle = reader.ReadUIntAsInt();
                FontData = new FontSpec(reader);
                // The record is registered only after the whole font spec has been read, so a
                // failed read leaves the handle unbound.
                renderer.SetObject(FontHandle, this);

                flag = true;
            }
            catch
            {
                flag = false;
            }

            return flag;
        }

        internal override void Prepare(ref EmfRendererBase renderer)
        {
            // A record whose read stopped partway may lack font data; in that case the current
            // logical font stays in place.
            if (FontData == null || FontData.LogFont == null)
            {
                return;
            }

            renderer.LogFont = FontData.LogFont;
        }
        
        internal override void Apply(ref EmfRendererBase renderer)
        {
        }
    }
}
