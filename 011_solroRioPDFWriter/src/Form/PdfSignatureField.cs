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
            : base(page, page.adf, null)
        {
            atw = name;
            Bounds = bound;
            bis = font;
            biu = fontsize;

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
                return bis;
            }
            set
            {
                bis = value;
            }
        }

        /// <summary>Gets or sets the font size.</summary>
        public override float FontSize
        {
            get
            {
                return biu;
            }
            set
            {
                biu = value;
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
                return dwu;
            }
            set
            {
                dwu = value;
                adh = true;
            }
        }

        // ---------------------- public methods ----------------------  

        internal override void RegisterObjects(DocumentBase doc)
        {
            adn(doc);

            if (evb > 0)
            {
                // The object is already written.
                return;
            } // if

            base.RegisterObjects(doc);

            if (bdx == null && IsSigned() && dwu.Visible)
            {
                adf.abk(1);
            } // if

        } // RegisterObjects

        internal override void PrepareText()
        {
            dwv = GetDisplayText();

            if (bis != null && !Utilities.IsNullOrEmptyString(dwv))
            {
                if (bir)
                {
                    dwv = GraphicsElement.aup(ref dwv);
                }

                bis.ams(dwv);
            } // if

        } //  PrepareText

        internal override void PrepareResources(ref PageResources resources, ref ImageDataType stream)
        {
            bio = CreateDefaultAppearance(ref resources);

            if (bdx == null)
            {
                PrepareText();
            } // if

            resources.AddField(this, true, true);
        }
        /// <summary>
        /// Writes the contents of the object to the specified pdf writer.
        /// </summary>
        /// <param name="writer">The pdf writer to be used.</param>
        public override void Write(ref PdfStreamWriter writer)
        {
            bool signed = IsSigned();
            PdfDictionary dict = new PdfDictionary();
            bea(ref writer, ref dict);
            XRefTable repository = adf.zn;
            if (repository != null) repository.aho(this.evb, 0);

            adf.SetObjectOffset(evb, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", evb));
            writer.WriteLine("<<");
            writer.WriteLine("/FT /Sig");

            // name
            writer.Write("/T ");
            PdfString.WriteString(ref writer, Name, repository);
            
            // reference to signature dictionary
            if(signed) writer.Write(string.Format("/V {0} 0 R ", dwu.evb));

            // tooltip
            if (false == Utilities.IsNullOrEmptyString(ToolTip))
            {
                writer.Write("/TU ");
                PdfString.WriteString(ref writer, ToolTip, repository);
            }

            // default appearance
            writer.Write("/DA ");
            PdfString.WriteString(ref writer, bio, repository);

            // annotation
            writer.WriteLine("/Type /Annot");
            writer.WriteLine("/Subtype /Widget");

            // rectangle
            float top = bik.InvertY(Bounds.Y);
            writer.WriteLine(string.Format("/Rect {0}", PdfNumberFormat.FormatRect(
                Bounds.X,
                top - Bounds.Height,
                Bounds.Right,
                top)));

            // identify page
            writer.WriteLine(String.Format("/P {0} 0 R", bik.evb));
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
            else if (signed && dwu.Visible)
            {
                // create and reference appearance stream
                aeh = this.evb + 1;
                writer.WriteLine(string.Format("/AP << /N {0} 0 R >>", aeh));

                // write other dicts
                bjg(ref writer, repository);
                bjh(ref writer, repository);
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
                bjr(aeh, repository, ref writer);

        } // WriteField

        internal override void WriteAppearanceStream(int objectNumber, XRefTable repository, ref PdfStreamWriter writer)
        {
            ImageDataType stream = bjq(this, dwv, false, true, false);
            bjr(objectNumber, repository, ref stream, ref writer);
        }

        private bool IsSigned()
        {
            if (dwu == null || dwu.X509Certificate == null)
            {
                return false;
            }
            return true;

        } // IsSigned

        private string CreateDefaultAppearance(ref PageResources resources)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // load font
            bis = GraphicsElement.aue(
                bis,
                biu,
                ref resources,
                ref stringBuilder);

            // write forecolor
            stringBuilder.Append("\r\n");
            stringBuilder.Append(Forecolor.__n10d461b78cf6bf373f0082d3(false));

            return stringBuilder.ToString();
        }

        private string GetDisplayText()
        {

            if (dwu == null)
                return String.Empty;
            string signerDesc = dwu.SignerDescription;
            signerDesc = (Utilities.IsNullOrEmptyString(signerDesc)
                ? GetDisplayText(dwu)
                : signerDesc);
            return signerDesc;
        }


        private static string GetDisplayText(PDFDigitalSignature s)
        {
            if (s == null) return String.Empty;

            StringBuilder sb = new StringBuilder();
            sb.Append("Digitally signed by ").Append(s.cpm()).Append('\n');
            sb.Append("Date: ").Append(s.Date.ToString("yyyy.MM.dd HH:mm:ss zzz"));

            if (!Utilities.IsNullOrEmptyString(s.Reason))
                sb.Append('\n').Append("Reason: ").Append(s.Reason);

            if (!Utilities.IsNullOrEmptyString(s.Location))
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


            if (!adi)
            {
                if (IsModified)
                {
                    // set the signed value
                    if (dwu != null)
                    {
                        adm.AddOrUpdate("V", new PdfObjectReference(dwu.evb, 0));
                    }

                    // set the appearance dictionary
                    PdfDictionary aprDict = new PdfDictionary();
                    bea(ref writer, ref aprDict);
                    if (aprDict.Items.Count > 0)
                    {
                        adm.AddOrUpdate("AP", aprDict);
                    }
                }
            }
            else // has been added to a page in the document
            {
                Write(ref writer);
            }

            adg = true;
        }

        internal override PdfField Clone()
        {
            return null;
        }

    }
}
