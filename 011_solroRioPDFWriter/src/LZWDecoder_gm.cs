/*
 * Decodes LZW data as used by the PDF LZWDecode filter and writes the decoded bytes to a stream.
 * Decode_gm pulls variable-width codes from NextCode_gm, where code 256 resets the table and 257
 * ends the data. Each new entry in the 8192-slot table advances tableIndex_pm. Reaching 511, 1023
 * and 2047 widens codes to 10, 11 and 12 bits, one entry before each width is exhausted.
 */
using System;

namespace solroRio.PDFWriter
{
	internal class LZWDecoder_gm
	{
		private byte[] input_pm;
		private System.IO.Stream output_pm;
		private int srcIndex_pm;
		private byte[][] stringTable_pm;
		private int tableIndex_pm;
		private int bitsToGet_pm = 9;
		private int nextData_pm = 0;
		private int nextBits_pm = 0;
		/// <summary>
		/// Masks for 9 to 12-bit codes, indexed by bitsToGet_pm - 9.
		/// </summary>
		internal int[] andTable_gm = new int[]
		{
			511,
			1023,
			2047,
			4095
		};
		internal void Decode_gm(byte[] data_pm, System.IO.Stream output_pm)
		{
			if (data_pm.Length >= 2 && data_pm[0] == 0 && data_pm[1] == 1)
			{
				throw new System.Exception("TIFF 5.0-style LZW compression is not supported!");
			}
			this.InitializeStringTable_gm();
			this.input_pm = data_pm;
			this.output_pm = output_pm;
			this.srcIndex_pm = 0;
			this.nextData_pm = 0;
			this.nextBits_pm = 0;
			int oldCode = 0;
			int code;
			while ((code = this.NextCode_gm) != 257)
			{
				if (code == 256)
				{
					this.InitializeStringTable_gm();
					code = this.NextCode_gm;
					// After a reset the first code must already be in the table; 257 or an unknown
					// code stops decoding.
					if (code == 257 || this.stringTable_pm[code] == null)
					{
						break;
					}
					this.WriteString_gm(this.stringTable_pm[code]);
					oldCode = code;
				}
				else
				{
					// For a known code, its string is written and the previous string plus this
					// one's first byte is added. For example, previous "A" and current "B" add
					// "AB".
					if (code < this.tableIndex_pm)
					{
						byte[] array = this.stringTable_pm[code];
						this.WriteString_gm(array);
						this.AddStringToTable_gm(this.stringTable_pm[oldCode], array[0]);
						oldCode = code;
					}
					else
					{
						// A code equal to the next free slot stands for the previous string plus
						// its own first byte, so previous "AB" gives "ABA". Any higher code, or a
						// missing previous string, stops decoding.
						if (code > this.tableIndex_pm || this.stringTable_pm[oldCode] == null)
						{
							break;
						}
						byte[] array = this.stringTable_pm[oldCode];
						array = this.ComposeString_gm(array, array[0]);
						this.WriteString_gm(array);
						this.AddStringToTable_gm(array);
						oldCode = code;
					}
				}
			}
		}
		internal void InitializeStringTable_gm()
		{
			this.stringTable_pm = new byte[8192][];
			for (int i = 0; i < 256; i++)
			{
				this.stringTable_pm[i] = new byte[1];
				this.stringTable_pm[i][0] = (byte)i;
			}
			this.tableIndex_pm = 258;
			this.bitsToGet_pm = 9;
		}
		internal void WriteString_gm(byte[] str)
		{
			this.output_pm.Write(str, 0, str.Length);
		}
		internal void AddStringToTable_gm(byte[] oldstring_pm, byte newstring_pm)
		{
			// Once all 8192 slots are used, no more entries are added and the width stays at 12
			// bits.
			if (this.tableIndex_pm >= this.stringTable_pm.Length)
			{
				return;
			}
			int length = oldstring_pm.Length;
			byte[] array = new byte[length + 1];
			System.Array.Copy(oldstring_pm, 0, array, 0, length);
			array[length] = newstring_pm;
			this.stringTable_pm[this.tableIndex_pm++] = array;
			if (this.tableIndex_pm == 511)
			{
				this.bitsToGet_pm = 10;
				return;
			}
			if (this.tableIndex_pm == 1023)
			{
				this.bitsToGet_pm = 11;
				return;
			}
			if (this.tableIndex_pm == 2047)
			{
				this.bitsToGet_pm = 12;
			}
		}
		internal void AddStringToTable_gm(byte[] str)
		{
			if (this.tableIndex_pm >= this.stringTable_pm.Length)
			{
				return;
			}
			this.stringTable_pm[this.tableIndex_pm++] = str;
			if (this.tableIndex_pm == 511)
			{
				this.bitsToGet_pm = 10;
				return;
			}
			if (this.tableIndex_pm == 1023)
			{
				this.bitsToGet_pm = 11;
				return;
			}
			if (this.tableIndex_pm == 2047)
			{
				this.bitsToGet_pm = 12;
			}
		}
		internal byte[] ComposeString_gm(byte[] oldstring_pm, byte newstring_pm)
		{
			int length = oldstring_pm.Length;
			byte[] array = new byte[length + 1];
			System.Array.Copy(oldstring_pm, 0, array, 0, length);
			array[length] = newstring_pm;
			return array;
		}
		internal int NextCode_gm
		{
			get
			{
				int result;
				try
				{
					// Bytes are shifted into nextData_pm MSB-first until at least bitsToGet_pm
					// bits are pending. With 9-bit codes, bytes 0x80 0x40 give 0x8040 >> 7 & 511 =
					// 256, leaving 7 bits pending.
					this.nextData_pm = (this.nextData_pm << 8) | (this.input_pm[this.srcIndex_pm++] & 255);
					this.nextBits_pm += 8;
					if (this.nextBits_pm < this.bitsToGet_pm)
					{
						this.nextData_pm = (this.nextData_pm << 8) | (this.input_pm[this.srcIndex_pm++] & 255);
						this.nextBits_pm += 8;
					}
					int code = this.nextData_pm >> this.nextBits_pm - this.bitsToGet_pm & this.andTable_gm[this.bitsToGet_pm - 9];
					this.nextBits_pm -= this.bitsToGet_pm;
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
}
