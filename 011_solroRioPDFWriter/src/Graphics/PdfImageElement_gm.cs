/*
 * Paints a PDF image XObject into a rectangle inside a saved graphics state. The cm matrix scales
 * the unit square to width by height and moves it to x, y; width 100, height 50 at 10, 20 gives
 * "100 0 0 50 10 20 cm".
 */
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter.Graphics
{
	public class PdfImageElement_gm : GraphicsElement
	{
		private float _x_pm;
		private float _y_pm;
		private float _width_pm;
		private float _height_pm;
		private PDFImage_gm _pdfImage_pm;
		public PdfImageElement_gm(float x_pm, float y_pm, float width_pm, float height_pm, PDFImage_gm pdfImage_pm)
		{
			_x_pm = x_pm;
			_y_pm = y_pm;
			_width_pm = width_pm;
			_height_pm = height_pm;
			_pdfImage_pm = pdfImage_pm;
		}
		internal override void Draw_gm(ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
		{
			// A null image writes nothing, not even the q/Q pair.
			if (_pdfImage_pm == null)
			{
				return;
			}
			cs_pm.Write10_gm("q ");
			cs_pm.Write10_gm(string.Format("{0} 0 0 {1} {2} {3} cm ", new object[]
			{
				Converter_gm.ToString_gm(_width_pm),
				Converter_gm.ToString_gm(_height_pm),
				Converter_gm.ToString_gm(_x_pm),
				Converter_gm.ToString_gm(_y_pm)
			}));
			cs_pm.Write10_gm(string.Format("/{0} Do ", _pdfImage_pm.NameRef_gm));
			cs_pm.Write10_gm("Q ");
		}
	}
}
