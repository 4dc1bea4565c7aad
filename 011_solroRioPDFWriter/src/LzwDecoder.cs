/*
 * Decodes LZW-compressed bytes into a stream. Decode pulls variable-width codes from the input
 * through ReadCode, looks each up in a string table and writes the string to the output.
 * InitializeTable resets the table to 256 single-byte entries and a 9-bit width, both at the start
 * and at every clear code (256). AddEntry and AddEntryWithSuffix grow the table and widen codes to
 * 10, 11 and 12 bits. Running out of input ends decoding as if code 257 had been read.
 */
namespace solroRio.PDFWriter
{
	using System;
	using System.IO;

	internal class LzwDecoder
	{
		private byte[] data;

		private Stream output;

		private int position;

		private byte[][] table;

		private int nextCode;

		private int bitBuffer;

		private int bitCount;

		/// <summary>
		/// Indexed by codeLength - 9, so a 9-bit code is masked with 511 and a 12-bit code with
		/// 4095.
		/// </summary>
		internal int[] codeMasks = new int[]
		{
			511,
			1023,
			2047,
			4095
		};

		private int codeLength = 9;

		internal LzwDecoder()
		{
		}

		internal void Decode(byte[] data, Stream output)
		{
			// Input starting with bytes 0 then 1 is refused before any decoder state is touched.
			if (data.Length > 1 && data[0] == 0 && data[1] == 1)
			{
				throw new Exception("TIFF 5.0-style LZW compression is not supported!");
			}
			this.InitializeTable();
			this.data = data;
			this.output = output;
			this.position = 0;
			this.bitBuffer = 0;
			this.bitCount = 0;
			int code;
			int previous = 0;
			while ((code = this.ReadCode()) != 257)
			{
				if (code == 256)
				{
					this.InitializeTable();
					code = this.ReadCode();
					// After a clear code, the first code must already be in the table; anything
					// else, or end of data, simply ends decoding.
					if (code == 257 || code >= this.nextCode || this.table[code] == null)
					{
						return;
					}
					this.WriteOutput(this.table[code]);
					previous = code;
				}
				else if (code < this.nextCode)
				{
					byte[] entry = this.table[code];
					if (entry == null)
					{
						return;
					}
					this.WriteOutput(entry);
					// A known code adds the previous string plus this string's first byte, e.g.
					// previous AB and current C adds ABC.
					this.AddEntryWithSuffix(this.table[previous], entry[0]);
					previous = code;
				}
				else
				{
					// A code equal to nextCode names the entry being built right now: its string
					// is the previous string plus that string's own first byte, so previous AB
					// gives ABA.
					if (code > this.nextCode || this.table[previous] == null)
					{
						return;
					}
					byte[] entry = this.table[previous];
					entry = this.AppendByte(entry, entry[0]);
					this.WriteOutput(entry);
					this.AddEntry(entry);
					previous = code;
				}
			}
		}

		internal void InitializeTable()
		{
			this.table = new byte[8192][];
			for (int i = 0; i < 256; i++)
			{
				this.table[i] = new byte[1];
				this.table[i][0] = (byte)i;
			}
			// 258 is the first free code, because 256 and 257 are the clear and end-of-data codes.
			this.nextCode = 258;
			this.codeLength = 9;
		}

		internal void WriteOutput(byte[] bytes)
		{
			this.output.Write(bytes, 0, bytes.Length);
		}

		internal void AddEntryWithSuffix(byte[] prefix, byte suffix)
		{
			if (this.nextCode >= this.table.Length)
			{
				return;
			}
			int length = prefix.Length;
			byte[] array = new byte[length + 1];
			Array.Copy(prefix, 0, array, 0, length);
			array[length] = suffix;
			this.table[this.nextCode++] = array;
			// Widths switch one code early, at 511, 1023 and 2047 entries rather than at 512, 1024
			// and 2048.
			if (this.nextCode == 511)
			{
				this.codeLength = 10;
				return;
			}
			if (this.nextCode == 1023)
			{
				this.codeLength = 11;
				return;
			}
			if (this.nextCode == 2047)
			{
				this.codeLength = 12;
			}
		}

		internal void AddEntry(byte[] entry)
		{
			if (this.nextCode >= this.table.Length)
			{
				return;
			}
			this.table[this.nextCode++] = entry;
			if (this.nextCode == 511)
			{
				this.codeLength = 10;
				return;
			}
			if (this.nextCode == 1023)
			{
				this.codeLength = 11;
				return;
			}
			if (this.nextCode == 2047)
			{
				this.codeLength = 12;
			}
		}

		internal byte[] AppendByte(byte[] prefix, byte suffix)
		{
			int length = prefix.Length;
			byte[] array = new byte[length + 1];
			Array.Copy(prefix, 0, array, 0, length);
			array[length] = suffix;
			return array;
		}

		internal int ReadCode()
		{
			int result;
			try
			{
				this.bitBuffer = (this.bitBuffer << 8 | (int)(this.data[this.position++] & 255));
				this.bitCount += 8;
				// Fewer than 8 spare bits are ever carried over, so a second byte is needed only
				// when the width isn't reached yet; e.g. 0 spare plus 8 gives 8, short of 9, while
				// 7 spare plus 8 gives 15, enough for any width.
				if (this.bitCount < this.codeLength)
				{
					this.bitBuffer = (this.bitBuffer << 8 | (int)(this.data[this.position++] & 255));
					this.bitCount += 8;
				}
				// Takes the newest codeLength bits of the bitCount buffered ones; older bits above
				// them are masked off.
				int code = this.bitBuffer >> this.bitCount - this.codeLength & this.codeMasks[this.codeLength - 9];
				this.bitCount -= this.codeLength;
				result = code;
			}
			catch
			{
				result = 257;
			}
			return result;
		}
	}
}
