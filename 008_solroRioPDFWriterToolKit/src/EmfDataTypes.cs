/*
 * Holds the data types the EMF record handlers share: font definitions, a saved drawing state, the
 * file header and one positioned run of text. The font and header types fill themselves from an
 * EmfReader in stream order, so every read, kept or not, holds later fields in place.
 * GraphicsStateData supplies reset defaults and a shallow copy for saving state. TextRun.Draw
 * turns one run into PDF text operators, using the renderer's font, colours, alignment bits and
 * current point.
 */
namespace solroRio.PDFWriter.ToolKit
{
    using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

    internal class FontSpec
    {
        internal LogFontData LogFont;
        internal string FullName;
        internal string StyleName;
        internal int Flags;
        internal int Family;
        internal int Quality;
        internal byte[] Reserved;
        internal int Pitch;
        internal Panose Signature;

        internal FontSpec()
        {
        }

        internal FontSpec(EmfReader reader)
        {
            LogFont = new LogFontData(reader);
            // Both names are read as fixed-length fields of 64 and then 32 characters, so the
            // reader's position afterwards does not depend on the text.
            FullName = reader.ReadString(64, true);
            StyleName = reader.ReadString(32, true);
            Flags = reader.ReadUIntAsInt();
            Family = reader.ReadUIntAsInt();
            Quality = reader.ReadUIntAsInt();
            // This value is read and dropped so that Reserved and the fields after it line up.
            reader.ReadUIntAsInt();
            Reserved = reader.ReadBytes(4);
            Pitch = reader.ReadUIntAsInt();
            Signature = new Panose(reader);

            // The trailing word is read only to use up the end of the structure.
            reader.ReadWord();
        }
    }

	internal class LogFontData : LogFont
	{
		internal LogFontData()
		{
		}

        internal LogFontData(EmfReader reader)
        {
            // The sign of the height is dropped, so -12 and 12 both give a height of 12.
            Height = System.Math.Abs(reader.ReadInt());
            Width = reader.ReadInt();
            Escapement = reader.ReadInt();
            Orientation = reader.ReadInt();
            Weight = reader.ReadInt();
            Italic = reader.ReadBool();
            Underline = reader.ReadBool();
            StrikeOut = reader.ReadBool();
            CharSet = reader.ReadByte();
            OutPrecision = reader.ReadByte();
            ClipPrecision = reader.ReadByte();
            Quality = reader.ReadByte();
            PitchAndFamily = reader.ReadByte();
            FaceName = reader.ReadString(32, true);
        }
    }

	internal class GraphicsStateData
	{
        internal bool StrokeEnabled;

        internal PenObject Clip;
        internal BrushObject Pen;
        internal LogFont Font;
		internal CreateDibPatternBrushRecord Brush;
		internal System.Drawing.Drawing2D.Matrix Transform;
		internal System.Drawing.Drawing2D.Matrix TextTransform;
        internal int PolyFillMode;
        internal int BackgroundMode;
        internal int MiterLimit;
        internal int TextAlignment;

        internal solroRio.PDFWriter.Graphics.PathElement ClipPath;
        internal solroRio.PDFWriter.Graphics.PathElement ActivePath;

        static GraphicsStateData()
		{
		}

		internal GraphicsStateData()
		{
			ResetState();
		}

		/// <summary>
		/// Fresh Matrix objects are made here, so a reset state never shares matrices with one it
		/// was copied from; TextAlignment keeps whatever value it had.
		/// </summary>
		internal virtual void ResetState()
		{
			Clip = null;
			Pen = null;
			Font = null;
			Brush = null;
			Transform = new Matrix();
			TextTransform = new Matrix();
			PolyFillMode = 2;
			BackgroundMode = 1;
			MiterLimit = 10;
			StrokeEnabled = true;
            ClipPath = null;
            ActivePath = null;
        }

