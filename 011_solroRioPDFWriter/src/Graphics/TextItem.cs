/*
 * Holds a plain string as a Text-kind element. The one text field backs GetData, GetName and
 * SetName, so renaming changes the content.
 */
namespace solroRio.PDFWriter.Graphics
{
    internal class TextItem : ElementBase
    {
        private string text;

        internal TextItem(string text)
            : base(solroRio.PDFWriter.ElementKind.Text)
        {
            this.text = text;
        }

        internal override object GetData()
        {
            return this.text;
        }

        internal override string GetName()
        {
            return this.text;
        }

        internal override void SetName(string value)
        {
            this.text = value;
        }
    }
}
