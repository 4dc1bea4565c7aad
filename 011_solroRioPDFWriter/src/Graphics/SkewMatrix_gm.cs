/*
 * Stores an origin point and two skew amounts as a graphics element. Draw_gm passes all four
 * values, with the page info and content stream, to DrawSkewMatrix_gm, so each draw writes the
 * same transform.
 */
namespace solroRio.PDFWriter.Graphics
{
	internal class SkewMatrix_gm : GraphicsElement
	{
		private float _x_pm;
		private float _y_pm;
		private float _xSkew_pm;
		private float _ySkew_pm;
		internal SkewMatrix_gm(float x_pm, float y_pm, float xSkew_pm, float ySkew_pm)
		{
			_x_pm = x_pm;
			_y_pm = y_pm;
			_xSkew_pm = xSkew_pm;
			_ySkew_pm = ySkew_pm;
		}
		internal float X_gm
		{
			get { return _x_pm; }
		}
		internal float Y_gm
		{
			get { return _y_pm; }
		}
		internal float xSkew_gm
		{
			get { return _xSkew_pm; }
		}
		internal float ySkew_gm
		{
			get { return _ySkew_pm; }
		}
        internal override void Draw_gm(ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
		{
            DrawSkewMatrix_gm(_x_pm, _y_pm, _xSkew_pm, _ySkew_pm, ref info_pm, ref cs_pm);
		}
	}
}
