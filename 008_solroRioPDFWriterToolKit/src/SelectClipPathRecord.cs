/*
 * Reads a clip-path selection record; Apply clears renderer.ActiveBrush, so the collected paint
 * object is dropped without being played and later text records draw directly instead of being
 * queued.
 */
namespace solroRio.PDFWriter.ToolKit
{
    internal class SelectClipPathRecord : MetaRecordHandler
    {
        internal int ClipMode;
        internal SelectClipPathRecord()
        : base(MetaRecordType.EMR_SELECTCLIPPATH)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool result = false;

            try
            {
                // ClipMode is the record's single 32-bit field.
                ClipMode = reader.ReadUIntAsInt();
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.ActiveBrush = null;
        }
    }
}
