/*
 * Reads an EMF+ pen record. It converts the width to points, walks the optional fields flagged in
 * a bit mask, and turns the cap, join, miter and dash fields into a string of PDF line-style
 * operators. It skips the flagged fields it doesn't use, then reads the pen's own brush. Render
 * writes the width and the brush color, appends that operator string, and records this pen as
 * current, so rendering the same pen again writes nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using solroRio.PDFWriter.ToolKit;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.ToolKit
{
	internal class PenObject2 : EmfPlusRecord
	{
		float width;
		string penCmds;
		BrushObject2 brush;

		internal PenObject2 (byte objID) : base (objID) {
			this.width = 1.0f;
			this.penCmds = String.Empty;
		}

		internal override ElementKind Kind { get { return ElementKind.Pen;} }

		internal static PenObject2 ReadPen (byte objID, ref EmfPlusParser b) {
			EmfReader br = b.Reader;
			PenObject2 pen = new PenObject2 (objID);
			try {
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				// The two leading 32-bit values are skipped before the pen flags are read.
				br.ReadUInt32(); br.ReadUInt32();
				uint penCommands = br.ReadUInt32();
				uint widthUnits = br.ReadUInt32();
				pen.width = PdfHelpers.ToPoints (widthUnits, br.ReadFloat(), b.pageScale, b.dpiX);
				// A zero or negative converted width falls back to 1 point.
				if (pen.width <= 0) pen.width = 1.0f;
				if ((penCommands & 0x0001) == 0x0001)
					br.ReadBytes (24);
				if ((penCommands & 0x0002) == 0x0002)
					sb.Append (PdfHelpers.GetLineCapOperator (((System.Drawing.Drawing2D.LineCap) br.ReadInt32())));

				if ((penCommands & 0x0004) == 0x0004) br.ReadInt32();
				if ((penCommands & 0x0008) == 0x0008) sb.Append (PdfHelpers.GetLineJoinOperator ((System.Drawing.Drawing2D.LineJoin) br.ReadUInt32()));
				// PDF's M operator sets the miter limit; the invariant culture keeps the decimal
				// point as '.', for example "4 M ".
				if ((penCommands & 0x0010) == 0x0010) sb.Append (String.Format (System.Globalization.CultureInfo.InvariantCulture, "{0} M ", br.ReadFloat()));

				// The dash operator is always appended, even when neither dash flag is set, and
				// then defaults to a solid style with a null pattern.
				DashStyle dashStyle = DashStyle.Solid;
				float[] dashPattern = null;
				if ((penCommands & 0x0020) == 0x0020) dashStyle = (DashStyle) br.ReadInt32();
				if ((penCommands & 0x0040) == 0x0040) br.ReadUInt32();
				if ((penCommands & 0x0080) == 0x0080) br.ReadFloat();
				// Each dash entry is one float; for example, a count of 2 followed by 3.0 and 1.0
				// gives the pattern [3, 1].
				if ((penCommands & 0x0100) == 0x0100) {
					uint dashedLineCapDataCount = br.ReadUInt32();
					if (dashedLineCapDataCount > 0) {
						System.Collections.Generic.List<float> dashValues = new System.Collections.Generic.List<float>();
						for (uint i = 0; i < dashedLineCapDataCount; i++) {
							dashValues.Add (br.ReadFloat());
						}
						dashPattern = dashValues.ToArray();
					}
				}
				// AppendLine ends the operator string with a newline, so the next content written
				// starts on a fresh line.
				sb.AppendLine (PdfHelpers.GetDashPattern (dashStyle, dashPattern));
				if ((penCommands & 0x0200) == 0x0200) br.ReadInt32();
				if ((penCommands & 0x0400) == 0x0400) {
					uint customLineCapDataSize = br.ReadUInt32();
					if (customLineCapDataSize > 0) {
						for (uint i = 0; i < customLineCapDataSize; i++) {
							br.ReadFloat();
						}
					}
				}
				if ((penCommands & 0x0800) == 0x0800) {
					uint joinCnt = br.ReadUInt32();
					if (joinCnt > 0) {
						// Custom join and compound data are skipped by their count and not
						// interpreted.
						br.Skip ((int) joinCnt);
					}
				}
				if ((penCommands & 0x1000) == 0x1000) {
					uint compCnt = br.ReadUInt32();
					if (compCnt > 0) {
						br.Skip ((int) compCnt);
					}
				}
				// The brush is read last, with the fixed ID 128; its fill color is what Render
				// uses to stroke.
				pen.brush = BrushObject2.ReadBrush (128, ref b);
				pen.penCmds = sb.ToString();
			} catch {
				// After a read failure the pen is still returned, but its brush is null, so Render
				// writes nothing for it.
				pen.brush = null;
			}
			return pen;
		}

		internal override void Render (ref EmfPlusParser b) {
			// With no brush or a zero width there is nothing to stroke.
			if (this.brush == null || this.width == 0) return;
			System.Drawing.Color color = brush.FillColor;
			// Skips a transparent color, and also skips when this pen is already current, which
			// avoids writing the same stroke state twice.
			if (color == System.Drawing.Color.Transparent || (object) b.graphicsState.Pen == (object) this) return;
			à14 cb = b.cb;
			GraphicsElement.à93(this.width, new RGBColor (color), ref b.currentResource, ref cb);
			((PdfStreamWriter) cb).WriteLine(this.penCmds);
			// Recording the pen here is what makes the identity check above suppress repeats.
			b.graphicsState.Pen = this;
			return;
		}
	}
	// EOC
}
