/*
 * Wraps an image graphics element as an Image-kind element, along with a name, a document flag and
 * a size. The name serves as both its data and its name.
 */
namespace solroRio.PDFWriter.Graphics
{
    internal class ImageItem : ElementBase
    {
        private ImageGraphicsElement image;

        private string name;

        private bool isDocument;

        internal float spacing;

        internal float size;

        internal ImageItem(ImageGraphicsElement image, string name, bool isDocument, float size)
            : base(solroRio.PDFWriter.ElementKind.Image)
        {
            this.image = image;
            this.name = name;
            this.isDocument = isDocument;
            this.size = size;
        }

        /// <summary>
        /// Returns the name rather than the image, so GetData yields a string. GetImage is the way
        /// to reach the image itself.
        /// </summary>
        internal override object GetData()
        {
            return this.name;
        }

        internal override string GetName()
        {
            return this.name;
        }

        internal override void SetName(string value)
        {
            this.name = value;
        }

        internal ImageGraphicsElement GetImage()
        {
            return this.image;
        }

        internal bool GetDocument()
        {
            return this.isDocument;
        }
    }
}
