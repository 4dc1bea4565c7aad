/*
 * Drawing element that keeps a position with horizontal and vertical scale factors. When drawn, it
 * passes all four, along with the page info and content stream, to the inherited
 * DrawScaleMatrix_gm.
 */
namespace solroRio.PDFWriter.Graphics
{
    class ScaleMatrix_gm : GraphicsElement
    {
        float _x_pm;
        float _y_pm;
        float _xScale_pm;
        float _yScale_pm;

        /// <summary>
        /// The values are stored as given and none are checked here, so a zero scale reaches
        /// DrawScaleMatrix_gm unchanged.
        /// </summary>
        internal ScaleMatrix_gm(float x_pm, float y_pm, float xScale_pm, float yScale_pm)
        {
            _x_pm = x_pm;
            _y_pm = y_pm;
            _xScale_pm = xScale_pm;
            _yScale_pm = yScale_pm;
        }

        internal float X_gm
        {
            get
            {
                return _x_pm;
            }
        }

        internal float Y_gm
        {
            get
            {
                return _y_pm;
            }
        }

        internal float xScale_gm
        {
            get
            {
                return _xScale_pm;
            }
        }

        internal float yScale_gm
        {
            get
            {
                return _yScale_pm;
            }
        }

        internal override void Draw_gm(ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
        {
            DrawScaleMatrix_gm(_x_pm, _y_pm, _xScale_pm, _yScale_pm, ref info_pm, ref cs_pm);
        }
    }
}
