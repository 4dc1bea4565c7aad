namespace solroRio.PDFWriter
{
	using System;
	using System.IO;
	using System.IO.Compression;

	/// <summary>
	/// Writes zlib data (RFC 1950: a two-byte header, deflate data, the Adler-32 of the input) for
	/// FlateDecode streams. The deflate data comes from the framework's DeflateStream; level 0
	/// stores, 1 to 3 compress fast, any other level (the default -1 included) compresses best.
	/// </summary>
	internal partial class ZDeflaterOutputStream : Stream
	{
		private Stream output;
		private DeflateStream deflater;
		private Adler32 checksum = new Adler32();
		private long adler = 1;
		private bool finished;

		internal ZDeflaterOutputStream(Stream output, int level)
		{
			this.output = output;
			CompressionLevel compression;
			int levelFlag;
			if (level == 0)
			{
				compression = CompressionLevel.NoCompression;
				levelFlag = 0;
			}
			else if (level >= 1 && level <= 3)
			{
				compression = CompressionLevel.Fastest;
				levelFlag = level == 1 ? 0 : 1;
			}
			else
			{
				compression = CompressionLevel.Optimal;
				levelFlag = (level == -1 || level == 6) ? 2 : (level < 6 ? 1 : 3);
			}
			// CMF 0x78: deflate with a 32K window. FLG holds the level and makes CMF*256+FLG a
			// multiple of 31; no preset dictionary.
			int cmf = 0x78;
			int flg = levelFlag << 6;
			flg += 31 - ((cmf * 256 + flg) % 31);
			output.WriteByte((byte)cmf);
			output.WriteByte((byte)flg);
			this.deflater = new DeflateStream(output, compression, true);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (this.finished)
			{
				throw new InvalidOperationException("The zlib stream is finished.");
			}
			this.adler = this.checksum.adler32(this.adler, buffer, offset, count);
			this.deflater.Write(buffer, offset, count);
		}

		/// <summary>
		/// Ends the deflate data and writes the Adler-32 trailer. The output stream stays open.
		/// </summary>
		internal void Finish()
		{
			if (this.finished)
			{
				return;
			}
			this.finished = true;
			this.deflater.Dispose();
			this.output.WriteByte((byte)(this.adler >> 24));
			this.output.WriteByte((byte)(this.adler >> 16));
			this.output.WriteByte((byte)(this.adler >> 8));
			this.output.WriteByte((byte)this.adler);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.Finish();
			}
			base.Dispose(disposing);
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
			get { return !this.finished; }
		}

		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override void Flush()
		{
			this.output.Flush();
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

	/// <summary>
	/// Reads zlib data (RFC 1950) from a stream: checks the two-byte header and inflates the deflate
	/// data after it with the framework's DeflateStream. The Adler-32 trailer is not checked (the
	/// deflate reader buffers past the end of the data). Closing it closes the input.
	/// </summary>
	internal class ZInflaterInputStream : Stream
	{
		private Stream input;
		private DeflateStream inflater;

		internal ZInflaterInputStream(Stream input)
		{
			this.input = input;
		}

		private void ReadHeader()
		{
			int cmf = this.input.ReadByte();
			int flg = this.input.ReadByte();
			if (cmf < 0 || flg < 0)
			{
				throw new EndOfStreamException("The zlib header is missing.");
			}
			if ((cmf & 0x0F) != 8 || ((cmf << 8) | flg) % 31 != 0)
			{
				throw new InvalidDataException("The zlib header is not valid.");
			}
			if ((flg & 0x20) != 0)
			{
				throw new InvalidDataException("A zlib preset dictionary is not supported.");
			}
			this.inflater = new DeflateStream(this.input, CompressionMode.Decompress, false);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (this.inflater == null)
			{
				this.ReadHeader();
			}
			return this.inflater.Read(buffer, offset, count);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.inflater != null)
				{
					this.inflater.Dispose();
				}
				else
				{
					this.input.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public override bool CanRead
		{
			get { return true; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override void Flush()
		{
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}
	}
}
