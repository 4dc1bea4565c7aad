/*
 * Decodes uncompressed device-independent bitmap pixels from an EMF record into top-down RGB byte
 * triplets, optionally with a per-pixel alpha array. DecodeImage chooses a path from the header's
 * bit count and compression and reads the bytes through the renderer's reader. It leaves its
 * results in ImageData, AlphaValues, InlineData and IsDecoded. For formats it does not decode, it
 * consumes the data bytes so the reader stays aligned, except for 1-bit images, which return
 * without reading anything.
 */
using System;
using System.Globalization;
using System.Text;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.ToolKit
{
	internal partial class ImageDecoder
	{
		/// <summary>
		/// One alpha byte per output pixel, indexed row * width + column like the RGB data; only
		/// the 32-bit paths fill it.
		/// </summary>
		internal byte[] AlphaValues;

		internal int TransparentIndex;

		/// <summary>
		/// Hex text of the 8-bit path's RGB bytes, two digits per channel, ending with '&gt;' and a
		/// newline; its rows follow stream order, so the bottom row comes first, unlike ImageData.
		/// </summary>
		internal string InlineData;

		/// <summary>
		/// Set true once a path has stored decoded pixels in ImageData; the skipped formats leave
		/// it unchanged.
		/// </summary>
		internal bool IsDecoded;

		internal ImageDecoder()
		{
			ImageData = new à14();
			AlphaValues = null;
			TransparentIndex = -1;
			IsDecoded = false;
			InlineData = null;
		}

		/// <summary>
		/// The width and height passed in are recomputed on the 16- and 32-bit paths; when rect is
		/// present, rect.Right supplies the constant alpha and rect.Bottom == 1 selects per-pixel
		/// alpha.
		/// </summary>
		internal void DecodeImage(ref EmfRendererBase renderer, int width, int height, int dataSize, BitmapInfoHeader header, IntRect rect)
		{
			EmfReader reader = renderer.Reader;
			// 1-bit images are not decoded, and no bytes are consumed.
			if (header.BitCount == 1) return;
			if (header.BitCount == 8 && header.Compression == 0)
			{
				int colorCount = header.ClrUsed;
				// dataSize includes the colour table, so the pixel bytes are whatever remains
				// after ClrUsed four-byte entries.
				byte[] colorTable = reader.ReadBytes(colorCount * 4);
				byte[] pixels = reader.ReadBytes(dataSize - colorCount * 4);
				byte[] palette = new byte[768];
				// The number of entries used is capped at 256 and at the whole entries actually
				// read; for example, ClrUsed 300 gives 256.
				int paletteCount = Math.Max(0, Math.Min(Math.Min(colorCount, 256), colorTable.Length / 4));
				int offset = 0;
				for (int i = 0; i < paletteCount; i++)
				{
					// Table entries are stored blue, green, red, reserved and are swapped into RGB
					// order here; offset then jumps to the next four-byte entry, so after i = 0 it
					// becomes 4.
					palette[i * 3] = colorTable[offset + 2];
					palette[i * 3 + 1] = colorTable[offset + 1];
					palette[i * 3 + 2] = colorTable[offset];
					offset = i + 1 << 2;
				}
				// Indices past the table map to black.
				if (paletteCount < 256)
				{
					for (int j = paletteCount; j < 256; j++)
					{
						palette[j * 3] = 0;
						palette[j * 3 + 1] = 0;
						palette[j * 3 + 2] = 0;
					}
				}
				// Each source row is padded to a multiple of four bytes: for width 5 the remainder
				// is 1, so 3 padding bytes are skipped per row.
				int padding = width % 4;
				if (padding != 0)
				{
					padding = 4 - padding;
				}
				int position = 0;
				byte colorIndex = 0;
				StringBuilder hexData = new StringBuilder();
				byte[] rgbData = new byte[width * height * 3];
				byte red;
				byte green;
				byte blue;
				int target;
				// Source rows run bottom-up, so the first row read fills the last output row; if
				// the pixels run out early, the remaining output stays zero.
				for (int row = height - 1; row > -1 && position < pixels.Length; row--)
				{
					for (int column = 0; column < width && position < pixels.Length; column++)
					{
						colorIndex = pixels[position++];
						red = palette[colorIndex * 3];
						green = palette[colorIndex * 3 + 1];
						blue = palette[colorIndex * 3 + 2];
						target = (row * width + column) * 3;
						rgbData[target] = red;
						rgbData[target + 1] = green;
						rgbData[target + 2] = blue;
						hexData.Append(red.ToString("X2", CultureInfo.CurrentCulture));
						hexData.Append(green.ToString("X2", CultureInfo.CurrentCulture));
						hexData.Append(blue.ToString("X2", CultureInfo.CurrentCulture));
					}
					position += padding;
				}
				hexData.Append(">\n");
				InlineData = hexData.ToString();
				ImageData = new à14(rgbData, rgbData.Length);
				IsDecoded = true;
				return;
			}
			if (header.BitCount == 16 && header.Compression == 0)
			{
				int[] words = reader.ReadUIntAsIntArray(dataSize / 4);
				// Output width is half the source width, rounded up (7 becomes 4). Each output
				// pixel combines the word at position with the word width further on, so every
				// output row consumes 2 × width words; for example, 20 words at width 4 give
				// height 2.
				width = (width + width % 2) / 2;
				height = words.Length / width / 2;
				int position = 0;
				byte[] rgbData = new byte[width * height * 3];
				int first;
				int second;
				int target;
				for (int row = height - 1; row > -1; row--)
				{
					for (int column = 0; column < width; column++)
					{
						second = words[position + width];
						first = words[position++];
						target = (row * width + column) * 3;
						// Each channel is masked out of both words, and the two values are summed
						// and divided by a per-channel constant.
						rgbData[target] = (byte)(((first & 0x7C00) + (second & 0x7C00)) / 63488);
						rgbData[target + 1] = (byte)(((first & 0x3E0) + (second & 0x3E0)) / 1984);
						rgbData[target + 2] = (byte)(((first & 0x1F) + (second & 0x1F)) / 62);
					}
					position += width;
				}
				ImageData = new à14(rgbData, rgbData.Length);
				IsDecoded = true;
				return;
			}
			if (header.BitCount == 32 && header.Compression == 0)
			{
				// AlphaBlend passes its blend values (rect); StretchDIBits and BitBlt pass none: their pictures are opaque, at their own size.
				width = rect == null ? header.Width : (width + width % 20) / 20;
				// With rect present, each passed size has its remainder mod 20 added and is then
				// divided by 20: width 100 gives 5, and width 45 gives (45 + 5) / 20 = 2.
				height = rect == null ? header.Height : (height + height % 20) / 20;
				int[] values = reader.ReadUIntAsIntArray(dataSize / 4);
				int position = 0;
				int pixel;
				int alpha;
				// rect.Right is truncated to a byte and used as the constant alpha; without rect,
				// the alpha is 255.
				byte constantAlpha = rect == null ? byte.MaxValue : (byte)rect.Right;
				// Without rect, or when rect.Bottom is not 1, every pixel gets the constant alpha
				// and the word's top byte is ignored.
				if (rect == null || rect.Bottom != 1)
				{
					int count = values.Length;
					AlphaValues = new byte[width * height];
					int pixelIndex = 0;
					byte[] rgbData = new byte[width * height * 3];
					int target;
					for (int row = height - 1; row > -1 && position < count; row--)
					{
						for (int column = 0; column < width && position < values.Length; column++)
						{
							pixel = values[position++];
							pixelIndex = row * width + column;
							target = pixelIndex * 3;
							// Each 32-bit word holds red in bits 16 to 23, green in bits 8 to 15
							// and blue in bits 0 to 7.
							rgbData[target] = (byte)((pixel & 0xFF0000) >> 16);
							rgbData[target + 1] = (byte)((pixel & 0xFF00) >> 8);
							rgbData[target + 2] = (byte)(pixel & 0xFF);
							AlphaValues[pixelIndex] = constantAlpha;
						}
					}
					ImageData = new à14(rgbData, rgbData.Length);
					IsDecoded = true;
					return;
				}
				// Per-pixel alpha is taken from bits 24 to 31 and used unchanged when the constant
				// alpha is 255.
				if (constantAlpha == byte.MaxValue)
				{
					int count = values.Length;
					AlphaValues = new byte[width * height];
					int pixelIndex = 0;
					byte[] rgbData = new byte[width * height * 3];
					int target;
					for (int row = height - 1; row > -1 && position < count; row--)
					{
						for (int column = 0; column < width && position < count; column++)
						{
							pixel = values[position++];
							// Widening to long and masking keeps only the top byte, so the shifted
							// alpha lies between 0 and 255.
							alpha = (int)((pixel & 0xFF000000L) >> 24);
							if (alpha == -1)
							{
								alpha = 255;
							}
							pixelIndex = row * width + column;
							target = pixelIndex * 3;
							rgbData[target] = (byte)((pixel & 0xFF0000) >> 16);
							rgbData[target + 1] = (byte)((pixel & 0xFF00) >> 8);
							rgbData[target + 2] = (byte)(pixel & 0xFF);
							AlphaValues[pixelIndex] = (byte)alpha;
						}
					}
					ImageData = new à14(rgbData, rgbData.Length);
					IsDecoded = true;
					return;
				}
				// The remaining case scales each pixel's own alpha by the constant alpha.
				int total = values.Length;
				AlphaValues = new byte[width * height];
				int index = 0;
				int offset;
				byte[] blendedData = new byte[width * height * 3];
				for (int row = height - 1; row > -1 && position < total; row--)
				{
					for (int column = 0; column < width && position < total; column++)
					{
						pixel = values[position++];
						alpha = (byte)((pixel & 0xFF000000L) >> 24);
						if (alpha == -1)
						{
							alpha = 255;
						}
						// For example, pixel alpha 200 with constant alpha 128 gives 25600 / 255 =
						// 100.
						alpha = alpha * constantAlpha / 255;
						index = row * width + column;
						offset = index * 3;
						blendedData[offset] = (byte)((pixel & 0xFF0000) >> 16);
						blendedData[offset + 1] = (byte)((pixel & 0xFF00) >> 8);
						blendedData[offset + 2] = (byte)(pixel & 0xFF);
						AlphaValues[index] = (byte)alpha;
					}
				}
				ImageData = new à14(blendedData, blendedData.Length);
				IsDecoded = true;
				return;
			}
			// Bit-field compressed 32-bit data is consumed but not decoded.
			if (header.BitCount == 32 && header.Compression == 3)
			{
				reader.ReadBytes(dataSize);
				return;
			}
			// For any other bit count or compression, the data is read past and IsDecoded is not
			// set.
			reader.ReadBytes(dataSize);
		}
	}
}
