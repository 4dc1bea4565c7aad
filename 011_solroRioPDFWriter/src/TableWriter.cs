/*
 * Builds a font file in memory. Every multi-byte write goes through WriteBytesOrdered, which
 * reverses BitConverter's bytes on little-endian hosts, so the stream is always big-endian as font
 * files require. SeekTo and SkipBytes move the cursor, so earlier regions can be overwritten.
 * ComputeChecksum reads back written 32-bit words and leaves the current position unchanged.
 * ToArray returns the whole stream whatever the cursor position.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
namespace solroRio.PDFWriter
{
    // Class to provide a common interface to writing bytes of data to create a new font
    internal class TableWriter
    {
        private MemoryStream stream;

        internal TableWriter()
        {
            stream = new MemoryStream();
        }

        internal int GetLength()
        {
            return (int)stream.Length;
        }

        internal int GetPosition()
        {
            return (int)stream.Position;
        }

        internal byte[] ToArray()
        {
            return stream.ToArray();
        }

        internal void SkipBytes(int count)
        {
            // Moving past the end is allowed; MemoryStream zero-fills the gap on the next write.
            stream.Position = stream.Position + count;
        }

        /// Move file cursor to a position as specified as argument.
        internal void SeekTo(int position)
        {
            stream.Seek(position, SeekOrigin.Begin);
        }

        /// Single byte.
        internal void WriteByte(byte value)
        {
            stream.WriteByte(value);
        }

        /// For ensuring padding by 4 bytes
        internal void PadToAlign4()
        {
            // Writes 4 - (position % 4) zero bytes: at position 10 that is 2 bytes, reaching 12,
            // and at position 12 it is 4 bytes, reaching 16.
            int padding = this.GetPosition() % 4;
            for (int i = 4; i > padding; i--)
            {
                WriteByte((byte)0x00);
            }
        }

        /// Write an array of bytes.
        internal void WriteBytes(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                WriteByte(data[i]);
            }
        }

        /// overloaded method to perform endian control.
        internal void WriteBytesOrdered(byte[] data, bool reverse)
        {
            // For example, WriteUInt16(0x1234) on a little-endian host gets the bytes 34 12 from
            // BitConverter and writes 12 34.
            if (reverse)
            {
                for (int i = (data.Length - 1); i >= 0; i--)
                {
                    WriteByte(data[i]);
                }
            }
            else
            {
                WriteBytes(data);
            }
        }

        /// Write a signed byte.
        internal void WriteSByte(sbyte value)
        {
            WriteByte((byte)value);
        }

        /// Write an signed 32 bit number.
        internal void WriteInt32(int value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            WriteBytesOrdered(bytes, BitConverter.IsLittleEndian);
        }

        /// Write a PANOSE classification.
        internal void WritePanose(PanoseInfo panose)
        {
            WriteByte(panose.FamilyType);
            WriteByte(panose.SerifStyle);
            WriteByte(panose.Weight);
            WriteByte(panose.Proportion);
            WriteByte(panose.Contrast);
            WriteByte(panose.StrokeVariation);
            WriteByte(panose.ArmStyle);
            WriteByte(panose.Letterform);
            WriteByte(panose.Midline);
            WriteByte(panose.XHeight);
        }

        /// Write a short.
        internal void WriteInt16(short value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            WriteBytesOrdered(bytes, BitConverter.IsLittleEndian);
        }

        internal void WriteUInt32(uint value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            WriteBytesOrdered(bytes, BitConverter.IsLittleEndian);
        }

        /// Write a string as 16 bit characters.
        internal void WriteString(string text)
        {
            // Each char becomes a big-endian 16-bit unit, so 'A' gives 00 41; a surrogate pair is
            // written as its two units.
            for (int i = 0; i < text.Length; i++)
            {
                WriteUInt16((ushort)text[i]);
            }
        }

        /// Write an unsigned short.
        internal void WriteUInt16(ushort value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            WriteBytesOrdered(bytes, BitConverter.IsLittleEndian);
        }

        internal uint ComputeChecksum(int offset, int size)
        {
            // The size is rounded up to whole 32-bit words, so 10 bytes become 12 and are summed
            // as 3 words; the uint sum wraps on overflow in the default unchecked context.
            int mod = size % 4;
            if (mod > 0)
            {
                size += (4 - mod);
            }
            size = size / 4;
            int tmp = GetPosition();

            // The finally block restores the caller's position even when a read throws.
            try
            {
                // Calc the checksum, but don't store it in the checksum table.
                SeekTo(offset);
                uint sum = 0;
                for (int i = 0; i < size; i++)
                {
                    sum += ReadUInt32();
                }
                return sum;
            }
            finally
            {
                SeekTo(tmp);	// Restore the position.
            }
        }

        private uint ReadUInt32()
        {
            // Four bytes must remain: with a length of 12, positions 0 to 8 pass and 9 throws, so
            // a checksummed range, after rounding, must already be fully written, padding
            // included.
            if (GetPosition() < 0 || GetPosition() >= GetLength() - 3)
            {
                throw new Exception("error when working with .ttf file");
            }

            if (BitConverter.IsLittleEndian)
            {
                return (uint)((stream.ReadByte() << 24) + (ReadByte() << 16) + (ReadByte() << 8) + ReadByte());
            }
            else
            {
                return (uint)(ReadByte() + (ReadByte() << 8) + (ReadByte() << 16) + (ReadByte() << 24));
            }
        }

        /// Read an unsigned character.
        private byte ReadByte()
        {
            // Casting stream.ReadByte's -1 end-of-stream result to byte would give 255;
            // ReadUInt32's bounds check runs before these reads.
            return (byte)stream.ReadByte();
        }
    }
}
