using System.Drawing;
using System.IO;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// The icon of a file attachment annotation (/Name).
    /// </summary>
    public enum FileAttachmentIcon
    {
        PushPin = 0,
        Graph,
        Paperclip,
        Tag
    }

    /// <summary>
    /// A file attachment annotation (/Subtype /FileAttachment): an icon on the page that holds an
    /// embedded file (/FS, a file specification with the file's bytes).
    /// </summary>
    public class PdfFileAttachment : PdfAnnot
    {
        private PdfEmbeddedFile file;
        private FileAttachmentIcon attachmentIcon;

        /// <summary>
        /// Attaches the bytes of a stream, described by the text (also the file name when given).
        /// </summary>
        public PdfFileAttachment(DocumentBase document, RectangleF bounds, Stream data, string description, FileAttachmentIcon icon)
        {
            this.document = document;
            this.BoundRect = new PdfRectangle(bounds);
            this.Color = PDFColor.Black;
            this.attachmentIcon = icon;
            this.ContentText = description ?? string.Empty;
            this.file = new PdfEmbeddedFile(string.IsNullOrEmpty(description) ? "attachment" : description, data);
            this.file.Description = description;
            // Print only, as the annotations made with a bound.
            this.Flag = 4;
        }

        /// <summary>
        /// The icon shown on the page.
        /// </summary>
        public FileAttachmentIcon AttachmentIcon
        {
            get { return this.attachmentIcon; }
            set { this.attachmentIcon = value; }
        }

        /// <summary>
        /// The embedded file.
        /// </summary>
        public PdfEmbeddedFile File
        {
            get { return this.file; }
        }

        // The file specification is numbered with the annotation, which refers to it.
        internal override void Register(DocumentBase document)
        {
            base.Register(document);
            this.file.Register(this.document);
        }

        internal override void à55(ref à88 pi, ref à14 stream)
        {
            base.à55(ref pi, ref stream);
            this.AttachToStructTree(ref pi, "Annot", "File Attachment Annot");
        }

        internal override PdfAnnot CopyTo(PdfAnnot input)
        {
            PdfAnnot result = base.CopyTo(input);
            PdfFileAttachment attachment = result as PdfFileAttachment;
            if (attachment != null)
            {
                attachment.file = this.file;
                attachment.attachmentIcon = this.attachmentIcon;
            }
            return result;
        }

        public override void Write(ref PdfStreamWriter writer)
        {
            this.GetAnnotationsSetByUser(ref writer);
            this.WritePopup(ref writer);
            PdfDictionary apDictionary = new PdfDictionary();
            this.GetAppearance(ref writer, ref apDictionary);

            PdfEncryption encryption = this.document.encryption;
            if (encryption != null)
                encryption.SetObjectIds(this.ObjectNumber, 0);
            this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
            writer.WriteLine("<<");
            writer.WriteLine("/Type /Annot ");
            writer.WriteLine("/Subtype /FileAttachment ");
            this.WriteEntries(ref writer, ref encryption);
            writer.WriteLine(string.Format("/Name /{0}", this.attachmentIcon));
            writer.WriteLine(string.Format("/FS {0} 0 R", this.file.ObjectNumber));
            if (apDictionary.Items.Count > 0)
            {
                writer.WriteLine("/AP ");
                apDictionary.Write(ref writer, ref encryption);
            }
            if (this.document.isIncremental)
                writer.WriteLine(string.Format("/StructParent {0} ", this.cacheIndex));
            writer.WriteLine(">>");
            writer.WriteLine("endobj");
            if (!this.file.IsClosed)
                this.file.Write(ref writer);
        }
    }
}
