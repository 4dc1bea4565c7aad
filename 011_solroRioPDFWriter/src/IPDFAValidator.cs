using System.Drawing;
using solroRio.PDFWriter.Form;


namespace solroRio.PDFWriter
{
    /// <summary>
    /// IPDFAValidator
    /// </summary>
    public abstract class PdfAValidator
    {

        /// <summary>
        /// Gets a value indicating whether [allow embed file].
        /// </summary>
        /// <value><c>true</c> if [allow embed file]; otherwise, <c>false</c>.</value>
        public abstract bool AllowEmbedFile { get; }
        /// <summary>
        /// Gets a value indicating whether [allow external file].
        /// </summary>
        /// <value><c>true</c> if [allow external file]; otherwise, <c>false</c>.</value>
        public abstract bool AllowExternalFile { get; }
        /// <summary>
        /// Determines whether valid pdf font.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <returns></returns>
        public abstract bool IsValidPdfFont(PDFFont font);
        /// <summary>
        /// Determines whether valid pdf annot.
        /// </summary>
        /// <param name="annot">The annot.</param>
        /// <returns></returns>
        public abstract bool IsValidPdfAnnot(PdfAnnot annot);
        /// <summary>
        /// Determines whether valid pdf form.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <returns>
        ///   <c>true</c> if [is valid PDF form] [the specified form]; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool IsValidPdfForm(PdfForm form);
        /// <summary>
        /// Determines whether valid PDF field.
        /// </summary>
        /// <param name="pdfField">The PDF field.</param>
        /// <returns>
        ///   <c>true</c> if [is valid PDF field] [the specified PDF field]; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool IsValidPdfField(Form.PdfField pdfField);
        /// <summary>
        /// Gets a value indicating whether [allow layers].
        /// </summary>
        /// <value><c>true</c> if [allow layers]; otherwise, <c>false</c>.</value>
        public abstract bool AllowLayers { get; }
        /// <summary>
        /// Gets a value indicating whether [allow ext G state].
        /// </summary>
        /// <value><c>true</c> if [allow ext G state]; otherwise, <c>false</c>.</value>
        public abstract bool AllowExtGState { get; }
        /// <summary>
        /// Gets a value indicating whether [allow encrypt].
        /// </summary>
        /// <value><c>true</c> if [allow encrypt]; otherwise, <c>false</c>.</value>
        public abstract bool AllowEncrypt { get; }
        /// <summary>
        /// Gets a value indicating whether [allow java script].
        /// </summary>
        /// <value><c>true</c> if [allow java script]; otherwise, <c>false</c>.</value>
        public abstract bool AllowJavaScript { get; }
        /// <summary>
        /// Gets a value indicating whether [allow need appearance].
        /// </summary>
        /// <value><c>true</c> if [allow need appearance]; otherwise, <c>false</c>.</value>
        public abstract bool AllowNeedAppearance { get; }
        /// <summary>
        /// Gets a value indicating whether [allow multi media].
        /// </summary>
        /// <value><c>true</c> if [allow multi media]; otherwise, <c>false</c>.</value>
        public abstract bool AllowMultiMedia { get; }
        /// <summary>
        /// Gets a value indicating whether [allow obj stream].
        /// </summary>
        /// <value><c>true</c> if [allow obj stream]; otherwise, <c>false</c>.</value>
        public abstract bool AllowObjStream { get; }
        /// <summary>
        /// Gets a value indicating whether [allow X ref stream].
        /// </summary>
        /// <value><c>true</c> if [allow X ref stream]; otherwise, <c>false</c>.</value>
        public abstract bool AllowXRefStream { get; }
        /// <summary>
        /// Gets a value indicating whether [allow jpeg2000].
        /// </summary>
        /// <value><c>true</c> if [allow jpeg2000]; otherwise, <c>false</c>.</value>
        public abstract bool AllowJPEG2000 { get; }
        /// <summary>
        /// Determines whether valid image.
        /// </summary>
        /// <param name="pdfImage">The PDF image.</param>
        /// <returns></returns>
        public abstract bool IsValidImage(PDFImage pdfImage);
        /// <summary>
        /// Gets a value indicating whether interpolate.
        /// </summary>
        /// <value><c>true</c> if interpolate; otherwise, <c>false</c>.</value>
        public abstract bool AllowInterpolate { get; }
        /// <summary>
        /// Gets a value indicating whether [allow alternates].
        /// </summary>
        /// <value><c>true</c> if [allow alternates]; otherwise, <c>false</c>.</value>
        public abstract bool AllowAlternates { get; }
        /// <summary>
        /// Gets a value indicating whether [allow S mask].
        /// </summary>
        /// <value><c>true</c> if [allow S mask]; otherwise, <c>false</c>.</value>
        public abstract bool AllowSMask { get; }
        /// <summary>
        /// Gets a value indicating whether [allow OPI].
        /// </summary>
        /// <value><c>true</c> if [allow OPI]; otherwise, <c>false</c>.</value>
        public abstract bool AllowOPI { get; }
        /// <summary>
        /// Gets a value indicating whether [allow stroke opacity].
        /// </summary>
        /// <value><c>true</c> if [allow stroke opacity]; otherwise, <c>false</c>.</value>
        public abstract bool AllowStrokeOpacity { get; }
        /// <summary>
        /// Gets a value indicating whether [allow non stroke opacity].
        /// </summary>
        /// <value><c>true</c> if [allow non stroke opacity]; otherwise, <c>false</c>.</value>
        public abstract bool AllowNonStrokeOpacity { get; }
        /// <summary>
        /// Gets a value indicating whether [allow TR].
        /// </summary>
        /// <value><c>true</c> if [allow TR]; otherwise, <c>false</c>.</value>
        public abstract bool AllowTR { get; }
        /// <summary>
        /// Gets a value indicating whether [allow TR2].
        /// </summary>
        /// <value><c>true</c> if [allow TR2]; otherwise, <c>false</c>.</value>
        public abstract bool AllowTR2 { get; }
        /// <summary>
        /// Determines whether valid blend mode.
        /// </summary>
        /// <param name="blendMode">The blend mode.</param>
        /// <returns>
        ///   <c>true</c> if [is valid blend mode] [the specified blend mode]; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool IsValidBlendMode(BlendModes blendMode);
        /// <summary>
        /// Determines whether valid RI.
        /// </summary>
        /// <param name="renderingIntents">The rendering intents.</param>
        /// <returns>
        ///   <c>true</c> if [is valid RI] [the specified rendering intents]; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool IsValidRI(string renderingIntents);
        /// <summary>
        /// Determines whether valid ext G state.
        /// </summary>
        /// <param name="extGState">State of the ext G.</param>
        /// <returns>
        ///   <c>true</c> if [is valid ext G state] [the specified ext G state]; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool IsValidExtGState(ExtGState extGState);
    }

