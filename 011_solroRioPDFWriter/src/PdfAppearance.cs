using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// An appearance stream of an annotation: a form XObject of the given size that is drawn with
    /// its own Graphics (the page comparer draws its marker highlight into it). The annotation
    /// registers it with the document, refers to it from its /AP dictionary and writes it.
    /// </summary>
    public class PdfAppearance : PdfObject, IPageTemplate
    {
        private readonly float width;

        private readonly float height;

        public PdfAppearance(float width, float height)
        {
            this.width = width;
            this.height = height;
            this.Graphics = new PDFGraphics(null);
        }

        /// <summary>
        /// The drawing of the appearance, in the form's own space: (0, 0) is its top-left corner.
        /// </summary>
        public PDFGraphics Graphics { get; }

        public float Width
        {
            get { return this.width; }
        }

        public float Height
        {
            get { return this.height; }
        }

        public DocumentBase Document
        {
            get { return this.document; }
        }

        public bool UseColors
        {
            get { return true; }
        }

        /// <summary>
        /// Writes the form once: the graphics are rendered through a resource context sharing the
        /// document's object store (so the fonts, images and graphics states they use are written
        /// with the document) and the form lists them in its Resources.
        /// </summary>
        public override void Write(ref PdfStreamWriter writer)
        {
            if (this.closed || this.document == null)
            {
                return;
            }
            this.Register(this.document);

            à88 context = new à88(this);
            à14 content = new à14();
            this.Graphics.à55(ref context, ref content);
            if (this.document.Compress)
            {
                content.Compress();
            }

            PdfEncryption encryption = this.document.encryption;
            if (encryption != null)
            {
                encryption.SetObjectIds(this.ObjectNumber, 0);
            }
            int length = (int)content.Length;
            if (encryption != null && encryption.encryptionEnabled)
            {
                length = encryption.GetEncryptedLength(length);
            }

            this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
            writer.WriteLine(this.ObjectNumber + " 0 obj");
            writer.Write("<</Type /XObject /Subtype /Form /FormType 1 /Matrix [1 0 0 1 0 0] ");
            writer.Write("/BBox " + PdfNumberFormat.FormatRect(0f, 0f, this.width, this.height) + " ");
            PDFGraphics.WriteResources(writer, context);
            writer.WriteLine((content.Compressed ? "/Filter /FlateDecode " : string.Empty) + "/Length " + length + ">>");
            content.WriteStream(writer, this.ObjectNumber, encryption);
            writer.WriteLine("endobj");
            this.closed = true;
        }
    }
}
