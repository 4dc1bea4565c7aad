/*
 * Loads a font dictionary through the cross-reference reader and picks a composite or simple
 * subclass from its Subtype name. It then attaches the raw Encoding entry and a parsed ToUnicode
 * CMap. Each subclass constructor reads its own dictionary and calls LoadFontDescriptor, which
 * fills the shared metric fields. Width lookup is left to the subclasses. DecodeCode turns a byte
 * run into a big-endian integer code and, when a ToUnicode map exists, into its Unicode text. The
 * ToUnicode stream is decoded in place on the loaded object, so later readers of that object see
 * unfiltered bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Drawing.Imaging;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.CMap;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// Base for fonts read from an existing PDF. Metrics are in glyph-space units of 1/1000 of the
    /// font size, and any descriptor key that is absent or fails to parse keeps its default: zero,
    /// or a standard font's ascent and descent.
    /// </summary>
    abstract class FontBase
    {
        #region 字段声明
        /// <summary>
        /// Object number of the font dictionary itself, set by the subclass loaders.
        /// </summary>
        internal int ObjectNumber;
        /// 字体类型
        internal FontSubtype FontType;
        /// 此字体名称
        internal string BaseFontName;
        /// 此字体标志
        internal int Flags;
        /// 此字体的倾斜角
        internal int ItalicAngle;
        /// 此字体中的字符上升值
        internal float Ascent;
        /// 此字体中的字符下降值
        internal float Descent;
        /// 默认行间距
        internal int Leading;
        /// 大写字母高度
        internal int CapHeight;
        /// X高
        internal int XHeight;
        /// 竖线宽
        internal int StemV;
        /// 横线宽
        internal int StemH;
        /// 此字体中字符的AvgWidth
        internal int AvgWidth;
        /// 此字体中字符的MaxWidth
        internal int MaxWidth;
        /// 此字体中缺失ch字符宽
        internal int MissingWidth;
        /// 编码映射
        internal PdfData Encoding;
        /// <summary>
        /// Stays null when there is no ToUnicode reference, when the referenced object is not a
        /// PdfResource, or when parsing threw; DecodeCode then returns null text.
        /// </summary>
        internal CMap.CMap ToUnicodeMap;
        #endregion
        #region 辅助方法
        /// <summary>
        /// Returns the advance width in 1/1000 units. SimpleFont looks it up by the byte code and
        /// CompositeFont by the CID, so each subclass ignores one of the two arguments.
        /// </summary>
        internal abstract float GetGlyphWidth(int code, int cid);
        /// <summary>
        /// 转化为指定字体高度的长度[随FontSize变化]
        /// </summary>
        internal float ScaleByFontHeight(float fontSize)
        {
            // For example, Ascent 718, Descent -207 and size 12 give (718 + 207) / 1000 * 12 =
            // 11.1. Taking the absolute value gives the same result whether the descent is stored
            // negative or positive.
            return (Ascent + Math.Abs(Descent)) / 1000f * fontSize;
        }
        /// <summary>
        /// 解析字体子类型
        /// </summary>
        private static FontSubtype ParseSubtype(string name)
        {
            FontSubtype subtype = FontSubtype.Unknown;
            // Matching is exact and case-sensitive. Any other name yields Unknown, and LoadFont
            // then builds that font as a SimpleFont.
            switch (name)
            {
                case "Type0":
                    subtype = FontSubtype.Type0;
                    break;
                case "Type1":
                    subtype = FontSubtype.Type1;
                    break;
                case "MMTYpe1":
                    subtype = FontSubtype.MMType1;
                    break;
                case "Type3":
                    subtype = FontSubtype.Type3;
                    break;
                case "TrueType":
                    subtype = FontSubtype.TrueType;
                    break;
                default:
                    subtype = FontSubtype.Unknown; break;
            }
            return subtype;
        }
        #endregion
        /// <summary>
        /// 获取字体引用的编码信息
        /// </summary>
        internal static FontBase LoadFont(PdfObjectReference reference, ref DocumentBase document)
        {
            // Returns null when the referenced object cannot be loaded, so callers must handle a
            // missing font.
            solroRio.PDFWriter.Element.PdfObject fontObj = XRefReader.LoadObject(reference.ObjectNumber(), document);
            if (fontObj == null)
            {
                return null;
            }
            FontBase font = null;
            FontSubtype subtype = FontSubtype.Unknown;
            // A Subtype that is absent or not a name leaves the subtype Unknown.
            PdfData type = fontObj.dictionary["Subtype"];
            if (type != null && type.DataType == PdfDataType.Name)
            {
                subtype = ParseSubtype(type.RawData);
            }
            // Only Type0 is built as a composite font; every other subtype, including Unknown,
            // goes to SimpleFont.
            if (subtype == FontSubtype.Type0)
            {
                font = new CompositeFont(subtype, ref fontObj, ref document);
            }
            else
            {
                font = new SimpleFont(subtype, ref fontObj, ref document);
            }
            if (font != null)
            {
                // Kept as the raw entry (name, dictionary or reference) without resolving it, and
                // null when absent.
                font.Encoding = fontObj.dictionary["Encoding"];
                type = fontObj.dictionary["ToUnicode"];
                // Only an indirect reference is followed; a ToUnicode entry of any other type is
                // ignored.
                if (type != null && type.DataType == PdfDataType.ObjRef)
                {
                    solroRio.PDFWriter.Element.PdfObject toUnicodeObj = XRefReader.LoadObject((type as PdfObjectReference).ObjectNumber(), document);
                    if (toUnicodeObj != null && toUnicodeObj is PdfResource)
                    {
                        // Decoding happens only once, so bytes already loaded on the shared object
                        // are reused as they are.
                        if (toUnicodeObj.StreamBytes == null)
                        {
                            toUnicodeObj.StreamBytes = PDFEditor.ReadStreamData(toUnicodeObj.ObjectNumber, toUnicodeObj, document, true, true);
                            if (toUnicodeObj.StreamBytes != null)
                            {
                                // The bytes are kept decoded, so the stream no longer carries its filter.
                                toUnicodeObj.dictionary.Remove("Filter");
                                toUnicodeObj.dictionary.Remove("DecodeParms");
                                // Length is reset to the decoded byte count so that the dictionary
                                // describes the bytes now stored on the object.
                                toUnicodeObj.SetDictionaryItem("Length", new PdfNumber(toUnicodeObj.StreamBytes.Length));
                            }
                        }
                        // Any exception from the reader or parser leaves the map null instead of
                        // failing the whole font load.
                        try
                        {
                            font.ToUnicodeMap = new CMapParser().Parse("", new ByteArrayReader(toUnicodeObj.StreamBytes));
                        }
                        catch
                        {
                            font.ToUnicodeMap = null;
                        }
                    }
                }
            }
            return font;
        }
        /// <summary>
        /// 获取字体度量字数组
        /// </summary>
        internal void LoadFontDescriptor(PdfData data, ref DocumentBase document)
        {
            // Accepts the descriptor either inline as a dictionary or as an indirect reference;
            // any other type, or a reference that fails to load, leaves all metrics untouched.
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
                solroRio.PDFWriter.Element.PdfObject descriptorObj = XRefReader.LoadObject((data as PdfObjectReference).ObjectNumber(), document);
                dic = descriptorObj == null ? null : descriptorObj.dictionary;
            }
            if (dic == null)
            {
                return;
            }
            // Each key is read on its own. A missing, non-numeric or unparseable value keeps the
            // field's previous value rather than resetting it.
            data = dic["Flags"];
            if (data != null && data.DataType == PdfDataType.Number)
            {
                int value = 0;
                if (Helper.TryParseInt(data.RawData, out value))
                {
                    Flags = value;
                }
            }
            data = dic["ItalicAngle"];
            if (data != null && data.DataType == PdfDataType.Number)
            {
                int value = 0;
                if (Helper.TryParseInt(data.RawData, out value))
                {
                    ItalicAngle = value;
                }
            }
            // Ascent and Descent are parsed as floats while the other keys are parsed as integers.
            // Because SimpleFont calls this after copying a standard font's ascent and descent,
            // values in the descriptor override them.
            data = dic["Ascent"];
            if (data != null && data.DataType == PdfDataType.Number)
            {
                float value = 0;
                if (Helper.TryParseFloat(data.RawData, out value))
                {
                    Ascent = value;
                }
            }
            data = dic["Descent"];
            if (data != null && data.DataType == PdfDataType.Number)
            {
                float value = 0;
                if (Helper.TryParseFloat(data.RawData, out value))
                {
                    Descent = value;
                }
            }
            data = dic["Leading"];
            if (data != null && data.DataType == PdfDataType.Number)
            {
                int value = 0;
                if (Helper.TryParseInt(data.RawData, out value))
                {
                    Leading = value;
                }
            }
            data = dic["CapHeight"];
            if (data != null && data.DataType == PdfDataType.Number)
            {
                int value = 0;
                if (Helper.TryParseInt(data.RawData, out value))
                {
                    CapHeight = value;
                }
            }
            data = dic["XHeight"];
            if (data != null && data.DataType == PdfDataType.Number)
            {
                int value = 0;
                if (Helper.TryParseInt(data.RawData, out value))
                {
                    XHeight = value;
                }
            }
            data = dic["StemV"];
            if (data != null && data.DataType == PdfDataType.Number)
            {
                int value = 0;
                if (Helper.TryParseInt(data.RawData, out value))
                {
                    StemV = value;
                }
            }
            data = dic["StemH"];
            if (data != null && data.DataType == PdfDataType.Number)
            {
                int value = 0;
                if (Helper.TryParseInt(data.RawData, out value))
                {
                    StemH = value;
                }
            }
            data = dic["AvgWidth"];
            if (data != null && data.DataType == PdfDataType.Number)
            {
                int value = 0;
                if (Helper.TryParseInt(data.RawData, out value))
                {
                    AvgWidth = value;
                }
            }
            data = dic["MaxWidth"];
            if (data != null && data.DataType == PdfDataType.Number)
            {
                int value = 0;
                if (Helper.TryParseInt(data.RawData, out value))
                {
                    MaxWidth = value;
                }
            }
            data = dic["MissingWidth"];
            if (data != null && data.DataType == PdfDataType.Number)
            {
                int value = 0;
                if (Helper.TryParseInt(data.RawData, out value))
                {
                    MissingWidth = value;
                }
            }
        }

        /// <summary>
        /// 查找CMap
        /// </summary>
        private string LookupCMap(int code, int length, bool useCid, CMap.CMap cmap)
        {
            string result = null;
            if (cmap != null)
            {
                result = cmap.lookup(code, length);
                // The CID fallback is tried only when useCid is set and the code lookup found
                // nothing. DecodeCode, the only caller here, passes false.
                if (result == null & useCid)
                {
                    result = cmap.lookupCID(code);
                }
            }
            return result;
        }
        /// <summary>
        /// 字体解码
        /// </summary>
        internal string DecodeCode(byte[] bytes, int offset, int length, out int code)
        {
            string result = null;
            // The out code is filled even when there is no ToUnicode map, so callers still get a
            // code for width lookup when the returned text is null.
            code = this.ReadCode(bytes, offset, length);
            if (this.ToUnicodeMap != null)
            {
                result = this.LookupCMap(code, length, false, this.ToUnicodeMap);
            }
            return result;
        }
        /// <summary>
        /// byte数组==转化为整数
        /// </summary>
        internal int ReadCode(byte[] bytes, int offset, int length)
        {
            int result = 0;
            for (int i = 0; i < length; i++)
            {
                result <<= 8;
                // Each byte becomes the next lower 8 bits, so {0x12,0x34} with length 2 gives
                // 0x1234 = 4660. A length of 0 gives 0, and with more than four bytes the earliest
                // ones are shifted out of the 32-bit int.
                result |= (int)(bytes[offset + i] + 256) % 256;
            }
            return result;
        }
    }
}