		/// <summary>
		/// The new instance has already run ResetState in its constructor before CopyTo overwrites
		/// its fields.
		/// </summary>
		internal GraphicsStateData Clone()
		{
			return CopyTo(new GraphicsStateData());
		}

		/// <summary>
		/// A shallow copy: matrices, paths and selected objects are assigned by reference, so
		/// changing one of them in place shows in both states. The target is returned, which is how
		/// Clone passes it back.
		/// </summary>
		internal GraphicsStateData CopyTo(GraphicsStateData state)
		{
			state.Clip = Clip;
			state.Pen = Pen;
			state.Font = Font;
			state.Brush = Brush;
			state.Transform = Transform;
			state.TextTransform = TextTransform;
			state.PolyFillMode = PolyFillMode;
			state.BackgroundMode = BackgroundMode;
			state.MiterLimit = MiterLimit;
            state.StrokeEnabled = StrokeEnabled;
            state.TextAlignment = TextAlignment;
            state.ClipPath = ClipPath;
            state.ActivePath = ActivePath;

			return state;
		}
	}

    internal class EmfHeader
    {
        internal System.Drawing.Rectangle bounds;
        internal System.Drawing.Rectangle frame;
        internal string signature;
        internal int versionMajor;
        internal int versionMinor;
        internal int bytes;
        internal int records;
        internal int handles;
        internal string description;
        internal int palEntries;
        internal System.Drawing.Size device;
        internal System.Drawing.Size millimeters;
        internal Size micrometers;
        internal bool openGL;

        static internal System.Drawing.Size screenMM = new System.Drawing.Size(320, 240);

        /// <summary>
        /// The reader must stand at the start of the header record; on return it is headerSize
        /// bytes past that start, unless the description already ran beyond it.
        /// </summary>
        internal EmfHeader(EmfReader reader)
        {
            reader.ReadUInt32(); //type

            // headerSize is the byte size of the whole header record and sets the end of the final
            // skip.
            int headerSize = reader.ReadUIntAsInt();

            bounds = reader.ReadRectangle();
            frame = reader.ReadRectangle();

            signature = solroRio.PDFWriter.Helper.à134(reader.ReadBytes(4));

            int version = reader.ReadUIntAsInt();

            // The major number sits in the high 16 bits and the minor in the low 16, so 0x10000
            // gives version 1.0.
            versionMajor = version >> 16;
            versionMinor = version & 65535;
            bytes = reader.ReadUIntAsInt();
            records = reader.ReadUIntAsInt();
            handles = reader.ReadWord();

            // The word after handles is used up without being stored.
            reader.ReadWord();

            int descriptionLength = reader.ReadUIntAsInt();
            int descriptionOffset = reader.ReadUIntAsInt();

            palEntries = reader.ReadUIntAsInt();
            device = reader.ReadSize();
            millimeters = reader.ReadSize();

            // 88 is the number of bytes the reads above have taken; the optional extensions add to
            // it.
            int bytesRead = 88;

            // A description offset past 88 shows there is room for a first extension of three
            // 32-bit values, the last being the OpenGL flag; past 100 a second extension holds a
            // size in micrometres.
            if (descriptionOffset > 88)
            {
                reader.ReadUIntAsInt();
                reader.ReadUIntAsInt();
                this.openGL = (reader.ReadUIntAsInt() == 0 ? false : true);
                bytesRead += 12;

                if(descriptionOffset > 100)
                {
                    micrometers = reader.ReadSize();
                    bytesRead += 8;
                }
            }

            // Any gap before the description is skipped, so the string is read from its stated
            // offset.
            if (bytesRead < descriptionOffset)
            {
                reader.Skip(descriptionOffset - bytesRead);
                bytesRead = descriptionOffset;
            }

            // The length counts 16-bit characters, so it takes twice as many bytes; with offset
            // 108 and 10 characters, bytesRead reaches 128.
            description = reader.ReadString(descriptionLength, true);
            bytesRead += descriptionLength * 2; // Unicode

            // Whatever is left of the header is skipped, 4 bytes when headerSize is 132 and
            // bytesRead is 128, so the reader ends at the end of the record.
            if (bytesRead < headerSize)
            {
                reader.Skip(headerSize - bytesRead);
            }
        }
    }

