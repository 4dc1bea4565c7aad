/*
 * Reads an EMF+ image object and decodes it into a System.Drawing Image. Only image type 1 whose
 * bitmap data type is also 1 is decoded. Every other case, and any exception, returns null. Render
 * writes nothing, so images are used here only through texture brushes.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter.ToolKit;
using solroRio.PDFWriter;

namespace solroRio.PDFWriter.ToolKit {
	internal class ImageObject : EmfPlusRecord {
		internal Image Picture;

		internal ImageObject (byte objID) : base (objID) { Picture = null; }

		internal override ElementKind Kind { get {return ElementKind.Image; } }
		internal override void Render (ref EmfPlusParser b) {
			return;
		}

		internal static ImageObject ReadImage (byte objID, ref EmfPlusParser b) {
			EmfReader br = b.Reader;
			ImageObject imgObj = null;
			try {
				// A leading 32-bit value is skipped before the image type is read.
				br.ReadUInt32();
				switch (br.ReadUInt32()) {
					case 1:
						imgObj = createBitmap (objID, ref br);
						break;
					case 0:
						break;
					case 2:
						break;
				}
			} catch {
				imgObj = null;
			}
			return imgObj;
		}

		private static ImageObject createBitmap (byte objID, ref EmfReader br) {
			ImageObject imgObj  = null;
			// Four bitmap header values are read and discarded so that the reader reaches the
			// bitmap data type.
			br.ReadInt32();
			br.ReadInt32();
			br.ReadInt32();
			br.ReadUInt32();
			uint type = br.ReadUInt32();
			if (type == 1) {
				byte[] b = br.ReadAllBytes();
				if (b == null) return null;
				// The stream is not disposed, because a GDI+ Image built from a stream needs that
				// stream to stay open.
				MemoryStream ms = new MemoryStream (b);
				ms.Position = 0;
				Image img = Image.FromStream (ms);
				imgObj = new ImageObject (objID);
				imgObj.Picture = img;
				// This second decode of the same bytes replaces the first image, without embedded
				// color management and with data validation.
				imgObj.Picture = Image.FromStream (ms, false, true);
			}
			return imgObj;
		}
	}
	// EOC
}
