namespace solroRio.PDFWriter
{
    /// <summary>
    /// PdfSquareAnnot(/Square) Annotation.
    /// </summary>
    public class PdfSquareAnnot : PdfAnnot
    {
        /// <summary>
        /// Create a PdfSquareAnnot.
        /// </summary>
        /// <param name="title">The title of the annot.</param>
        /// <param name="content">The content.</param>
        /// <param name="bound">The bound.</param>
        /// <param name="color">The color.</param>
        /// <param name="open">if set to <c>true</c> [open].</param>
        public PdfSquareAnnot(
            string title, string content, PdfRectangle bound,
            Graphics.RGBColor color, bool open)
            : base(null, bound, color)
        {
            this.Title = Helper.IsNullOrEmptyString(title) ? string.Empty : title;
            this.Content = Helper.IsNullOrEmptyString(content) ? string.Empty : content;            
            this.Open = open;
            this.Icon = AnnotIcon.Note;
        }

        internal override void SaveAsObject(ref PdfInternals pi, ref ContentStream stream)
        {
            // Unlike the Circle and FreeText types, this one does not capture the page height
            // before the base call.
            base.SaveAsObject(ref pi, ref stream);
            if (pi.NeedPdfTaggedAnnots)
            {
                pi.structured = true;
                if (this.StructElement == null)
                {


                    PdfStructElement structElement = new PdfStructElement() { StructType = "Annot" };
                    string altTest = "Square Annot";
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
            this.GetAnnotationsSetByUser(ref writer);
            // The popup is written ahead of the annotation, matching the number order allocated in
            // SaveAsPDFObject.
            this.WritePopup(ref writer);

            PdfDictionary apDictionary = new PdfDictionary();
            this.GetAppearance(ref writer, ref apDictionary);
            PdfEncryption bpi = this.document.encryption;
            if (bpi != null)
                bpi.SetObjectIds(ObjectNumber, 0);
            this.document.SetObjectOffset(ObjectNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} {1} obj", ObjectNumber, "0"));
            writer.WriteLine("<<");
            writer.WriteLine("/Type /Annot ");
            writer.WriteLine("/Subtype /Square ");
            this.WriteEntries(ref writer, ref bpi);
            if (apDictionary.Items.Count > 0)
            {
                writer.WriteLine("/AP ");
                apDictionary.Write(ref writer,ref bpi);
            }
            // StructParent is written only for incremental saves.
            if (this.document.isIncremental)
                writer.WriteLine(string.Format("/StructParent {0} ", this.cacheIndex));
            writer.WriteLine(">>");
            writer.WriteLine("endobj");
        }
    }

}
