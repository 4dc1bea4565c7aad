/*
 * Capability questions get fixed answers from the Allow properties, while the IsValid methods each
 * check one object that a caller passes in. A check returns false for a null object (except
 * IsValidPdfForm, which takes any value) and throws PdfAComformanceException when a rule is
 * broken, so callers must handle both outcomes. The image and ExtGState checks only test for null,
 * and every blend mode passes.
 */
using solroRio.PDFWriter.Form;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// PDF/A-2 (and the levels built on it: PDF/A-3, ZUGFeRD): unlike PDF/A-1 it allows
    /// transparency (opacity, soft masks, every standard blend mode), optional content, JPEG 2000,
    /// object and cross-reference streams and embedded files. Encryption, JavaScript, multimedia,
    /// external content, NeedAppearance, alternate images, OPI, transfer functions and image
    /// interpolation stay forbidden; fonts must be embedded; annotations must be printable and
    /// visible with a normal appearance only; fields carry no additional actions.
    /// </summary>
    public class Pdf2AValidator : PdfAValidator
    {
        /// <summary>
        /// Every exception message thrown here starts with this prefix; some messages add their own
        /// leading space, so those show two spaces after the dash.
        /// </summary>
        const string ErrorMessage = "Pdf2AValidator- ";

        public override bool AllowAlternates
        {
            get { return false; }
        }

        public override bool AllowEmbedFile
        {
            get { return true; }
        }

        public override bool AllowEncrypt
        {
            get { return false; }
        }

        public override bool AllowExternalFile
        {
            get { return false; }
        }

        public override bool AllowExtGState
        {
            get { return true; }
        }

        public override bool AllowInterpolate
        {
            get { return false; }
        }

        public override bool AllowJavaScript
        {
            get { return false; }
        }

        public override bool AllowJPEG2000
        {
            get { return true; }
        }

        public override bool AllowLayers
        {
            get { return true; }
        }

        public override bool AllowMultiMedia
        {
            get { return false; }
        }

        public override bool AllowNeedAppearance
        {
            get { return false; }
        }

        public override bool AllowNonStrokeOpacity
        {
            get { return true; }
        }

        public override bool AllowObjStream
        {
            get { return true; }
        }

        public override bool AllowOPI
        {
            get { return false; }
        }

        public override bool AllowSMask
        {
            get { return true; }
        }

        public override bool AllowStrokeOpacity
        {
            get { return true; }
        }

        public override bool AllowTR
        {
            get { return false; }
        }

        public override bool AllowTR2
        {
            get { return false; }
        }

        public override bool AllowXRefStream
        {
            get { return true; }
        }

        /// <summary>
        /// A null annotation returns false, while a rule violation throws.
        /// </summary>
        public override bool IsValidPdfAnnot(PdfAnnot annot)
        {
            if (annot == null)
                return false;
            // Any one of the four conditions is enough to throw, e.g. a printable annotation that
            // is also hidden fails.
            if ((!annot.IsPrint) ||
                 annot.IsHidden ||
                 annot.IsInvisible ||
                 annot.IsNoView)
                throw new PdfAComformanceException(ErrorMessage + " Annot Flag Should be visible, not hidden, printable");
            if (annot.Appearances != null)
            {
                // Only the keys are checked: a dictionary holding just Normal passes, one holding
                // Normal and any other type throws at the first other key met, and a null
                // dictionary skips the loop and passes.
                foreach (var item in annot.Appearances.Keys)
                {
                    if (item != AppearanceType.Normal)
                        throw new PdfAComformanceException(ErrorMessage + "AppearanceType.Normal allowed");
                }
            }
            return true;
        }

        /// <summary>
        /// Every standard blend mode is allowed.
        /// </summary>
        public override bool IsValidBlendMode(BlendModes blendMode)
        {
            return true;
        }

        public override bool IsValidExtGState(ExtGState extGState)
        {
            return extGState != null;
        }

        public override bool IsValidPdfFont(PDFFont pdffont)
        {
            if (pdffont == null)
                return false;
            // Only a font the program creates is tested for embedding; a font that is not new
            // returns true without this test.
            if (pdffont.IsNew)
            {
                if (!pdffont.IsEmbedded)
                    throw new PdfAComformanceException(ErrorMessage + "requires Font Embedded.");
            }
            return true;
        }

        public override bool IsValidImage(PDFImage pdfImage)
        {
            return pdfImage != null;
        }

        public override bool IsValidRI(string renderingIntents)
        {
            // The string is compared with the enum member names, so only an exact, case-sensitive
            // name passes; any other string throws, null and empty included.
            if (renderingIntents != RenderingIntents.AbsoluteColorimetric.ToString() &&
                renderingIntents != RenderingIntents.Perceptual.ToString() &&
                renderingIntents != RenderingIntents.RelativeColorimetric.ToString() &&
                renderingIntents != RenderingIntents.Saturation.ToString())
                throw new PdfAComformanceException(ErrorMessage + "doesnot support " + renderingIntents);
            return true;
        }

        public override bool IsValidPdfForm(PdfForm form)
        {
            // Returns true for any argument, null included, unlike the other checks, which reject
            // null.
            return true;
        }

        public override bool IsValidPdfField(Form.PdfField pdfField)
        {
            if (pdfField == null)
                return false;
            // A null or empty action collection passes; one or more entries throw.
            if (pdfField.AdditionalActions != null && pdfField.AdditionalActions.Count > 0)
                throw new PdfAComformanceException(ErrorMessage + " AdditionalActions Not allowed");
            return true;
        }
    }
}
