/*
 * Writes a PDF signature form field as a widget annotation that points to a PDFDigitalSignature
 * object. Save looks up the certificate and marks the document as signed when a visible signature
 * has one. PrepareOptions builds the default appearance string, fills the display text and
 * registers the field with the writer. WriteElement then emits the field dictionary. When the
 * signature is visible and has a certificate, it also writes an appearance form object numbered
 * right after the field. The display text is the signer description, or else a summary built from
 * the certificate name, date, reason and location.
 */
using System;
using System.Text;
using solroRio.DataReports.PDFExport.Element;
using System.Drawing;
using solroRio.DataReports.PDFExport.Graphics;

namespace solroRio.DataReports.PDFExport.Form
{
    public class PdfSignatureField : PdfField
    {
        private PDFDigitalSignature _signature;
        private string _text;

        internal PdfSignatureField(PDFPage page, DocumentBase doc, PdfObject template)
            : base(page, doc, template)
        {

        }
        /// <summary>
        /// Builds a new field rather than one read from an existing template; the document is taken
        /// from the page.
        /// </summary>
        internal PdfSignatureField(PDFPage page, string name, RectangleF bound, PDFFont font, float fontsize)
            : base(page, page._doc, null)
        {
            _name = name;
            Bounds = bound;
            _font = font;
            _fontSize = fontsize;
        }
        internal override string AnnotationType
        {
            get { return "Sig"; }
        }
        public override PDFFont Font
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
            }
        }
        public override float FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                _fontSize = value;
            }
        }
        public PDFDigitalSignature DigitalSignature
        {
            get { return _signature; }
            set
            {
                _signature = value;
                _modified = true;
            }
        }

        /// <summary>
        /// GetCertificate is called before the early return, so fields that already have an object
        /// number still run it but skip base.Save and the flag update.
        /// </summary>
        internal override void Save(DocumentBase doc)
        {
            GetCertificate(doc);
            if (_number > 0) return;
            base.Save(doc);
            // The document signature flags are set only for a field without parsed props whose
            // signature has a certificate and is visible.
            if (_props == null && HasCertificate && _signature.Visible)
                _doc.SetSignatureFlags(1);
        }

        internal override void SetPropsFromString()
        {
            // The text is taken from the signature, not from the field's stored entry.
            _text = GetEntryString();
            if (_font != null && !Utilities.IsNullString(_text))
            {
                // Byte-encoded text is first converted by GraphicsElement.GetReadString, and only
                // then given to the font.
                if (_isbyte)
                    _text = GraphicsElement.GetReadString(ref _text);
                _font.SetPropsFromString(_text); //  set the props of a font string.
            }
        }

        internal override void PrepareOptions(ref PdfWriter writer, ref PdfPrinter prt)
        {
            // This has to run before SetPropsFromString, because GetDAstring may replace _font
            // with the font returned by GetReady, and SetPropsFromString passes the text to _font.
            _daString = GetDAstring(ref writer);
            if (_props == null)
                SetPropsFromString();
            writer.AddField((PdfField)this, true, true);
        }

        public override void WriteElement(ref DCMemoryStream ms)
        {
            // The flag is copied to the document first, because every later branch in this method
            // reads _doc.HasCertificate instead of the field's own property.
            _doc.HasCertificate = HasCertificate;
            PDFObjectStream sObjStream = _doc.CurrentObjectStream;
            if (sObjStream != null)
                sObjStream.AddObj(_number, 0);
            // The object's byte offset is recorded before its header is written, so the index
            // points at the "N 0 obj" line.
            _doc.UpdateIndexTable(_number, (int)ms.Position);
            ms.WriteLine(string.Format("{0} 0 obj", _number));
            ms.WriteLine("<<");
            ms.WriteLine("/FT /Sig");
            ms.Write("/T ");
            PdfString.Write(ref ms, Name, sObjStream);
            // /V refers to the signature dictionary by its object number, so the signature object
            // must already have a number when a certificate is present.
            if (_doc.HasCertificate)
                ms.Write(string.Format("/V {0} 0 R ", _signature._number));
            if (!Utilities.IsNullString(ToolTip))
            {
                ms.Write("/TU ");
                PdfString.Write(ref ms, ToolTip, sObjStream);
            }
            ms.Write("/DA ");
            PdfString.Write(ref ms, _daString, sObjStream);
            ms.WriteLine("/Type /Annot");
            ms.WriteLine("/Subtype /Widget");
            //  Because the fdf file which Adobe Reader writes has bounds that reversed on y axis, 
            //  lower left corner as the original point, so there need an invert.
            float rY = _page.InvertY(Bounds.Y);
            ms.WriteLine(string.Format("/Rect {0}", PdfConvert.GetRectString(Bounds.X, rY - Bounds.Height, Bounds.Right, rY)));
            ms.WriteLine(string.Format("/P {0} 0 R", _page._number));
            // The annotation flags value depends on whether a certificate is present.
            ms.WriteLine(string.Format("/F {0}", _doc.HasCertificate ? 132 : 4));
            int number = 0;
            if (_doc.HasCertificate && _signature.Visible)
            {
                // The appearance form takes the next object number. For example, field 12 writes
                // "/AP << /N 13 0 R >>" and then, after its own endobj, WriteForm(13, ...).
                // Objects can't be nested, which is why the form comes after the field.
                number = _number + 1;
                ms.WriteLine(string.Format("/AP << /N {0} 0 R >>", number));
                WriteFieldAppearence(ref ms, sObjStream);
                WriteMK(ref ms, sObjStream);
            }
            else
                ms.WriteLine("/MK <<>>");
            ms.WriteLine(">>");
            ms.WriteLine("endobj");
            if (number > 0)
                WriteForm(number, sObjStream, ref ms);
        }

        internal override void WriteForm(int template, PDFObjectStream stream, ref DCMemoryStream ms)
        {
            // The appearance printer draws _text, which SetPropsFromString filled during
            // PrepareOptions.
            PdfPrinter prt = PdfField.CreatePrinter((PdfField)this, _text, false, true, false);
            WriteFieldForm(template, stream, ref prt, ref ms);
        }
        
        #region private help methods
        private bool HasCertificate
        {
            get
            {
                // A certificate counts only when a signature is attached and that signature holds
                // an X509 certificate.
                if (_signature == null || _signature.X509Certificate == null) return false;
                return true;
            }
        }
        private string GetDAstring(ref PdfWriter writer)
        {
            System.Text.StringBuilder da = new System.Text.StringBuilder();
            // GetReady appends the font part of the DA string to da and may return a different
            // font, which then replaces the field's font.
            _font = GraphicsElement.GetReady(_font, _fontSize, ref writer, ref da);
            da.Append("\r\n");
            da.Append(Forecolor.ToRGBstring(false));
            return da.ToString();
        }

        private string GetEntryString()
        {
            if (_signature == null) return string.Empty;
            string strEntry = _signature.SignerDescription;
            // The signer description wins when set. Otherwise the text is generated only when a
            // certificate exists, because GetText reads the certificate's name. Without either,
            // the text is empty.
            strEntry = Utilities.IsNullString(strEntry) ? (HasCertificate ? GetText(_signature) : string.Empty) : strEntry;
            return strEntry;
        }

        private static string GetText(PDFDigitalSignature signature)
        {
            if (signature == null) return string.Empty;
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            // For a certificate whose simple name is "Signer", the first line reads "Digitally
            // signed by Signer". Reason and Location lines follow the date only when they are
            // non-empty.
            text.Append("Digitally signed by ").Append(signature.CNofCert).Append('\n');
            text.Append("Date: ").Append(signature.Date.ToString("yyyy.MM.dd HH:mm:ss zzz"));
            if (!Utilities.IsNullString(signature.Reason))
                text.Append('\n').Append("Reason: ").Append(signature.Reason);
            if (!Utilities.IsNullString(signature.Location))
                text.Append('\n').Append("Location: ").Append(signature.Location);
            return text.ToString();
        }

        #endregion

    }//  end of class


}//  end of namespace
