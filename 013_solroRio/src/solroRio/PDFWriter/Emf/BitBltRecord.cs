/*
 * Reads a bit-block-transfer record that carries a device-independent bitmap, and paints that
 * bitmap into the PDF page. TryRead reads the record's fields in order, builds the bitmap header
 * and hands the remaining bytes to BitmapDecoder. Apply later uses the kept decoder to make an
 * image object and places it between q and Q. When decoding fails, Bitmap stays null and the
 * record draws nothing.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;
using solroRio.PDFWriter.Shading;
using solroRio.PDFWriter.Element;
namespace solroRio.PDFWriter.Emf
{
	internal class BitBltRecord : ObjectElement
	{
		private System.Drawing.Rectangle Bounds;
		private int X;
		private int Y;
		private int Width;
		private int Height;
		private int DestWidth;
		private int DestHeight;
		private int SourceX;
		private int SourceY;
		private int BitsOffset;
		private int BitsSize;
		private System.Drawing.Color BackColor;
		private BitmapInfoHeader Header;
		private BitmapDecoder Bitmap;
		internal BitBltRecord() : base(EmfRecordType.dq)
		{
			this.Bitmap = null;
		}
		/// <summary>
		/// Returns false instead of throwing when any read or decode step fails.
		/// </summary>
		internal override bool TryRead(int type, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool result = false;
			try
			{
				this.Bounds = reader.ReadRectangle();
				this.X = reader.ReadSignedLong();
				this.Y = reader.ReadSignedLong();
				this.DestWidth = reader.ReadSignedLong();
				this.DestHeight = reader.ReadSignedLong();
				this.Width = reader.ReadSignedLong();
				this.Height = reader.ReadSignedLong();
				// These four 32-bit values are read only to move the reader on to BitsOffset and
				// BitsSize.
				reader.ReadUInt32AsInt();
				reader.ReadUInt32AsInt();
				reader.ReadUInt32AsInt();
				reader.ReadUInt32AsInt();
				this.BitsOffset = reader.ReadUInt32AsInt();
				this.BitsSize = reader.ReadUInt32AsInt();
				this.SourceX = reader.ReadSignedLong();
				this.SourceY = reader.ReadSignedLong();
				this.Header = new BitmapInfoHeader(reader);
				if (this.Header != null)
				{
					BitmapDecoder decoder = new BitmapDecoder();
					// The pixel byte budget is the record size less 72 and less the header size.
					// The width and height passed are Width and Height, not DestWidth and
					// DestHeight.
					decoder.Decode(ref context, this.Width, this.Height, size - 72 - BitmapInfoHeader.HeaderSize, this.Header, null);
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
			// Header is not checked here because Bitmap is set only after a header was built.
			if (this.Bitmap == null)
			{
				return;
			}
			// The decoder gives RGB samples: no palette (the writer's csLookup); HexData is their hex, not a palette.
			PDFImage img = context.pageWriter.à163(this.Header.Width, this.Header.Height, this.Bitmap.Image, this.Bitmap.AlphaMask, this.Bitmap.TransparentIndex, null, ColorSpace.DeviceRGB);
			à14 sb = context.contentStream;
			// The q/Q pair keeps the cm below from affecting later records. For example, Y 10 and
			// SourceY 40 pass 50 to context.Negate.
			sb.à123("q ");
			// The destination rectangle: (X, Y) and cxDest/cyDest, which are read last (SourceX/SourceY);
			// Width/Height hold the source size.
			sb.à123(string.Format("{0} 0 0 {1} {2} {3} cm ", new object[]
			{
				à7.à8(this.SourceX),
				à7.à8(this.SourceY),
				à7.à8(this.X),
				à7.à8(context.Negate(this.Y + this.SourceY), false)
			}));
			sb.à123(string.Format("/{0} Do", img.à167));
			sb.à123("Q ");
		}
	}
}
