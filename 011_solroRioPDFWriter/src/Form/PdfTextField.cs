/*
 * Builds a text-input form field: it holds the field's name, value, font, size, length limit and
 * flags, and writes them as a combined field and widget annotation object. A field is either
 * created new on a page or wraps an existing PDF object, and several properties read or write the
 * object's dictionary only in the second case. Register reserves object numbers. à55 builds the
 * /DA text, passes the value to the font and hands the field to writer.AddFormField. Write then
 * emits the dictionary, followed by the appearance stream through _writeAppearance and then the
 * additional actions.
 */
namespace solroRio.PDFWriter.Form
{
    using System;
    using System.Drawing;

    using solroRio.PDFWriter;
    using solroRio.PDFWriter.Element;
    using solroRio.PDFWriter.Graphics;
    using solroRio.PDFWriter.Resource;
    using solroRio.PDFWriter.Resource.Fonts;

    public class PdfTextField : PdfField
    {
        /// <summary>
        /// 需要转换为字节的字符串
        /// </summary>
        private string _conversionString;

        /// <summary>
        /// The /DA string (font resource, size, colour) built when the field is placed on a page.
        /// </summary>
        private string _AppearanceFont;

        /// <summary>
        /// The /MaxLen of a new field (0: none).
        /// </summary>
        private int m_maxLength;

        /// <summary>
        /// Wraps an existing PDF object by passing the page, document and object to the base; the
        /// copy made by _asTreeChildNode passes null for all three.
        /// </summary>
        internal PdfTextField(Page page, DocumentBase doc, PdfObject var)
            : base(page, doc, var)
        {

        }

        /// <summary>
        /// Creates a new field on PDFPage. The base gets the page's document and no object, and the
        /// name, value, bounds, font and size are stored before any writing happens.
        /// </summary>
        internal PdfTextField(Page PDFPage, string name, string text, RectangleF Bounds, PDFFont font, float fontSize)
            : base(PDFPage, PDFPage.document, null)
        {
            base.Name = name;
            Value = text;
            this.Bounds = Bounds;
            this.font = font;
            this.fontSize = fontSize;
            // OR-assigns PdfAnnotBase.c into Flag, so any bits the base already set stay set;
            // Write emits Flag as /F.
            base.Flag |= PdfAnnotBase.c;
        }

        internal override string FieldType
        {
            get
            {
                return PdfKey.Tx;
            }
        }

