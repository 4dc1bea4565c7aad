using System.Drawing;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// A CJK font a reader supplies: written as a Type0 font over a CIDFont named by the font, its character
    /// collection (registry, ordering, supplement) and a predefined UCS-2 CMap, so text is written as UTF-16 codes
    /// and nothing is embedded. Widths: the half-width Latin characters (CIDs 1 to 95, ASCII) 500, the rest 1000.
    /// Ascent, descent and box are those of STSong-Light for each of them.
    /// </summary>
    internal abstract class CJKFont : StandardFont
    {
        protected string encoding;
        protected string registry = "Adobe";
        protected string ordering;
        protected int supplement;
        protected string widthArray = "[1 95 500]";

        protected CJKFont(string fontName, string encoding, string ordering, int supplement)
        {
            this.fontName = fontName;
            this.encoding = encoding;
            this.ordering = ordering;
            this.supplement = supplement;
            this.style = FontStyle.Regular;
            // ascent, descent, cap height, x height, italic angle, bounding box
            this.metrics = new int[] { 880, -120, 880, 500, 0, -25, -254, 1000, 880 };
            this.lineGap = 3;
        }

        /// <summary>The predefined CMap of the Type0 font (its /Encoding).</summary>
        internal string Encoding
        {
            get { return encoding; }
        }

        internal string Registry
        {
            get { return registry; }
        }

        internal string Ordering
        {
            get { return ordering; }
        }

        internal int Supplement
        {
            get { return supplement; }
        }

        /// <summary>The /W array of the CIDFont, in step with GetCharWidth.</summary>
        internal string WidthArray
        {
            get { return widthArray; }
        }

        internal override float GetCharWidth(char ch)
        {
            return ch >= 0x20 && ch <= 0x7E ? 500f : 1000f;
        }
    }

    /// <summary>Simplified Chinese (Adobe-GB1).</summary>
    internal class STSongLight : CJKFont
    {
        internal STSongLight()
            : base("STSong-Light", "UniGB-UCS2-H", "GB1", 2)
        {
            widthArray = "[1 95 500 814 939 500 7712 [500] 7716 [500]]";
        }

        internal override float GetCharWidth(char ch)
        {
            // Characters strictly between 0x5f and 0x32e are full width, and above 0x3ab everything but 0x1e20 and
            // 0x1e24.
            if (0x5f < ch && 0x32e > ch)
            {
                return 1000f;
            }
            if (0x3ab < ch && 0x1e20 != ch && 0x1e24 != ch)
            {
                return 1000f;
            }
            return 500f;
        }
    }

    /// <summary>Traditional Chinese (Adobe-CNS1).</summary>
    internal class MSungLight : CJKFont
    {
        internal MSungLight()
            : base("MSung-Light", "UniCNS-UCS2-H", "CNS1", 0)
        {
        }
    }

    /// <summary>Traditional Chinese (Adobe-CNS1).</summary>
    internal class MHeiMedium : CJKFont
    {
        internal MHeiMedium()
            : base("MHei-Medium", "UniCNS-UCS2-H", "CNS1", 0)
        {
        }
    }

    /// <summary>Japanese (Adobe-Japan1).</summary>
    internal class HeiseiMinW3 : CJKFont
    {
        internal HeiseiMinW3()
            : base("HeiseiMin-W3", "UniJIS-UCS2-H", "Japan1", 2)
        {
        }
    }

    /// <summary>Japanese (Adobe-Japan1).</summary>
    internal class HeiseiKakuGoW5 : CJKFont
    {
        internal HeiseiKakuGoW5()
            : base("HeiseiKakuGo-W5", "UniJIS-UCS2-H", "Japan1", 2)
        {
        }
    }

    /// <summary>Korean (Adobe-Korea1).</summary>
    internal class HYGothicMedium : CJKFont
    {
        internal HYGothicMedium()
            : base("HYGoThic-Medium", "UniKS-UCS2-H", "Korea1", 1)
        {
        }
    }

    /// <summary>Korean (Adobe-Korea1).</summary>
    internal class HYSMyeongJoMedium : CJKFont
    {
        internal HYSMyeongJoMedium()
            : base("HYSMyeongJo-Medium", "UniKS-UCS2-H", "Korea1", 1)
        {
        }
    }
}
