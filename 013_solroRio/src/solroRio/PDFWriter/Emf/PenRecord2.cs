/*
 * Reads a pen record into a width in points, a string of PDF line-style operators and a fill
 * brush, and writes them out when the pen is rendered. Read walks the optional fields in flag-bit
 * order, using some values and only consuming others so the reader stays aligned for the brush
 * that follows. Render writes nothing when the pen is already the renderer's current pen, and
 * records itself as the current pen after writing.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Text;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf {
    internal class PenRecord2 : BrushBase {
        private float width;
        private string lineStyle;
        private FillBrush brush;
        internal PenRecord2(byte id) : base(id) {
            // These defaults hold until Read replaces them: a 1-point width and no line-style
            // operators.
            width = 1;
            this.lineStyle = string.Empty;
        }

        internal override EmfMapMode GetKind() {
            return EmfMapMode.c;
        }

        private static bool HasRoomFor(EmfReader reader, long count, int elementSize) {
            long remaining;
            remaining = (long) reader.GetLength() - reader.GetPosition();
            return count >= 0 && count <= remaining / elementSize;
        }

        internal static PenRecord2 Read(byte id, ref EmfRenderer renderer) {
            EmfReader reader;
            reader = renderer.emfReader;
            PenRecord2 pen;
            pen = new PenRecord2(id);
            try {
                StringBuilder style;
                style = new StringBuilder();
                reader.ReadUInt32();
                reader.ReadUInt32();
                uint flags;
                flags = reader.ReadUInt32();
                uint unit;
                unit = reader.ReadUInt32();
                // The width is converted from the record's unit to points with the page's X scale;
                // a zero or negative result falls back to 1.
                pen.width = PdfGraphicsHelper.ConvertUnitToPoints(unit, reader.ReadSingle(), renderer.pageScaleX);
                if (pen.width <= 0) {
                    pen.width = 1;
                }
                if ((flags & 1u) == 1u) {
                    // Flag bit 1 carries a 24-byte transform of six 4-byte floats, which is
                    // consumed and not applied.
                    reader.ReadBytes(24);
                }
                if ((flags & 2u) == 2u) {
                    style.Append(PdfGraphicsHelper.GetLineCapOperator((LineCap) reader.ReadInt32()));
                }
                if ((flags & 4u) == 4u) {
                    reader.ReadInt32();
                }
                if ((flags & 8u) == 8u) {
                    style.Append(PdfGraphicsHelper.GetLineJoinOperator((LineJoin) (int) reader.ReadUInt32()));
                }
                if ((flags & 16u) == 16u) {
                    // Invariant culture keeps a decimal point, so a miter limit of 4.5 is written
                    // as "4.5 M" even where the current culture would write 4,5.
                    style.Append(reader.ReadSingle().ToString(System.Globalization.CultureInfo.InvariantCulture) + " M ");
                }
                DashStyle dashStyle;
                dashStyle = DashStyle.Solid;
                float[] dashPattern;
                dashPattern = null;
                if ((flags & 32u) == 32u) {
                    dashStyle = (DashStyle) reader.ReadInt32();
                }
                if ((flags & 64u) == 64u) {
                    reader.ReadUInt32();
                }
                if ((flags & 128u) == 128u) {
                    reader.ReadSingle();
                }
                // Each dash length is a 4-byte float. A count too large for the data ends the read
                // with no brush, so Render draws nothing for this pen.
                if ((flags & 256u) == 256u) {
                    uint dashCount;
                    dashCount = reader.ReadUInt32();
                    if (dashCount > 0u) {
                        if (!HasRoomFor(reader, dashCount, 4)) {
                            pen.brush = null;
                            return pen;
                        }
                        dashPattern = new float[(int) dashCount];
                        int dashIndex;
                        dashIndex = 0;
                        while ((ulong) dashIndex < (ulong) dashCount) {
                            dashPattern[dashIndex] = reader.ReadSingle();
                            dashIndex++;
                        }
                    }
                }
                // A dashed pen drops the cap, join and miter operators collected so far, which
                // leaves only the dash output in the style string.
                if (dashStyle != DashStyle.Solid || dashPattern != null) {
                    style.Clear();
                }
                style.AppendLine(PdfGraphicsHelper.GetDashPattern(dashStyle, dashPattern));
                if ((flags & 512u) == 512u) {
                    reader.ReadInt32();
                }
                // Compound line widths are read only to move the reader past them.
                if ((flags & 1024u) == 1024u) {
                    uint compoundCount;
                    compoundCount = reader.ReadUInt32();
                    if (compoundCount > 0u) {
                        if (!HasRoomFor(reader, compoundCount, 4)) {
                            pen.brush = null;
                            return pen;
                        }
                        float[] compound;
                        compound = new float[(int) compoundCount];
                        int compoundIndex;
                        compoundIndex = 0;
                        while ((ulong) compoundIndex < (ulong) compoundCount) {
                            compound[compoundIndex] = reader.ReadSingle();
                            compoundIndex++;
                        }
                    }
                }
                // Custom start and end cap blocks are skipped by their stated byte size.
                if ((flags & 2048u) == 2048u) {
                    uint startCapSize;
                    startCapSize = reader.ReadUInt32();
                    if (startCapSize > 0u) {
                        reader.Skip((int) startCapSize);
                    }
                }
                if ((flags & 4096u) == 4096u) {
                    uint endCapSize;
                    endCapSize = reader.ReadUInt32();
                    if (endCapSize > 0u) {
                        reader.Skip((int) endCapSize);
                    }
                }
                // The brush follows all of the pen fields, so every optional field above must be
                // consumed for the brush to be read from the right offset.
                pen.brush = FillBrush.Read(128, ref renderer);
                pen.lineStyle = style.ToString();
            }
            catch {
                pen.brush = null;
            }
            return pen;
        }

        internal override void Render(ref EmfRenderer renderer) {
            // The width is either 1 or a positive converted value, so only a missing brush makes
            // this return.
            if (this.brush == null || width == 0) {
                return;
            }
            Color color;
            color = this.brush.GetColor();
            // Color.Transparent compares equal only as the known colour, so fills that return it,
            // such as ImageTileFill, produce no stroke; a zero-alpha colour made from ARGB values
            // does not match.
            if (color == Color.Transparent || renderer.currentState.Pen == this) {
                return;
            }
            à14 stream;
            stream = renderer.contentStream;
            stream.à57(this.lineStyle);
            GraphicsElement.à93(width, new RGBColor(color), ref renderer.pdfResources, ref stream);
            renderer.currentState.Pen = this;
        }
    }
}
