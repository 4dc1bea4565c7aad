/*
 * Holds a piece of text linked to a document string as a LinkedText-kind element. The text serves
 * as both its data and its name.
 */
namespace solroRio.PDFWriter.Graphics
{
    internal class LinkedTextItem : ElementBase
    {
        private string text;

        private string document;

        internal LinkedTextItem(string text, string document)
            : base(solroRio.PDFWriter.ElementKind.LinkedText)
        {
            this.text = text;
            this.document = document;
        }

        internal override object GetData()
        {
            return this.text;
        }

        internal override string GetName()
        {
            return this.text;
        }

        /// <summary>
        /// Renaming replaces the text itself, so GetData returns the new value afterwards. The
        /// document string is left unchanged.
        /// </summary>
        internal override void SetName(string value)
        {
            this.text = value;
        }

        internal string GetDocument()
        {
            return this.document;
        }
    }
}
