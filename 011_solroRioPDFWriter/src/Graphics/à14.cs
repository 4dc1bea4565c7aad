using System;

namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// A content stream: page, form or appearance operators (and encoded image samples) gathered
	/// in memory, one operator line at a time, then optionally Flate-compressed and written as the
	/// body of a stream object.
	/// </summary>
	public class à14 : MemoryStreamWriter
	{
		public à14()
		{
		}

		/// <summary>
		/// Wraps count bytes that are already encoded (a JPEG file, for example).
		/// </summary>
		public à14(byte[] data, int count) : base(count)
		{
			this.WriteBytesWithLength(data, count);
		}

		/// <summary>
		/// Copies count bytes of data, from offset on, to position in this stream (the end of it,
		/// when position is Length).
		/// </summary>
		internal void CopyFrom(byte[] data, int offset, int position, int count)
		{
			if (count <= 0)
			{
				return;
			}
			byte[] part = data;
			if (offset != 0)
			{
				part = new byte[count];
				Array.Copy(data, offset, part, 0, count);
			}
			this.WriteBytesAt(part, position, count);
		}

		/// <summary>
		/// Appends another content stream's bytes.
		/// </summary>
		internal void CopyFrom(à14 other)
		{
			if (other != null && other.Position > 0)
			{
				this.WriteBytesWithLength(other.Buffer, (int)other.Position);
			}
		}

		/// <summary>
		/// Flips every bit written so far (bilevel samples: black and white swap).
		/// </summary>
		internal void Invert()
		{
			for (int i = 0; i < this.size; i++)
			{
				this.buffer[i] = (byte)~this.buffer[i];
			}
		}

		/// <summary>
		/// Writes the "stream ... endstream" body to output, encrypted for the object when an
		/// encryption is given. The dictionary before it gives Length (and the filter when
		/// Compressed).
		/// </summary>
		internal void WriteStream(PdfStreamWriter output, int objectNumber, PdfEncryption encryption)
		{
			output.WriteLine("stream");
			byte[] data = this.Buffer;
			int count = (int)this.Position;
			if (encryption != null)
			{
				data = encryption.EncryptStream(objectNumber, 0, data, count, true);
				count = data.Length;
			}
			output.WriteBytesWithLength(data, count);
			output.WriteLine();
			output.WriteLine("endstream");
		}
	}
}
