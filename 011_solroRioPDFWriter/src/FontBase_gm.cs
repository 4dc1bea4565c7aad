/*
 * Base for the PDF writer's fonts, holding the metrics, names, style and object number that
 * subclasses fill in and the rest of the writer reads. Initialize_gm first gives a font its
 * document and builds its resource name from it. Register_gm then takes an object number from that
 * document once. The width, glyph, text-registration and Write_gm members here return zero or do
 * nothing, for subclasses to override, while ConvertToPDFText_gm turns text into a PDF string in
 * parentheses or in hex form.
 */
namespace solroRio.PDFWriter
{
    class FontBase_gm
    {
        protected int _objIndex_gm;

        protected string _fontname_gm;

        protected string _pdfname_gm;

        protected System.Drawing.FontStyle _style_gm;

        protected DocumentBase _doc_gm;

        protected int _ascent_gm;

        protected int _descent_gm;

        protected int _linegap_gm;

        protected bool _embeded_gm;

        protected float _sizeInPoints_gm;

        protected byte _defaultFontType_gm;

        /// <summary>
        /// Set only by the constructor and exposed read-only through FontType_gm.
        /// </summary>
        private FontType_gm _fontType_pm;

        internal FontBase_gm(FontType_gm fontType_pm)
        {
            _linegap_gm = 0;
            _fontType_pm = fontType_pm;
            // Starts at -1, which is not a usable point size, until something assigns the
            // protected field.
            _sizeInPoints_gm = -1;
            _defaultFontType_gm = 0;
        }

        internal void Initialize_gm(DocumentBase doc_pm, int nameIndex_pm)
        {
            _doc_gm = doc_pm;
            // Needs doc_pm to be non-null. The name is F, the document's time stamp and the index
            // run together, so a stamp printed as 57 with index 3 gives F573.
            _pdfname_gm = string.Format("F{0}{1}", _doc_gm.timeStamp_gm, nameIndex_pm);
        }

        internal bool Embeded_gm
        {
            get
            {
                return _embeded_gm;
            }
        }

        internal int objIndex_gm
        {
            get
            {
                return _objIndex_gm;
            }
        }

        internal int Ascent_gm
        {
            get
            {
                return _ascent_gm;
            }
        }

        internal int Descent_gm
        {
            get
            {
                return _descent_gm;
            }
        }

        internal int LineGap_gm
        {
            get
            {
                return _linegap_gm;
            }
        }

        internal System.Drawing.FontStyle Style_gm
        {
            get
            {
                return _style_gm;
            }
        }

        internal string NameRef_gm
        {
            get
            {
                return _pdfname_gm;
            }
        }

        internal string FontName_gm
        {
            get
            {
                return _fontname_gm;
            }
        }

        internal FontType_gm FontType_gm
        {
            get
            {
                return _fontType_pm;
            }
        }

        internal float SizeInPoints_gm
        {
            get
            {
                return _sizeInPoints_gm;
            }
        }

        internal byte DefaultFontType_gm
        {
            get
            {
                return _defaultFontType_gm;
            }
        }

        internal virtual bool IsEmbeddableFont_gm
        {
            get
            {
                return false;
            }
        }

        internal virtual float GlyphWidth_gm(char ch)
        {
            return 0.0F;
        }

        internal virtual float GlyphWidth_gm(ushort glyIndex_pm)
        {
            return 0.0F;
        }

        internal virtual float GetCharWidth_gm(char ch_pm, float fontsize_pm)
        {
            return 0.0F;
        }

        internal virtual float GetTextWidth_gm(string text_pm, float fontsize_pm)
        {
            return 0.0F;
        }

        internal virtual string GlyphIndexToText_gm(string glyphIndex_pm)
        {
            return glyphIndex_pm;
        }

        internal virtual void Register_gm()
        {
            // A positive index means an object number was already taken, so repeated calls keep
            // the first one. Initialize_gm must have run before this, or _doc_gm is null.
            if (_objIndex_gm > 0)
            {
                return;
            }

            _objIndex_gm = _doc_gm.RegisterNewObject_gm();
        }

        internal virtual void RegisterChar_gm(char ch_pm)
        {
        }

        internal virtual void RegisterText_gm(string text_pm)
        {
        }

        internal virtual string ConvertToPDFText_gm(string text_pm)
        {
            char ch;

            string sRet;

            sRet = string.Empty;

            for (int ii = 0; ii < text_pm.Length; ii++)
            {
                ch = text_pm[ii];

                // A single character above 255 switches the whole text to Converter_gm.ToHex_gm,
                // and what was built so far is thrown away.
                if (ch > 255)
                {
                    return Converter_gm.ToHex_gm(text_pm);
                }

                sRet += Converter_gm.PdfChar_gm(ch);
            }

            // Otherwise each character's PdfChar_gm form goes inside parentheses, so "ab" becomes
            // "(" + PdfChar_gm('a') + PdfChar_gm('b') + ")", and an empty string gives "()".
            return string.Format("{0}{1}{2}", "(", sRet, ")");
        }

        internal virtual void Write_gm(ref BufferStream_gm bs_pm)
        {
        }
    }
}
