/*
 * Supplies the byte-level reading that the PDF parser's input sources share. Subclasses provide
 * raw reads, length, position, seeking and closing, and the peeking, line and string reading,
 * skipping and endian-aware number decoding here are all built on ReadRawByte. A single pending
 * byte lets a caller look one byte ahead or push one back; the subclass's ReadRawByte and
 * GetPosition must take that byte into account. IsBigEndian picks the byte order for the
 * multi-byte reads and starts out false.
 */
using System;

namespace solroRio.PDFWriter
{
    // Abstract base class for all stream readers. (They are similar to
    // the BinaryReader and StreamReader classes)
    internal abstract class ReaderBase
    {
        /// <summary>
        /// One-byte pushback slot shared with subclasses; only one byte fits, so a second push
        /// before the next read replaces the first.
        /// </summary>
        protected bool HasPendingByte;
        protected byte PendingByte;

        /// <summary>
        /// False means the first byte read is the least significant in ReadInt16 through
        /// ReadDouble.
        /// </summary>
        internal bool IsBigEndian;
        /// <summary>
        /// Used by the string-backed reader as the index of the last char read, starting at -1.
        /// </summary>
        internal int Position;

        #region [required] Abstract Members

        internal abstract int GetPosition();
        internal abstract int GetLength();
        internal abstract int ReadRawByte();
        internal abstract void Seek(int offset);
        internal abstract void Close();
        internal abstract void CopyRangeTo(PdfStreamWriter destination, int start, int count);
        #endregion
        #region [public] (Constructor)(1): ReaderBase()

        internal ReaderBase()
        {
            IsBigEndian = false;
        }
        #endregion
        #region [public] {Methods}: Read...

        /// <summary>
        /// Reads a byte and pushes it back, so the next read returns it again; at end of input -1
        /// is returned and nothing is pushed.
        /// </summary>
        internal int PeekByte()
        {
            int val = ReadRawByte();
            if (val != -1)
            {
                SetPendingByte((byte)val);
            }
            return val;
        }

        /// <summary>
        /// -1 is ignored so that end of input is not turned into a byte. Virtual because the string
        /// reader rewinds its index instead.
        /// </summary>
        internal virtual void UnreadByte(int value)
        {
            if (value != -1)
            {
                SetPendingByte((byte)value);
            }
        }

        internal virtual void SetPendingByte(byte value)
        {
            PendingByte = value;
            HasPendingByte = true;
        }

