/*
 * Reads a font record, made up of an em size, unit, style and face name, and converts the size to
 * a line height in points. Render looks up a PDF font once, caches it in Font, and passes it with
 * that height to à92.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf {
    internal class TextRecord2 : BrushBase {
        private string faceName;
        private float emSize;
        private FontStyle style;
        private FontKind unit;
        internal PDFFont Font;
        internal float LineHeight;
        internal TextRecord2(byte id) : base(id) {
        }

        internal override EmfMapMode GetKind() {
            return EmfMapMode.g;
        }

        internal static TextRecord2 Read(byte id, ref EmfRenderer renderer) {
            EmfReader reader;
            reader = renderer.emfReader;
            TextRecord2 text;
            text = new TextRecord2(id);
            try {
                reader.ReadUInt32();
                text.emSize = reader.ReadSingle();
                text.unit = (FontKind) reader.ReadUInt32();
                text.style = (FontStyle) reader.ReadInt32();
                reader.ReadUInt32();
                uint nameLength;
                nameLength = reader.ReadUInt32();
                // A zero length leaves faceName null, and that null is what à90 receives.
                if (nameLength > 0u) {
                    text.faceName = reader.ReadString((int) nameLength, false);
                }
                // Uses the page's X scale for the conversion, as PenRecord2 does for widths.
                text.LineHeight = PdfGraphicsHelper.ConvertUnitToPoints(text.unit, text.emSize, renderer.pageScaleX);
            }
            catch {
                text = null;
            }
            return text;
        }

        internal override void Render(ref EmfRenderer renderer) {
            // Only the first Render looks the font up; later calls reuse it, whatever value
            // renderer.emfGraphics.à381 has by then.
            if (this.Font == null) {
                this.Font = renderer.pdfResources.à90(faceName, this.style, renderer.emfGraphics.à381);
            }
            GraphicsElement.à92(this.Font, this.LineHeight, ref renderer.pdfResources, ref renderer.contentStream);
        }
    }
}
