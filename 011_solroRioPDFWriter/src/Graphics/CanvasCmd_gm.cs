/*
 * Canvas commands that are replayed when a page is drawn. The base reports no data and no
 * processing and draws nothing, while the font command writes a font selection into the page's
 * content stream.
 */
namespace solroRio.PDFWriter.Graphics
{
    class PdfCanvasCmdBase_gm
    {
        internal virtual string Data_gm
        {
            get
            {
                return null;
            }
        }

        internal virtual bool Process_gm
        {
            get
            {
                return false;
            }
        }

        internal virtual void Draw_gm(ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
        {
        }
    }

    class PdfCanvasFont_gm : PdfCanvasCmdBase_gm
    {
        PDFFont _font_pm;

        float _fontsize_pm;

        internal PdfCanvasFont_gm(PDFFont font_pm, float fontsize_pm)
        {
            _font_pm = font_pm;
            _fontsize_pm = fontsize_pm;
        }

        internal override bool Process_gm
        {
            get
            {
                return true;
            }
        }

        internal override void Draw_gm(ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
        {
            // The page info supplies the font object whose resource name is written. Nothing is
            // written when it returns null or when the size is zero or negative. Otherwise the
            // line holds the name, the size as formatted by Converter_gm.ToString_gm, and Tf.
            PDFFont font_pm = info_pm.AddFont_gm(_font_pm);

            if (font_pm != null && _fontsize_pm > 0.0F)
            {
                cs_pm.Write10_gm(string.Format("/{0} {1} Tf ", font_pm.NameRef_gm,
                    Converter_gm.ToString_gm(_fontsize_pm)));
            }
        }
    }
}
