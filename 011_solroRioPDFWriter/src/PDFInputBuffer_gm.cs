/*
 * Base reader over a byte source that adds a one-byte push-back and typed reads on top of the
 * subclass's Read_gm, Seek_gm and CharPos_gm. MoveBack_gm stores a single byte for the subclass to
 * return first; a second push-back before reading overwrites the first. Multi-byte reads assemble
 * values little-endian unless isBigEndian_gm is set, and throw EndOfStreamException if any byte is
 * missing.
 */
using System;
using System.Text;
using System.IO;

namespace solroRio.PDFWriter
{
	public abstract class PDFInputBuffer_gm
	{
		protected bool isBack_gm = false;
		protected byte back_gm;
		internal bool isBigEndian_gm;
		internal int charPos_gm;
		internal abstract int CharPos_gm
		{
			get;
		}
		internal abstract int Length_gm
		{
			get;
		}
		internal PDFInputBuffer_gm()
		{
			isBigEndian_gm = false;
		}
		internal abstract int Read_gm();
		internal int Peek_gm()
		{
			int ch = Read_gm();
			if (ch != -1)
			{
				MoveBack_gm((byte)ch);
			}
			return ch;
		}
		/// <summary>
		/// Ignores -1, so callers can push back an end-of-input result without checking it.
		/// </summary>
		internal virtual void MoveBack_gm(int ch)
		{
			if (ch != -1)
			{
				MoveBack_gm((byte)ch);
			}
		}
		internal virtual void MoveBack_gm(byte b)
		{
			back_gm = b;
			isBack_gm = true;
		}
		/// <summary>
		/// Reads up to size_gm bytes, one char per byte; the result is shorter if the input ends
		/// first.
		/// </summary>
		internal string ReadString_gm(int size_gm)
		{
			StringBuilder stringBuilder = new StringBuilder();
			while (size_gm-- > 0)
			{
				int ch = Read_gm();
				if (ch == -1)
				{
					break;
				}
				stringBuilder.Append((char)ch);
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// CR, LF or CRLF ends a line and is not included. After a lone CR, the next byte is pushed
		/// back, so "ab\r\ncd" gives "ab" and then "cd".
		/// </summary>
		internal string ReadLine_gm()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int ch;
			while ((ch = Read_gm()) != -1)
			{
				if (ch == 13)
				{
					ch = Read_gm();
					if (ch != 10)
					{
						MoveBack_gm(ch);
					}
					break;
				}
				if (ch == 10)
				{
					break;
				}
				stringBuilder.Append((char)ch);
			}
			return stringBuilder.ToString();
		}
		internal abstract void Seek_gm(int pos);
		/// <summary>
		/// A pushed-back byte counts as one skipped byte, and the seek stops at Length_gm. With a
		/// pushed-back byte, len 5, position 10 and length 12, this returns 2 + 1 = 3.
		/// </summary>
		internal int SkipBytes_gm(int len)
		{
			if (len <= 0)
			{
				return 0;
			}
			int skipped = 0;
			if (isBack_gm)
			{
				isBack_gm = false;
				if (len == 1)
				{
					return 1;
				}
				len--;
				skipped = 1;
			}
			int cpos = CharPos_gm;
			int end = cpos + len;
			if (end > Length_gm)
			{
				end = Length_gm;
			}
			Seek_gm(end);
			return end - cpos + skipped;
		}
		internal bool ReadBool_gm()
		{
			int ch = Read_gm();
			if (ch < 0)
			{
				throw new System.IO.EndOfStreamException();
			}
			return ch != 0;
		}
		internal byte ReadByte_gm()
		{
			int ch = Read_gm();
			if (ch < 0)
			{
				throw new System.IO.EndOfStreamException();
			}
			return (byte)ch;
		}
		internal int ReadUByte_gm()
		{
			int ch = Read_gm();
			if (ch < 0)
			{
				throw new System.IO.EndOfStreamException();
			}
			return ch;
		}
		internal short ReadShort_gm()
		{
			int b1 = Read_gm();
			int b2 = Read_gm();
			// Read_gm results are 0 to 255 or -1, so the OR is negative only when a byte is
			// missing.
			if ((b1 | b2) < 0)
			{
				throw new System.IO.EndOfStreamException();
			}
			if (isBigEndian_gm)
			{
				// Bytes 0x12 0x34 give 0x1234 big-endian, or 0x3412 otherwise.
				return (short)((b1 << 8) + b2);
			}
			return (short)((b2 << 8) + b1);
		}
		internal int ReadUShort_gm()
		{
			int b1 = Read_gm();
			int b2 = Read_gm();
			if ((b1 | b2) < 0)
			{
				throw new System.IO.EndOfStreamException();
			}
			if (isBigEndian_gm)
			{
				return (b1 << 8) + b2;
			}
			return (b2 << 8) + b1;
		}
		internal char ReadChar_gm()
		{
			int b1 = Read_gm();
			int b2 = Read_gm();
			if ((b1 | b2) < 0)
			{
				throw new System.IO.EndOfStreamException();
			}
			if (isBigEndian_gm)
			{
				return (char)((b1 << 8) + b2);
			}
			return (char)((b2 << 8) + b1);
		}
		internal int ReadInt_gm()
		{
			int b1 = Read_gm();
			int b2 = Read_gm();
			int b3 = Read_gm();
			int b4 = Read_gm();
			if ((b1 | b2 | b3 | b4) < 0)
			{
				throw new System.IO.EndOfStreamException();
			}
			if (isBigEndian_gm)
			{
				return (b1 << 24) + (b2 << 16) + (b3 << 8) + b4;
			}
			return (b4 << 24) + (b3 << 16) + (b2 << 8) + b1;
		}
		/// <summary>
		/// Assembles in long, so values above int.MaxValue stay positive.
		/// </summary>
		internal long ReadUInt_gm()
		{
			long b1 = (long)Read_gm();
			long b2 = (long)Read_gm();
			long b3 = (long)Read_gm();
			long b4 = (long)Read_gm();
			if ((b1 | b2 | b3 | b4) < 0L)
			{
				throw new System.IO.EndOfStreamException();
			}
			if (isBigEndian_gm)
			{
				return (b1 << 24) + (b2 << 16) + (b3 << 8) + b4;
			}
			return (b4 << 24) + (b3 << 16) + (b2 << 8) + b1;
		}
		internal long ReadLong_gm()
		{
			if (isBigEndian_gm)
			{
				// The low half is masked to keep its sign bit from spreading into the high half.
				return ((long)ReadInt_gm() << 32) + ((long)ReadInt_gm() & 4294967295L);
			}
			int low = ReadInt_gm();
			int high = ReadInt_gm();
			return ((long)high << 32) + ((long)low & 4294967295L);
		}
		internal float ReadFloat_gm()
		{
			int[] value = new int[]
			{
				ReadInt_gm()
			};
			float[] array = new float[1];
			// Copies the 32 bits unchanged into a float rather than converting the number.
			Buffer.BlockCopy(value, 0, array, 0, 4);
			return array[0];
		}
		internal double ReadDouble_gm()
		{
			long[] value = new long[]
			{
				ReadLong_gm()
			};
			double[] array = new double[1];
			Buffer.BlockCopy(value, 0, array, 0, 8);
			return array[0];
		}
		internal abstract void Close_gm();
	}
}
