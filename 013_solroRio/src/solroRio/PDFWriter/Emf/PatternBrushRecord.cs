/*
 * Reads a pattern-brush record, decodes its bitmap and registers the record under its object index
 * in the render context. When the brush is applied, the bitmap becomes a 16 by 16 coloured tiling
 * pattern. That colour is built once, cached in FillColor and passed to the page writer on each
 * call. Replay hands the record to context.Clip.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;
using solroRio.PDFWriter.Shading;
using solroRio.PDFWriter.Element;
namespace solroRio.PDFWriter.Emf
{
	internal class PatternBrushRecord : ObjectElement
	{
		internal int Usage;
		internal BitmapInfoHeader Header;
		internal BitmapDecoder Bitmap;
		internal int ObjectIndex;
		internal solroRio.PDFWriter.Graphics.PDFColor FillColor;
		internal PatternBrushRecord() : base(EmfRecordType.d3)
		{
			this.Bitmap = null;
		}
		internal override bool TryRead(int type, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool result = false;
			try
			{
				// The header and bits offsets are read here, and the reader is moved to each one
				// less 9 before it is read; the two other values are dropped.
				this.ObjectIndex = reader.ReadUInt32AsInt();
				this.Usage = reader.ReadUInt32AsInt();
				int headerOffset = reader.ReadUInt32AsInt();
				reader.ReadUInt32AsInt();
				int bitsOffset = reader.ReadUInt32AsInt();
				reader.ReadUInt32AsInt();
				reader.SetPosition(headerOffset - 8 - 1);
				this.Header = new BitmapInfoHeader(reader);
				reader.SetPosition(bitsOffset - 8 - 1);
				BitmapDecoder decoder = new BitmapDecoder();
				// The bitmap is decoded at the header's own size, with a byte budget of the record
				// size less 32 and less the header size.
				decoder.Decode(ref context, this.Header.Width, this.Header.Height, size - 4 - 24 - BitmapInfoHeader.HeaderSize - 4, this.Header, null);
				if (decoder.IsDecoded)
				{
					decoder.Image.à162();
					this.Bitmap = decoder;
				}
				// Registration happens even when decoding failed, so Apply must handle a null
				// Bitmap.
				context.SetRecordHandler(this.ObjectIndex, this);
				result = true;
			}
			catch
			{
				result = false;
			}
			return result;
		}
		internal override void Replay(ref EmfRenderContext context)
		{
			context.Clip(this);
		}
		internal override void Apply(ref EmfRenderContext context)
		{
			// FillColor is built only on the first Apply; later calls reuse the same pattern
			// colour.
			if (this.FillColor == null)
			{
				if (this.Bitmap == null)
				{
					return;
				}
				PDFColoredTilingPattern tiling = new PDFColoredTilingPattern(16f, 16f, 16f, 16f, TilingType.NoDistortion);
				// The decoder gives RGB samples: no palette (the writer's csLookup); HexData is their hex, not a palette.
				PDFImage img = context.pageWriter.à163(this.Header.Width, this.Header.Height, this.Bitmap.Image, this.Bitmap.AlphaMask, this.Bitmap.TransparentIndex, null, ColorSpace.DeviceRGB);
				// The decoded image fills a 16 by 16 area at the tile's origin.
				tiling.Graphics.Elements.Add(new solroRio.PDFWriter.Graphics.à179(0f, 0f, 16f, 16f, img));
				this.FillColor = new PatternColor(tiling);
			}
			solroRio.PDFWriter.Graphics.GraphicsElement.à87(this.FillColor, ref context.pageWriter, ref context.contentStream);
		}
	}
}
