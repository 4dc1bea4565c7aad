namespace solroRio.PDFWriter.Form
{
    using System;
    using System.Drawing;

    using solroRio.PDFWriter;
    using solroRio.PDFWriter.Element;
    using solroRio.PDFWriter.Graphics;
    using solroRio.PDFWriter.Resource;
    using solroRio.PDFWriter.Resource.Fonts;

    /// <summary>
    /// Text field written as a combined field dictionary and widget annotation, with a form XObject
    /// as its normal appearance stream.
    /// </summary>
    public class PdfTextField : PdfField
    {
        /// <summary>
        /// 需要转换为字节的字符串
        /// </summary>
        private string _conversionString;

        internal PdfTextField(Page page, DocumentBase doc, PdfObject var)
            : base(page, doc, var)
        {

        }

        /// <summary>
        /// Builds a new field for writing; printing is switched on so the widget shows up in
        /// printed output.
        /// </summary>
        internal PdfTextField(Page PDFPage, string name, string text, RectangleF Bounds, PDFFont font, float fontSize)
            : base(PDFPage, PDFPage.PDFDoc, null)
        {
            base.Name = name;
            Value = text;
            this.Bounds = Bounds;
            this._font = font;
            this._fontSize = fontSize;
            base.IsPrint = true;
        }

        internal override string FormSubType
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
                return this._font;
            }
            set
            {
                this._font = value;
                // Marks the appearance as stale so it is rebuilt with the new font.
                this._hasFontInfoOrValueChanged = true;
            }
        }

        /// <summary>
        /// 字体大小
        /// </summary>
        public override float FontSize
        {
            get
            {
                return this._fontSize;
            }
            set
            {
                this._fontSize = value;
                // Marks the appearance as stale so it is rebuilt with the new size.
                this._hasFontInfoOrValueChanged = true;
            }
        }

        /// <summary>
        /// 字段中允许的最大字符数。 如果设置了此标志并且字段的值大于指定的长度，则字段中的值为截断以适合该字段
        /// </summary>
        public int MaxLength
        {
            get
            {
                // Before loading, the value is read from the field dictionary; 0 means no MaxLen
                // entry was found.
                if (_IsLoaded == false)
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
                // Zero or negative values are ignored, so an existing limit cannot be cleared
                // through this setter.
                if (value > 0)
                {
                    if (_IsLoaded == false)
                        base.Add(PdfKey.MaxLen, value);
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
                return (_fieldFlag & TextFieldFlags.TX_Multiline) != 0;
            }
            set
            {
                if (value)
                    _fieldFlag |= TextFieldFlags.TX_Multiline;
                else
                    _fieldFlag &= ~TextFieldFlags.TX_Multiline;

                // The modified flag is only raised for fields that are not loaded.
                if (_IsLoaded == false)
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
                return (_fieldFlag & TextFieldFlags.TX_Password) != 0;
            }
            set
            {
                if (value)
                    _fieldFlag |= TextFieldFlags.TX_Password;
                else
                    _fieldFlag &= ~TextFieldFlags.TX_Password;
                if (_IsLoaded == false)
                    IsModified = true;
            }
        }

        internal override void Init(DocumentBase doc)
        {
            // The form XObject is set up first, even when the field already has an object number
            // and returns early.
            InitFormXObject(doc);
            if (_OID > 0)
                return;

            base.Init(doc);

            // With no appearance states, one extra object number is reserved; Serialize writes the
            // appearance stream at _OID + 1.
            if (appearanceStates == null)
                document.ReserveObjectNumbers(1);
        }

        /// <summary>
        /// 转换字符信息或字符内容
        /// </summary>
        internal override void PrepareState()
        {
            // The font must see every character that will be drawn, so the glyphs needed by the
            // appearance stream get prepared.
            _conversionString = Value;

            if (_font != null && !Helper.IsNullOrTrimEmpty(_conversionString))
            {
                if (_IsDecompress)
                    _conversionString = GraphicsElement.GetConversionString(ref _conversionString);

                _font.PrepareString(_conversionString);

                // Password fields are drawn as asterisks, so that glyph is prepared as well.
                if (Password)
                    _font.PrepareString("*");
            }
        }

        internal override void WriteContent(ref PdfObjectBuilder writer, ref PrimitiveWriter resourceWriter)
        {
            // The /DA string must be ready before PrepareState and AddFormField run, because
            // Serialize writes it.
            _AppearanceFont = GetAppearanceFont(ref writer);

            PrepareState();

            // For incremental output the field is tagged, and a tooltip is given if none exists,
            // so the structure element has a description.
            if (writer._DocumentBase.isIncremental)
            {
                if (Helper.IsNullOrTrimEmpty(ToolTip))
                    ToolTip = "TextField";
                TagElementBegin(ref writer, "TextField");
            }
            writer.AddFormField(this, true, true);
        }

        /// <summary>
        /// Writes the field and widget dictionary, then its appearance XObject, then the form
        /// XObject. The appearance object number is fixed at _OID + 1.
        /// </summary>
        public override void Write(ref PdfStreamWriter srcWriter)
        {
            PdfDictionary appearanceStatesDict = null;
            if (appearanceStates != null)
            {
                appearanceStatesDict = new PdfDictionary();
                SerializeAppearanceState(ref srcWriter, ref appearanceStatesDict);
            }

            int formFormXObjectOID = _OID + 1;

            PdfEncryption encryption = document.encryption;
            if (encryption != null)
            {
                // Strings below are encrypted with this object's id, so the id must be set before
                // any string is written.
                encryption.SetObjectIds(_OID, 0);
            }
            // The byte offset is recorded before "obj" is written, so the cross-reference points
            // at this object.
            document.SetObjectOffset(_OID, (int)srcWriter.Position);
            srcWriter.WriteLine(string.Format("{0} 0 obj", _OID));//1 0 obj
            srcWriter.WriteLine("<<");//--<<
            srcWriter.WriteLine("/FT /Tx");//----/FT /Tx
            srcWriter.Write("/T ");//----/T 
            PdfString.WriteString(ref srcWriter, base.Name, encryption);
            srcWriter.Write("/V ");//----/V 
            PdfString.WriteString(ref srcWriter, Value, encryption);
            srcWriter.WriteLine(string.Format("/Ff {0} ", PdfNumberFormat.Format((int)_fieldFlag)));//----/Ff 
            srcWriter.Write("/TU ");//----/TU 
            PdfString.WriteString(ref srcWriter, Helper.IsNullOrTrimEmpty(this.ToolTip) ? "Text Field" : this.ToolTip, encryption);
            srcWriter.Write("/DA ");//----/DA 
            PdfString.WriteString(ref srcWriter, _AppearanceFont, encryption);
            // Only the m_maxLength field is written here. A limit added to the dictionary through
            // the MaxLength setter does not show up in this value.
            if (m_maxLength != 0)
            {
                srcWriter.WriteLine(string.Format("/MaxLen {0}", m_maxLength));//----[/MaxLen]
            }
            srcWriter.WriteLine(string.Format("/Q {0}", PdfField.GetAlignCode(_horAlignment)));//----/Q
            srcWriter.WriteLine("/Type /Annot");//----/Type /Annot
            srcWriter.WriteLine("/Subtype /Widget");//----/Subtype /Widget
            string ptFlagsAndBorderStyle = GetFlagsAndBorderStyle();
            if (ptFlagsAndBorderStyle != null && ptFlagsAndBorderStyle.Length > 0)
            {
                srcWriter.WriteLine(ptFlagsAndBorderStyle);//----[String] border此标记指定环绕注释矩形的绘制方式的特征
            }

            if (appearanceStatesDict != null && appearanceStatesDict.Items.Count > 0)
            {
                srcWriter.WriteLine("/AP ");//----/AP
                appearanceStatesDict.Write(ref srcWriter, ref encryption);
            }
            else
            {
                // With no appearance states, /AP points at the stream written after this object,
                // which uses the number reserved in Init.
                int formApOID = _OID + 1;
                srcWriter.WriteLine(string.Format("/AP << /N {0} 0 R >>", formApOID));
            }


            // Page coordinates have y pointing down and PDF has y pointing up. For example, a page
            // 800 high with Y=100 and Height=20 gives the rectangle from y 680 to 700.
            float y = OwnerPage.InvertY(this.Bounds.Y);
            srcWriter.WriteLine(string.Format("/Rect {0}", PdfNumberFormat.FormatRect(Bounds.X, y - Bounds.Height, Bounds.Right, y)));//----/Rect
            srcWriter.WriteLine(string.Format("/P {0} 0 R", OwnerPage._OID));//----/P
            srcWriter.WriteLine(string.Format("/F {0} ", PdfNumberFormat.Format(_annotFlags)));//----/F
            InternalSerializeEx(ref srcWriter, encryption);
            SerializeAnnotationBase(ref srcWriter, encryption);

            // /StructParent links the widget to the structure tag that WriteContent began.
            if (document.isIncremental)
                srcWriter.WriteLine(string.Format("/StructParent {0} ", cacheIndex));//----/StructParent

            srcWriter.WriteLine(">>");
            srcWriter.WriteLine("endobj");//--end object
            if (formFormXObjectOID > 0)
            {
                CreateAndSerializeFormFormXObject(formFormXObjectOID, encryption, ref srcWriter);
            }
            SerializeFormXObject(ref srcWriter);
        }

        internal override void CreateAndSerializeFormFormXObject(int formFormXObjectOID, PdfEncryption encryption, ref PdfStreamWriter writer)
        {
            // The appearance uses the converted string prepared in PrepareState, and applies the
            // password and multiline flags.
            PrimitiveWriter asFormXObjectWriter = PdfField.GetFormXObjectPrimitiveWriterOfAppearanceState(this, this._conversionString, Password, MultiLine, true);
            this.SerializeFormFormXObjectFinal(formFormXObjectOID, encryption, ref asFormXObjectWriter, ref writer);
        }

        internal override PdfField CloneField()
        {
            // A blank field is filled by the base Clone.
            PdfTextField textField = new PdfTextField(null, null, null);
            base.Clone(textField);
            return textField;
        }
    }
}