    internal class TextRun
    {
        internal System.Drawing.Point Origin;
        internal string Text;
        /// <summary>
        /// Flag bits Draw tests: 2 paints a background box, 128 escapes the text, and 16 treats the
        /// text as glyph indices.
        /// </summary>
        internal int Options2;
        internal System.Drawing.Rectangle ClipBounds;
        internal int[] Advances;

        internal TextRun()
		{
		}

        /// <summary>
        /// Draw writes the run inside q/Q and BT/ET, so its matrix and colour changes stay local in
        /// PDF; when PendingCount bit 1 is set, the renderer's current point is moved as well.
        /// </summary>
        internal void Draw(ref EmfRendererBase renderer)
        {
            solroRio.PDFWriter.Graphics.à14 writer = renderer.ht;

            if (Text == null || Text.Length == 0)
            {
                return;
            }

            string text = Text;
            solroRio.PDFWriter.Graphics.GraphicsState state = renderer.hr.à113;

            if (renderer.LogFont != null)
            {
                // The selected logical font is applied first, so the state font read next reflects
                // it.
                renderer.LogFont.ApplyFont(ref renderer);
            }

            solroRio.PDFWriter.PDFFont font = state.Font != null ? state.Font : (renderer.Font);

            bool escapeText = false;
            float ascent = 0;
            float descent = 0;
            float height = 0;
            float textWidth = 0;

            // Metrics stay zero unless state.k is positive and a font exists; zero height then
            // suppresses the background box and the alignment offsets come to zero.
            if (state.k > 0 && font != null)
            {
                ascent = font.GetAscent(state.k);
                descent = font.GetDescent(state.k);
                height = font.Height(state.k);
                textWidth = font.GetTextWidth(Text, state.k);
            }

            if (height > 0 && ((Options2 & 2) == 2))
            {
                // Filling the box changes the current colour, so the earlier colour is written
                // again and put back into state.j.
                solroRio.PDFWriter.Graphics.PDFColor previousColor = state.j;
                solroRio.PDFWriter.Graphics.GraphicsElement.à117(Origin.X, Origin.Y, textWidth, height, new solroRio.PDFWriter.Graphics.RGBColor(renderer.BackColor), ref renderer.hr, ref renderer.ht);

                if (!object.ReferenceEquals(previousColor, null))
                {
                    previousColor._toPdfString(ref writer, false);
                    state.j = previousColor;
                }
            }

            if ((Options2 & 128) == 128)
            {
                escapeText = true;
            }

            // Glyph-index text is converted through the font and never escaped, even when bit 128
            // is also set; this branch needs a non-null font.
            if ((Options2 & 16) == 16)
            {
                escapeText = false;
                text = font.GlyphIndexToText(text);
            }

            if (escapeText)
            {
                text = solroRio.PDFWriter.Graphics.GraphicsElement.à120(ref text);
                text = solroRio.PDFWriter.Graphics.GraphicsElement.à121(ref text);
            }

            // AddText gets the final string, after any glyph conversion or escaping.
            font.AddText(text);
            writer.WriteLine("q ");

            // The fill colour is set inside the saved state, so the closing Q undoes it.
            renderer.FillColor._toPdfString(ref writer, false);

            float offsetX = 0, offsetY = 0, originX = Origin.X, originY = Origin.Y;

            // Vertical alignment from PendingCount: with bits 8 and 16 both set nothing moves;
            // with bit 8 clear the baseline moves down by the ascent; with bit 8 set alone it
            // moves up by the descent.
            if ((renderer.PendingCount & 24) != 24)
            {
                if ((renderer.PendingCount & 8) == 0)
                {
                    offsetY = offsetY + ascent;
                }
                else if ((renderer.PendingCount & 8) == 8)
                {
                    offsetY = offsetY - descent;
                }
            }

            // Horizontal alignment: bits 2 and 4 together centre the run, bit 2 alone right-aligns
            // it, and bit 4 alone leaves it; with textWidth 40, centring gives -20 and
            // right-aligning gives -40.
            if ((renderer.PendingCount & 6) != 0)
            {
                if ((renderer.PendingCount & 6) == 6)
                {
                    offsetX = offsetX - (textWidth / 2);
                }
                else if ((renderer.PendingCount & 2) == 2)
                {
                    offsetX = offsetX - textWidth;
                }
            }

            // With bit 1 set, the origin is taken relative to the current point, which then moves
            // to the end of the run; from current point (100, 50) with origin (0, 0), offset -20
            // and width 40, it becomes (120, 50).
            if ((renderer.PendingCount & 1) == 1)
            {
                originX += renderer.CurrentPoint.X;
                originY += renderer.CurrentPoint.Y;

                renderer.CurrentPoint.X = originX + offsetX + textWidth;
                renderer.CurrentPoint.Y = originY;
            }

            originY = renderer.InvertY(originY);
            // The baseline offset was taken with y down (top-aligned text sits an ascent below its
            // reference point); PDF's y runs up.
            offsetY = -offsetY;

            // Orientation is in tenths of a degree: 900 gives 90 degrees, cos 0 and sin 1, so the
            // matrix 0 1 -1 0 rotates about the origin and the offsets stay relative to it.
            // Without a rotation, the offsets are made absolute instead.
            if (renderer.LogFont != null && renderer.LogFont.Orientation != 0)
            {
                float angle = renderer.LogFont.Orientation * 0.1f * ((float)System.Math.PI / 180);
                float sin = (float)System.Math.Sin(angle);
                float cos = (float)System.Math.Cos(angle);

                writer.WriteLine(string.Format("{0} {1} {2} {0} {3} {4} cm", new object[]{solroRio.PDFWriter.PdfNumberFormat.Format(cos, false), solroRio.PDFWriter.PdfNumberFormat.Format(sin, false), solroRio.PDFWriter.PdfNumberFormat.Format(-sin, false), solroRio.PDFWriter.PdfNumberFormat.Format(originX, false), solroRio.PDFWriter.PdfNumberFormat.Format(originY, false)}));
            }
            else
            {
                offsetX = offsetX + originX;
                offsetY = offsetY + originY;
            }

            writer.WriteLine("BT");
            // Td starts the text at the computed offset, inside the rotated space when a rotation
            // matrix was written.
            writer.WriteLine(string.Format("{0} {1} Td", solroRio.PDFWriter.PdfNumberFormat.Format(offsetX, false), solroRio.PDFWriter.PdfNumberFormat.Format(offsetY, false)));

            // Only the Fill and Stroke modes write a render-mode setting; any other mode leaves
            // the current one in force.
            if (renderer.TextRenderingMode == solroRio.PDFWriter.TextRenderMode.Fill)
            {
                solroRio.PDFWriter.Graphics.GraphicsElement.à129(0.0f, 0.0f, solroRio.PDFWriter.TextRenderMode.Fill, ref renderer.hr, ref renderer.ht);
            }
            else if (renderer.TextRenderingMode == solroRio.PDFWriter.TextRenderMode.Stroke)
            {
                solroRio.PDFWriter.Graphics.GraphicsElement.à129(0.0f, 0.0f, solroRio.PDFWriter.TextRenderMode.Stroke, ref renderer.hr, ref renderer.ht);
            }

            // ConvertString turns the text into the operand that Tj shows in the current font.
            writer.WriteLine(string.Format("{0} Tj", font.ConvertString(text)));
            writer.WriteLine("ET Q ");
        }
    }
}
