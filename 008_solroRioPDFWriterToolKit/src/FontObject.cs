/*
 * Reads an EMF+ font record into a face name, a style and an em size converted to points using the
 * parser's page scale and horizontal DPI. On Render it resolves a PDF font through the current
 * resource and emits a font selection at that point size. ReadFont returns null if any read
 * throws.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using solroRio.PDFWriter.ToolKit;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.ToolKit {
	internal class FontObject : EmfPlusRecord {
		string name;
		float emSize;
		FontStyle fontStyle;
		UnitType _units;

		internal PDFFont Font;

		internal float PointSize;

		internal FontObject (byte objID) : base (objID) {}

		internal override ElementKind Kind { get {return ElementKind.Font; } }

		internal static FontObject ReadFont (byte objID, ref EmfPlusParser b) {
			EmfReader br = b.Reader;
			FontObject font = new FontObject (objID);
			try {
				br.ReadUInt32();
				font.emSize = br.ReadFloat();
				font._units = (UnitType) br.ReadUInt32();
				font.fontStyle = (FontStyle) br.ReadInt32();
				br.ReadUInt32();
				uint len = br.ReadUInt32();
				// A zero length leaves the name null, and that null is later passed to the font
				// lookup.
				if (len > 0) font.name = br.ReadString ((int) len, false);
				else font.name = null;
				font.PointSize = PdfHelpers.ToPoints (font._units, font.emSize, b.pageScale, b.dpiX);
			} catch {
				font = null;
			}
			return font;
		}

		internal override void Render (ref EmfPlusParser b) {
			// The PDF font is looked up only on the first Render and cached for every later call.
			if (this.Font == null) {
				this.Font = b.currentResource.à90 (name, fontStyle, b.Target.embedFont);
			}
			GraphicsElement.à92(Font, PointSize, ref b.currentResource, ref b.cb);
			return;
		}
	}
	// EOC
}
