using System;
using System.Drawing;
using System.Text;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Form
{
    /// <summary>
    /// A signature form field.
    /// </summary>
    public partial class PdfSignatureField : PdfField
    {
        private PDFDigitalSignature signature;

        /// <summary>
        /// The text shown in the appearance (the signer description).
        /// </summary>
        private string displayText;

        /// <summary>
        /// The /DA string built when the field is placed on a page.
        /// </summary>
        private string defaultAppearance;

        internal PdfSignatureField(Page page, DocumentBase doc, PdfObject template)
            : base(page, doc, template)
        {
        } // PdfSignatureField

        #region Internal constructor

        /// <summary>Creates a new field of the specified name.</summary>
        /// <param name="page">The page that contains the field.</param>
        /// <param name="name">The name of the field to be created.</param>
        /// <param name="bound">The bound of the form field.</param>
        /// <param name="font">The font used for displaying the field.
        ///  If this parameter is null, the default font is used for rendering. </param>
        /// <param name="fontsize">The size of the font.</param>
        internal PdfSignatureField(
            Page page,
            string name,
            RectangleF bound,
            PDFFont font,
            float fontsize)
            : base(page, page.document, null)
        {
            Name = name;
            Bounds = bound;
            this.font = font;
            this.fontSize = fontsize;

        } // PdfSignatureField

        internal override string FieldType
        {
            get
            {
                return "Sig";
            }
        }
        #endregion // Internal constructor

        // ---------------------- properties  ---------------------- 

        /// <summary>Gets or sets the font.</summary>
        public override PDFFont Font
        {
            get
            {
                return font;
            }
            set
            {
                font = value;
            }
        }

        /// <summary>Gets or sets the font size.</summary>
        public override float FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                fontSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the digital signature.
        /// </summary>
        /// <value>The digital signature.</value>
        public PDFDigitalSignature DigitalSignature
        {
            get
            {
                return signature;
            }
            set
            {
                signature = value;
                IsModified = true;
            }
        }

        // ---------------------- public methods ----------------------  

        internal override void Register(DocumentBase doc)
        {
            InitFormXObject(doc);

            if (ObjectNumber > 0)
            {
                // The object is already written.
                return;
            } // if

            base.Register(doc);

            if (Appearances == null && IsSigned() && signature.Visible)
            {
                document.ReserveObjectNumbers(1);
            } // if

        } // Register

        internal override void _generateContent()
        {
            displayText = GetDisplayText();

            if (font != null && !string.IsNullOrEmpty(displayText))
            {
                if (rightToLeft)
                {
                    displayText = GraphicsElement.à121(ref displayText);
                }

                font.AddText(displayText);
            } // if

        } //  _generateContent

        internal override void à55(ref à88 resources, ref à14 stream)
        {
            defaultAppearance = CreateDefaultAppearance(ref resources);

            if (Appearances == null)
            {
                _generateContent();
            } // if

            resources.AddFormField(this, true, true);
        }
        /// <summary>
        /// Writes the contents of the object to the specified pdf writer.
        /// </summary>
        /// <param name="writer">The pdf writer to be used.</param>
        public override void Write(ref PdfStreamWriter writer)
        {
            bool signed = IsSigned();
            PdfDictionary dict = new PdfDictionary();
            GetAppearance(ref writer, ref dict);
            PdfEncryption repository = document.encryption;
            if (repository != null) repository.SetObjectIds(this.ObjectNumber, 0);

            document.SetObjectOffset(ObjectNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
            writer.WriteLine("<<");
            writer.WriteLine("/FT /Sig");

            // name
            writer.Write("/T ");
            PdfString.WriteString(ref writer, Name, repository);
            
            // reference to signature dictionary
            if(signed) writer.Write(string.Format("/V {0} 0 R ", signature.ObjectNumber));

            // tooltip
            if (false == string.IsNullOrEmpty(ToolTip))
            {
                writer.Write("/TU ");
                PdfString.WriteString(ref writer, ToolTip, repository);
            }

            // default appearance
            writer.Write("/DA ");
            PdfString.WriteString(ref writer, defaultAppearance, repository);

            // annotation
            writer.WriteLine("/Type /Annot");
            writer.WriteLine("/Subtype /Widget");

            // rectangle
            float top = Page.InvertY(Bounds.Y);
            writer.WriteLine(string.Format("/Rect {0}", PdfNumberFormat.FormatRect(
                Bounds.X,
                top - Bounds.Height,
                Bounds.Right,
                top)));

            // identify page
            writer.WriteLine(String.Format("/P {0} 0 R", Page.ObjectNumber));
            // appearance flag
            writer.WriteLine(string.Format("/F {0}", (signed ? 132 : 4)));

            int aeh = 0;  // appearance stream reference

            // user supplied appearance dictionary
            if (dict.Items.Count > 0)
            {
                writer.WriteLine("/AP ");
                dict.Write(ref writer, ref repository);
            }
            // does default appearance, but field 
            // is already signed
            else if (signed && signature.Visible)
            {
                // create and reference appearance stream
                aeh = this.ObjectNumber + 1;
                writer.WriteLine(string.Format("/AP << /N {0} 0 R >>", aeh));

                // write other dicts
                WriteAppearanceCharacteristics(ref writer, repository);
                WriteBorderStyle(ref writer, repository);
            }
            // user didn't supply appearance dict
            else
            {
                // create MK dict with no inner props
                writer.WriteLine("/MK <<>>");
            }

            writer.WriteLine(">>");
            writer.WriteLine("endobj");

            // write appearance stream
            if (aeh > 0)
                _writeAppearance(aeh, repository, ref writer);

        } // WriteField

        internal override void _writeAppearance(int objectNumber, PdfEncryption repository, ref PdfStreamWriter writer)
        {
            à14 stream = BuildTextAppearance(this, displayText, false, true, false);
            WriteXObject(objectNumber, repository, ref stream, ref writer);
        }

        private bool IsSigned()
        {
            if (signature == null || signature.X509Certificate == null)
            {
                return false;
            }
            return true;

        } // IsSigned

        private string CreateDefaultAppearance(ref à88 resources)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // load font
            font = GraphicsElement.SelectFont(
                font,
                fontSize,
                ref resources,
                ref stringBuilder);

            // write forecolor
            stringBuilder.Append("\r\n");
            stringBuilder.Append(Forecolor.GetColorOperator(false));

            return stringBuilder.ToString();
        }

        private string GetDisplayText()
        {

            if (signature == null)
                return String.Empty;
            string signerDesc = signature.SignerDescription;
            signerDesc = (string.IsNullOrEmpty(signerDesc)
                ? GetDisplayText(signature)
                : signerDesc);
            return signerDesc;
        }


        private static string GetDisplayText(PDFDigitalSignature s)
        {
            if (s == null) return String.Empty;

            StringBuilder sb = new StringBuilder();
            sb.Append("Digitally signed by ").Append(s.CNofCert).Append('\n');
            sb.Append("Date: ").Append(s.Date.ToString("yyyy.MM.dd HH:mm:ss zzz"));

            if (!string.IsNullOrEmpty(s.Reason))
                sb.Append('\n').Append("Reason: ").Append(s.Reason);

            if (!string.IsNullOrEmpty(s.Location))
                sb.Append('\n').Append("Location: ").Append(s.Location);

            return sb.ToString();
        }


        /// <summary>
        /// Closes the object and writes it to the target document.
        /// </summary>
        public override void Close(ref PdfStreamWriter writer)
        {
            // already closed
            if (IsClosed) return;


            if (!isNew)
            {
                if (IsModified)
                {
                    // set the signed value
                    if (signature != null)
                    {
                        dictionary.AddOrUpdate("V", new PdfObjectReference(signature.ObjectNumber, 0));
                    }

                    // set the appearance dictionary
                    PdfDictionary aprDict = new PdfDictionary();
                    GetAppearance(ref writer, ref aprDict);
                    if (aprDict.Items.Count > 0)
                    {
                        dictionary.AddOrUpdate("AP", aprDict);
                    }
                }
            }
            else // has been added to a page in the document
            {
                Write(ref writer);
            }

            closed = true;
        }

        internal override PdfField _asTreeChildNode()
        {
            return null;
        }

    }
}