        /// <summary>
        /// 要写入的文字的字体
        /// </summary>
        public override PDFFont Font
        {
            get
            {
                return this.font;
            }
            set
            {
                // Every assignment sets isDirty, even when the same font is assigned again; the
                // FontSize setter works the same way.
                this.font = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// 字体大小
        /// </summary>
        public override float FontSize
        {
            get
            {
                return this.fontSize;
            }
            set
            {
                this.fontSize = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// 字段中允许的最大字符数。 如果设置了此标志并且字段的值大于指定的长度，则字段中的值为截断以适合该字段
        /// </summary>
        public int MaxLength
        {
            get
            {
                // An existing field reads /MaxLen from its dictionary and gives 0 when the key is
                // missing. A new field returns the stored m_maxLength, which Write emits.
                if (isNew == false)
                {
                    int value = 0;
                    if (TryGetInt(PdfKey.MaxLen, out value))
                        return value;
                    else
                        return 0;
                }
                else
                    return m_maxLength;


            }
            set
            {
                // Values of 0 or below are ignored, so this setter cannot clear a limit once it is
                // set. An existing field writes /MaxLen into its dictionary instead of into
                // m_maxLength.
                if (value > 0)
                {
                    if (isNew == false)
                        base.SetInt(PdfKey.MaxLen, value);
                    else
                        m_maxLength = value;
                }
            }
        }

        /// <summary>
        /// 如果为真，则字段可以包含多行文字（将换行符（回车和/或换行符）表示为行间隔，将选项卡表示为大量空格）
        /// </summary>
        public bool MultiLine
        {
            get
            {
                return (flags & FieldFlags.Multiline) != 0;
            }
            set
            {
                // Sets or clears the Multiline bit in flags, which Write emits as /Ff. IsModified
                // is set only for a field that wraps an existing object, and Password follows the
                // same pattern.
                if (value)
                    flags |= FieldFlags.Multiline;
                else
                    flags &= ~FieldFlags.Multiline;

                if (isNew == false)
                    IsModified = true;
            }
        }

        /// <summary>
        /// 如果为真，则该字段用于输入密码，并应以非明文形式显示
        /// </summary>
        public bool Password
        {
            get
            {
                return (flags & FieldFlags.Password) != 0;
            }
            set
            {
                if (value)
                    flags |= FieldFlags.Password;
                else
                    flags &= ~FieldFlags.Password;
                if (isNew == false)
                    IsModified = true;
            }
        }

        internal override void Register(DocumentBase doc)
        {
            InitFormXObject(doc);
            // InitFormXObject runs on every call, but a field that already has an object number is
            // not registered again, so repeated calls reserve nothing further.
            if (ObjectNumber > 0)
                return;

            base.Register(doc);

            // With no appearance states, one extra object number is reserved; Serialize writes the
            // appearance stream at ObjectNumber + 1.
            if (Appearances == null)
                document.ReserveObjectNumbers(1);
        }

        /// <summary>
        /// 转换字符信息或字符内容
        /// </summary>
        internal override void _generateContent()
        {
            // Starts again from Value on every call, so a right-to-left conversion from an earlier
            // call is not applied twice.
            _conversionString = Value;

            // With no font or a blank value, _conversionString stays equal to Value and nothing is
            // added to the font.
            if (font != null && !string.IsNullOrWhiteSpace(_conversionString))
            {
                if (rightToLeft)
                    _conversionString = GraphicsElement.à120(ref _conversionString);

                font.AddText(_conversionString);

                // When Password is set, "*" is added to the font as well as the value itself.
                if (Password)
                    font.AddText("*");
            }
        }

        internal override void à55(ref à88 writer, ref à14 resourceWriter)
        {
            // The /DA string must be ready before _generateContent and AddFormField run, because
            // Serialize writes it.
            _AppearanceFont = GetAppearanceText(ref writer);

            _generateContent();

            // In an incremental document a blank ToolTip becomes "TextField" before the structure
            // element is set, and Write later emits this ToolTip as /TU.
            if (writer.à596.isIncremental)
            {
                if (string.IsNullOrWhiteSpace(ToolTip))
                    ToolTip = "TextField";
                SetStructureElement(ref writer, "TextField");
            }
            writer.AddFormField(this, true, true);
        }

        /// <summary>
        /// Writes the field and widget dictionary, then its appearance XObject, then the form
        /// XObject. Without appearance states, the appearance object number is fixed at ObjectNumber + 1.
        /// </summary>
        public override void Write(ref PdfStreamWriter srcWriter)
        {
            // Appearance states, when present, are collected into a dictionary first so that it
            // can be written under /AP inside the field object.
            PdfDictionary appearanceStatesDict = null;
            if (Appearances != null)
            {
                appearanceStatesDict = new PdfDictionary();
                GetAppearance(ref srcWriter, ref appearanceStatesDict);
            }

            // Register reserves ObjectNumber + 1 for the appearance stream only without appearance states.
            int formFormXObjectOID = Appearances == null ? ObjectNumber + 1 : 0;

            // Encryption gets this object's number and generation 0 before any string is written,
            // because PDF string encryption is keyed per object; every PdfString.WriteString below
            // passes it.
            PdfEncryption encryption = document.encryption;
            if (encryption != null)
            {
                encryption.SetObjectIds(ObjectNumber, 0);
            }
            // Records the byte offset where this object starts, for the cross-reference table.
            document.SetObjectOffset(ObjectNumber, (int)srcWriter.Position);
            srcWriter.WriteLine(string.Format("{0} 0 obj", ObjectNumber));//1 0 obj
            srcWriter.WriteLine("<<");//--<<
            srcWriter.WriteLine("/FT /Tx");//----/FT /Tx
            srcWriter.Write("/T ");//----/T 
            PdfString.WriteString(ref srcWriter, base.Name, encryption);
            srcWriter.Write("/V ");//----/V 
            PdfString.WriteString(ref srcWriter, Value, encryption);
            // /Ff carries the field flags, including the Multiline and Password bits set through
            // the properties.
            srcWriter.WriteLine(string.Format("/Ff {0} ", PdfNumberFormat.Format((int)flags)));//----/Ff 
            srcWriter.Write("/TU ");//----/TU 
            // A blank ToolTip falls back to "Text Field" here.
            PdfString.WriteString(ref srcWriter, string.IsNullOrWhiteSpace(this.ToolTip) ? "Text Field" : this.ToolTip, encryption);
            srcWriter.Write("/DA ");//----/DA 
            PdfString.WriteString(ref srcWriter, _AppearanceFont, encryption);
            // Only the new-field value m_maxLength is written here, and a value of 0 means no
            // /MaxLen entry is written.
            if (m_maxLength != 0)
            {
                srcWriter.WriteLine(string.Format("/MaxLen {0}", m_maxLength));//----[/MaxLen]
            }
            srcWriter.WriteLine(string.Format("/Q {0}", PdfField.GetAlignmentCode(alignment)));//----/Q
            srcWriter.WriteLine("/Type /Annot");//----/Type /Annot
            srcWriter.WriteLine("/Subtype /Widget");//----/Subtype /Widget
            string ptFlagsAndBorderStyle = GetAdditionalActionsEntry();
            if (ptFlagsAndBorderStyle != null && ptFlagsAndBorderStyle.Length > 0)
            {
                srcWriter.WriteLine(ptFlagsAndBorderStyle);//----[String] border此标记指定环绕注释矩形的绘制方式的特征
            }

            // An appearance dictionary with no items is handled the same way as no dictionary.
            if (appearanceStatesDict != null && appearanceStatesDict.Items.Count > 0)
            {
                srcWriter.WriteLine("/AP ");//----/AP
                appearanceStatesDict.Write(ref srcWriter, ref encryption);
            }
            else
            {
                // Points /N at ObjectNumber + 1. For example, with ObjectNumber 12 the widget
                // references 13 0 R, and when Appearances is null, _writeAppearance below writes
                // object 13.
                int formApOID = ObjectNumber + 1;
                srcWriter.WriteLine(string.Format("/AP << /N {0} 0 R >>", formApOID));
            }


            // The inverted Bounds.Y becomes the upper edge of /Rect. If InvertY returns 700 for a
            // field 20 high, the rectangle spans y 680 to 700, from Bounds.X to Bounds.Right.
            float y = page.InvertY(this.Bounds.Y);
            srcWriter.WriteLine(string.Format("/Rect {0}", PdfNumberFormat.FormatRect(Bounds.X, y - Bounds.Height, Bounds.Right, y)));//----/Rect
            srcWriter.WriteLine(string.Format("/P {0} 0 R", page.ObjectNumber));//----/P
            srcWriter.WriteLine(string.Format("/F {0} ", PdfNumberFormat.Format(Flag)));//----/F
            WriteAppearanceCharacteristics(ref srcWriter, encryption);
            WriteBorderStyle(ref srcWriter, encryption);

            // /StructParent, taken from cacheIndex, is written only for incremental documents.
            if (document.isIncremental)
                srcWriter.WriteLine(string.Format("/StructParent {0} ", cacheIndex));//----/StructParent

            srcWriter.WriteLine(">>");
            srcWriter.WriteLine("endobj");//--end object
            // The appearance stream follows the field object only when a number was reserved for
            // it, which is the case when Appearances is null.
            if (formFormXObjectOID > 0)
            {
                _writeAppearance(formFormXObjectOID, encryption, ref srcWriter);
            }
            // Additional actions come last, after endobj and after any appearance stream.
            WriteAdditionalActions(ref srcWriter);
        }

        internal override void _writeAppearance(int formFormXObjectOID, PdfEncryption encryption, ref PdfStreamWriter writer)
        {
            // The appearance uses the converted string prepared in _generateContent, and applies the
            // password and multiline flags.
            à14 asFormXObjectWriter = PdfField.BuildTextAppearance(this, this._conversionString, Password, MultiLine, true);
            this.WriteXObject(formFormXObjectOID, encryption, ref asFormXObjectWriter, ref writer);
        }

        internal override PdfField _asTreeChildNode()
        {
            // A blank field is filled by the base CopyTo.
            PdfTextField textField = new PdfTextField(null, null, null);
            base.CopyTo(textField);
            return textField;
        }
    }
}
