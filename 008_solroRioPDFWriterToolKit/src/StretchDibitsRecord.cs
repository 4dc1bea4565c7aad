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
                        decoder.ImageData.__nfbb74947fb84ef33883e2caa();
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

            PDFImage pdfImage = renderer.hr.__nb0a9bb7c73b2b805a6f272b3(bmi.Width, bmi.Height, image.ImageData, image.AlphaValues, image.TransparentIndex, image.InlineData, ColorSpace.DeviceRGB);
            solroRio.PDFWriter.__n5e23d0d5a5223045153cede9 writer = renderer.ht;

            writer.__n8f39e744b9112d4f5df7a506("q ");
            writer.__n8f39e744b9112d4f5df7a506(string.Format("{0} 0 0 {1} {2} {3} cm ", new object[]{solroRio.PDFWriter.__nf6d4031223ccfe9c6f52e2aa.__n2b5e39ebc1320e76fd291ceb(width), solroRio.PDFWriter.__nf6d4031223ccfe9c6f52e2aa.__n2b5e39ebc1320e76fd291ceb(height), solroRio.PDFWriter.__nf6d4031223ccfe9c6f52e2aa.__n2b5e39ebc1320e76fd291ceb(x), solroRio.PDFWriter.__nf6d4031223ccfe9c6f52e2aa.__n2b5e39ebc1320e76fd291ceb(renderer.InvertY(height), false)}));
            writer.__n8f39e744b9112d4f5df7a506(string.Format("/{0} Do", pdfImage.__nb958492ba83e0e97c6c82c99));
            writer.__n8f39e744b9112d4f5df7a506("Q ");
        }
    }
}
