/*
 * Draws a stored image inside a saved and restored graphics state. The cm matrix scales by width
 * and height and moves to x and y, and Do paints the image by the resource name the builder
 * returns. x and y go into the matrix as given, without conversion.
 */
using solroRio.PDFWriter.Resource;

namespace solroRio.PDFWriter.Graphics
{
    /// <summary>
    /// Represents an image.
    /// </summary>
    public class ImageGraphicsElement : GraphicsElement
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;
        private PDFImage m_image;

        public ImageGraphicsElement(float x, float y,
            float width, float height, PDFImage image)
        {
            m_x = x;
            m_y = y;
            m_width = width;
            m_height = height;
            m_image = image;

        }
        internal override void à55(ref à88 builder, ref à14 content)
        {

            // A null image writes nothing at all, not even the q/Q pair.
            if (m_image == null)
                return;

            content.WriteLine("q ");

            content.WriteLine(
                string.Format("{0} 0 0 {1} {2} {3} cm ",
                    PdfNumberFormat.Format(m_width, false),
                    PdfNumberFormat.Format(m_height, false),
                    PdfNumberFormat.Format(m_x, false),
                    PdfNumberFormat.Format(m_y, false)));

            // The image is registered in the page resources, so the Do operator has a target.
            m_image = builder.AddImageResource(m_image, false, true);
            // m_image is replaced by the instance that AddImageResource returns, and its r is the
            // name written after the slash.
            content.WriteLine(string.Format("/{0} Do", m_image.r));

            content.WriteLine("Q ");

        }

    }
}
