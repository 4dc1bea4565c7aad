using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Builds the sample stream of a bilevel (1 bit per pixel) image.
	/// </summary>
	internal static class BitmapBuilder
	{
		/// <summary>
		/// The packed rows (leftmost pixel in the most significant bit, (width + 7) / 8 bytes a
		/// row, top row first) as a Flate-compressed sample stream.
		/// </summary>
		internal static à14 b(byte[] rows, int width, int height)
		{
			int rowBytes = (width + 7) / 8;
			int count = rowBytes * height;
			if (rows.Length < count)
			{
				count = rows.Length;
			}
			à14 result = new à14();
			result.WriteBytesWithLength(rows, count);
			if (count > 0)
			{
				result.Compress();
			}
			return result;
		}

		/// <summary>
		/// The rows of a 1 bit per pixel image ((width + 7) / 8 bytes a row, as raw image samples
		/// come) as an uncompressed sample stream; missing bytes stay 0.
		/// </summary>
		internal static à14 ConvertToBilvelBinaryImage(byte[] bytes, int width, int height)
		{
			int count = ((width + 7) / 8) * height;
			byte[] rows = new byte[count];
			System.Array.Copy(bytes, rows, System.Math.Min(count, bytes.Length));
			à14 result = new à14();
			result.WriteBytesWithLength(rows, count);
			return result;
		}
	}
}