    /// <summary>
    /// PDfA
    /// </summary>
    public class Pdf1AValidator : PdfAValidator
    {
        /// <summary>
        /// This prefix starts every exception message thrown by this validator.
        /// </summary>
        const string ErrorMessage = "Pdf1AValidator- ";
        /// <summary>
        /// Every Allow property returns false, so PDF/A-1 output rejects all of these optional
        /// features.
        /// </summary>
        public override bool AllowAlternates
        {
            get { return false; }
        }

        public override bool AllowEmbedFile
        {
            get { return false; }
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
            get { return false; }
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
            get { return false; }
        }

        public override bool AllowLayers
        {
            get { return false; }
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
            get { return false; }
        }

        public override bool AllowObjStream
        {
            get { return false; }
        }

        public override bool AllowOPI
        {
            get { return false; }
        }

        public override bool AllowSMask
        {
            get { return false; }
        }

        public override bool AllowStrokeOpacity
        {
            get { return false; }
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
            get { return false; }
        }
        /// <summary>
        /// A null annotation returns false, while a rule violation throws instead of returning
        /// false.
        /// </summary>
        public override bool IsValidPdfAnnot(PdfAnnot annot)
        {
            if (annot == null)
                return false;
            // The annotation must be printable and must not be hidden, invisible, or no-view.
            if ((!annot.IsPrint) ||
                 annot.IsHidden ||
                 annot.IsInvisible ||
                 annot.IsNoView)
                throw new PdfAComformanceException(ErrorMessage + " Annot Flag Should be visible, not hidden, printable");

            // Only full opacity passes; any other value, including a value greater than 1, throws.
            if (annot.Opacity != 1f)
                throw new PdfAComformanceException(ErrorMessage + " Annot.Opacity should be 1");
            // Only the Normal appearance key is accepted; any rollover or down appearance throws.
            if (annot.Appearances != null)
            {
                foreach (var item in annot.Appearances.Keys)
                {
                    if (item != AppearanceType.Normal)
                        throw new PdfAComformanceException(ErrorMessage + "AppearanceType.Normal allowed");
                }
            }
            if (annot.Layers != null && annot.Layers.Count > 0)
                throw new PdfAComformanceException(ErrorMessage + " Layers Not allowed");
            if (annot is PdfFileAttachment)
                throw new PdfAComformanceException(ErrorMessage + " PdfFileAttachment Not allowed");

            return true;
        }

