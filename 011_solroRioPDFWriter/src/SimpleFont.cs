/*
 * Implements the two FontBase kinds: SimpleFont for single-byte fonts and CompositeFont for Type0
 * fonts. Each constructor sets FontType, reads its font dictionary at once, and finishes by
 * passing the relevant FontDescriptor entry to FontBase.LoadFontDescriptor. SimpleFont answers
 * width queries from the file's Widths array indexed from FirstChar, or from built-in
 * standard-font metrics when that array is absent or empty. CompositeFont keeps the descendant
 * font's W array unparsed until the first width query, then turns it into per-CID widths and CID
 * ranges, with DW as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using solroRio.PDFWriter.Element;
using System.Drawing;

namespace solroRio.PDFWriter
{
    #region 字体类型实现
    //注：Type1/TrueType等简单字体
    class SimpleFont : FontBase
    {
        #region 参数
        /// 字体字符对应宽
        private List<int> widths;
        /// 默认标准字体对象
        private StandardFont standardFont;
        /// 此字体中字符的第一个字符（字符编码）
        private int firstChar = -1;
        /// 此字体中字符的最后一个字符（字符编码）
        private int lastChar = -1;
        #endregion
        /// <summary>
        /// 构造
        /// </summary>
        internal SimpleFont(FontSubtype subtype, ref PdfObject fontObject, ref DocumentBase document)
        {
            // FontType is set before loading so it is already in place while the dictionary is
            // read.
            this.FontType = subtype;
            this.LoadFontObject(ref fontObject, ref document);
        }
        /// <summary>
        /// 获取默认Libary字体
        /// </summary>
        private static StandardFont GetStandardFont(string name)
        {
            // Names are matched exactly; any name not listed, including one with an added prefix
            // or suffix, returns null, and the font's metrics then come only from the file.
            StandardFont result = null;
            switch (name)
            {
                case "Courier":
                    result = new CourierRegular(FontStyle.Regular);
                    break;
                case "Courier-Bold":
                    result = new CourierBold(FontStyle.Bold);
                    break;
                case "Courier-Oblique":
                    result = new CourierOblique(FontStyle.Italic);
                    break;
                case "Courier-BoldOblique":
                    result = new CourierBoldOblique(FontStyle.Bold | FontStyle.Italic);
                    break;
                case "Helvetica":
                    result = new HelveticaRegular(FontStyle.Regular);
                    break;
                case "Helvetica-Bold":
                    result = new HelveticaBold(FontStyle.Bold);
                    break;
                case "Helvetica-Oblique":
                    result = new HelveticaOblique(FontStyle.Italic);
                    break;
                case "Helvetica-BoldOblique":
                    result = new HelveticaBoldOblique(FontStyle.Bold | FontStyle.Italic);
                    break;
                case "Times-Roman":
                    result = new TimesRoman(FontStyle.Regular);
                    break;
                case "Times-Bold":
                    result = new TimesBold(FontStyle.Bold);
                    break;
                case "Times-Italic":
                    result = new TimesItalic(FontStyle.Italic);
                    break;
                case "Times-BoldItalic":
                    result = new TimesBoldItalic(FontStyle.Bold | FontStyle.Italic);
                    break;
                case "Symbol":
                    result = new SymbolFont(FontStyle.Regular);
                    break;
                case "ZapfDingbats":
                    result = new ZapfDingbatsFont(FontStyle.Regular);
                    break;
                case "MHei-Medium":
                    result = new MHeiMedium();
                    break;
                case "MSung-Light":
                    result = new MSungLight();
                    break;
                case "STSong-Light":
                    result = new STSongLight();
                    break;
                case "HeiseiKakuGo-W5":
                    result = new HeiseiKakuGoW5();
                    break;
                case "HeiseiMin-W3":
                    result = new HeiseiMinW3();
                    break;
                case "HYGoThic-Medium":
                    result = new HYGothicMedium();
                    break;
                case "HYSMyeongJo-Medium":
                    result = new HYSMyeongJoMedium();
                    break;
            }
            return result;
        }
        /// <summary>
        /// 处理字体对象参数
        /// </summary>
        private void LoadFontObject(ref PdfObject fontObject, ref DocumentBase document)
        {
            this.ObjectNumber = fontObject.ObjectNumber;
            PdfData xmlChild = fontObject.dictionary["BaseFont"];
            if (xmlChild != null && xmlChild.DataType == PdfDataType.Name)
            {
                this.BaseFontName = xmlChild.RawData;
                // BaseFontName is stored whether or not a built-in font matches.
                standardFont = GetStandardFont(xmlChild.RawData);
                if (standardFont != null)
                {
                    // These are only starting values; the descriptor read at the end of this
                    // method overrides them when it carries Ascent or Descent.
                    Ascent = standardFont.Ascent;
                    Descent = standardFont.Descent;
                }
            }
            xmlChild = fontObject.dictionary["FirstChar"];
            if (xmlChild != null && xmlChild.DataType == PdfDataType.Number)
            {
                firstChar = -1;
                // On a parse failure the bound is set back to -1. With FirstChar and LastChar both
                // -1, no non-negative code is in range, so every width falls to MissingWidth.
                if (!Helper.TryParseInt(xmlChild.RawData, out firstChar))
                {
                    firstChar = -1;
                }
            }
            xmlChild = fontObject.dictionary["LastChar"];
            if (xmlChild != null && xmlChild.DataType == PdfDataType.Number)
            {
                lastChar = -1;
                if (!Helper.TryParseInt(xmlChild.RawData, out lastChar))
                {
                    lastChar = -1;
                }
            }
            xmlChild = fontObject.GetArray("Widths");
            if (xmlChild != null && xmlChild.DataType == PdfDataType.Array)
            {
                // The list is created only when a Widths array is present, so a null list means
                // the dictionary had no usable Widths entry.
                if (widths == null)
                {
                    widths = new List<int>();
                }
                List<PdfData> items = (xmlChild as PdfArray).Items;
                int width = 0;
                for (int i = 0; i < items.Count; i++)
                {
                    width = 0;
                    xmlChild = items[i];
                    if (xmlChild != null)
                    {
                        // A null or unparseable entry is stored as 0 but still takes its slot,
                        // which keeps later indexes aligned with their codes.
                        Helper.TryParseInt(items[i].RawData, out width);
                    }
                    widths.Add(width);
                }
            }
            // Read last so that descriptor values win over the standard-font ascent and descent
            // set above.
            LoadFontDescriptor(fontObject.dictionary["FontDescriptor"], ref document);
        }
        /// <summary>
        /// 获取字体字符大小
        /// </summary>
        internal override float GetGlyphWidth(int code, int cid)
        {
            // The cid argument is ignored. For example, with FirstChar 32 and Widths [278, 278,
            // 355], code 34 gives index 2 and width 355. A code within FirstChar..LastChar but
            // past the end of the list gives 0, and a code outside that range gives MissingWidth
            // (0 when the descriptor lacks it).
            float result = 0f;
            // A standard font is used only when the file supplies no Widths array (a missing
            // array is read as an empty one).
            if (standardFont != null && (widths == null || widths.Count == 0))
            {
                // The code is passed as a char, so the built-in tables are looked up by that
                // character value.
                result = standardFont.GetCharWidth((char)code);
            }
            else if (widths != null && code >= firstChar && code <= lastChar)
            {
                if (widths != null)
                {
                    int index = (code - firstChar);
                    if (index < widths.Count)
                    {
                        result = widths[index];
                    }
                }
            }
            else
            {
                result = MissingWidth;
            }
            return result;
        }
    }
    //注：Type0
    class CompositeFont : FontBase
    {
        #region 参数
        /// <summary>
        /// Registry, ordering and supplement come from ReadCidSystemInfo; they stay null or 0 when
        /// it finds no dictionary.
        /// </summary>
        private string registry;
        private string ordering;
        private int supplement;
        /// <summary>
        /// The raw W array is held here and parsed by BuildWidthMap on the first width query.
        /// </summary>
        private PdfArray widthArray;
        private PdfArray verticalDefaultWidths;
        private PdfArray verticalWidths;
        private PdfData cidToGidMap;
        /// <summary>
        /// Used for any CID not covered by W. It stays 1000 unless the descendant font has a DW
        /// entry that parses.
        /// </summary>
        private int defaultWidth = 1000;
        /// <summary>
        /// Null until the first GetGlyphWidth call; BuildWidthMap fills it once, and later calls
        /// reuse it.
        /// </summary>
        private Dictionary<int, float> widthMap;
        /// <summary>
        /// Each entry is (first CID, last CID, width), taken from the "first last width" form of W.
        /// </summary>
        private List<Tuple<int, int, float>> widthRanges;
        #endregion
        /// <summary>
        /// 构造
        /// </summary>
        internal CompositeFont(FontSubtype subtype, ref PdfObject fontObject, ref DocumentBase document)
        {
            this.FontType = subtype;
            this.LoadFontObject(ref fontObject, ref document);
        }
        private void LoadFontObject(ref PdfObject fontObject, ref DocumentBase document)
        {
            this.ObjectNumber = fontObject.ObjectNumber;
            PdfData xmlChild = fontObject.dictionary["BaseFont"];
            if (xmlChild != null && xmlChild.DataType == PdfDataType.Name)
            {
                this.BaseFontName = xmlChild.RawData;
            }
            xmlChild = fontObject.dictionary["DescendantFonts"];
            if (xmlChild != null && xmlChild.DataType == PdfDataType.Array)
            {
                PdfDictionary dic = null;
                PdfArray arr = xmlChild as PdfArray;
                // Only a one-element array whose item is an indirect reference is followed.
                // Otherwise no widths or descriptor are read, and every glyph gets the default
                // width of 1000.
                if (arr.Items.Count == 1)
                {
                    xmlChild = arr.Items[0];
                    if (xmlChild != null && xmlChild.DataType == PdfDataType.ObjRef)
                    {
                        solroRio.PDFWriter.Element.PdfObject descendantObj = XRefReader.LoadObject((xmlChild as PdfObjectReference).ObjectNumber(), document);
                        dic = descendantObj != null ? descendantObj.dictionary : null;
                    }
                }
                if (dic != null)
                {
                    ReadCidSystemInfo(xmlChild, ref document);
                    xmlChild = dic["DW"];
                    if (xmlChild != null && xmlChild.DataType == PdfDataType.Number)
                    {
                        int value = 0;
                        if (Helper.TryParseInt(xmlChild.RawData, out value))
                        {
                            this.defaultWidth = value;
                        }
                    }
                    // A W entry that is not an array is ignored, leaving only DW for widths.
                    xmlChild = dic["W"];
                    if (xmlChild != null && xmlChild.DataType == PdfDataType.Array)
                    {
                        this.widthArray = xmlChild as PdfArray;
                    }
                    xmlChild = dic["DW2"];
                    if (xmlChild != null && xmlChild.DataType == PdfDataType.Array)
                    {
                        this.verticalDefaultWidths = xmlChild as PdfArray;
                    }
                    xmlChild = dic["W2"];
                    if (xmlChild != null && xmlChild.DataType == PdfDataType.Array)
                    {
                        this.verticalWidths = xmlChild as PdfArray;
                    }
                    // Stored as the raw entry of whatever type it has.
                    xmlChild = dic["CIDToGIDMap"];
                    if (xmlChild != null)
                    {
                        this.cidToGidMap = xmlChild;
                    }
                    // The descriptor is taken from the descendant font, not from the Type0
                    // dictionary.
                    base.LoadFontDescriptor(dic["FontDescriptor"], ref document);
                }
            }
        }
        /// <summary>
        /// Accepts an inline dictionary or an indirect reference. Registry and Ordering are stored
        /// as raw text (empty when absent), and Supplement changes only when it parses as an
        /// integer.
        /// </summary>
        private void ReadCidSystemInfo(PdfData data, ref DocumentBase document)
        {
            if (data == null)
            {
                return;
            }
            PdfDictionary dic = null;
            if (data.DataType == PdfDataType.Dictionary)
            {
                dic = data as PdfDictionary;
            }
            else if (data.DataType == PdfDataType.ObjRef)
            {
                solroRio.PDFWriter.Element.PdfObject infoObj = XRefReader.LoadObject((data as PdfObjectReference).ObjectNumber(), document);
                dic = infoObj == null ? null : infoObj.dictionary;
            }
            if (dic == null)
            {
                return;
            }
            data = dic["Registry"];
            this.registry = data == null ? string.Empty : data.RawData;
            data = dic["Ordering"];
            this.ordering = data == null ? string.Empty : data.RawData;
            data = dic["Supplement"];
            if (data != null && data.DataType == PdfDataType.Number)
            {
                int value = 0;
                if (Helper.TryParseInt(data.RawData, out value))
                {
                    this.supplement = value;
                }
            }
        }
        /// <summary>
        /// The CID alone selects the width. Single entries are tried first, then ranges in the
        /// order they were listed (the first match wins), and then defaultWidth. With W = [1 [500
        /// 600] 10 20 300], CID 2 gives 600, CID 15 gives 300, and CID 5 gives the default.
        /// </summary>
        internal override float GetGlyphWidth(int code, int cid)
        {
            if (this.widthMap == null)
            {
                this.BuildWidthMap();
            }
            if (this.widthMap.Count > 0)
            {
                if (this.widthMap.ContainsKey(cid))
                {
                    return this.widthMap[cid];
                }
            }
            // widthRanges is never null here, because BuildWidthMap creates both collections
            // before it can return early.
            foreach (Tuple<int, int, float> range in this.widthRanges)
            {
                if (cid >= range.Item1 && cid <= range.Item2)
                {
                    return range.Item3;
                }
            }
            return defaultWidth;
        }
        /// <summary>
        /// 字体大小
        /// </summary>
        private void BuildWidthMap()
        {
            // Parsing stops at the first malformed element and keeps everything read so far. For
            // example, [1 [500 600] 10 20 300] yields map entries 1→500 and 2→600 plus the range
            // (10, 20, 300).
            if (this.widthMap == null)
            {
                this.widthMap = new Dictionary<int, float>();
            }
            if (this.widthRanges == null)
            {
                this.widthRanges = new List<Tuple<int, int, float>>();
            }
            if (this.widthArray == null)
            {
                return;
            }
            List<PdfData> items = this.widthArray.Items;
            int count = items.Count;
            int cid = 0;
            float width = 0F;
            for (int i = 0; i < count; i++)
            {
                // A trailing CID with nothing after it ends parsing.
                if (i + 1 >= count)
                {
                    break;
                }
                PdfData data = items[i];
                if (data == null || data.DataType != PdfDataType.Number)
                {
                    break;
                }
                if (!Helper.TryParseInt(data.RawData, out cid))
                {
                    break;
                }
                i++;
                data = items[i];
                if (data == null)
                {
                    break;
                }
                if (data.DataType == PdfDataType.Array)
                {
                    List<PdfData> childs = (data as PdfArray).Items;
                    int childsCount = childs.Count;
                    for (int j = 0; j < childsCount; j++)
                    {
                        data = childs[j];
                        // A bad width ends only this inner list; the outer loop goes on with the
                        // next element of W.
                        if (data == null || data.DataType != PdfDataType.Number || !Helper.TryParseFloat(data.RawData, out width))
                        {
                            break;
                        }
                        // If a CID appears more than once, its first width is kept.
                        if (!this.widthMap.ContainsKey(cid))
                        {
                            this.widthMap.Add(cid, width);
                        }
                        cid++;
                    }
                }
                else
                {
                    int lastCid = 0;
                    // The range form needs a numeric last CID followed by one more element for the
                    // width; otherwise parsing stops.
                    if (data.DataType != PdfDataType.Number || i + 1 >= count || !Helper.TryParseInt(data.RawData, out lastCid))
                    {
                        break;
                    }
                    data = items[++i];
                    if (data == null || data.DataType != PdfDataType.Number)
                    {
                        break;
                    }
                    if (Helper.TryParseFloat(data.RawData, out width))
                    {
                        // A reversed range, whose first CID is greater than its last, is dropped
                        // without stopping the parse.
                        if (cid <= lastCid)
                        {
                            this.widthRanges.Add(Tuple.Create(cid, lastCid, width));
                        }
                    }
                    else
                    {
                        // An unparseable range width ends parsing here, with the same effect as
                        // the breaks above: earlier entries are kept.
                        return;
                    }
                }
            }
        }
    }
    #endregion
}
