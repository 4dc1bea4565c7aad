using System;
using System.Text;
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// Free Text Markup Annotation (Section 8.4.5 in pdf ref 1.7)
    /// </summary>
    public class PdfFreeTextAnnot : PdfAnnot
    {
        FreeTextIndent indent;
        PointF[] calloutLines;
        LineEndStyles calloutLineCap;
        TextAlignment alignment;
        float pageHeight;
        PDFFont font;
        float fontSize;
        PDFColor forecolor;

        /// <summary>
        /// Create a new Free Text Annotation
        /// </summary>
        /// <param name="title">The name of the annotation</param>
        /// <param name="content">The contents of the annotation</param>
        /// <param name="bound">The identifier of the page</param>
        /// <param name="color">A three dimensional array holding the color of this annotation</param>
        public PdfFreeTextAnnot(string title, string content, PdfRectangle bound, Graphics.RGBColor color)
            : base(null, bound, color)
        {

            indent = FreeTextIndent.FreeText;
            calloutLineCap = LineEndStyles.None;

            Icon = AnnotIcon.Note;
            Title = Helper.IsNullOrEmptyString(title) ? string.Empty : title;
            Content = Helper.IsNullOrEmptyString(content) ? string.Empty : content;
            alignment = TextAlignment.Left;
            // The default font size is 9; BuildDefaultAppearance falls back to 10 only when the
            // size is zero or less.
            fontSize = 9f;
            forecolor = PDFColor.Black;

        }
        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        /// <value>The font.</value>
        public PDFFont Font
        {
            get { return this.font; }
            set { this.font = value; }
        }
        /// <summary>
        /// Gets or sets the size of the font.
        /// </summary>
        /// <value>The size of the font.</value>
        public float FontSize
        {
            get { return this.fontSize; }
            set { this.fontSize = value; }
        }
        /// <summary>
        /// Gets or sets the color of the forecolor.
        /// </summary>
        /// <value>The color of the forecolor.</value>
        public PDFColor Forecolor
        {
            get { return this.forecolor; }
            set { this.forecolor = value; }
        }

        /// <summary>
        /// Gets or sets the indent.
        /// </summary>
        /// <value>The indent.</value>
        public FreeTextIndent Indent
        {
            get { return this.indent; }
            set { this.indent = value; }
        }
        /// <summary>
        /// Gets or sets the callout lines.
        /// </summary>
        /// <value>The callout lines.</value>
        public PointF[] CalloutLines
        {
            get { return this.calloutLines; }
            set { this.calloutLines = value; }
        }
        /// <summary>
        /// Gets or sets the callout line cap.
        /// </summary>
        /// <value>The callout line cap.</value>
        public LineEndStyles CalloutLineCap
        {
            get { return this.calloutLineCap; }
            set { this.calloutLineCap = value; }
        }

        /// <summary>
        /// Clones the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        internal override PdfAnnot Clone(PdfAnnot input)
        {
            PdfFreeTextAnnot freeTextAnnot = (PdfFreeTextAnnot)base.Clone(input);
            freeTextAnnot.indent = this.indent;
            // The callout points array is shared with the clone, not copied.
            freeTextAnnot.calloutLines = this.calloutLines;
            freeTextAnnot.calloutLineCap = this.calloutLineCap;
            freeTextAnnot.alignment = this.alignment;
            freeTextAnnot.font = this.font;
            freeTextAnnot.fontSize = this.fontSize;
            freeTextAnnot.forecolor = this.forecolor;
            return freeTextAnnot;
        }
        internal override void SaveAsObject(ref PdfInternals pi, ref ContentStream stream)
        {
            // The page height is captured here because the callout Y values are flipped with it
            // when writing.
            this.pageHeight = pi.PageHeight(0f);

            base.SaveAsObject(ref pi, ref stream);
            if (pi.NeedPdfTaggedAnnots)
            {
                pi.structured = true;
                if (this.StructElement == null)
                {


                    PdfStructElement structElement = new PdfStructElement() { StructType = "Annot" };
                    string altTest = "FreeText Annot";
                    if (this.document.SkipAnnotAltText)
                        structElement.Title = altTest;
                    else
                        structElement.AlternateText = altTest;                    
                    this.StructElement = structElement;
                }
                this.StructElement = pi.AttachStructElement(this, this.StructElement, false);
                if (this.StructElement != null && this.cacheIndex == -1)
                    this.cacheIndex = pi.Document.StructTreeRoot.AddToParentTree(this.StructElement); 
                pi.structured = false;
            }
        }
        /// <summary>
        /// Save the annotation and appearance informations to the writer stream.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void Write(ref PdfStreamWriter writer)
        {
            // This type never writes a popup, even when UsePopup is set.
            this.GetAnnotationsSetByUser(ref writer);

            PdfDictionary apDictionary = new PdfDictionary();
            this.GetAppearance(ref writer, ref apDictionary);
            PdfEncryption bpi = this.document.encryption;
            if (bpi != null)
                bpi.SetObjectIds(ObjectNumber, 0);
            this.document.SetObjectOffset(ObjectNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} {1} obj", ObjectNumber, "0"));
            writer.WriteLine("<<");

            writer.WriteLine("/Type /Annot ");
            writer.WriteLine("/Subtype /FreeText ");

            // The callout is written only for the FreeTextCallout intent, and only with exactly
            // two or three points; any other count omits CL and LE.
            if (this.indent == FreeTextIndent.FreeText)
                writer.WriteLine("/IT /FreeText ");
            else
                if (this.indent == FreeTextIndent.FreeTextCallout)
                {
                    writer.WriteLine("/IT /FreeTextCallout ");
                    if (this.calloutLines != null && (this.calloutLines.Length == 2 || this.calloutLines.Length == 3))
                    {
                        writer.Write("/CL [ ");
                        foreach (PointF p in this.calloutLines)
                        {
                            // Y is flipped against the page height; for example, with a page
                            // height of 792 and Y = 100, the written value is 692.
                            writer.Write(string.Format("{0} {1} ", PdfNumberFormat.Format(p.X, false), PdfNumberFormat.Format(this.pageHeight - p.Y, false)));
                        }
                        writer.WriteLine("] ");
                        if (this.calloutLineCap != LineEndStyles.None)
                            writer.Write(string.Format("/LE /{0} ", PdfNumberFormat.FormatName(this.calloutLineCap)));
                    }
                }
                else
                    if (this.indent == FreeTextIndent.FreeTextTypeWriter)
                        writer.WriteLine("/IT /FreeTextTypeWriter ");

            // Left alignment is the PDF default for Q, so it is omitted.
            if (this.alignment != TextAlignment.Left)
                writer.Write(string.Format("/Q /{0} ", PdfNumberFormat.FormatName(this.alignment)));

            writer.Write("/DA ");
            // DA is built before WriteEntries, and building it may assign the font and size
            // fields.
            PdfString.WriteString(ref writer, this.BuildDefaultAppearance(), bpi);

            this.WriteEntries(ref writer, ref bpi);


            if (apDictionary.Items.Count > 0)
            {
                writer.WriteLine("/AP ");
                apDictionary.Write(ref writer,ref bpi);
            }
            if (this.document.isIncremental)
                writer.WriteLine(string.Format("/StructParent {0} ", this.cacheIndex));
            writer.WriteLine(">>");
            writer.WriteLine("endobj");
        }

        internal string BuildDefaultAppearance()
        {
            // Without a document there is no font store, so DA comes out as an empty string.
            if (this.document == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder();

            if (this.font == null)
                this.font = this.document.GetFont();
            if (this.fontSize <= 0f)
                this.fontSize = 10f;
            // The font is replaced with the stored instance so that its Alias matches the resource
            // name.
            this.font = this.document.objectStore.AddFont(this.font);
            sb.Append(string.Format("/{0} {1} Tf ", this.font.Alias, PdfNumberFormat.Format(this.fontSize, false)));
            // The color operator comes after the Tf operator on its own line.
            sb.Append("\r\n");
            sb.Append(this.Forecolor.ToSetColorOptStrNoNewLine(false));

            return sb.ToString();
        }

    }
}
