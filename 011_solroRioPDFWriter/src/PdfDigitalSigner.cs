using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using System.IO;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// IDigitalSigner implementation
    /// </summary>
    public class PdfDigitalSigner : IDigitalSigner
    {
        bool _delaySign = false;

        internal X509Certificate2 signingCertificate;
        /// <summary>
        /// Constructor
        /// </summary>
        public PdfDigitalSigner()
        {
            // Delay signing starts off; the IsDelaySign setter ignores assignments, so this value
            // always stays false.
            _delaySign = false;
        }

        /// <summary>
        /// Gets or sets the sign way.
        /// </summary>
        /// <value>The type of the sign.</value>
        public bool IsDelaySign
        {
            get { return _delaySign; }
            set
            {
            }
        }
        /// <summary>
        /// Get the name of the certificate subject
        /// </summary>
        /// <returns>Name of the certificate subject</returns>
        public string GetName()
        {
            // Any failure while reading the subject name gets swallowed, so callers receive an
            // empty string instead of an exception.
            try
            {
                if (signingCertificate != null)
                    return signingCertificate.GetNameInfo(X509NameType.SimpleName, false);                
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }
        /// <summary>
        /// Sets the sets certificate.
        /// </summary>
        /// <param name="pfxStream">The PFX stream.</param>
        /// <param name="password">The password.</param>
        public void SetX509Certificate(Stream pfxStream, string password)
        {
            // A null result from the conversion clears the current certificate rather than keeping
            // the previous one.
            byte[] pfxData = Helper.ReadAllBytes(ref pfxStream);
            if (pfxData != null)
                signingCertificate = new X509Certificate2(pfxData, password);
            else
                signingCertificate = null;
        }
        /// <summary>
        /// Sets the sets certificate.
        /// </summary>
        /// <param name="x509Certificate">The X509 certificate.</param>
        public void SetX509Certificate(object x509Certificate)
        {
            //it should be X509Certificate2
            if(x509Certificate!=null && x509Certificate is X509Certificate2)
                signingCertificate = (X509Certificate2)x509Certificate;
            else
                signingCertificate = null;
        }
        /// <summary>
        /// Set SignCertificate.
        /// </summary>
        /// <param name="pfxFilePath">The Pfx File Path.</param>
        /// <param name="password">The password.</param>
        public void SetX509Certificate(string pfxFilePath, string password)
        {
            // The file stream is disposed once the certificate has been loaded from it, so the
            // stream overload must finish reading before it returns.
            using (FileStream fileStream = new FileStream(pfxFilePath, FileMode.Open, FileAccess.Read))
            {
                this.SetX509Certificate((Stream)fileStream, password);
            }
        }
        /// <summary>
        /// Set TimeStampServer. (Not Implemented yet.)
        /// </summary>
        /// <param name="tsaURL">The tsa URL.</param>
        /// <param name="tsaUserName">Name of the tsa user.</param>
        /// <param name="tsaPassword">The tsa password.</param>
        public void SetTimeStampServer(string tsaURL, string tsaUserName, string tsaPassword)
        {
        }
        /// <summary>
        /// Signs content.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <returns></returns>
        public byte[] Sign(byte[] content)
        {
            // The default signs detached and keeps the default certificate include option, which
            // embeds the whole chain.
            return Sign(content, true, true);
        }

        /// <summary>
        /// Signs content.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="detachedSignature">if set to <c>true</c> [detached signature].</param>
        /// <param name="rootTrusted">if set to <c>true</c> [root trusted].</param>
        /// <returns></returns>
        public byte[] Sign(byte[] content, bool detachedSignature, bool rootTrusted)
        {
            // With no certificate set, signing returns null rather than throwing, so callers must
            // check the result.
            if (signingCertificate == null)
                return null;
            ContentInfo contentInfo = new ContentInfo(content);
            // When detached, the encoded CMS does not carry the signed bytes, so a verifier needs
            // the same content to check it.
            SignedCms signedCms = new SignedCms(contentInfo, detachedSignature);
            CmsSigner cmsSigner = new CmsSigner(signingCertificate);
            // When the root is not trusted, only the end certificate is embedded and no chain is
            // included.
            if (!rootTrusted)
                cmsSigner.IncludeOption = X509IncludeOption.EndCertOnly;
            // The false argument means no interactive prompt for the signer's PIN or the choice of
            // key.
            signedCms.ComputeSignature(cmsSigner, false);
            // The returned bytes are the DER-encoded SignedCms, which is what gets placed in the
            // signature value.
            return signedCms.Encode();
        }
        /// <summary>
        /// Get the sign image.
        /// </summary>
        /// <param name="signWidth">The width of the sign.</param>
        /// <param name="signHeight">The height of the sign.</param>
        /// <returns></returns>
        public PDFGraphics GetAppreanceGraphic(float signWidth, float signHeight)
        {
            return null;
        }
        /// <summary>
        /// Delay Signing.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="detachedSignature">if set to <c>true</c> [detached signature].</param>
        /// <param name="rootTrusted">if set to <c>true</c> [root trusted].</param>
        /// <param name="signInsertIndex">Index of the sign insert.</param>
        /// <param name="maxSignLength">Maximum length of the sign.</param>
        public void DelaySign(byte[] content, bool detachedSignature, bool rootTrusted, int signInsertIndex, int maxSignLength)
        {

        }
    }
}
