/*
 * Reads a DIB pattern brush, binds it to its handle, and on first use turns its bitmap into a PDF
 * tiling pattern. TryRead moves to the header and then the bits by the offsets in the record,
 * decodes the pixels and registers the record with renderer.SetObject. Prepare stores the record
 * in renderer.Region. Apply builds the pattern once, caches it in Pattern and passes it to
 * GraphicsElement.à87 on each call.
 */
namespace solroRio.PDFWriter.ToolKit
{
    using solroRio.PDFWriter.Graphics;


    internal class CreateDibPatternBrushRecord : MetaRecordHandler
    {
        internal int BrushStyle;
        internal BitmapInfoHeader PatternBitmap;
        internal ImageDecoder PatternImage;
        internal int BrushHandle;
        internal solroRio.PDFWriter.Graphics.PDFColor Pattern;

        internal CreateDibPatternBrushRecord()
            : base(MetaRecordType.EMR_CREATEDIBPATTERNBRUSHPT)
        {
            PatternImage = null;
        }

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;

            try
            {
                BrushHandle = reader.ReadUIntAsInt();
                BrushStyle = reader.ReadUIntAsInt();

                int bmiOffset = reader.ReadUIntAsInt();
                reader.ReadUIntAsInt();
                int bitsOffset = reader.ReadUIntAsInt();
                reader.ReadUIntAsInt();

                // The reader is placed from the record's offsets, not left where the fixed fields
                // end, so any gap before the header or the bits is skipped.
                reader.Position = bmiOffset - 8 - 1;
                PatternBitmap = new BitmapInfoHeader(reader);

                reader.Position = bitsOffset - 8 - 1;

                ImageDecoder decoder = new ImageDecoder();
                // The decoder's byte budget is the record length less the fixed sizes and the
                // header size.
                decoder.DecodeImage(ref renderer, PatternBitmap.Width, PatternBitmap.Height, len - 4 - 24 - BitmapInfoHeader.size - 4, PatternBitmap, null);

                if (decoder.IsDecoded)
                {
                    decoder.ImageData.Compress();
                    PatternImage = decoder;
                }

                // The handle is bound only after parsing succeeds; if a read throws, the handle is
                // not bound to this record.
                renderer.SetObject(BrushHandle, this);

                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        internal override void Prepare(ref EmfRendererBase renderer)
        {
            renderer.Region = this;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            // Pattern is built on the first Apply and reused afterwards, so the image and tiling
            // pattern are created once per brush.
            if (object.ReferenceEquals(Pattern, null))
            {
                if (PatternImage == null)
                {
                    return;
                }

                // Each tile is 16 by 16 units with a 16-unit step, and the bitmap is stretched to
                // fill the tile whatever its own size; an 8 by 8 bitmap is doubled in each
                // direction.
                PDFTilingPattern pattern = new PDFTilingPattern(16, 16, 16, 16, TilingType.ConstantSpacing);


                // The decoder gives RGB samples: no palette (the writer's csLookup); InlineData is their hex, not a palette.
                PDFImage image = renderer.hr.à163(PatternBitmap.Width, PatternBitmap.Height, PatternImage.ImageData, PatternImage.AlphaValues, PatternImage.TransparentIndex, null, ColorSpace.RGB);
                
                
                pattern.Graphics.Elements.Add(new ImageGraphicsElement(0, 0, 16, 16, image));
                Pattern = new PatternColor(pattern);
            }

            GraphicsElement.à87(Pattern, ref renderer.hr, ref renderer.ht);
        }
    }
}
