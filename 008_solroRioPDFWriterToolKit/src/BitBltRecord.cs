/*
 * Reads an EMF bit-block transfer record and, when it carries a bitmap that decodes, draws it as a
 * PDF image on the destination rectangle. TryRead takes the fields from renderer.Reader in record
 * order, parses the bitmap header and decodes the pixels without blend values. Apply writes the
 * record's own transform when it has one, then the placement matrix, the image and a restore, all
 * inside one q/Q pair.
 */
namespace solroRio.PDFWriter.ToolKit
{
    internal class BitBltRecord : MetaRecordHandler
    {
        internal System.Drawing.Rectangle bounds;
        internal int DestX;
        internal int DestY;
        internal int width;
        internal int height;
        internal int RasterOp;
        internal int SourceX;
        internal int SourceY;
        internal System.Drawing.Drawing2D.Matrix transform;
        internal System.Drawing.Color BackgroundColor;
        internal int usage;
        internal BitmapInfoHeader DibInfo;
        /// <summary>
        /// Set only when decoding succeeds; Apply returns at once while it or DibInfo is null.
        /// </summary>
        internal ImageDecoder image;

        internal BitBltRecord()
        : base(MetaRecordType.EMR_BITBLT)
        {
            image = null;
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                bounds = reader.ReadRectangle();
                DestX = reader.ReadInt();
                DestY = reader.ReadInt();
                width = reader.ReadInt();
                height = reader.ReadInt();
                RasterOp = reader.ReadUIntAsInt();
                SourceX = reader.ReadInt();
                SourceY = reader.ReadInt();
                transform = reader.ReadTransform();
                BackgroundColor = reader.ReadColorRef();
                usage = reader.ReadUIntAsInt();

                // Reads that are not stored only advance the reader, so the header size and bits
                // size are taken from their own positions.
                reader.ReadUIntAsInt();

                int bmiSize = reader.ReadUIntAsInt();

                reader.ReadUIntAsInt();

                int bitsSize = reader.ReadUIntAsInt();

                // A header is parsed only when the record declares one; without it no pixels are
                // decoded, whatever bitsSize says.
                if (bmiSize > 0)
                {
                    DibInfo = new BitmapInfoHeader(reader);
                }
                else
                {
                    DibInfo = null;
                }

                if (bitsSize > 0 && DibInfo != null)
                {
                    ImageDecoder decoder = new ImageDecoder();
                    // No blend values are passed here, unlike the alpha-blend record.
                    decoder.DecodeImage(ref renderer, width, height, len, DibInfo, null);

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

                result = true;
            }
            catch
            {
                // A failed read reports false; fields already read keep their values.
                result = false;
            }

            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            if (DibInfo == null || image == null)
            {
                return;
            }

            // The decoder gives RGB samples: no palette (the writer's csLookup); InlineData is their hex, not a palette.
            PDFImage pdfImage = renderer.hr.à163(DibInfo.Width, DibInfo.Height, image.ImageData, image.AlphaValues, image.TransparentIndex, null, ColorSpace.RGB);
            solroRio.PDFWriter.Graphics.à14 writer = renderer.ht;

            writer.WriteLine("q ");

            // A missing or identity transform writes nothing. Otherwise its matrix goes first, and
            // since PDF's cm joins each new matrix onto the current one, the placement matrix
            // below then works inside the transformed space.
            if (transform != null && !transform.IsIdentity)
            {
                writer.WriteLine(GraphicsHelper.FormatMatrix(transform.Elements));
            }

            // Maps the unit-square image to width by height with its lower-left corner at DestX
            // and the inverted bottom edge DestY + height; a 64 by 32 image at (0, 0) gives 64 0 0
            // 32 0 followed by InvertY(32).
            writer.WriteLine(string.Format("{0} 0 0 {1} {2} {3} cm ", new object[]{solroRio.PDFWriter.PdfNumberFormat.Format(width), solroRio.PDFWriter.PdfNumberFormat.Format(height), solroRio.PDFWriter.PdfNumberFormat.Format(DestX), solroRio.PDFWriter.PdfNumberFormat.Format(renderer.InvertY(DestY + height), false)}));
            writer.WriteLine(string.Format("/{0} Do", pdfImage.r));
            // Q restores the state saved by q, so neither matrix reaches later records.
            writer.WriteLine("Q ");
        }
    }
}
