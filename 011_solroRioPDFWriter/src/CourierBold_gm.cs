/*
 * Sets up the bold Courier fixed-pitch font. Bold is always set, Underline is kept only when the
 * requested style has it, and any other requested flag, such as Italic, is dropped.
 */
using System.Drawing;

namespace solroRio.PDFWriter
{
	internal class CourierBold_gm : FixedPitchFont_gm
	{
        #region Constructors and Finalizers
        internal CourierBold_gm(FontStyle style_pm)
        {
            _fontname_gm = "Courier-Bold";
            if ((style_pm & FontStyle.Underline) == FontStyle.Underline)
                _style_gm = FontStyle.Bold | FontStyle.Underline;
            else
                _style_gm = FontStyle.Bold;
        } 
        #endregion
	}
}
