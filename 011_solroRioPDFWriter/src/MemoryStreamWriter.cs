using System;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Growable in-memory output. Position counts the bytes written; Buffer is the whole backing
	/// array, which can be longer than that until Flush trims it. Content gives the written bytes.
	/// </summary>
	public class MemoryStreamWriter : PdfStreamWriter
	{
		protected int size;
		protected byte[] buffer;
		private bool compressed;

		public MemoryStreamWriter()
		{
			this.size = 0;
			this.buffer = new byte[1024];
		}

		public MemoryStreamWriter(long capacity)
		{
			this.size = 0;
			if (capacity < 1024)
			{
				capacity = 1024;
			}
			this.buffer = new byte[capacity];
		}

		public override long Position
		{
			get { return this.size; }
		}

		/// <summary>
		/// The number of bytes held (the same as Position: a memory writer always appends).
		/// </summary>
		public long Length
		{
			get { return this.size; }
		}

		/// <summary>
		/// The backing array; only the first Length bytes are data.
		/// </summary>
		public byte[] Buffer
		{
			get { return this.buffer; }
		}

		/// <summary>
		/// The written bytes: the backing array itself once Flush has trimmed it, else a copy.
		/// </summary>
		public byte[] Content
		{
			get
			{
				if (this.buffer.Length == this.size)
				{
					return this.buffer;
				}
				byte[] content = new byte[this.size];
				Array.Copy(this.buffer, content, this.size);
				return content;
			}
		}

		/// <summary>
		/// True once the content has been replaced by its Flate-compressed form.
		/// </summary>
		public bool Compressed
		{
			get { return this.compressed; }
			set { this.compressed = value; }
		}

		public override void writeStreamByte(byte value)
		{
			this.EnsureCapacity(this.size);
			this.buffer[this.size] = value;
			this.size++;
		}

		internal override void WriteBytesAt(byte[] data, int position, int length)
		{
			if (data == null || position < 0 || length < 0 || data.Length < length)
			{
				throw new ArgumentException("WriteBytesAt");
			}
			// Writes inside the written range overwrite bytes and leave the size unchanged.
			this.EnsureCapacity(position + length);
			Array.Copy(data, 0, this.buffer, position, length);
			if (position + length > this.size)
			{
				this.size = position + length;
			}
		}

		internal override byte[] getTableData(int offset, int length)
		{
			byte[] result = new byte[length];
			Array.Copy(this.buffer, offset, result, 0, length);
			return result;
		}

		/// <summary>
		/// Grows to the larger of twice the length or twice the request when the request reaches
		/// the array length; only the written bytes are carried over.
		/// </summary>
		private void EnsureCapacity(long required)
		{
			if (required < this.buffer.Length)
			{
				return;
			}
			long newSize = 2 * this.buffer.LongLength;
			newSize = newSize < required * 2 ? required * 2 : newSize;
			byte[] newBuffer = new byte[newSize];
			Array.Copy(this.buffer, newBuffer, this.size);
			this.buffer = newBuffer;
		}

		/// <summary>
		/// Shrinks the backing array to exactly the written bytes.
		/// </summary>
		public void Flush()
		{
			byte[] old = this.buffer;
			this.buffer = new byte[this.size];
			Array.Copy(old, 0, this.buffer, 0, this.size);
		}

		/// <summary>
		/// Drops at most one trailing end-of-line byte.
		/// </summary>
		internal void TrimEndOfLine()
		{
			if (this.size > 0 && (this.buffer[this.size - 1] == 10 || this.buffer[this.size - 1] == 13))
			{
				this.size--;
			}
		}

		/// <summary>
		/// Replaces the content by its Flate-compressed form (once) and marks it Compressed.
		/// </summary>
		public void Compress()
		{
			if (this.compressed)
			{
				return;
			}
			MemoryStreamWriter deflated = Helper.CompressBytes(this.buffer, this.size);
			this.buffer = deflated.buffer;
			this.size = deflated.size;
			this.compressed = true;
		}

		/// <summary>
		/// Empties the writer for reuse.
		/// </summary>
		public void Clear()
		{
			this.size = 0;
			this.compressed = false;
		}
	}
}
