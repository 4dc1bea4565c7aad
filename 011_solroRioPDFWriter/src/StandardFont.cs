using System.Drawing;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// A font every PDF reader has: one of the standard 14 base fonts, or a CJK font named with a predefined CMap.
    /// Nothing is embedded; the class knows the PDF name, the style and the metrics (1/1000 em) that text layout
    /// and the font dictionary need.
    /// </summary>
    internal abstract class StandardFont
    {
        /// <summary>Unicode of the WinAnsiEncoding codes 128 to 159 ('\0' where the code is unused).</summary>
        private const string WinAnsiHigh = "\u20AC\0\u201A\u0192\u201E\u2026\u2020\u2021\u02C6\u2030\u0160\u2039\u0152\0\u017D\0\0\u2018\u2019\u201C\u201D\u2022\u2013\u2014\u02DC\u2122\u0161\u203A\u0153\0\u017E\u0178";

        protected string fontName;
        protected FontStyle style;

        /// <summary>Ascent, descent, cap height, x height, italic angle, bounding box (StandardFontMetrics).</summary>
        protected int[] metrics;
        protected int lineGap;

        /// <summary>The BaseFont name.</summary>
        internal string FontName
        {
            get { return fontName; }
        }

        internal FontStyle Style
        {
            get { return style; }
        }

        internal int Ascent
        {
            get { return metrics[0]; }
        }

        internal int Descent
        {
            get { return metrics[1]; }
        }

        internal int LineGap
        {
            get { return lineGap; }
        }

        internal int CapHeight
        {
            get { return metrics[2]; }
        }

        internal int XHeight
        {
            get { return metrics[3]; }
        }

        internal int ItalicAngle
        {
            get { return metrics[4]; }
        }

        /// <summary>The font bounding box: left, bottom, right, top.</summary>
        internal int[] BBox
        {
            get { return new int[] { metrics[5], metrics[6], metrics[7], metrics[8] }; }
        }

        /// <summary>True for fonts with their own encoding (Symbol, ZapfDingbats), which take no WinAnsiEncoding.</summary>
        internal virtual bool IsSymbolic
        {
            get { return false; }
        }

        /// <summary>Width of a character in 1/1000 em.</summary>
        internal abstract float GetCharWidth(char ch);

        /// <summary>Width of a text at a font size, in points.</summary>
        internal float GetTextWidth(string text, float fontSize)
        {
            float width = 0f;
            for (int i = 0; i < text.Length; i++)
            {
                width += this.GetCharWidth(text[i]);
            }
            return width * fontSize / 1000f;
        }

        /// <summary>The style of a face: its own bold and italic; of the style asked for only Underline is kept.</summary>
        protected static FontStyle FaceStyle(FontStyle face, FontStyle requested)
        {
            return face | (requested & FontStyle.Underline);
        }

        /// <summary>The character of a WinAnsiEncoding code ('\0' for an unused code).</summary>
        internal static char GetWinAnsiChar(int code)
        {
            return code >= 128 && code < 160 ? WinAnsiHigh[code - 128] : (char)code;
        }

        /// <summary>The WinAnsiEncoding code of a character, -1 when the encoding lacks it.</summary>
        internal static int GetWinAnsiCode(char ch)
        {
            if ((ch >= 32 && ch < 127) || (ch >= 160 && ch <= 255))
            {
                return ch;
            }
            if (ch != '\0')
            {
                int index = WinAnsiHigh.IndexOf(ch);
                if (index >= 0)
                {
                    return 128 + index;
                }
            }
            return -1;
        }
    }

    /// <summary>Courier: every character 600 wide.</summary>
    internal class FixedPitchFont : StandardFont
    {
        internal override float GetCharWidth(char ch)
        {
            return 600f;
        }
    }

    /// <summary>A base font whose widths come from a table by code (StandardFontMetrics).</summary>
    internal class WidthTableFont : StandardFont
    {
        protected short[] widths;

        internal override float GetCharWidth(char ch)
        {
            int code = this.GetCode(ch);
            return code < 0 ? 0f : widths[code];
        }

        /// <summary>The code a character is written with: WinAnsiEncoding, or for a symbolic font its own code
        /// (characters given in the private-use range U+F020..U+F0FF included).</summary>
        internal int GetCode(char ch)
        {
            if (this.IsSymbolic)
            {
                int code = ch >= 0xF000 && ch <= 0xF0FF ? ch - 0xF000 : ch;
                return code < 256 && widths[code] > 0 ? code : -1;
            }
            return GetWinAnsiCode(ch);
        }
    }

    internal class CourierRegular : FixedPitchFont
    {
        internal CourierRegular(FontStyle style)
        {
            fontName = "Courier";
            this.style = FaceStyle(FontStyle.Regular, style);
            metrics = StandardFontMetrics.CourierMetrics;
        }
    }

    internal class CourierBold : FixedPitchFont
    {
        internal CourierBold(FontStyle style)
        {
            fontName = "Courier-Bold";
            this.style = FaceStyle(FontStyle.Bold, style);
            metrics = StandardFontMetrics.CourierBoldMetrics;
        }
    }

    internal class CourierOblique : FixedPitchFont
    {
        internal CourierOblique(FontStyle style)
        {
            fontName = "Courier-Oblique";
            this.style = FaceStyle(FontStyle.Italic, style);
            metrics = StandardFontMetrics.CourierObliqueMetrics;
        }
    }

    internal class CourierBoldOblique : FixedPitchFont
    {
        internal CourierBoldOblique(FontStyle style)
        {
            fontName = "Courier-BoldOblique";
            this.style = FaceStyle(FontStyle.Bold | FontStyle.Italic, style);
            metrics = StandardFontMetrics.CourierBoldObliqueMetrics;
        }
    }

    internal class HelveticaRegular : WidthTableFont
    {
        internal HelveticaRegular(FontStyle style)
        {
            fontName = "Helvetica";
            this.style = FaceStyle(FontStyle.Regular, style);
            metrics = StandardFontMetrics.HelveticaMetrics;
            widths = StandardFontMetrics.HelveticaWidths;
        }
    }

    internal class HelveticaBold : WidthTableFont
    {
        internal HelveticaBold(FontStyle style)
        {
            fontName = "Helvetica-Bold";
            this.style = FaceStyle(FontStyle.Bold, style);
            metrics = StandardFontMetrics.HelveticaBoldMetrics;
            widths = StandardFontMetrics.HelveticaBoldWidths;
        }
    }

    internal class HelveticaOblique : WidthTableFont
    {
        internal HelveticaOblique(FontStyle style)
        {
            fontName = "Helvetica-Oblique";
            this.style = FaceStyle(FontStyle.Italic, style);
            metrics = StandardFontMetrics.HelveticaObliqueMetrics;
            widths = StandardFontMetrics.HelveticaObliqueWidths;
        }
    }

    internal class HelveticaBoldOblique : WidthTableFont
    {
        internal HelveticaBoldOblique(FontStyle style)
        {
            fontName = "Helvetica-BoldOblique";
            this.style = FaceStyle(FontStyle.Bold | FontStyle.Italic, style);
            metrics = StandardFontMetrics.HelveticaBoldObliqueMetrics;
            widths = StandardFontMetrics.HelveticaBoldObliqueWidths;
        }
    }

    internal class TimesRoman : WidthTableFont
    {
        internal TimesRoman(FontStyle style)
        {
            fontName = "Times-Roman";
            this.style = FaceStyle(FontStyle.Regular, style);
            metrics = StandardFontMetrics.TimesRomanMetrics;
            widths = StandardFontMetrics.TimesRomanWidths;
        }
    }

    internal class TimesBold : WidthTableFont
    {
        internal TimesBold(FontStyle style)
        {
            fontName = "Times-Bold";
            this.style = FaceStyle(FontStyle.Bold, style);
            metrics = StandardFontMetrics.TimesBoldMetrics;
            widths = StandardFontMetrics.TimesBoldWidths;
        }
    }

    internal class TimesItalic : WidthTableFont
    {
        internal TimesItalic(FontStyle style)
        {
            fontName = "Times-Italic";
            this.style = FaceStyle(FontStyle.Italic, style);
            metrics = StandardFontMetrics.TimesItalicMetrics;
            widths = StandardFontMetrics.TimesItalicWidths;
        }
    }

    internal class TimesBoldItalic : WidthTableFont
    {
        internal TimesBoldItalic(FontStyle style)
        {
            fontName = "Times-BoldItalic";
            this.style = FaceStyle(FontStyle.Bold | FontStyle.Italic, style);
            metrics = StandardFontMetrics.TimesBoldItalicMetrics;
            widths = StandardFontMetrics.TimesBoldItalicWidths;
        }
    }

    internal class SymbolFont : WidthTableFont
    {
        internal SymbolFont(FontStyle style)
        {
            fontName = "Symbol";
            this.style = FaceStyle(FontStyle.Regular, style);
            metrics = StandardFontMetrics.SymbolMetrics;
            widths = StandardFontMetrics.SymbolWidths;
        }

        internal override bool IsSymbolic
        {
            get { return true; }
        }
    }

    internal class ZapfDingbatsFont : WidthTableFont
    {
        internal ZapfDingbatsFont(FontStyle style)
        {
            fontName = "ZapfDingbats";
            this.style = FaceStyle(FontStyle.Regular, style);
            metrics = StandardFontMetrics.ZapfDingbatsMetrics;
            widths = StandardFontMetrics.ZapfDingbatsWidths;
        }

        internal override bool IsSymbolic
        {
            get { return true; }
        }
    }
}
