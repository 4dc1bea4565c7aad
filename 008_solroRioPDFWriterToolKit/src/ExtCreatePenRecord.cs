/*
 * Reads a pen creation record, keeps its data and binds the record to its handle so a later
 * selection can reach it. Prepare makes PenData the renderer's pen; Apply writes nothing.
 */
namespace solroRio.PDFWriter.ToolKit
{
    internal class ExtCreatePenRecord : MetaRecordHandler
    {
        internal int PenHandle;
        internal PolyTextRecord PenData;

        internal ExtCreatePenRecord()
            : base(MetaRecordType.EMR_EXTCREATEPEN)
        {
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool result = false;

            try
            {
                PenHandle = reader.ReadUIntAsInt();

                // The four values between the handle and the pen data are read only to advance the
                // reader; PenData must start right after them.
                reader.ReadUIntAsInt();
                reader.ReadUIntAsInt();
                reader.ReadUIntAsInt();
                reader.ReadUIntAsInt();
                PenData = new PolyTextRecord(reader);

                renderer.SetObject(PenHandle, this);

                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        internal override void Prepare(ref EmfRendererBase renderer)
        {
            // A missing PenData leaves the renderer's current pen unchanged, so selecting a record
            // that failed to read has no effect.
            if (PenData != null)
            {
                renderer.Pen = PenData;
            }
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
        }
    }
}
