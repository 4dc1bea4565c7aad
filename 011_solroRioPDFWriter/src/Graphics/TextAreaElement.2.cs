/*
 * Wraps a replaceable TextArea as an element of kind ElementKind.Text. Payload and Label give the
 * same null result and ignored setter as the base, so the area is reachable only through Area.
 */
namespace solroRio.PDFWriter.Graphics
{
    internal class TextAreaElement : ElementBase
    {
        TextArea area;

        internal TextAreaElement(TextArea ta) : base(ElementKind.Text)
        {
            area = ta;
        }

        internal override object Payload
        {
            get
            {
                return null;
            }
        }

        internal override string Label
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        internal TextArea Area
        {
            get
            {
                return area;
            }

            set
            {
                area = value;
            }
        }
    }
}
