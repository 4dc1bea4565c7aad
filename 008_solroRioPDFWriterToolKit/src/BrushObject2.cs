/*
 * Reads an EMF+ brush record from the parser's reader and builds the subclass picked by its brush
 * type code: solid, hatch, texture, path gradient or linear gradient. Subclasses supply the fill
 * color and brush kind. Render writes nothing here, so a brush only takes effect through the
 * objects that hold it, such as pens. An unknown type code, a clamped texture or any read failure
 * yields null.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using solroRio.PDFWriter.ToolKit;
using solroRio.PDFWriter.Graphics;
namespace solroRio.PDFWriter.ToolKit {
	internal abstract class BrushObject2 : EmfPlusRecord {
		internal abstract Color FillColor { get;}
		internal abstract BrushType BrushKind { get; }
		internal BrushObject2 (byte objID) : base (objID) {}

		internal override ElementKind Kind { get { return ElementKind.Brush; } }

		internal virtual bool IsTextured { get { return false;} }

		internal virtual void SetBounds (RectangleF rect) { }

		internal override void Render (ref EmfPlusParser b) {}

		internal static BrushObject2 ReadBrush (byte objID, ref EmfPlusParser b) {
			EmfReader br = b.Reader;
			BrushObject2 brush = null;
			try {
				// A leading 32-bit value is read and discarded so that the next read lands on the
				// brush type code.
				br.ReadUInt32();
				uint brushType = br.ReadUInt32();
				switch (brushType) {
					case 0:
						Color white = br.readEmfPlusARGBColor();
						brush = new SolidBrushObject (objID, white);
						break;
					case 1:
						HatchStyle hatchStyle = (HatchStyle) br.ReadUInt32();
						Color color = br.readEmfPlusARGBColor();
						Color bgColor = br.readEmfPlusARGBColor();
						brush = new HatchBrushObject (objID, hatchStyle, color, bgColor);
						break;
					case 2:
						EmfPlusBrushData brushDataFlags = (EmfPlusBrushData) br.ReadUInt32();
						WrapMode wrapMode = (WrapMode) br.ReadInt32();
						Matrix m = new Matrix ();
						if ((brushDataFlags & EmfPlusBrushData.Transform) == EmfPlusBrushData.Transform) {
							m = br.ReadTransform();
						}
						// The embedded image gets the fixed ID 128; if it can't be decoded, or if
						// the wrap mode is Clamp, no brush is made and null is returned.
						ImageObject img = ImageObject.ReadImage (128, ref b);
						if (img != null && img.Picture != null) {
							if (wrapMode != WrapMode.Clamp) {
								brush = new TextureBrush (objID, brushDataFlags, wrapMode, m, img);
							}
						}
						break;
					case 3:
						brush = new EmfPlusPathGradientBrush (objID);
						((EmfPlusPathGradientBrush) brush).RawData = b.ReadRawData();
						break;
					case 4:
						brush = EmfPlusLinearGradientBrush.ReadBrush3 (objID, ref b);
						break;
				}

			} catch {
				// Any exception during reading discards the partly built brush, so callers must
				// expect null.
				brush = null;
			}
			return brush;
		}
	}
}
