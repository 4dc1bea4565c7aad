/*
 * Records a fill colour as a canvas command; drawing it hands that colour, the page state and the
 * content stream to GraphicsElement.SetBrush_gm, and Process_gm always reports true.
 */
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Graphics {
	#region PdfCanvasBrush_gm

	internal class PdfCanvasBrush_gm : PdfCanvasCmdBase_gm  {
		internal PdfCanvasBrush_gm(PDFColor fillcolor_pm) {
			_fillcolor_pm = fillcolor_pm;
		}

		#region Override methods

		internal override bool Process_gm {
			get {
				return true;
			}
		}

		internal override void Draw_gm(ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm) {
			GraphicsElement.SetBrush_gm(_fillcolor_pm, ref info_pm, ref cs_pm);
		}

		#endregion

		private PDFColor _fillcolor_pm;
	}

	#endregion
}
