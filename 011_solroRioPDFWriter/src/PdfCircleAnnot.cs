/*
 * Writes a /Circle annotation. The constructor fills the base fields with a null document. à55
 * lets the base take the document from pi and add the annotation to it. When pi.à1216 is true, à55
 * also attaches a single "Annot" structure element and keeps its parent-tree index in cacheIndex.
 * Write then emits any popup, the appearance dictionary and the annotation object, whose
 * /StructParent entry depends on that index.
 */
namespace solroRio.PDFWriter
{
    /// <summary>
    /// PdfCircleAnnot(/Circle) Annotation.
    /// </summary>
    public class PdfCircleAnnot : PdfAnnot
    {
        private float pageHeight;


        /// <summary>
        /// Create a PdfCircleAnnot.
        /// </summary>
        /// <param name="title">The title of the annot.</param>
        /// <param name="content">The content.</param>
        /// <param name="bound">The bound.</param>
        /// <param name="color">The color.</param>
        /// <param name="open">if set to <c>true</c> [open].</param>
        public PdfCircleAnnot(
            string title, string content, PdfRectangle bound,
            Graphics.RGBColor color, bool open)
            : base(null, bound, color)
        {
            this.Title = string.IsNullOrEmpty(title) ? string.Empty : title;
            this.Content = string.IsNullOrEmpty(content) ? string.Empty : content;          
            this.Open = open;
            this.Icon = AnnotIcon.Note;
        }


        internal override void à55(ref à88 pi, ref Graphics.à14 stream)
        {
            this.pageHeight = pi.à489(0f);
            // The base call must come first because it sets document from pi. The constructor left
            // document null, and the SkipAnnotAltText check below reads it.
            base.à55(ref pi, ref stream);
            if (pi.à1216)
            {
                pi.structured = true;
                if (this.StructElement == null)
                {


                    // A new element is built only when none was assigned. SkipAnnotAltText decides
                    // whether the fixed text becomes the element's title or its alternate text.
                    PdfStructElement structElement = new PdfStructElement() { StructType = "Annot" };
                    string altTest = "Circle Annot";
                    if (this.document.SkipAnnotAltText)
                        structElement.Title = altTest;
                    else
                        structElement.AlternateText = altTest;                    
                    this.StructElement = structElement;
                }
                this.StructElement = pi.AttachStructElement(this, this.StructElement, false);
                // The -1 check keeps a repeated à55 call from adding the same element to the
                // parent tree a second time.
                if (this.StructElement != null && this.cacheIndex == -1)
                    this.cacheIndex = pi.à596.StructTreeRoot.AddToParentTree(this.StructElement); 
                pi.structured = false;
            }
        }

        /// <summary>
        /// Saves as object. (Only for internal use)
        /// </summary>
        /// <param name="sw">The sw.</param>
        public override void Write(ref PdfStreamWriter sw)
        {
            this.GetAnnotationsSetByUser(ref sw);
            this.WritePopup(ref sw);

            PdfDictionary apDictionary = new PdfDictionary();
            this.GetAppearance(ref sw, ref apDictionary);
            PdfEncryption encryption = this.document.encryption;
            // Object ids are set before any string of this object is written, because PDF
            // encryption keys each object's strings by its number and generation.
            if (encryption != null)
                encryption.SetObjectIds(ObjectNumber, 0);
            this.document.SetObjectOffset(ObjectNumber, (int)sw.Position);
            sw.WriteLine(string.Format("{0} {1} obj", ObjectNumber, "0"));
            sw.WriteLine("<<");
            sw.WriteLine("/Type /Annot ");
            sw.WriteLine("/Subtype /Circle ");
            this.WriteEntries(ref sw, ref encryption);
            // Four zeros in /RD mean the circle fills the whole /Rect, with no inner margin.
            sw.WriteLine("/RD [0 0 0 0] ");
            if (apDictionary.Items.Count > 0)
            {
                sw.WriteLine("/AP ");
                apDictionary.Write(ref sw, ref encryption);
            }
            // StructParent is written only when the annotation was added to the parent tree.
            if (this.cacheIndex != -1)
                sw.WriteLine(string.Format("/StructParent {0} ", this.cacheIndex));
            sw.WriteLine(">>");
            sw.WriteLine("endobj");
        }
    }

}
