using System.Collections.Generic;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// A page of a loaded document as a form XObject of another document: the page comparer draws
    /// each compared page into its half of the output page with PDFGraphics.DrawXObject. Contents
    /// holds the page's content stream objects, the same objects the content analysis read, so
    /// the comparer can replace them by a recoloured stream before the form is written; they are
    /// joined into the form's one stream when it is written.
    /// </summary>
    internal class PageXObject : PdfResource
    {
        internal List<PdfObject> Contents;

        /// <summary>
        /// The size of the form's box: the page's width and height.
        /// </summary>
        internal float Width;

        internal float Height;

        /// <summary>
        /// Builds the form from the page. With importResources the objects that the page's
        /// resources refer to are copied into the target document, so the form draws the same
        /// fonts, images and patterns there.
        /// </summary>
        internal PageXObject(Page page, PDFEditor target, bool importResources)
            : base(target)
        {
            this.Width = page.Width;
            this.Height = page.Height;
            this.Contents = new List<PdfObject>();
            this.dictionary = new PdfDictionary();
            this.dictionary.AddOrUpdate(PdfKey.Type, new PdfName("XObject"));
            this.dictionary.AddOrUpdate("Subtype", new PdfName("Form"));
            PdfArray box = new PdfArray();
            box.Add(new PdfNumber(0));
            box.Add(new PdfNumber(0));
            box.Add(new PdfNumber(PdfNumberFormat.Format(this.Width)));
            box.Add(new PdfNumber(PdfNumberFormat.Format(this.Height)));
            this.dictionary.AddOrUpdate("BBox", box);

            DocumentBase source = page.document;
            PdfData resources = page.GetDictionaryItem(PdfKey.Resources);
            if (resources != null && resources.DataType == PdfDataType.ObjRef && source != null)
            {
                PdfObject resourcesObject = XRefReader.LoadObject(((PdfObjectReference)resources).ObjectNumber(), source);
                resources = (resourcesObject != null) ? resourcesObject.dictionary : null;
            }
            if (resources != null && resources.DataType == PdfDataType.Dictionary)
            {
                PdfDictionary copy = (PdfDictionary)resources.Clone();
                if (importResources && source != null && source != target)
                {
                    // The references in the copy are renumbered to the imported objects.
                    PDFEditor.ImportObjectDictionary(ref target, copy.Items, source);
                }
                this.dictionary.AddOrUpdate(PdfKey.Resources, copy);
            }

            PdfArray contents = ((PdfObject)page).GetArray("Contents");
            if (contents != null && source != null)
            {
                for (int i = 0; i < contents.Items.Count; i++)
                {
                    PdfData item = contents.Items[i];
                    if (item != null && item.DataType == PdfDataType.ObjRef)
                    {
                        PdfObject stream = XRefReader.LoadObject(((PdfObjectReference)item).ObjectNumber(), source);
                        if (stream != null)
                        {
                            this.Contents.Add(stream);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins the content streams (decoded through their own filters) into one Flate stream and
        /// writes the form.
        /// </summary>
        public override void Write(ref PdfStreamWriter writer)
        {
            for (int i = 0; i < this.Contents.Count; i++)
            {
                PdfObject part = this.Contents[i];
                // A stream not read yet is read as stored (decrypted, still encoded): its Filter
                // decodes it below.
                if (part.StreamBytes == null && part.document != null)
                {
                    part.StreamBytes = PDFEditor.ReadStreamData(part.ObjectNumber, part, part.document, true, false);
                }
            }
            MemoryStreamWriter content = Helper.CompressObjects(ref this.Contents);
            this.StreamBytes = content.ToArray();
            this.dictionary.AddOrUpdate("Length", new PdfNumber(this.StreamBytes.Length));
            this.dictionary.AddOrUpdate("Filter", new PdfName("FlateDecode"));
            base.Write(ref writer);
        }
    }
}