        /// <summary>
        /// Only the Normal and Compatible blend modes are accepted; every other mode throws rather
        /// than returning false.
        /// </summary>
        public override bool IsValidBlendMode(BlendModes blendMode)
        {
            if (BlendModes.Normal == blendMode || BlendModes.Compatible == blendMode)
                return true;
            throw new PdfAComformanceException(ErrorMessage + "doesnot support " + blendMode.ToString());

        }

        public override bool IsValidExtGState(ExtGState extGState)
        {
            if (extGState == null)
                return false;
            BlendModes blend = extGState.BlendMode;
            if (blend != BlendModes.Normal && blend != BlendModes.Compatible)
                throw new PdfAComformanceException(ErrorMessage + "doesnot support " + blend.ToString());
            // Both the stroke and fill opacity must be exactly 1.
            if (extGState.NoneStrokeOpacity != 1f ||
              extGState.StrokeOpacity != 1f)
                throw new PdfAComformanceException(ErrorMessage + " Opacity should be 1");

            return true;
        }

        public override bool IsValidPdfFont(PDFFont pdffont)
        {
            if (pdffont == null)
                return false;
            // Only new fonts are checked for embedding; fonts that already exist pass without the
            // check.
            if (pdffont.IsNew)
            {
                if (!pdffont.IsEmbedded)
                    throw new PdfAComformanceException(ErrorMessage + "requires Font Embedded.");
            }

            return true;
        }

        public override bool IsValidImage(PDFImage pdfImage)
        {
            if (pdfImage == null)
                return false;

            // Only new images are checked, and any image mask or transparent mask is rejected
            // while AllowSMask is false.
            if (pdfImage.IsNew)
            {
                if (!AllowSMask)
                {
                    if (pdfImage.ImageMask != null || pdfImage.TransparentMask != null)
                        throw new PdfAComformanceException(ErrorMessage + "SMask Not Allowed.");
                }
            }

            return true;
        }

        public override bool IsValidRI(string renderingIntents)
        {
            // The string is compared against the enum names exactly, so casing must match and a
            // null or unknown value throws.
            if (renderingIntents != RenderingIntents.AbsoluteColorimetric.ToString() &&
                renderingIntents != RenderingIntents.Perceptual.ToString() &&
                renderingIntents != RenderingIntents.RelativeColorimetric.ToString() &&
                renderingIntents != RenderingIntents.Saturation.ToString())
                throw new PdfAComformanceException(ErrorMessage + "doesnot support " + renderingIntents);
            return true;
        }


        public override bool IsValidPdfForm(PdfForm form)
        {
            // Forms always pass; the checks are applied to each field instead.
            return true;
        }

        public override bool IsValidPdfField(Form.PdfField pdfField)
        {
            if (pdfField == null)
                return false;
            // A field with any additional actions throws; a field with a null or empty action list
            // passes.
            if (pdfField.AdditionalActions != null && pdfField.AdditionalActions.Count > 0)
                throw new PdfAComformanceException(ErrorMessage + " AdditionalActions Not allowed");

            return true;
        }
    }
}
