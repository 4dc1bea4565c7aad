using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace solroRio.DataReports.HTMLExport
{
    /// <summary>
    /// Gives the HTML export the URL of each picture it places (pictures, barcodes, charts, rich text, watermark
    /// images). The URL is written into the src attribute as it is returned, so it must already be HTML-escaped.
    /// </summary>
    public abstract class ImageSource
    {
        public abstract string GetSource(Image image);

        /// <summary>The image as PNG bytes.</summary>
        public static byte[] SaveToArray(Image image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
