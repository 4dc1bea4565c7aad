/*
 * Parses a record of line settings into fields: a mode, start and end caps, width, dash offset and
 * miter limit. Its Render writes no content, so these values take effect only where the fields
 * themselves are read.
 */
namespace solroRio.PDFWriter.Emf {
    internal class LineStyleRecord : BrushBase {
        internal dk Mode;
        internal CapStyle StartCap;
        internal CapStyle EndCap;
        internal float Width;
        internal float DashOffset;
        internal float MiterLimit;
        internal LineStyleRecord(byte id) : base(id) {
        }

        internal override EmfMapMode GetKind() {
            return EmfMapMode.h;
        }

        internal static LineStyleRecord Read(byte id, ref EmfRenderer renderer) {
            EmfReader reader;
            reader = renderer.emfReader;
            LineStyleRecord record;
            record = new LineStyleRecord(id);
            try {
                // The layout is fixed: a leading value is discarded and the 4- and 8-byte gaps are
                // skipped, so each following field lines up.
                reader.ReadUInt32();
                record.Mode = (dk) reader.ReadUInt32();
                reader.Skip(4);
                record.StartCap = (CapStyle) reader.ReadUInt32();
                record.EndCap = (CapStyle) reader.ReadUInt32();
                reader.Skip(8);
                record.Width = reader.ReadSingle();
                reader.Skip(4);
                record.DashOffset = reader.ReadSingle();
                record.MiterLimit = reader.ReadSingle();
            }
            catch {
                // A read that throws returns null rather than a partly filled record.
                record = null;
            }
            return record;
        }

        internal override void Render(ref EmfRenderer renderer) {
        }
    }
}
