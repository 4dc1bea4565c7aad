/*
 * Turns System.Drawing images into pixel byte streams held in à14 objects. Encode selects an
 * optional frame, then dispatches on pixel format to a per-depth encoder that reads locked pixel
 * memory and writes each pixel through WriteColor as RGB, CMYK or grey bytes; 32-bit input also
 * yields a per-pixel alpha array. EncodeJpeg, ToRawBitmap and ConvertIndexed are separate entry
 * points for JPEG re-encoding, plain RGB triples, and indexed rows with a hex palette. The
 * remaining helpers report bit depth, test for JPEG pass-through and size rows. Every method is
 * static and no state is shared.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using System.Globalization;
using solroRio.PDFWriter.Graphics;

#pragma warning disable 1591

namespace solroRio.PDFWriter
{
    internal class PdfImageEncoder
	{
        /// <summary>
        /// Four bytes: the size of one CMYK sample in WriteColor and the row alignment used by
        /// AlignToFour.
        /// </summary>
        private const int QuadSize = 4;

		internal PdfImageEncoder()
		{
		}

        /// <summary>
        /// Used for JPEG Images
        /// </summary>
        internal static à14 EncodeJpeg(ref Image image)
		{
            if (image == null) return null;
			MemoryStream stream = new MemoryStream();
            // The image is copied into a new Bitmap, and that copy is encoded as JPEG and then
            // disposed.
            using (Bitmap bmp = new Bitmap(image))
            {
                bmp.Save(stream, ImageFormat.Jpeg);
            }
            // GetBuffer can be longer than the data written, so the stream's Length limits how
            // many bytes are taken.
            à14 mstream = new à14(stream.GetBuffer(),(int)stream.Length);
            return mstream;           
		}

        internal static à14 ToRawBitmap(ref Image image)
		{
            if (image == null) return null;
			à14 list = new à14();

            Bitmap bmap;
            // Bitmaps are read directly; metafiles are drawn onto a white background at the
            // image's size and resolution, so uncovered areas come out white; other images are
            // copied into a new Bitmap.
            if (image is Bitmap)
                bmap = (Bitmap)image;
            else if (image is Metafile)
            {
                bmap = new Bitmap(image);
                bmap = new Bitmap(image.Width, image.Height);
                bmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmap);
                try
                {
                    g.FillRectangle(new SolidBrush(Color.White), 0, 0, bmap.Width, bmap.Height);
                    g.DrawImage(image, 0, 0);
                }
                finally
                {
                    g.Dispose();
                }
            }
            else bmap = new Bitmap(image);

            // Pixels go out row by row, top to bottom, as three bytes R, G, B with alpha dropped,
            // so a 2×2 image gives 12 bytes before Compress.
            for (int i = 0; i < bmap.Height; ++i)
			{
				for (int j = 0; j < bmap.Width; ++j)
				{                    
                    Color color = bmap.GetPixel(j, i);
                    list.WriteRawByte(color.R);
                    list.WriteRawByte(color.G);
                    list.WriteRawByte(color.B);
                }
            }
            list.Compress();
            return list;
        }

        internal static à14 Encode(ref Bitmap bitmap, ColorSpace colorSpace, int frameIndex, ref byte[] alpha)
		{
            if (bitmap == null)
			{
                throw new ArgumentNullException("image");
            }
            // Frame selection changes the caller's bitmap before its pixel format is read, so the
            // encoders below see the chosen frame; it sits outside the try, so its exceptions
            // still propagate.
            PdfImageEncoder.SelectFrame(ref bitmap, frameIndex);
            à14 result = null;
            try
			{
                // Formats without a case here, such as 8bpp indexed, leave result null.
                switch (bitmap.PixelFormat)
				{
                    case PixelFormat.Format1bppIndexed:
                        result = PdfImageEncoder.EncodeMonochrome(ref bitmap);
                        break;
                    case PixelFormat.Format16bppRgb555:
                    case PixelFormat.Format16bppRgb565:
                    case PixelFormat.Format16bppArgb1555:
                        result = PdfImageEncoder.Encode16Bpp(ref bitmap, colorSpace);
                        break;
                    case PixelFormat.Format24bppRgb:
                        result = PdfImageEncoder.Encode24Bpp(ref bitmap, colorSpace);
                        break;
                    case PixelFormat.Format32bppRgb:
                    case PixelFormat.Format32bppPArgb:
                    case PixelFormat.Format32bppArgb:
                        result = PdfImageEncoder.Encode32Bpp(ref bitmap, colorSpace, ref alpha);
                        break;
                    case PixelFormat.Format48bppRgb:
                    case PixelFormat.Format64bppPArgb:
                    case PixelFormat.Format64bppArgb:
                        result = PdfImageEncoder.EncodeDeepColor(ref bitmap, colorSpace);
                        break;
                } 
			}
			catch
			{
			}

            // An encoder exception is swallowed above before result is assigned, so null is
            // returned. Compress runs only when bytes were written, and never on 1bpp output,
            // which comes from BitmapBuilder.b.
            if (result != null && result.Position > 0L && bitmap.PixelFormat != PixelFormat.Format1bppIndexed)
				result.Compress();
			return result;
		}

		private static void SelectFrame(ref Bitmap bitmap, int frameIndex)
		{
			// -1 keeps the current frame, and an index at or past the frame count is ignored as
			// well; only the first entry of FrameDimensionsList is consulted.
			if (frameIndex != -1)
			{
				FrameDimension frameDimension = new FrameDimension(bitmap.FrameDimensionsList[0]);
				int frameCount = bitmap.GetFrameCount(frameDimension);
				if (frameCount > 0 && frameIndex < frameCount)
				{
					bitmap.SelectActiveFrame(frameDimension, frameIndex);
				}
			}
		}

		private static à14 EncodeMonochrome(ref Bitmap bitmap)
		{
            if (bitmap == null)
			{
				throw new ArgumentNullException("image");
			}
			à14 result = new à14();
            if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed)
			{
				Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
				BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
				long scanAddress = bitmapData.Scan0.ToInt64();
				IntPtr scan = new IntPtr(scanAddress);
				ColorPalette palette = bitmap.Palette;
				// Packed row width rounded up to whole bytes: width 10 gives 1 + 1 = 2 bytes.
				int bytesPerRow = (int)(bitmap.Width / 8) + (((bitmap.Width & 7) != 0) ? 1 : 0);
				// Stride is the locked row length including padding, e.g. 4 bytes for that
				// 10-pixel row, so height × stride bytes are copied out.
				int stride = bitmapData.Stride;
				byte[] buffer = new byte[bitmap.Height * stride];
                Marshal.Copy(scan, buffer, 0, buffer.Length);
                // BitArray numbers bits least significant first within each byte, so index 8·b + 7
                // is the top bit of byte b.
                BitArray bits = new BitArray(buffer);
                buffer = new byte[bitmap.Height * bytesPerRow];
                int bitsPerRow = bytesPerRow * 8;
                int position = 0;                
                int mask = 128;
                int value = 0;
                for (int i = 0; i < bitmap.Height; ++i)
                {
                    // rowStart is measured in bits: the row's first byte offset times 8.
                    int rowStart = i * stride * 8;
                    for (int j = 0; j < bitsPerRow; j += 8)
                    {
                        int byteStart = rowStart + j;
                        // Reading k from 7 down while the mask falls from 128 puts each byte's top
                        // bit back at 128, so every output byte equals its source byte; the loops'
                        // effect is to drop stride padding and keep bytesPerRow bytes per row.
                        for (int k = 7; k >= 0; --k)
                        {
                            int index = byteStart + k;
                            if (bits[index])
                            {
                                value |= mask;
                            }
                            mask >>= 1;
                        }                       
                        buffer[position++] = (byte)value;
                        mask = 128;
                        value = 0;
                    }
                }
                result = BitmapBuilder.b(buffer, bitmap.Width, bitmap.Height);
                bitmap.UnlockBits(bitmapData);
                bitmapData = null;
            }
            return result;
        }

        internal static à14 ConvertIndexed(ref Image image, out int paletteSize, out string palette, out int transparentIndex, int bitsPerPixel)
		{
			à14 result = new à14();
			// Stays -1 unless a palette entry has alpha 0; the first such entry wins.
			transparentIndex = -1;
			paletteSize = image.Palette.Entries.Length;
			// A palette is built only for depths up to 8 with a non-empty palette; otherwise
			// palette is empty while paletteSize still reports the entry count.
			if (bitsPerPixel <= 8 && paletteSize != 0)
			{
				palette = "";
				for (int i = 0; i < paletteSize; i++)
				{
					Color color = image.Palette.Entries[i];
                    if (color.A == 0 && transparentIndex == -1)
                    {
                        transparentIndex = i;
                    }
					// Each entry adds six hex digits, e.g. red 255, green 128, blue 0 gives
					// FF8000; the string ends with ">" and a newline, and no opening mark is added
					// here.
					palette += color.R.ToString("X2", CultureInfo.InvariantCulture);
					palette += color.G.ToString("X2", CultureInfo.InvariantCulture);
					palette += color.B.ToString("X2", CultureInfo.InvariantCulture);
				}
				palette += ">\n";
			}
			else
			{
				palette = string.Empty;
			}
			// The image is saved as a whole BMP file, whose pixel rows sit at its end, bottom row
			// first, each padded to four bytes, so stepping back from the end by the padded size
			// reaches the top row first.
			byte[] bmpBytes = PdfImageEncoder.GetBmpBytes(image);
			int offset = bmpBytes.Length;
			int rowBytes = PdfImageEncoder.BytesPerRow(image.Width, bitsPerPixel);
			// E.g. width 10 at 4 bits per pixel: 5 bytes of pixels padded to 8 in the file; only
			// the 5 are copied, so the output rows carry no padding.
			int paddedRowBytes = PdfImageEncoder.AlignToFour(rowBytes);
			int position = 0;
			for (int j = 0; j < image.Height; j++)
			{
				offset -= paddedRowBytes;
				result.CopyFrom(bmpBytes, offset, position, rowBytes);
				position += rowBytes;
			}
			// Compress runs only if at least one byte was copied.
			if (result != null && result.Position > 0L)
				result.Compress();
			return result;
		}

        private static à14 Encode16Bpp(ref Bitmap bitmap, ColorSpace colorSpace)
		{
			if (bitmap == null)
			{
				throw new ArgumentNullException("image");
			}
			à14 result = new à14();
			// The 555 layout is read from the locked bits; 565 and 1555 are read pixel by pixel.
			if (bitmap.PixelFormat == PixelFormat.Format16bppRgb555)
			{
				Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
				BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
				int stride = bitmapData.Stride;
				long scanAddress = bitmapData.Scan0.ToInt64();
				IntPtr pixel;
				long address;
				pixel = new IntPtr(scanAddress);
				address = scanAddress;
				for (int i = 0; i < bitmap.Height; i++)
				{
					// Each row starts at Scan0 plus i × stride, so the padding at the end of a row
					// is never read.
					pixel = new IntPtr(scanAddress + (long)(i * stride));
					address = pixel.ToInt64();
					for (int j = 0; j < bitmap.Width; j++)
					{                       
                        // ReadRgb555 moves the pointer one byte and the next lines move it one
                        // more, so each pixel takes two bytes.
                        ColorData colorData = PdfImageEncoder.ReadRgb555(ref pixel);
						PdfImageEncoder.WriteColor(ref result, colorData, colorSpace);
						address = pixel.ToInt64() + 1L;
						pixel = new IntPtr(address);
					}
				}
				bitmap.UnlockBits(bitmapData);
				bitmapData = null;
			}
			else
			{
				for (int i = 0; i < bitmap.Height; i++)
				{
					for (int j = 0; j < bitmap.Width; j++)
					{
						PdfImageEncoder.WriteColor(ref result, bitmap.GetPixel(j, i), colorSpace);
					}
				}
			}
			return result;
		}

		private static à14 Encode24Bpp(ref Bitmap bitmap, ColorSpace colorSpace)
		{
			if (bitmap == null)
			{
				throw new ArgumentNullException("image");
			}
			à14 result = new à14();
			if (bitmap.PixelFormat == PixelFormat.Format24bppRgb)
			{
				int height = bitmap.Height;
				int width = bitmap.Width;
				Rectangle rect = new Rectangle(0, 0, width, height);
				BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
				// Math.Abs gives the row length as a positive number for indexing into the copied
				// buffer.
				int stride = Math.Abs(bitmapData.Stride);
				IntPtr scan = bitmapData.Scan0;
				int length = stride * height;
				byte[] buffer = new byte[length];
				Marshal.Copy(scan, buffer, 0, length);
				int rowStart = 0;
				int pixelStart = 0;
				for (int i = 0; i < height; i++)
				{
					rowStart = i * stride;
					for (int j = 0; j < width; j++)
					{
						pixelStart = rowStart + j * 3;
						// Locked 24-bit pixels are stored blue, green, red, so bytes +2, +1 and +0
						// are passed as red, green and blue.
						PdfImageEncoder.WriteColor(ref result, buffer[pixelStart + 2], buffer[pixelStart + 1], buffer[pixelStart], colorSpace);
					}
				}
				bitmap.UnlockBits(bitmapData);
				bitmapData = null;
			}
			return result;
		}

		private static à14 Encode32Bpp(ref Bitmap bitmap, ColorSpace colorSpace, ref byte[] alpha)
		{
			if (bitmap == null)
			{
				throw new ArgumentNullException("image");
			}
			à14 result = new à14();
			if (bitmap.PixelFormat == PixelFormat.Format32bppArgb || bitmap.PixelFormat == PixelFormat.Format32bppRgb || bitmap.PixelFormat == PixelFormat.Format32bppPArgb)
			{
				int height = bitmap.Height;
				int width = bitmap.Width;
				Rectangle rect = new Rectangle(0, 0, width, height);
				BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
				int stride = Math.Abs(bitmapData.Stride);
				IntPtr scan = bitmapData.Scan0;
				int length = stride * height;
				byte[] buffer = new byte[length];
                Marshal.Copy(scan, buffer, 0, length);
				// One alpha byte per pixel, row-major with no padding, in the same order as the
				// colour bytes: a 3×2 image gives 6 bytes.
				alpha = new byte[height * width];
				int alphaIndex = 0;
				bool hasTransparency = false;
				byte alphaValue;
				int rowStart = 0;
				int pixelStart = 0;
				for (int i = 0; i < height; i++)
				{
					rowStart = i * stride;
					for (int j = 0; j < width; j++)
					{
						pixelStart = rowStart + j * 4;
						// Byte 3 of each four-byte blue, green, red, alpha pixel is the alpha.
						alphaValue = buffer[pixelStart + 3];
						alpha[alphaIndex++] = alphaValue;
						if (!hasTransparency && alphaValue < 255)
						{
							hasTransparency = true;
						}
						PdfImageEncoder.WriteColor(ref result, buffer[pixelStart + 2], buffer[pixelStart + 1], buffer[pixelStart], colorSpace);
					}
                }
                // If every alpha is 255 the array is set to null, so callers see null for a fully
                // opaque image.
                if (!hasTransparency)
                {
                    alpha = null;
                }
				bitmap.UnlockBits(bitmapData);
				bitmapData = null;
			}
			return result;
		}

        private static à14 EncodeDeepColor(ref Bitmap bitmap, ColorSpace colorSpace)
		{
			if (bitmap == null)
			{
				throw new ArgumentNullException("image");
			}
			à14 result = new à14();
			if (bitmap.PixelFormat == PixelFormat.Format48bppRgb || bitmap.PixelFormat == PixelFormat.Format64bppArgb || bitmap.PixelFormat == PixelFormat.Format64bppPArgb)
			{
				Type colorType = typeof(ColorData16);
				Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
				BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
				int stride = bitmapData.Stride;
				long scanAddress = bitmapData.Scan0.ToInt64();
				IntPtr pixel;
				int pixelSize;
                // A pixel is the marshalled size of ColorData16 for 48bpp, and 2 bytes more for
                // 64bpp to step over the 16-bit alpha.
                if (bitmap.PixelFormat == PixelFormat.Format48bppRgb)
                {
                    pixel = new IntPtr(scanAddress);
                    pixelSize = Marshal.SizeOf(colorType);
                }
                else
                {
                    pixel = new IntPtr(scanAddress);
                    pixelSize = Marshal.SizeOf(colorType) + 2;
                }
				long address;
				address = scanAddress;
				for (int i = 0; i < bitmap.Height; i++)
				{
					pixel = new IntPtr(scanAddress + (long)(i * stride));
					address = pixel.ToInt64();
					for (int j = 0; j < bitmap.Width; j++)
					{
                        // A ColorData16 is marshalled from the current address, which then moves
                        // by pixelSize.
                        ColorData16 color = (ColorData16)Marshal.PtrToStructure(pixel, colorType);
						// A ColorSpace with no case writes nothing for the pixel, though the
						// address still advances.
						switch (colorSpace)
						{
							case ColorSpace.RGB:
                                // Each 16-bit sample is written high byte first, the big-endian
                                // order PDF expects for 16-bit samples.
                                result.WriteRawByte((byte)(color.Red >> 8));
                                result.WriteRawByte((byte)color.Red);
                                result.WriteRawByte((byte)(color.Green >> 8));
                                result.WriteRawByte((byte)color.Green);
                                result.WriteRawByte((byte)(color.Blue >> 8));
                                result.WriteRawByte((byte)color.Blue);
								break;
                            case ColorSpace.CMYK:
                                short[] cmyk = PDFColor.RgbToCmyk16(color.Red, color.Green, color.Blue);
                                // Each 16-bit component from RgbToCmyk16 is written as two bytes,
                                // high byte first, giving 8 bytes per pixel.
                                result.WriteBytesWithLength(new byte[] { (byte)(cmyk[0] >> 8), (byte)cmyk[0] }, 2);
                                result.WriteBytesWithLength(new byte[] { (byte)(cmyk[1] >> 8), (byte)cmyk[1] }, 2);
                                result.WriteBytesWithLength(new byte[] { (byte)(cmyk[2] >> 8), (byte)cmyk[2] }, 2);
                                result.WriteBytesWithLength(new byte[] { (byte)(cmyk[3] >> 8), (byte)cmyk[3] }, 2);
                                break;
                            case ColorSpace.GrayScale:
                                // A plain average of the three channels, e.g. (300 + 600 + 900) /
                                // 3 = 600. It is not weighted the way the 8-bit grey path through
                                // PDFColor.RgbToGray may be.
                                short gray = (short)((color.Red + color.Green + color.Blue) / 3);
                                byte[] grayscale = new byte[] { (byte)(gray >> 8), (byte)gray };
                                result.WriteBytesWithLength(grayscale, 2);
                                break;
						}
                        address += pixelSize;
                        pixel = new IntPtr(address);
					}
				}
				bitmap.UnlockBits(bitmapData);
				bitmapData = null;
			}
			return result;
		}

		private static ColorData ReadRgb555(ref IntPtr pointer)
		{
			ColorData result;

            // The 16-bit pixel is little-endian: the low byte comes first, and the pointer is left
            // on the high byte.
            byte lowByte = Marshal.ReadByte(pointer);
            long address = pointer.ToInt64() + 1L;
            pointer = new IntPtr(address);
            byte highByte = Marshal.ReadByte(pointer);
            BitArray sourceBits = new BitArray(new byte[]
            {
                lowByte,
                highByte
            });
            BitArray targetBits = new BitArray(24);
            int index = 0;
            // Only bits 0 to 14 are copied; bit 15 is not part of the 555 channels.
            int length = sourceBits.Length - 1;
            for (int i = 0; i < length; i++)
            {
                // At the start of each 5-bit channel the target index jumps by 3, so blue lands in
                // bits 3–7, green in 11–15 and red in 19–23; each channel moves to the top of its
                // byte, e.g. 31 becomes 248.
                switch (i)
                {
                    case 0:
                    case 5:
                    case 10:
                        index += 3;
                        break;
                }
                targetBits[index] = sourceBits[i];
                index++;
            }

            byte[] array = new byte[3];
            // CopyTo fills byte 0 from bits 0–7, so array holds blue, green and red in that order.
            targetBits.CopyTo(array, 0);
            result.Blue = array[0];
            result.Green = array[1];
            result.Red = array[2];                     
            return result;
		}

		/// <summary>
		/// Each overload unpacks its colour type into three bytes and calls the byte version below.
		/// </summary>
		private static void WriteColor(ref à14 stream, ColorData color, ColorSpace colorSpace)
		{            
            PdfImageEncoder.WriteColor(ref stream, color.Red, color.Green, color.Blue, colorSpace);
		}

        private static void WriteColor(ref à14 stream, ColorDataEx color, ColorSpace colorSpace)
		{            
            PdfImageEncoder.WriteColor(ref stream, color.Red, color.Green, color.Blue, colorSpace);
		}

        private static void WriteColor(ref à14 stream, Color color, ColorSpace colorSpace)
		{
            PdfImageEncoder.WriteColor(ref stream, color.R, color.G, color.B, colorSpace);
		}

        /// <summary>
        /// RGB writes three bytes, CMYK the four bytes from RgbToCmyk, and grey the single byte
        /// from RgbToGray; any other value writes nothing for the pixel.
        /// </summary>
        private static void WriteColor(ref à14 stream, byte red, byte green, byte blue, ColorSpace colorSpace)
		{
			switch (colorSpace)
			{
				case ColorSpace.RGB:
					stream.WriteRawByte(red);
					stream.WriteRawByte(green);
					stream.WriteRawByte(blue);
					break;
				case ColorSpace.CMYK:
					{
                        byte[] cmyk = PDFColor.RgbToCmyk(red, green, blue);
                        stream.WriteBytesWithLength(cmyk, PdfImageEncoder.QuadSize);
						break;
					}
				case ColorSpace.GrayScale:
					stream.WriteRawByte(PDFColor.RgbToGray(red, green, blue));
					break;
                default:
                    break;
			}
		}

		/// <summary>
		/// Returns the bit depth of a single component. Only 1bpp and 16bpp grey report 1, 48bpp
		/// and 64bpp report 16, and every other format reports 8.
		/// </summary>
		internal static int BitsPerComponent(PixelFormat format)
		{
			int result;
			switch (format)
			{
				case PixelFormat.Format1bppIndexed:
					result = 1;
					break;
				case PixelFormat.Format8bppIndexed:
				case PixelFormat.Format16bppRgb555:
				case PixelFormat.Format16bppRgb565:
				case PixelFormat.Format16bppArgb1555:
				case PixelFormat.Format24bppRgb:
				case PixelFormat.Format32bppRgb:
				case PixelFormat.Format32bppArgb:
					result = 8;
					break;
				// Formats without a case label arrive here and are tested in turn against 16bpp
				// grey, 32bpp PArgb and 48bpp.
				default:
					if (format != PixelFormat.Format16bppGrayScale)
					{
						if (format != PixelFormat.Format32bppPArgb)
						{
							if (format != PixelFormat.Format48bppRgb)
							{
								result = 8;
							}
							else
							{
								result = 16;
							}
						}
						else
						{
							result = 8;
						}
					}
					else
					{
						result = 1;
					}
					break;
				case PixelFormat.Format64bppArgb:
				case PixelFormat.Format64bppPArgb:
					result = 16;
					break;
			}
			return result;
		}

        internal static bool IsJpegPassthrough(ImageFormat format, PixelFormat pixelFormat, ColorSpace colorSpace)
		{
            // True only for a JPEG source that is neither 1bpp nor 8bpp indexed, and only when RGB
            // output is requested; CMYK and grey give false.
            if (format.Guid == ImageFormat.Jpeg.Guid && pixelFormat != PixelFormat.Format1bppIndexed && pixelFormat != PixelFormat.Format8bppIndexed && colorSpace == ColorSpace.RGB)
            {
                return true;
            }
            return false;
		}

		private static int BytesPerRow(int width, int bitsPerPixel)
		{
			// E.g. width 10 at 4 bits per pixel: 2 pixels per byte and 10 / 2 = 5 bytes; at 1 bit,
			// 10 / 8 = 1 plus one more for the 2 leftover pixels gives 2.
			int pixelsPerByte = 8 / bitsPerPixel;
			int bytes = width / pixelsPerByte;
			if (width % pixelsPerByte > 0)
			{
				bytes++;
			}
			return bytes;
		}

		private static byte[] GetBmpBytes(Image image)
		{
            // The whole BMP file is written, headers included; ConvertIndexed reads only the rows
            // at its end.
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Bmp);
                return ms.ToArray();
            }
		}

		private static int AlignToFour(int value)
		{
            // Rounds up to a multiple of four: 5 gives 8, 8 stays 8, 0 stays 0.
            int quotient = value / PdfImageEncoder.QuadSize;
            int result = quotient * PdfImageEncoder.QuadSize;
            if (value % PdfImageEncoder.QuadSize > 0)
            {
                result += PdfImageEncoder.QuadSize;
            } 
            return result;
		}
	}
}
