namespace solroRio.PDFWriter
{
	using System;
	using System.IO;

	// Compiled with the rest of the library: PdfStreamWriter belongs to it.
	internal partial class ZDeflaterOutputStream
	{
		/// <summary>
		/// Writes the zlib data into a PDF output buffer (the memory writer of a stream object).
		/// </summary>
		internal ZDeflaterOutputStream(PdfStreamWriter output, int level)
			: this(new WriterSink(output), level)
		{
		}

		/// <summary>
		/// Hands the bytes written to it on to a PdfStreamWriter at its current position.
		/// </summary>
		private sealed class WriterSink : Stream
		{
			private PdfStreamWriter writer;

			internal WriterSink(PdfStreamWriter writer)
			{
				this.writer = writer;
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				if (offset != 0)
				{
					byte[] part = new byte[count];
					Array.Copy(buffer, offset, part, 0, count);
					buffer = part;
				}
				this.writer.WriteBytesWithLength(buffer, count);
			}

			public override void WriteByte(byte value)
			{
				this.writer.WriteRawByte(value);
			}

			public override bool CanRead
			{
				get { return false; }
			}

			public override bool CanSeek
			{
				get { return false; }
			}

			public override bool CanWrite
			{
				get { return true; }
			}

			public override long Length
			{
				get { return this.writer.Position; }
			}

			public override long Position
			{
				get { return this.writer.Position; }
				set { throw new NotSupportedException(); }
			}

			public override void Flush()
			{
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				throw new NotSupportedException();
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				throw new NotSupportedException();
			}

			public override void SetLength(long value)
			{
				throw new NotSupportedException();
			}
		}
	}
}
