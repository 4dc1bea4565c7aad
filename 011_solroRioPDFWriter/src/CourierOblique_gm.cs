/*
 * Courier oblique font whose style is always italic, with underline kept only when the requested
 * style has it; bold and strikeout in the request are ignored.
 */
using System.Drawing;



namespace solroRio.PDFWriter
{
    class CourierOblique_gm : FixedPitchFont_gm
    {
        internal CourierOblique_gm(FontStyle style_pm)
        {
            _fontname_gm = "Courier-Oblique";

            if ((style_pm & FontStyle.Underline) == FontStyle.Underline)
            {
                _style_gm = FontStyle.Italic | FontStyle.Underline;
            }
            else
            {
                _style_gm = FontStyle.Italic;
            }
        }
    }
}
