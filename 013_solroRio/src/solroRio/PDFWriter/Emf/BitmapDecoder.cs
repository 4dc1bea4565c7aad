/*
 * Turns the pixel bytes of a device-independent bitmap into RGB samples and, for 32-bit pixels, a
 * per-pixel alpha mask. Decode reads from the shared EMF reader in the render context and picks a
 * branch by bit count and compression. It sets IsDecoded only when a branch finishes, and callers
 * keep the decoder only then. Branches that cannot decode either return without reading, as for
 * 1-bit pixels, or skip size bytes so the reader ends past the pixel data. The first row read is
 * stored as the last output row.
 */
using System.Drawing;
using System.Globalization;
using System.Text;
namespace solroRio.PDFWriter.Emf
{
	internal class BitmapDecoder
	{
		internal à14 Image;
		internal byte[] AlphaMask;
		/// <summary>
		/// Starts at -1, and no branch of Decode changes it.
		/// </summary>
		internal int TransparentIndex;
		/// <summary>
		/// Set only by the 8-bit branch: two hex digits per channel, ending with '&gt;' and a
		/// newline.
		/// </summary>
		internal string HexData;
		/// <summary>
		/// Stays false until a branch completes; callers test it before keeping Image.
		/// </summary>
		internal bool IsDecoded;
		internal BitmapDecoder()
		{
			this.Image = new à14();
			this.AlphaMask = null;
			this.TransparentIndex = -1;
			this.IsDecoded = false;
			this.HexData = null;
		}
		/// <summary>
		/// size is the number of bytes available, including any colour table. When blend is given,
		/// Bottom chooses the alpha mode, Right gives the constant alpha, and width and height are
		/// reduced for 32-bit pixels.
		/// </summary>
		internal void Decode(ref EmfRenderContext context, int width, int height, int size, BitmapInfoHeader header, Bounds blend)
		{
			EmfReader reader = context.byteBuffer;
			if (header.BitCount == 1)
			{
				return;
			}
			if (header.BitCount == 8 && header.Compression == 0)
			{
				int colorCount = header.ColorsUsed;
				// The table holds ColorsUsed entries of four bytes each, in blue, green, red,
				// reserved order. They are reordered to red, green, blue in a 256-entry table, and
				// unused entries stay black, so ColorsUsed 0 makes every index black.
				byte[] palette = reader.ReadBytes(colorCount * 4);
				byte[] pixels = reader.ReadBytes(size - colorCount * 4);
				byte[] colors = new byte[768];
				int paletteOffset = 0;
				for (int j = 0; j < colorCount && j < 256; j++)
				{
					colors[j * 3] = palette[paletteOffset + 2];
					colors[j * 3 + 1] = palette[paletteOffset + 1];
					colors[j * 3 + 2] = palette[paletteOffset];
					paletteOffset = (j + 1) * 4;
				}
				if (colorCount < 256)
				{
					for (int j = colorCount; j < 256; j++)
					{
						colors[j * 3] = 0;
						colors[j * 3 + 1] = 0;
						colors[j * 3 + 2] = 0;
					}
				}
				if (width <= 0 || height <= 0)
				{
					return;
				}
				// Rows are padded to a multiple of four bytes, so a width of 5 gives padding 3 and
				// a stride of 8.
				int padding = width % 4;
				if (padding != 0)
				{
					padding = 4 - padding;
				}
				// When the bytes cannot hold every padded row, the method returns undecoded; the
				// product is taken as a long so it cannot overflow.
				if ((long)(width + padding) * height > pixels.Length)
				{
					return;
				}
				int pixelOffset = 0;
				byte colorIndex = 0;
				StringBuilder stringBuilder = new StringBuilder();
				byte[] rgb = new byte[width * height * 3];
				for (int j = height - 1; j > -1; j--)
				{
					for (int l = 0; l < width; l++)
					{
						colorIndex = pixels[pixelOffset++];
						byte red = colors[colorIndex * 3];
						byte green = colors[colorIndex * 3 + 1];
						byte blue = colors[colorIndex * 3 + 2];
						int target = (j * width + l) * 3;
						rgb[target] = red;
						rgb[target + 1] = green;
						rgb[target + 2] = blue;
						stringBuilder.Append(red.ToString("X2", CultureInfo.CurrentCulture));
						stringBuilder.Append(green.ToString("X2", CultureInfo.CurrentCulture));
						stringBuilder.Append(blue.ToString("X2", CultureInfo.CurrentCulture));
					}
					pixelOffset += padding;
				}
				stringBuilder.Append(">");
				stringBuilder.Append("\n");
				this.HexData = stringBuilder.ToString();
				this.Image = new à14(rgb);
				this.IsDecoded = true;
				return;
			}
			if (header.BitCount == 16 && header.Compression == 0)
			{
				// Each output pixel pairs a value with the one width positions later. The width is
				// halved and rounded up, so 5 becomes 3, and the height comes from how many values
				// were read.
				int[] values = reader.ReadUIntAsIntArray(size / 4);
				width = (width + width % 2) / 2;
				height = values.Length / width / 2;
				int position = 0;
				byte[] rgb = new byte[width * height * 3];
				for (int j = height - 1; j > -1; j--)
				{
					for (int l = 0; l < width; l++)
					{
						int next = values[position + width];
						int current = values[position++];
						int target = (j * width + l) * 3;
						// Each channel adds the masked field of both values and divides by twice
						// the mask, as 31744 and 63488 show for the top field.
						rgb[target] = (byte)(((current & 31744) + (next & 31744)) / 63488);
						rgb[target + 1] = (byte)(((current & 992) + (next & 992)) / 1984);
						rgb[target + 2] = (byte)(((current & 31) + (next & 31)) / 62);
					}
					// Skipping width values steps over the row already used as the pair, so two
					// input rows make one output row.
					position += width;
				}
				this.Image = new à14(rgb);
				this.IsDecoded = true;
				return;
			}
			else
			{
				if (header.BitCount == 32 && header.Compression == 0)
				{
					// The alpha-blend record passes its blend values; StretchDIBits and BitBlt pass none:
					// their pictures are opaque, at their own size.
					width = blend == null ? header.Width : (width + width % 20) / 20;
					height = blend == null ? header.Height : (height + height % 20) / 20;
					int[] values = reader.ReadUIntAsIntArray(size / 4);
					int position = 0;
					// Without blend values the alpha is 255; with them, Right gives the constant
					// alpha.
					byte constantAlpha = blend == null ? byte.MaxValue : (byte)blend.Right;
					// Unless Bottom is 1, every pixel gets the constant alpha and the top byte of
					// each value is ignored.
					if (blend == null || blend.Bottom != 1)
					{
						int constantCount = values.Length;
						this.AlphaMask = new byte[width * height];
						byte[] constantRgb = new byte[width * height * 3];
						// The loops stop when the values run out, so pixels not reached stay black
						// with zero alpha.
						for (int j = height - 1; j > -1 && position < constantCount; j--)
						{
							for (int l = 0; l < width && position < values.Length; l++)
							{
								int pixel = values[position++];
								int pixelIndex = j * width + l;
								int target = pixelIndex * 3;
								// Bits 16 to 23 are red, bits 8 to 15 are green and bits 0 to 7
								// are blue.
								constantRgb[target] = (byte)((pixel & 16711680) >> 16);
								constantRgb[target + 1] = (byte)((pixel & 65280) >> 8);
								constantRgb[target + 2] = (byte)(pixel & 255);
								this.AlphaMask[pixelIndex] = constantAlpha;
							}
						}
						this.Image = new à14(constantRgb);
						this.IsDecoded = true;
						return;
					}
					// With Bottom 1 and a constant alpha of 255, the top byte of each value
					// becomes that pixel's alpha unchanged.
					if (constantAlpha == 255)
					{
						int alphaCount = values.Length;
						this.AlphaMask = new byte[width * height];
						byte[] alphaRgb = new byte[width * height * 3];
						for (int j = height - 1; j > -1 && position < alphaCount; j--)
						{
							for (int l = 0; l < width && position < alphaCount; l++)
							{
								int pixel = values[position++];
								int alpha = (int)((pixel & 4278190080L) >> 24);
								int pixelIndex = j * width + l;
								int target = pixelIndex * 3;
								alphaRgb[target] = (byte)((pixel & 16711680) >> 16);
								alphaRgb[target + 1] = (byte)((pixel & 65280) >> 8);
								alphaRgb[target + 2] = (byte)(pixel & 255);
								this.AlphaMask[pixelIndex] = (byte)alpha;
							}
						}
						this.Image = new à14(alphaRgb);
						this.IsDecoded = true;
						return;
					}
					int pixelCount = values.Length;
					this.AlphaMask = new byte[width * height];
					byte[] blendedRgb = new byte[width * height * 3];
					for (int j = height - 1; j > -1 && position < pixelCount; j--)
					{
						for (int l = 0; l < width && position < pixelCount; l++)
						{
							int pixel = values[position++];
							int alpha = (byte)((pixel & 4278190080L) >> 24);
							// Otherwise the pixel alpha is scaled by the constant: 200 with a
							// constant of 128 gives 25600 / 255 = 100.
							alpha = alpha * constantAlpha / 255;
							int pixelIndex = j * width + l;
							int target = pixelIndex * 3;
							blendedRgb[target] = (byte)((pixel & 16711680) >> 16);
							blendedRgb[target + 1] = (byte)((pixel & 65280) >> 8);
							blendedRgb[target + 2] = (byte)(pixel & 255);
							this.AlphaMask[pixelIndex] = (byte)alpha;
						}
					}
					this.Image = new à14(blendedRgb);
					this.IsDecoded = true;
					return;
				}
				// Bitfield 32-bit pixels and every other format are skipped by size bytes and left
				// undecoded.
				if (header.BitCount == 32 && header.Compression == 3)
				{
					reader.ReadBytes(size);
					return;
				}
				reader.ReadBytes(size);
				return;
			}
		}
	}
}
