using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// Signature dictionary (/Type /Sig), ported from the report exporter's copy
    /// (012 PDFExport/PDFDigitalSignature.cs). Write reserves room for /Contents and /ByteRange;
    /// Close, run once the whole file has been written, fills the byte range in and signs the
    /// bytes outside the /Contents placeholder (with the certificate, or through the
    /// IDigitalSigner, which may sign later: PDFEditor.FinalizeDelaySign).
    /// </summary>
    public class PDFDigitalSignature : PdfObject
    {
        private X509Certificate2 _X509cert;
        private DateTime _signDate;
        private string _location;
        private string _reason;
        private string _contactInfo;
        private bool _detachSignature;
        private bool _includeRootTrustedCertificateChain;
        private string _signerDescription;
        private bool _visible;
        private int _maxSignatureSize;
        private int _maxByteRangeSize;

        private int _contentsOffset;
        private int _byteRangeOffset;

        private IDigitalSigner _digitalSigner;

        public PDFDigitalSignature()
        {
            _visible = true;
            // Byte capacity for the encoded CMS signature; in the file it takes 4000 * 2 + 2 =
            // 8002 bytes as hex inside angle brackets.
            _maxSignatureSize = 4000;
            // Bytes reserved for the "[0 a b c]" ByteRange array; the text written later must fit
            // within them.
            _maxByteRangeSize = 80;
            _signDate = DateTime.Now;
        }

        public PDFDigitalSignature(IDigitalSigner digitalSigner)
            : this()
        {
            _digitalSigner = digitalSigner;
        }

        public void SetX509Certificate(X509Certificate2 X509Certificate)
        {
            _X509cert = X509Certificate;
        }

        /// <summary>
        /// The signing certificate: the one set here, else the one a PdfDigitalSigner holds.
        /// </summary>
        public X509Certificate2 X509Certificate
        {
            get
            {
                if (_X509cert == null && _digitalSigner is PdfDigitalSigner)
                {
                    return ((PdfDigitalSigner)_digitalSigner).signingCertificate;
                }
                return _X509cert;
            }
            set { _X509cert = value; }
        }

        public IDigitalSigner DigitalSigner
        {
            get { return _digitalSigner; }
            set { _digitalSigner = value; }
        }

        public DateTime Date
        {
            get { return _signDate; }
            set { _signDate = value; }
        }

        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public string Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }

        public string ContactInfo
        {
            get { return _contactInfo; }
            set { _contactInfo = value; }
        }

        public string SignerDescription
        {
            get { return _signerDescription; }
            set { _signerDescription = value; }
        }

        /// <summary>
        /// Whether a signature field shows the signature's text on its page.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// The common name of the signing certificate, or the signer's name.
        /// </summary>
        internal string CNofCert
        {
            get
            {
                X509Certificate2 certificate = this.X509Certificate;
                if (certificate != null)
                {
                    return certificate.GetNameInfo(X509NameType.SimpleName, false);
                }
                return _digitalSigner != null ? _digitalSigner.GetName() : string.Empty;
            }
        }

        public bool DetachSignature
        {
            get { return _detachSignature; }
            set { _detachSignature = value; }
        }

        public bool RootTrusted
        {
            get { return _includeRootTrustedCertificateChain; }
            set { _includeRootTrustedCertificateChain = value; }
        }

        public int MaxSignatureSize
        {
            get { return _maxSignatureSize; }
            set { _maxSignatureSize = value; }
        }

        public int MaxByteRangeSize
        {
            get { return _maxByteRangeSize; }
            set { _maxByteRangeSize = value; }
        }

        private bool HasCertificate
        {
            get
            {
                // Also requires an object number, since the offsets and the xref entry are only
                // recorded for a numbered object.
                if ((this.X509Certificate == null && _digitalSigner == null) || ObjectNumber <= 0) return false;
                return true;
            }
        }

        /// <summary>
        /// Numbers the dictionary only when there is something to sign with; it is reopened, so
        /// Close signs again on this save.
        /// </summary>
        internal override void Register(DocumentBase doc)
        {
            if (this.X509Certificate != null || _digitalSigner != null)
            {
                closed = false;
                base.Register(doc);
            }
        }

        /// <summary>
        /// Fills in /ByteRange and /Contents over the written file: output must hold every byte
        /// written since Write (a memory writer or a seekable stream).
        /// </summary>
        public override void Close(ref PdfStreamWriter output)
        {
            if (IsClosed || !HasCertificate) return;
            // Offsets taken here come from the last Write, so it must run before this method on
            // the same stream.
            int stuffSize = CalcMaxSignatureSize(_maxSignatureSize);
            long before = output.Position;
            // First byte after the hex /Contents placeholder, which is the start of the second
            // signed range.
            int tailPosition = _contentsOffset + stuffSize;
            // Length of the second range, from the end of the placeholder to the current end of
            // the stream. For example, with contents at 1000, stuffSize 8002 and a position of
            // 20000, the array becomes [0 1000 9002 10998].
            long tail = before - tailPosition;
            byte[] brb = Encoding.ASCII.GetBytes(string.Format("[0 {0} {1} {2}]",
                PdfNumberFormat.Format(_contentsOffset), PdfNumberFormat.Format(tailPosition), PdfNumberFormat.Format(tail)));
            if (brb.Length > _maxByteRangeSize)
            {
                throw new PDFWriterException("The byte range does not fit MaxByteRangeSize.");
            }
            // Written before the hash is taken, because the ByteRange text lies inside the signed
            // bytes.
            output.WriteBytesAt(brb, _byteRangeOffset, brb.Length);
            // The signed message is everything except the placeholder, so its length is the
            // position minus stuffSize.
            byte[] msg = new byte[before - stuffSize];
            byte[] by = output.getTableData(0, _contentsOffset);
            int total = by.Length;
            Array.Copy(by, msg, by.Length);
            by = output.getTableData(tailPosition, (int)tail);
            Array.Copy(by, 0, msg, total, by.Length);

            if (_digitalSigner != null && _digitalSigner.IsDelaySign)
            {
                // The signer signs later; PDFEditor.FinalizeDelaySign writes its bytes as hex
                // right after the '<' of the placeholder.
                _digitalSigner.DelaySign(msg, _detachSignature, _includeRootTrustedCertificateChain, _contentsOffset + 1, _maxSignatureSize);
                closed = true;
                return;
            }

            // Detached mode signs the bytes themselves, while the sha1 subfilter signs their SHA-1
            // digest embedded in the CMS.
            byte[] content = msg;
            if (!_detachSignature)
            {
                using (SHA1 sha1 = SHA1.Create())
                {
                    content = sha1.ComputeHash(msg);
                }
            }
            byte[] brSig;
            if (_X509cert == null && _digitalSigner != null)
                brSig = _digitalSigner.Sign(content, _detachSignature, _includeRootTrustedCertificateChain);
            else
                brSig = EncryptMsgByPrivateKey(content, this.X509Certificate, _detachSignature, _includeRootTrustedCertificateChain);
            if (brSig == null)
            {
                throw new PDFWriterException("The signer gave no signature.");
            }
            if (brSig.Length > _maxSignatureSize)
            {
                throw new PDFWriterException("The signature does not fit MaxSignatureSize.");
            }
            // Any unused tail stays zero and is written as "00" hex pairs.
            byte[] stuffData = new byte[_maxSignatureSize];
            Array.Copy(brSig, 0, stuffData, 0, brSig.Length);
            // The hex text, including its brackets, has to be exactly stuffSize bytes so that it
            // overwrites the placeholder exactly.
            stuffData = Encoding.ASCII.GetBytes(PdfNumberFormat.FormatHex(stuffData, stuffData.Length));
            output.WriteBytesAt(stuffData, _contentsOffset, stuffData.Length);
            closed = true;
        }

        /// <summary>
        /// Writes the signature dictionary with the two placeholders.
        /// </summary>
        public override void Write(ref PdfStreamWriter output)
        {
            if (ObjectNumber == 0 && document != null)
            {
                Register(document);
            }
            if (!HasCertificate) return;
            closed = false;
            PdfEncryption encryption = document.encryption;
            if (encryption != null)
            {
                encryption.SetObjectIds(ObjectNumber, 0);
            }
            document.SetObjectOffset(ObjectNumber, (int)output.Position);
            output.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
            output.WriteLine("<<");
            output.WriteLine("/Type /Sig");
            if (_detachSignature)
            {
                output.WriteLine("/Filter /Adobe.PPKLite");
                output.WriteLine("/SubFilter /adbe.pkcs7.detached");
            }
            else
            {
                output.WriteLine("/Filter /Adobe.PPKMS");
                output.WriteLine("/SubFilter /adbe.pkcs7.sha1");
            }
            output.Write("/Contents ");
            // Recorded stream offsets; Close overwrites the placeholders at these positions. The
            // /Contents string is never encrypted.
            _contentsOffset = (int)output.Position;
            output.Write(PdfNumberFormat.FormatHex(new byte[_maxSignatureSize], _maxSignatureSize));
            output.Write("\n/ByteRange ");
            _byteRangeOffset = (int)output.Position;
            output.WriteLine("[0 0 0 0]".PadRight(_maxByteRangeSize));
            // The optional entries are written only after the two placeholders, so their length
            // does not move the recorded offsets.
            output.Write("/M ");
            PdfString.WriteString(ref output, PdfNumberFormat.FormatDate(_signDate), encryption);
            output.WriteLine(string.Empty);
            if (!string.IsNullOrEmpty(_location))
            {
                output.Write("/Location ");
                PdfString.WriteString(ref output, _location, encryption);
                output.WriteLine(string.Empty);
            }
            if (!string.IsNullOrEmpty(_reason))
            {
                output.Write("/Reason ");
                PdfString.WriteString(ref output, _reason, encryption);
                output.WriteLine(string.Empty);
            }
            if (!string.IsNullOrEmpty(_contactInfo))
            {
                output.Write("/ContactInfo ");
                PdfString.WriteString(ref output, _contactInfo, encryption);
                output.WriteLine(string.Empty);
            }
            output.WriteLine(">>");
            output.WriteLine("endobj");
        }

        private static int CalcMaxSignatureSize(int ku)
        {
            // Two hex characters per byte plus the enclosing "<" and ">".
            return ku * 2 + 2;
        }

        private static byte[] EncryptMsgByPrivateKey(byte[] msg, X509Certificate2 signerCert, bool detached, bool includeRootTrustedCertificateChain)
        {
            SignedCms signedCms = new SignedCms(new ContentInfo(msg), detached);
            CmsSigner signer = new CmsSigner(signerCert);
            if (!includeRootTrustedCertificateChain)
                signer.IncludeOption = X509IncludeOption.EndCertOnly;
            // The second argument, false, stops a prompt for choosing the key.
            signedCms.ComputeSignature(signer, false);
            return signedCms.Encode();
        }
    }
}
