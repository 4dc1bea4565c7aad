/*
 * PDFDocMDP_gm is an object that writes no content and, when closed, only marks itself closed.
 * HighlightInfo_gm holds a horizontal position, width and colour that are set once in the
 * constructor and only read afterward.
 */
namespace solroRio.PDFWriter {
	#region PDFDocMDP_gm

	internal class PDFDocMDP_gm : solroRio.PDFWriter.Element.PdfObject {
		internal PDFDocMDP_gm() {
		}
		public override void Write_gm(ref BufferStream_gm bs_pm) {
		}
		internal override bool IsModified_gm {
			get {
				return _modified_gm;
			}
			set {
				_modified_gm = value;
			}
		}
		public override void Close_gm(ref BufferStream_gm bs_pm) {
			if (IsClosed) {
				return;
			}
			// Closing only sets the closed flag; nothing is written to the buffer.
			closed_gm = true;
			return;
		}
	}

	#endregion

	internal class HighlightInfo_gm {
		internal HighlightInfo_gm(float x_pm, float width_pm, solroRio.PDFWriter.Graphics.PDFColor color_pm) {
			_x_pm = x_pm;
			_width_pm = width_pm;
			_color_pm = color_pm;
		}

		private float _x_pm;
		internal float X_gm {
			get {
				return _x_pm;
			}
		}
		private float _width_pm;
		internal float Width_gm {
			get {
				return _width_pm;
			}
		}
		private solroRio.PDFWriter.Graphics.PDFColor _color_pm;
		internal solroRio.PDFWriter.Graphics.PDFColor Color_gm {
			get {
				return _color_pm;
			}
		}
	}
}
