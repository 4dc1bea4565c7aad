/*
 * Courier bold-oblique font that always sets its style to bold plus italic, and adds underline
 * only when the requested style has it; other requested flags are dropped.
 */
namespace solroRio.PDFWriter
{
    using System.Drawing;

    class CourierBoldOblique_gm : FixedPitchFont_gm
    {
        internal CourierBoldOblique_gm(FontStyle style_pm)
        {
            _fontname_gm = "Courier-BoldOblique";

            if ((style_pm & FontStyle.Underline) == FontStyle.Underline)
            {
                _style_gm = FontStyle.Bold | FontStyle.Italic | FontStyle.Underline;
            }
            else
            {
                _style_gm = FontStyle.Bold | FontStyle.Italic;
            }
        }
    }
}
