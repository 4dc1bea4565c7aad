/*
 * Serves bytes from an in-memory array through the ReaderBase interface. Position is the index of
 * the last byte returned, so it starts at -1. ReadRawByte steps forward then reads, UnreadByte and
 * SetPendingByte step back one, and Seek sets the index directly.
 */
using solroRio.PDFWriter;

namespace solroRio.PDFWriter
{
	internal class ByteArrayReader : ReaderBase
	{
		private byte[] buffer;

		internal new byte[] ReadDouble()
		{
			return this.buffer;
		}

		internal override int GetPosition()
		{
			return this.Position;
		}

		internal override int GetLength()
		{
			return this.buffer.Length;
		}

		internal override void UnreadByte(int value)
		{
			if (value != -1 && this.Position > -1)
			{
				this.Position--;
			}
		}

		internal override void SetPendingByte(byte value)
		{
			if (this.Position > -1)
			{
				this.Position--;
			}
		}

		internal override int ReadRawByte()
		{
			// Reads only while a next index exists. With 3 bytes and Position 2, the test 3 < 3
			// fails, so -1 is returned and Position stays put.
			if (this.Position + 1 < this.GetLength())
			{
				this.Position++;
				return (int)this.buffer[this.Position];
			}
			return -1;
		}

		internal override void Seek(int position)
		{
			this.Position = position;
		}

		internal override void Close()
		{
			this.buffer = null;
			this.Position = -1;
		}

		internal override void CopyRangeTo(PdfStreamWriter writer, int offset, int length)
		{
			// A range that is out of bounds writes nothing and reports nothing.
			if (offset < 0 || offset > this.GetLength() - 1 || offset + length > this.GetLength())
			{
				return;
			}
			writer.WriteBytesAt(this.buffer, offset, length);
		}

		internal ByteArrayReader(byte[] data)
		{
			this.Position = -1;
			this.buffer = data;
		}
	}
}
