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
                bounds = reader.ReadRectangle();
                x = reader.ReadInt();
                y = reader.ReadInt();
                xSrc = reader.ReadInt();
                ySrc = reader.ReadInt();
                width = reader.ReadInt();
                height = reader.ReadInt();

                reader.ReadUIntAsInt();
                reader.ReadUIntAsInt();
                reader.ReadUIntAsInt();
                reader.ReadUIntAsInt();
                usage = reader.ReadUIntAsInt();
                dwROP = reader.ReadUIntAsInt();
                widthSrc = reader.ReadInt();
                heightSrc = reader.ReadInt();

                bmi = new BitmapInfoHeader(reader);

                if (bmi != null)
                {
                    ImageDecoder decoder = new ImageDecoder();
                    decoder.DecodeImage(ref renderer, width, height, len - 72 - BitmapInfoHeader.size, bmi, null);

                    if (decoder.IsDecoded)
                    {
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
                flag = false;
            }

            return flag;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            if (image == null)
            {
                return;
            }

            // The decoder gives RGB samples: no palette (the writer's csLookup); InlineData is their hex, not a palette.
            PDFImage pdfImage = renderer.hr.à163(bmi.Width, bmi.Height, image.ImageData, image.AlphaValues, image.TransparentIndex, null, ColorSpace.RGB);
            solroRio.PDFWriter.Graphics.à14 writer = renderer.ht;

            writer.WriteLine("q ");
            // The destination rectangle: (x, y) and cxDest/cyDest, which are read last (widthSrc/heightSrc); width/height
            // hold the source size.
            writer.WriteLine(string.Format("{0} 0 0 {1} {2} {3} cm ", new object[]{solroRio.PDFWriter.PdfNumberFormat.Format(widthSrc), solroRio.PDFWriter.PdfNumberFormat.Format(heightSrc), solroRio.PDFWriter.PdfNumberFormat.Format(x), solroRio.PDFWriter.PdfNumberFormat.Format(renderer.InvertY(y + heightSrc), false)}));
            writer.WriteLine(string.Format("/{0} Do", pdfImage.r));
            writer.WriteLine("Q ");
        }
    }
}
