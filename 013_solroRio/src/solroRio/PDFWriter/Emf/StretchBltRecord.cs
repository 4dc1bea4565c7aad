/*
 * Reads a stretch-blit record with its device-independent bitmap and paints the bitmap into the
 * PDF page, scaled to the destination size. TryRead reads the fields in order, reads the header
 * only when its size is positive, and decodes pixels only when both a header and bits exist. It
 * passes SourceBounds to BitmapDecoder as the blend values, so for 32-bit pixels their Bottom and
 * Right choose the alpha. Apply then places the image between q and Q.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter.Graphics;
using solroRio.PDFWriter.Shading;
using solroRio.PDFWriter.Element;
namespace solroRio.PDFWriter.Emf
{
	internal class StretchBltRecord : ObjectElement
	{
		internal System.Drawing.Rectangle Bounds;
		internal int X;
		internal int Y;
		internal int Width;
		internal int Height;
		internal Bounds SourceBounds;
		internal int SourceX;
		internal int SourceY;
		internal System.Drawing.Drawing2D.Matrix Transform;
		internal System.Drawing.Color BackColor;
		internal int Rop;
		internal BitmapInfoHeader Header;
		internal BitmapDecoder Bitmap;
		internal StretchBltRecord() : base(EmfRecordType.em)
		{
			this.Bitmap = null;
		}
		internal override bool TryRead(int type, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool result = false;
			try
			{
				this.Bounds = reader.ReadRectangle();
				this.X = reader.ReadSignedLong();
				this.Y = reader.ReadSignedLong();
				this.Width = reader.ReadSignedLong();
				this.Height = reader.ReadSignedLong();
				// Bounds reads its own fields from the reader, so the order of these reads follows
				// the record layout.
				this.SourceBounds = new Bounds(reader);
				this.SourceX = reader.ReadSignedLong();
				this.SourceY = reader.ReadSignedLong();
				this.Transform = reader.ReadMatrix();
				this.BackColor = reader.ReadRgbColor();
				this.Rop = reader.ReadUInt32AsInt();
				// The values around headerSize and bitsSize, and the two after them, are read only
				// to move the reader to the header.
				reader.ReadUInt32AsInt();
				int headerSize = reader.ReadUInt32AsInt();
				reader.ReadUInt32AsInt();
				int bitsSize = reader.ReadUInt32AsInt();
				reader.ReadSignedLong();
				reader.ReadSignedLong();
				if (headerSize > 0)
				{
					this.Header = new BitmapInfoHeader(reader);
				}
				else
				{
					this.Header = null;
				}
				if (bitsSize > 0 && this.Header != null)
				{
					BitmapDecoder decoder = new BitmapDecoder();
					// Because blend values are passed, the decoder's 32-bit branch reduces Width
					// and Height by its divide-by-20 rule; the whole record size is the byte
					// budget.
					decoder.Decode(ref context, this.Width, this.Height, size, this.Header, this.SourceBounds);
					if (decoder.IsDecoded)
					{
						decoder.Image.à162();
						this.Bitmap = decoder;
					}
				}
				else
				{
					this.Bitmap = null;
				}
				result = true;
			}
			catch
			{
				result = false;
			}
			return result;
		}
		internal override void Apply(ref EmfRenderContext context)
		{
			// Nothing is drawn when a missing header, missing bits or a failed decode left Bitmap
			// null.
			if (this.Bitmap == null)
			{
				return;
			}
			// The decoder gives RGB samples: no palette (the writer's csLookup); HexData is their hex, not a palette.
			PDFImage img = context.pageWriter.à163(this.Header.Width, this.Header.Height, this.Bitmap.Image, this.Bitmap.AlphaMask, this.Bitmap.TransparentIndex, null, ColorSpace.DeviceRGB);
			à14 sb = context.contentStream;
			// cm scales the unit-square image to Width by Height at X and the negated bottom edge.
			// For example, Y 5 and Height 20 pass 25 to context.Negate.
			sb.à123("q ");
			sb.à123(string.Format("{0} 0 0 {1} {2} {3} cm ", new object[]
			{
				à7.à8(this.Width),
				à7.à8(this.Height),
				à7.à8(this.X),
				à7.à8(context.Negate(this.Y + this.Height), false)
			}));
			sb.à123(string.Format("/{0} Do", img.à167));
			sb.à123("Q ");
		}
	}
}