        /// <summary>
        /// Each byte becomes the char with the same code, with no text decoding; stops early at end
        /// of input, so the result can be shorter than count.
        /// </summary>
        internal string ReadString(int count)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            while (count-- > 0)
            {
                int b;
                if ((b = ReadRawByte()) == -1)
                {
                    break;
                }
                stringBuilder.Append((char)b);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Accepts LF, CR or CR LF as the line end and consumes it. After a lone CR the following
        /// byte is pushed back so it starts the next line. An empty result means either an empty
        /// line or end of input.
        /// </summary>
        internal string ReadLine()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            int ch;
            while ((ch = ReadRawByte()) != -1)
            {
                if (ch == 13)
                {
                    ch = ReadRawByte();
                    if (ch == 10)
                    {
                        break;
                    }
                    UnreadByte(ch);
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

        /// <summary>
        /// A pending byte counts as one skipped byte: at stream position 10 with a pending byte,
        /// Skip(3) clears it, seeks from 10 to 12 and returns 2 + 1 = 3. The target is clamped to
        /// the length, so fewer bytes can be reported near the end.
        /// </summary>
        internal int Skip(int count)
        {
            if (count <= 0)
            {
                return 0;
            }
            int pending = 0;
            if (HasPendingByte)
            {
                HasPendingByte = false;
                if (count == 1)
                {
                    return 1;
                }
                count--;
                pending = 1;
            }
            int start = GetPosition();
            int end = start + count;
            if (end > GetLength())
            {
                end = GetLength();
            }
            Seek(end);
            return end - start + pending;
        }

        internal bool ReadBoolean()
        {
            int value = ReadRawByte();
            if (value < 0)
            {
                throw new System.IO.EndOfStreamException();
            }
            return value != 0;
        }

        internal byte ReadByteValue()
        {
            int value = ReadRawByte();
            if (value < 0)
            {
                throw new System.IO.EndOfStreamException();
            }
            return (byte)value;
        }

        internal int ReadUnsignedByte()
        {
            int value = ReadRawByte();
            if (value < 0)
            {
                throw new System.IO.EndOfStreamException();
            }
            return value;
        }

        /// <summary>
        /// OR-ing the bytes is negative only if one was -1, so a truncated value throws.
        /// Little-endian bytes 0x34 0x12 give 0x1234; values from 0x8000 up become negative after
        /// the cast.
        /// </summary>
        internal short ReadInt16()
        {
            int b1 = ReadRawByte();
            int b2 = ReadRawByte();
            if ((b1 | b2) < 0)
            {
                throw new System.IO.EndOfStreamException();
            }
            if (IsBigEndian)
            {
                return (short)((b1 << 8) + b2);
            }
            return (short)((b2 << 8) + b1);
        }

        internal int ReadUInt16()
        {
            int b1 = ReadRawByte();
            int b2 = ReadRawByte();
            if ((b1 | b2) < 0)
            {
                throw new System.IO.EndOfStreamException();
            }
            if (IsBigEndian)
            {
                return (b1 << 8) + b2;
            }
            return (b2 << 8) + b1;
        }

        internal char ReadChar16()
        {
            int b1 = ReadRawByte();
            int b2 = ReadRawByte();
            if ((b1 | b2) < 0)
            {
                throw new System.IO.EndOfStreamException();
            }
            if (IsBigEndian)
            {
                return (char)((b1 << 8) + b2);
            }
            return (char)((b2 << 8) + b1);
        }

        /// <summary>
        /// With IsBigEndian false, the bytes 01 00 00 00 give 1; a top byte of 0x80 or more yields
        /// a negative int.
        /// </summary>
        internal int ReadInt32()
        {
            int b1 = ReadRawByte();
            int b2 = ReadRawByte();
            int b3 = ReadRawByte();
            int b4 = ReadRawByte();
            if ((b1 | b2 | b3 | b4) < 0)
            {
                throw new System.IO.EndOfStreamException();
            }
            if (IsBigEndian)
            {
                return (b1 << 24) + (b2 << 16) + (b3 << 8) + b4;
            }
            return (b4 << 24) + (b3 << 16) + (b2 << 8) + b1;
        }

        /// <summary>
        /// The bytes are widened to long before shifting, so a top byte of 0x80 or more stays
        /// positive and the range is 0 to 4294967295.
        /// </summary>
        internal long ReadUInt32AsLong()
        {
            long b1 = (long)ReadRawByte();
            long b2 = (long)ReadRawByte();
            long b3 = (long)ReadRawByte();
            long b4 = (long)ReadRawByte();
            if ((b1 | b2 | b3 | b4) < 0L)
            {
                throw new System.IO.EndOfStreamException();
            }
            if (IsBigEndian)
            {
                return (b1 << 24) + (b2 << 16) + (b3 << 8) + b4;
            }
            return (b4 << 24) + (b3 << 16) + (b2 << 8) + b1;
        }

        /// <summary>
        /// The low half is masked with 0xFFFFFFFF so its sign does not spread into the high half.
        /// In big-endian mode the left ReadInt32 runs first and is the high word, because C#
        /// evaluates operands left to right.
        /// </summary>
        internal long ReadInt64()
        {
            if (IsBigEndian)
            {
                return ((long)this.ReadInt32() << 32) + (this.ReadInt32() & 0xFFFFFFFFL);
            }
            int low = this.ReadInt32();
            return ((long)this.ReadInt32() << 32) + (low & 0xFFFFFFFFL);
        }

        /// <summary>
        /// Copies the int's 32 bits into a float unchanged, which reinterprets them as IEEE bits
        /// rather than converting the number.
        /// </summary>
        internal float ReadSingle()
        {
            int[] array = new int[]
            {
                this.ReadInt32()
            };
            float[] array2 = new float[1];
            System.Buffer.BlockCopy(array, 0, array2, 0, 4);
            return array2[0];
        }

        internal double ReadDouble()
        {
            long[] array = new long[]
            {
                this.ReadInt64()
            };
            double[] array2 = new double[1];
            System.Buffer.BlockCopy(array, 0, array2, 0, 8);
            return array2[0];
        }
        #endregion
    }
}
