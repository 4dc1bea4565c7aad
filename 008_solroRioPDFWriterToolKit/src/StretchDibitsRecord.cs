/*
 * Reads a stretched DIB record, in either the EMF layout or the WMF StretchDIB layout, decodes its
 * bitmap and draws it as a PDF image scaled into the destination rectangle. TryRead picks the
 * layout from tagID, records the size of the fixed part in fixedSize, reads the bitmap header and
 * decodes the pixels after it. Apply places the decoded image with a cm matrix between q and Q,
 * and writes nothing when decoding failed.
 */
namespace solroRio.PDFWriter.ToolKit
{
    using System.Drawing;


    internal class StretchDibitsRecord : MetaRecordHandler
    {
        private Rectangle bounds;
        private int x;
        private int y;
        private int width;
        private int height;
        private int xSrc;
        private int ySrc;
        private int widthSrc;
        private int heightSrc;
        private int usage;
        private int dwROP;
        private Color bkg;
        private BitmapInfoHeader bmi;
        private ImageDecoder image;

        internal StretchDibitsRecord()
        : base(MetaRecordType.EMR_STRETCHDIBITS)
        {
            image = null;
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;

            bool flag = false;

            try
            {
                // fixedSize is the byte count taken off len to give the decoder its pixel budget;
                // the WMF layout sets a smaller value.
                int fixedSize = 72;
                if (tagID == (int)System.Drawing.Imaging.EmfPlusRecordType.WmfStretchDib)
                {
                    // META_STRETCHDIB: raster operation, colour usage, then source height, width, y, x and the
                    // destination's height, width, y, x as 16-bit values, before the DIB.
                    dwROP = reader.ReadUIntAsInt();
                    usage = reader.ReadInt16();
                    height = reader.ReadInt16();
                    width = reader.ReadInt16();
                    ySrc = reader.ReadInt16();
                    xSrc = reader.ReadInt16();
                    heightSrc = reader.ReadInt16();
                    widthSrc = reader.ReadInt16();
                    y = reader.ReadInt16();
                    x = reader.ReadInt16();
                    fixedSize = 22;
                }
                else
                {
                    bounds = reader.ReadRectangle();
                    x = reader.ReadInt();
                    y = reader.ReadInt();
                    xSrc = reader.ReadInt();
                    ySrc = reader.ReadInt();
                    width = reader.ReadInt();
                    height = reader.ReadInt();

                    // These four values are read only to reach usage; the bitmap header is then
                    // read right after the fixed fields, not found by an offset.
                    reader.ReadUIntAsInt();
                    reader.ReadUIntAsInt();
                    reader.ReadUIntAsInt();
                    reader.ReadUIntAsInt();
                    usage = reader.ReadUIntAsInt();
                    dwROP = reader.ReadUIntAsInt();
                    widthSrc = reader.ReadInt();
                    heightSrc = reader.ReadInt();
                }

                // The header is parsed where the fixed fields end, in both layouts.
                bmi = new BitmapInfoHeader(reader);

                if (bmi != null)
                {
                    ImageDecoder decoder = new ImageDecoder();
                    // The decoder gets the source width and height and the bytes left after the
                    // fixed part and the header; in the EMF layout, len 1000 leaves 928 less the
                    // header size.
                    decoder.DecodeImage(ref renderer, width, height, len - fixedSize - BitmapInfoHeader.size, bmi, null);

                    if (decoder.IsDecoded)
                    {
                        // Pixel data is compressed once at read time, and Apply uses the stored
                        // result.
                        decoder.ImageData.Compress();
                        image = decoder;
                    }
                }
                else
                {
                    image = null;
                }

                flag = true;
            }
            catch
            {
                // Any exception while reading makes the record report failure.
                flag = false;
            }

            return flag;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            // Without a decoded image nothing is written, not even the q/Q pair.
            if (image == null)
            {
                return;
            }

            // The decoder gives RGB samples: no palette (the writer's csLookup); InlineData is their hex, not a palette.
            PDFImage pdfImage = renderer.hr.à163(bmi.Width, bmi.Height, image.ImageData, image.AlphaValues, image.TransparentIndex, null, ColorSpace.RGB);
            solroRio.PDFWriter.Graphics.à14 writer = renderer.ht;

            // With x 0, y 0 and a 200 by 100 destination, the matrix reads 200 0 0 100 0 followed
            // by InvertY(100), so the image's lower-left corner sits on the destination's bottom
            // edge.
            writer.WriteLine("q ");
            // The destination rectangle: (x, y) and cxDest/cyDest, which are read last (widthSrc/heightSrc); width/height
            // hold the source size.
            writer.WriteLine(string.Format("{0} 0 0 {1} {2} {3} cm ", new object[]{solroRio.PDFWriter.PdfNumberFormat.Format(widthSrc), solroRio.PDFWriter.PdfNumberFormat.Format(heightSrc), solroRio.PDFWriter.PdfNumberFormat.Format(x), solroRio.PDFWriter.PdfNumberFormat.Format(renderer.InvertY(y + heightSrc), false)}));
            writer.WriteLine(string.Format("/{0} Do", pdfImage.r));
            writer.WriteLine("Q ");
        }
    }
}
