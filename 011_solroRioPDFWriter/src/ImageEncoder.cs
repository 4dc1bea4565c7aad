/*
 * Converts System.Drawing images into byte data for PDF image streams held in ContentStream
 * objects. EncodeBitmap selects a frame and then dispatches on pixel format to per-depth encoders.
 * These read locked bitmap memory and write each pixel in the requested color space through
 * AppendColor; the 32-bit path also returns an alpha mask. Results other than monochrome are
 * compressed. Separate entry points produce JPEG bytes, raw RGB through GetPixel, or indexed data
 * plus a hex palette read back from a BMP save.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Converts raster images into PDF image stream data
	/// </summary>
	internal class ImageEncoder
	{
		/// <summary>
		/// BMP pixel rows are padded to a multiple of this many bytes, and AlignRowStride uses it.
		/// </summary>
		private const int RowAlignment = 4;

		internal ImageEncoder()
		{
		}

		internal static ContentStream EncodeJpeg(ref Image image)
		{
			if (image != null)
			{
				MemoryStream buffer = new MemoryStream();
				// GetBuffer returns the stream's whole internal array, which can be longer than
				// the data, so the real Length is passed along with it.
				new Bitmap(image).Save(buffer, ImageFormat.Jpeg);
				return new ContentStream(buffer.GetBuffer(), (int)buffer.Length);
			}
			return null;
		}

		/// <summary>
		/// Produces three bytes per pixel, R, G and B, row by row from the top, then compresses
		/// them. A null image returns null.
		/// </summary>
		internal static ContentStream ToRawRgb(ref Image image)
		{
			if (image == null)
				return null;

			Bitmap bitmap;
			ContentStream stream = new ContentStream();
			if (image is Bitmap)
			{
				bitmap = (Bitmap)image;
			}
			else if (image is Metafile)
			{
				// A metafile is rendered at its pixel size and resolution over a white fill, so
				// its transparent areas become white.
				bitmap = new Bitmap(image.Width, image.Height);
				bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
				using (System.Drawing.Graphics canvas = System.Drawing.Graphics.FromImage(bitmap))
				{
					canvas.FillRectangle(new SolidBrush(Color.White), 0, 0, bitmap.Width, bitmap.Height);
					canvas.DrawImage(image, 0, 0);
				}
			}
			else
			{
				bitmap = new Bitmap(image);
			}

			for (int row = 0; row < bitmap.Height; row++)
			{
				for (int column = 0; column < bitmap.Width; column++)
				{
					Color pixel = bitmap.GetPixel(column, row);
					stream.Write(pixel.R);
					stream.Write(pixel.G);
					stream.Write(pixel.B);
				}
			}
			stream.Compress();
			return stream;
		}

		/// <summary>
		/// Returns null for pixel formats not listed below (for example 8bpp indexed), or when an
		/// encoder throws, because the exception is caught before stream is assigned. Only the
		/// 32-bit path writes alphaMask.
		/// </summary>
		internal static ContentStream EncodeBitmap(ref Bitmap image, ColorSpace colorSpace, int frameIndex, ref byte[] alphaMask)
		{
			if (image == null)
				throw new ArgumentNullException("image");

			SelectFrame(ref image, frameIndex);
			ContentStream stream = null;
			try
			{
				switch (image.PixelFormat)
				{
					case PixelFormat.Format1bppIndexed:
						stream = EncodeMonochrome(ref image);
						break;
					case PixelFormat.Format16bppRgb555:
					case PixelFormat.Format16bppRgb565:
					case PixelFormat.Format16bppArgb1555:
						stream = Encode16bpp(ref image, colorSpace);
						break;
					case PixelFormat.Format24bppRgb:
						stream = Encode24bpp(ref image, colorSpace);
						break;
					case PixelFormat.Format32bppRgb:
					case PixelFormat.Format32bppArgb:
					case PixelFormat.Format32bppPArgb:
						stream = Encode32bpp(ref image, colorSpace, ref alphaMask);
						break;
					case PixelFormat.Format48bppRgb:
					case PixelFormat.Format64bppArgb:
					case PixelFormat.Format64bppPArgb:
						stream = Encode64bpp(ref image, colorSpace);
						break;
				}
			}
			catch
			{
			}

			// Monochrome data is left uncompressed here; it comes from
			// ImageFactory.CreateMonochrome.
			if (stream != null && stream.Length > 0L && image.PixelFormat != PixelFormat.Format1bppIndexed)
				stream.Compress();
			return stream;
		}

		private static void SelectFrame(ref Bitmap image, int frameIndex)
		{
			// A frame index of -1 keeps the currently active frame.
			if (frameIndex == -1)
				return;

			FrameDimension dimension = new FrameDimension(image.FrameDimensionsList[0]);
			int frameCount = image.GetFrameCount(dimension);
			// Only the first frame dimension is used. An index at or beyond the frame count is
			// ignored, and the current frame stays active.
			if (frameCount > 0 && frameIndex < frameCount)
				image.SelectActiveFrame(dimension, frameIndex);
		}

		private static ContentStream EncodeMonochrome(ref Bitmap image)
		{
			if (image == null)
				throw new ArgumentNullException("image");

			ContentStream stream = new ContentStream();
			if (image.PixelFormat == PixelFormat.Format1bppIndexed)
			{
				Rectangle bounds = new Rectangle(0, 0, image.Width, image.Height);
				BitmapData data = image.LockBits(bounds, ImageLockMode.ReadWrite, image.PixelFormat);
				// This is the row width in bytes rounded up. For example, a width of 10 pixels
				// gives 1 + 1 = 2 bytes.
				int rowBytes = image.Width / 8 + ((image.Width & 7) == 0 ? 0 : 1);
				int stride = data.Stride;
				byte[] source = new byte[image.Height * stride];
				Marshal.Copy(data.Scan0, source, 0, source.Length);
				BitArray bits = new BitArray(source);

				byte[] packed = new byte[image.Height * rowBytes];
				int rowBits = rowBytes * 8;
				int target = 0;
				for (int row = 0; row < image.Height; row++)
				{
					// The offset is counted in bits, because the BitArray covers the whole locked
					// buffer including stride padding.
					int rowStart = row * stride * 8;
					for (int offset = 0; offset < rowBits; offset += 8)
					{
						int value = 0;
						int mask = 128;
						// BitArray numbers bits least significant first, so index offset+7 is the
						// byte's high bit and goes back to 128. Each byte keeps its order, and
						// only the padding past rowBytes is dropped.
						for (int bit = 7; bit >= 0; bit--)
						{
							if (bits[rowStart + offset + bit])
								value |= mask;
							mask >>= 1;
						}
						packed[target] = (byte)value;
						target++;
					}
				}
				stream = ImageFactory.CreateMonochrome(packed, image.Width, image.Height);
				// The bits are unlocked only after the packed copy has been built.
				image.UnlockBits(data);
			}
			return stream;
		}

		internal static ContentStream EncodeIndexed(ref Image image, out int paletteSize, out string palette, out int transparentIndex, int bpp)
		{
			ContentStream stream = new ContentStream();
			transparentIndex = -1;
			// The palette size is read even when bpp is above 8, so it is reported in every case.
			paletteSize = image.Palette.Entries.Length;
			if (bpp > 8 || paletteSize == 0)
			{
				palette = string.Empty;
			}
			else
			{
				palette = "";
				for (int index = 0; index < paletteSize; index++)
				{
					Color entry = image.Palette.Entries[index];
					// The first fully transparent palette entry becomes the transparent index; it
					// stays -1 if there is none.
					if (entry.A == 0 && transparentIndex == -1)
						transparentIndex = index;
					// Each entry adds six hex digits, so red (255,0,0) adds "FF0000". The string
					// ends with ">\n".
					palette = palette + entry.R.ToString("X2", CultureInfo.CurrentCulture);
					palette = palette + entry.G.ToString("X2", CultureInfo.CurrentCulture);
					palette = palette + entry.B.ToString("X2", CultureInfo.CurrentCulture);
				}
				palette = palette + ">\n";
			}

			// BMP pixel rows are stored bottom-up and padded to 4 bytes, and here they are taken
			// to end at the end of the saved bytes.
			byte[] bitmapBytes = SaveAsBmp(image);
			int position = bitmapBytes.Length;
			int rowBytes = GetRowByteCount(image.Width, bpp);
			// For example, width 10 at 4 bpp gives 5 data bytes in an 8-byte stored row.
			int rowStride = AlignRowStride(rowBytes);
			int destinationOffset = 0;
			for (int row = 0; row < image.Height; row++)
			{
				// The loop walks backward one stored row per image row and copies only the data
				// bytes. The output therefore runs top-down with no padding.
				position -= rowStride;
				stream.CopyFrom(bitmapBytes, position, destinationOffset, rowBytes);
				destinationOffset += rowBytes;
			}

			if (stream != null && stream.Length > 0L)
				stream.Compress();
			return stream;
		}

		private static ContentStream Encode16bpp(ref Bitmap image, ColorSpace colorSpace)
		{
			if (image == null)
				throw new ArgumentNullException("image");

			ContentStream stream = new ContentStream();
			// Only RGB555 is decoded directly; the other 16-bit formats are cloned to 24bpp and
			// encoded by Encode24bpp.
			if (image.PixelFormat == PixelFormat.Format16bppRgb555)
			{
				Rectangle bounds = new Rectangle(0, 0, image.Width, image.Height);
				BitmapData data = image.LockBits(bounds, ImageLockMode.ReadWrite, image.PixelFormat);
				int stride = data.Stride;
				long scan0 = data.Scan0.ToInt64();
				for (int row = 0; row < image.Height; row++)
				{
					IntPtr pointer = new IntPtr(scan0 + row * stride);
					for (int column = 0; column < image.Width; column++)
					{
						ColorData color = ReadColor555(ref pointer);
						AppendColor(ref stream, color, colorSpace);
						// ReadColor555 has already advanced past the first byte, so this second
						// step makes two bytes per pixel.
						pointer = new IntPtr(pointer.ToInt64() + 1L);
					}
				}
				image.UnlockBits(data);
			}
			else
			{
				Bitmap converted = image.Clone(new Rectangle(0, 0, image.Width, image.Height), PixelFormat.Format24bppRgb);
				stream = Encode24bpp(ref converted, colorSpace);
				converted.Dispose();
			}
			return stream;
		}

		private static ContentStream Encode24bpp(ref Bitmap image, ColorSpace colorSpace)
		{
			if (image == null)
				throw new ArgumentNullException("image");

			ContentStream stream = new ContentStream();
			if (image.PixelFormat == PixelFormat.Format24bppRgb)
			{
				int height = image.Height;
				int width = image.Width;
				Rectangle bounds = new Rectangle(0, 0, width, height);
				BitmapData data = image.LockBits(bounds, ImageLockMode.ReadWrite, image.PixelFormat);
				// The absolute stride is used so that row offsets are computed the same way for
				// either stride sign.
				int stride = Math.Abs(data.Stride);
				int size = stride * height;
				byte[] pixels = new byte[size];
				Marshal.Copy(data.Scan0, pixels, 0, size);
				for (int row = 0; row < height; row++)
				{
					int rowStart = row * stride;
					for (int column = 0; column < width; column++)
					{
						int index = rowStart + column * 3;
						// GDI+ stores 24bpp pixels as B, G, R, so index+2 is red. For example, row
						// 1 with stride 32 and column 2 reads blue at 38 and red at 40.
						AppendColor(ref stream, pixels[index + 2], pixels[index + 1], pixels[index], colorSpace);
					}
				}
				image.UnlockBits(data);
			}
			return stream;
		}

		private static ContentStream Encode32bpp(ref Bitmap image, ColorSpace colorSpace, ref byte[] alphaMask)
		{
			if (image == null)
				throw new ArgumentNullException("image");

			ContentStream stream = new ContentStream();
			if (image.PixelFormat == PixelFormat.Format32bppArgb ||
				image.PixelFormat == PixelFormat.Format32bppRgb ||
				image.PixelFormat == PixelFormat.Format32bppPArgb)
			{
				int height = image.Height;
				int width = image.Width;
				Rectangle bounds = new Rectangle(0, 0, width, height);
				BitmapData data = image.LockBits(bounds, ImageLockMode.ReadWrite, image.PixelFormat);
				int stride = Math.Abs(data.Stride);
				int size = stride * height;
				byte[] pixels = new byte[size];
				Marshal.Copy(data.Scan0, pixels, 0, size);

				// The mask holds one alpha byte per pixel, row-major and without padding.
				alphaMask = new byte[height * width];
				int alphaIndex = 0;
				bool hasTransparency = false;
				for (int row = 0; row < height; row++)
				{
					int rowStart = row * stride;
					for (int column = 0; column < width; column++)
					{
						// Pixels take four bytes in B, G, R, A order.
						int index = rowStart + column * 4;
						byte alpha = pixels[index + 3];
						alphaMask[alphaIndex++] = alpha;
						if (!hasTransparency && alpha < 255)
							hasTransparency = true;
						AppendColor(ref stream, pixels[index + 2], pixels[index + 1], pixels[index], colorSpace);
					}
				}
				// When every alpha is 255 the mask is returned as null, so the caller receives no
				// mask for an opaque image.
				if (!hasTransparency)
					alphaMask = null;
				image.UnlockBits(data);
			}
			return stream;
		}

		private static ContentStream Encode64bpp(ref Bitmap image, ColorSpace colorSpace)
		{
			if (image == null)
				throw new ArgumentNullException("image");

			ContentStream stream = new ContentStream();
			if (image.PixelFormat == PixelFormat.Format48bppRgb ||
				image.PixelFormat == PixelFormat.Format64bppArgb ||
				image.PixelFormat == PixelFormat.Format64bppPArgb)
			{
				Type pixelType = typeof(ColorData16);
				Rectangle bounds = new Rectangle(0, 0, image.Width, image.Height);
				BitmapData data = image.LockBits(bounds, ImageLockMode.ReadWrite, image.PixelFormat);
				int stride = data.Stride;
				long scan0 = data.Scan0.ToInt64();
				int pixelSize = Marshal.SizeOf(pixelType);
				// The 64-bit formats carry two more bytes per pixel than the ColorData16 structure
				// reads, so those bytes are skipped.
				if (image.PixelFormat != PixelFormat.Format48bppRgb)
					pixelSize += 2;

				for (int row = 0; row < image.Height; row++)
				{
					long address = scan0 + row * stride;
					for (int column = 0; column < image.Width; column++)
					{
						ColorData16 color = (ColorData16)Marshal.PtrToStructure(new IntPtr(address), pixelType);
						switch (colorSpace)
						{
							case ColorSpace.RGB:
								// Sixteen-bit components are written high byte first.
								stream.Write(ToBigEndian(color.Red), 2);
								stream.Write(ToBigEndian(color.Green), 2);
								stream.Write(ToBigEndian(color.Blue), 2);
								break;
							case ColorSpace.CMYK:
								short[] cmyk = Graphics.PDFColor.RgbToCmyk16(color.Red, color.Green, color.Blue);
								stream.Write(ToBigEndian(cmyk[0]), 2);
								stream.Write(ToBigEndian(cmyk[1]), 2);
								stream.Write(ToBigEndian(cmyk[2]), 2);
								stream.Write(ToBigEndian(cmyk[3]), 2);
								break;
							case ColorSpace.GrayScale:
								// Gray is the integer mean of the three channels. For example,
								// 300, 600 and 900 give 600.
								stream.Write(ToBigEndian((short)((color.Red + color.Green + color.Blue) / 3)), 2);
								break;
						}
						// A color space not handled above writes nothing for the pixel, but the
						// address still advances.
						address += pixelSize;
					}
				}
				image.UnlockBits(data);
			}
			return stream;
		}

		private static byte[] ToBigEndian(int value)
		{
			// Keeps only the low 16 bits. For example, 0x1234 becomes {0x12, 0x34}.
			return new byte[] { (byte)(value >> 8), (byte)value };
		}

		private static ColorData ReadColor555(ref IntPtr pointer)
		{
			// The pixel is read low byte first, and the ref pointer ends one byte further on.
			byte low = Marshal.ReadByte(pointer);
			pointer = new IntPtr(pointer.ToInt64() + 1L);
			byte high = Marshal.ReadByte(pointer);

			BitArray source = new BitArray(new byte[] { low, high });
			BitArray target = new BitArray(24);
			int targetIndex = 0;
			// Source bits 0 to 14 are walked, and bit 15 is never copied.
			for (int bit = 0, last = source.Length - 1; bit < last; bit++)
			{
				// Skipping three target bits before each 5-bit field places blue in bits 3-7,
				// green in 11-15 and red in 19-23. Each channel becomes its 5-bit value times 8,
				// so 31 maps to 248.
				if (bit == 0 || bit == 5 || bit == 10)
					targetIndex += 3;
				target[targetIndex] = source[bit];
				targetIndex++;
			}

			byte[] channels = new byte[3];
			target.CopyTo(channels, 0);
			ColorData color = new ColorData();
			color.Blue = channels[0];
			color.Green = channels[1];
			color.Red = channels[2];
			return color;
		}

		private static void AppendColor(ref ContentStream stream, ColorData color, ColorSpace colorSpace)
		{
			AppendColor(ref stream, color.Red, color.Green, color.Blue, colorSpace);
		}

		/// <summary>
		/// RGB writes three bytes, CMYK writes four from RgbToCmyk, and grayscale writes one
		/// RgbToGray value. Any other color space writes nothing.
		/// </summary>
		private static void AppendColor(ref ContentStream stream, byte red, byte green, byte blue, ColorSpace colorSpace)
		{
			switch (colorSpace)
			{
				case ColorSpace.RGB:
					stream.Write(red);
					stream.Write(green);
					stream.Write(blue);
					return;
				case ColorSpace.CMYK:
					byte[] cmyk = Graphics.PDFColor.RgbToCmyk(red, green, blue);
					stream.Write(cmyk, 4);
					return;
				case ColorSpace.GrayScale:
					stream.Write(Graphics.PDFColor.RgbToGray(red, green, blue));
					return;
				default:
					return;
			}
		}

		internal static int GetBitsPerComponent(PixelFormat pixelFormat)
		{
			// Returns 1 for 1bpp indexed and 16bpp grayscale, 16 for the 48- and 64-bit formats,
			// and 8 for all others.
			switch (pixelFormat)
			{
				case PixelFormat.Format1bppIndexed:
				case PixelFormat.Format16bppGrayScale:
					return 1;
				case PixelFormat.Format48bppRgb:
				case PixelFormat.Format64bppArgb:
				case PixelFormat.Format64bppPArgb:
					return 16;
				default:
					return 8;
			}
		}

		internal static bool IsJpegCompatible(ImageFormat imageFormat, PixelFormat pixelFormat, ColorSpace colorSpace)
		{
			// The formats are compared by Guid, so the source must be JPEG and neither 1bpp nor
			// 8bpp indexed, and the target must be RGB.
			return imageFormat.Guid == ImageFormat.Jpeg.Guid &&
				pixelFormat != PixelFormat.Format1bppIndexed &&
				pixelFormat != PixelFormat.Format8bppIndexed &&
				colorSpace == ColorSpace.RGB;
		}

		private static int GetRowByteCount(int imageWidth, int bitsPerComponent)
		{
			// For example, width 10 at 4 bits fits 2 pixels per byte, giving 5 bytes. At 1 bit it
			// fits 8 per byte, giving 1 byte plus 1 for the remainder, which is 2.
			int pixelsPerByte = 8 / bitsPerComponent;
			int byteCount = imageWidth / pixelsPerByte;
			if (imageWidth % pixelsPerByte > 0)
				byteCount++;
			return byteCount;
		}

		private static byte[] SaveAsBmp(Image image)
		{
			using (MemoryStream buffer = new MemoryStream())
			{
				// The returned bytes are the whole BMP file, headers included.
				image.Save(buffer, ImageFormat.Bmp);
				return buffer.ToArray();
			}
		}

		private static int AlignRowStride(int byteWidth)
		{
			// Rounds up to the next multiple of RowAlignment. For example, 5 becomes 8 and 8 stays
			// 8.
			int stride = byteWidth / RowAlignment * RowAlignment;
			if (byteWidth % RowAlignment > 0)
				stride += RowAlignment;
			return stride;
		}
	}
}
