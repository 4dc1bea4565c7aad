/*
 * Holds the PDF signature dictionary and computes the signature over the finished document.
 * WriteElement writes fixed-size placeholders for /Contents and /ByteRange and remembers their
 * stream offsets. After the rest of the document is in the stream, PrepareOutput overwrites
 * ByteRange with the two spans around the Contents placeholder. It then copies those bytes out and
 * signs them as CMS, either detached over the raw bytes or over a SHA-1 hash. The signature is
 * hex-encoded into the reserved Contents space. WriteElement must therefore run before
 * PrepareOutput on the same stream, and nothing may shift the bytes in between.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using solroRio.DataReports.PDFExport.Element;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;

namespace solroRio.DataReports.PDFExport
{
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

        /// <summary>
        /// Stream position where the Contents placeholder starts. WriteElement sets it and
        /// PrepareOutput reads it.
        /// </summary>
        private int _contentsOffset;        //  Contents位置
        private int _byteRangeOffset;       //  ByteRange位置

        private IDigitalSigner _digitalSigner; //provider

        /// <summary>
        /// Defaults: visible, 4000 bytes reserved for the raw signature, 80 bytes for the ByteRange
        /// text, and the sign date set to the moment of construction.
        /// </summary>
        public PDFDigitalSignature()
        {
            _visible = true;
            _maxSignatureSize = 4000;
            _maxByteRangeSize = 80;
            _signDate = DateTime.Now;
            _addtopage = true;
        }

        /// <summary>
        /// The object is saved only when a certificate was found. _closed is reset so that
        /// PrepareOutput will sign again.
        /// </summary>
        internal override void Save(DocumentBase doc)
        {
            GetCertificate(doc);
            if (_X509cert != null)
            {
                _closed = false;
                base.Save(doc);
            }
        }
        public void SetX509Certificate(X509Certificate2 X509Certificate)
        {
            _X509cert = X509Certificate;
        }
        /// <summary>
        /// 签名证书
        /// </summary>
        public X509Certificate2 X509Certificate
        {
            get { return _X509cert; }
            set { _X509cert = value; }
        }

        public IDigitalSigner DigitalSigner
        {
            get { return _digitalSigner; }
            set { _digitalSigner = value; }
        }
        /// <summary>
        /// 签名日期
        /// </summary>
        public DateTime Date
        {
            get { return _signDate; }
            set { _signDate = value; }
        }
        /// <summary>
        /// 签名位置
        /// </summary>
        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }
        /// <summary>
        /// 签名原因
        /// </summary>
        public string Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }
        /// <summary>
        /// 联系方式
        /// </summary>
        public string ContactInfo
        {
            get { return _contactInfo; }
            set { _contactInfo = value; }
        }
        /// <summary>
        /// 签名方
        /// </summary>
        public string SignerDescription
        {
            get { return _signerDescription; }
            set { _signerDescription = value; }
        }
        /// <summary>
        /// 是否在页面上显示签名信息
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        internal string CNofCert
        {
            // This requires a certificate to be set; GetText reaches it only when the field has
            // confirmed one.
            get { return _X509cert.GetNameInfo(X509NameType.SimpleName, false); }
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
        /// <summary>
        /// The ByteRange text written in PrepareOutput, such as "[0 1000 9002 10998]", must fit in
        /// this many bytes.
        /// </summary>
        public int MaxByteRangeSize
        {
            get { return _maxByteRangeSize; }
            set { _maxByteRangeSize = value; }
        }

        private bool HasCertificate
        {
            get
            {
                // Besides a certificate, the object needs an assigned number. Without one,
                // WriteElement writes nothing and PrepareOutput does nothing.
                if (_X509cert == null || _number <= 0) return false;
                return true;
            }
        }

        public override bool IsModified
        {
            get { return _modified; }
            set { _modified = value; }
        }

        public override void PrepareOutput(ref DCMemoryStream ms)
        {
            if (IsClosed || !HasCertificate) return;
            // This is the size of the Contents placeholder: two hex digits per reserved byte plus
            // two, e.g. 4000 gives 8002.
            int stuffSize = CalcMaxSignatureSize(_maxSignatureSize);
            byte[] stuffData = new byte[_maxSignatureSize];
            long before = ms.Position;
            int tailPosition = _contentsOffset + stuffSize;
            // Worked example: with _contentsOffset 1000, stuffSize 8002 and the stream at 20000,
            // tailPosition is 9002 and tail is 10998, so the ByteRange is "[0 1000 9002 10998]".
            long tail = before - tailPosition;//   已经输出到contents的用于签名内容的尾部位置
            byte[] brb = Utilities.StringToByteArray(string.Format("[0 {0} {1} {2}]", _contentsOffset.ToString(Utilities.GetFormatProvider()), tailPosition.ToString(Utilities.GetFormatProvider()), tail.ToString(Utilities.GetFormatProvider())));
            // The text overwrites the ByteRange placeholder in place, so the file length and all
            // recorded offsets stay unchanged.
            ms.WriteAt(brb, _byteRangeOffset, brb.Length);
            // The signed message is everything except the Contents placeholder: in the example,
            // 1000 + 10998 = 11998 bytes.
            byte[] msg = new byte[before - stuffSize];
            byte[] by = ms.Substring(0, _contentsOffset);
            int total = by.Length;
            Array.Copy(by, msg, by.Length);
            by = ms.Substring(tailPosition, (int)tail);
            Array.Copy(by, 0, msg, total, by.Length);
            byte[] brSig = null;
            // In detached mode the CMS covers the raw bytes without embedding them. Otherwise the
            // SHA-1 hash becomes the embedded content. Each mode matches the SubFilter written in
            // WriteElement.
            if (_detachSignature)
                brSig = EncryptMsgByPrivateKey(msg, _X509cert, _detachSignature, _includeRootTrustedCertificateChain);
            else
            {
                SHA1CryptoServiceProvider sha1Provider = new SHA1CryptoServiceProvider();
                brSig = EncryptMsgByPrivateKey(sha1Provider.ComputeHash(msg), _X509cert, _detachSignature, _includeRootTrustedCertificateChain);
            }
            // The encoded signature is copied into a zero-filled buffer of _maxSignatureSize
            // bytes; if it is longer, Array.Copy throws.
            Array.Copy(brSig, 0, stuffData, 0, brSig.Length);
            // Hex encoding doubles the buffer to 2 × _maxSignatureSize characters, which are then
            // written at the Contents offset.
            stuffData = Utilities.StringToByteArray(PdfConvert.ByteToHexString(stuffData));
            ms.WriteAt(stuffData, _contentsOffset, stuffData.Length);
            // Marking the object closed makes a later PrepareOutput call return without signing
            // again.
            _closed = true;
        }

        public override void WriteElement(ref DCMemoryStream ms)
        {
            if (!HasCertificate) return;
            PDFObjectStream objstream = _doc.CurrentObjectStream;
            if (objstream != null)
                objstream.AddObj(_number, 0);
            _doc.UpdateIndexTable(_number, (int)ms.Position);
            ms.WriteLine(string.Format("{0} 0 obj", _number));
            ms.WriteLine("<<");
            ms.WriteLine("/Type /Sig");
            if (_detachSignature)
            {
                ms.WriteLine("/Filter /Adobe.PPKLite");
                ms.WriteLine("/SubFilter /adbe.pkcs7.detached");
            }
            else
            {
                ms.WriteLine("/Filter /Adobe.PPKMS");
                ms.WriteLine("/SubFilter /adbe.pkcs7.sha1");
            }
            ms.Write("/Contents ");
            // The offset is taken right after the key, where PrepareOutput will later write the
            // hex signature.
            _contentsOffset = (int)ms.Position;
            ms.Write(Utilities.GetPlaceholderBytes(CalcMaxSignatureSize(_maxSignatureSize)));
            ms.Write("/ByteRange ");
            _byteRangeOffset = (int)ms.Position;
            // The ByteRange is reserved here and filled only after the whole document has been
            // written.
            ms.Write(Utilities.GetPlaceholderBytes(_maxByteRangeSize));
            if (!Utilities.IsNullString(_name))
            {
                ms.Write("/Name ");
                PdfString.Write(ref ms, _name, objstream);
            }
            //  written the time of signed
            ms.Write("/M ");
            PdfString.Write(ref ms, PdfConvert.DateToString(_signDate), objstream);
            if (!Utilities.IsNullString(_location))
            {
                ms.Write("/Location ");
                PdfString.Write(ref ms, _location, objstream);
            }
            if (!Utilities.IsNullString(_reason))
            {
                ms.Write("/Reason ");
                PdfString.Write(ref ms, _reason, objstream);
            }
            if (!Utilities.IsNullString(_contactInfo))
            {
                ms.Write("/ContactInfo ");
                PdfString.Write(ref ms, _contactInfo, objstream);
            }
            ms.WriteLine(">>");
            ms.WriteLine("endobj");
        }

        #region private help methods
        private static int CalcMaxSignatureSize(int ku)
        {
            return ku * 2 + 2;
        }
        /// <summary>
        /// SignedCms wraps msg, and the detached flag keeps msg out of the encoded result.
        /// EndCertOnly includes just the signer's certificate; otherwise the library's default
        /// include option applies. Passing false as the silent argument to ComputeSignature allows
        /// the system to show prompts, for example for a key PIN.
        /// </summary>
        private static byte[] EncryptMsgByPrivateKey(byte[] msg, X509Certificate2 signerCert, bool detached, bool includeRootTrustedCertificateChain)
        {
            SignedCms signedCms = new SignedCms(new ContentInfo(msg), detached);
            CmsSigner signer = new CmsSigner(signerCert);
            if (!includeRootTrustedCertificateChain)
                signer.IncludeOption = X509IncludeOption.EndCertOnly;
            signedCms.ComputeSignature(signer, false);
            return signedCms.Encode();
        }
        #endregion
    }
}
