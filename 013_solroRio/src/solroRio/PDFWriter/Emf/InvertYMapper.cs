/*
 * Subclass of à88 whose only override, à489, negates its input, so 12.5 becomes -12.5.
 */
using solroRio.PDFWriter.Document;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
    public class InvertYMapper : à88
    {
        public InvertYMapper(IPageTemplate template) : base(template)
        {
        }

        public override float à489(float value)
        {
            return (-1 * value);
        }
    }
}
