using System;
using System.IO;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Writes straight to the wrapped stream, so Position is the stream's current length.
	/// </summary>
	public class StreamOutputStream : PdfStreamWriter
	{
		private Stream stream;

		public StreamOutputStream(Stream stream)
		{
			this.stream = stream;
		}

		public override long Position
		{
			get { return this.stream.Length; }
		}

		public override void writeStreamByte(byte value)
		{
			this.stream.WriteByte(value);
		}

		/// <summary>
		/// Overwrites from position, then seeks back to the end so later writes append.
		/// </summary>
		internal override void WriteBytesAt(byte[] data, int position, int length)
		{
			if (data == null || position < 0 || length < 0 || data.Length < length)
			{
				throw new ArgumentException("WriteBytesAt");
			}
			this.stream.Seek(position, SeekOrigin.Begin);
			this.stream.Write(data, 0, length);
			this.stream.Seek(0, SeekOrigin.End);
		}

		/// <summary>
		/// Reads back written bytes and returns to the end, so writes that follow append.
		/// </summary>
		internal override byte[] getTableData(int offset, int length)
		{
			byte[] data = new byte[length];
			this.stream.Seek(offset, SeekOrigin.Begin);
			int read = 0;
			while (read < length)
			{
				int n = this.stream.Read(data, read, length - read);
				if (n <= 0)
				{
					break;
				}
				read += n;
			}
			this.stream.Seek(0, SeekOrigin.End);
			return data;
		}

		public void Flush()
		{
			this.stream.Flush();
		}
	}
}
