/*
 * Reads font file bytes from a Stream, exposing its length and position as int values.
 */
using System;
using System.IO;

namespace solroRio.PDFWriter
{
	internal class StreamFontSource: FontFileSource
	{
		private Stream stream;

		internal StreamFontSource(Stream stream)
		{
			this.stream = stream;
		}

		internal override int Length
		{
			get
			{
				return (int)this.stream.Length;
			}
		}

		internal override int Position
		{
			get
			{
				return (int)this.stream.Position;
			}
			set
			{
				this.stream.Position = (long)value;
			}
		}

		internal override byte ReadByte()
		{
			return (byte)this.stream.ReadByte();
		}

		internal override byte[] ReadBytes(int count)
		{
			// Rejects reads that would run past the end: with Length 10 and count 4, Position must
			// be 0 to 6.
			if (this.Position < 0 || this.Position >= this.Length - count + 1)
			{
				throw new Exception("Error in reading FontFile");
			}
			byte[] buffer = new byte[count];
			int num = 0;
			// Read may return fewer bytes than asked, so it loops until count bytes are filled.
			while (num < count)
			{
				num += this.stream.Read(buffer, num, count - num);
			}
			return buffer;
		}
	}
}
