/*
 * Reads big- or little-endian integers, UTF-16 strings and a ten-byte Panose record from font data
 * behind an abstract byte source. FontReader does every bounds check and assembles the bytes,
 * using five abstract primitives: length, position, set position, raw byte and byte block.
 * StreamFontReader supplies those primitives over a System.IO.Stream, whose Position is the only
 * cursor state. Each read moves that cursor forward, and each failed check throws a plain
 * Exception with the same message.
 */
using System;

namespace solroRio.PDFWriter
{
    /// <summary>Reads binary objects from byte arrays or streams.</summary>
    internal abstract class FontReader
    {
        internal FontReader() { }
        internal void Seek(int pos)
        {
            // A position equal to the length is accepted and leaves the cursor just past the last
            // byte; anything outside 0..length throws before the cursor moves.
            if (pos < 0 || pos > GetLength())
            {
                throw new Exception("Error in reading FontFile");
            }
            SetPosition(pos);
        }
        internal void Skip(int pos)
        {
            // Moves relative to the current position, so a negative count steps back; Seek
            // range-checks the target.
            Seek(GetPosition() + pos);
        }
        internal byte ReadByte()
        {
            // At least one byte must remain, because ReadRawByte itself checks nothing.
            if (GetPosition() < 0 || GetPosition() >= GetLength())
            {
                throw new Exception("Error in reading FontFile");
            }
            return ReadRawByte();
        }
        internal sbyte ReadSByte()
        {
            // unchecked reinterprets the bits: 0xFF becomes -1 and 0x7F stays 127.
            return unchecked((sbyte)this.ReadByte());
        }
        internal int ReadInt32()
        {
            // Four bytes must remain: with length 10, position 6 passes (bytes 6..9) and position
            // 7 throws.
            if (GetPosition() < 0 || GetPosition() >= GetLength() - 3)
            {
                throw new Exception("Error in reading FontFile");
            }
            if (BitConverter.IsLittleEndian)
            {
                // C# evaluates operands left to right, so the first byte read lands in the top
                // eight bits: bytes 00 00 01 02 give 258. On a little-endian host this branch
                // therefore reads the data as big-endian.
                return (ReadRawByte() << 24) +
                    (ReadRawByte() << 16) +
                    (ReadRawByte() << 8) +
                    ReadRawByte();
            }
            // On other hosts the first byte read is the least significant.
            return ReadRawByte() +
                (ReadRawByte() << 8) +
                (ReadRawByte() << 16) +
                (ReadRawByte() << 24);
        }
        internal PanoseInfo ReadPanose()
        {
            // Ten bytes must remain: with length 20, position 10 passes and position 11 throws.
            if (GetPosition() < 0 || GetPosition() >= GetLength() - 9)
            {
                throw new Exception("Error in reading FontFile");
            }
            // Object-initializer assignments run in written order, so the ten bytes fill the
            // fields in the order they appear in the data.
            return new PanoseInfo()
            {
                FamilyType = ReadRawByte(),
                SerifStyle = ReadRawByte(),
                Weight = ReadRawByte(),
                Proportion = ReadRawByte(),

                Contrast = ReadRawByte(),
                StrokeVariation = ReadRawByte(),
                ArmStyle = ReadRawByte(),
                Letterform = ReadRawByte(),

                Midline = ReadRawByte(),
                XHeight = ReadRawByte(),
            };
        }
        internal short ReadInt16()
        {
            // Two bytes must remain: with length 10, position 8 passes and position 9 throws.
            if (GetPosition() < 0 || GetPosition() >= GetLength() - 1)
            {
                throw new Exception("Error in reading FontFile");
            }
            if (BitConverter.IsLittleEndian)
            {
                // Same byte order as ReadInt32: bytes FF FE form 0xFFFE, which the cast to short
                // turns into -2.
                return (short)((ReadRawByte() << 8) +
                    ReadRawByte());
            }
            return (short)(ReadRawByte() +
                (ReadRawByte() << 8));
        }
        internal uint ReadUInt32()
        {
            if (GetPosition() < 0 || GetPosition() >= GetLength() - 3)
            {
                throw new Exception("Error in reading FontFile");
            }
            if (BitConverter.IsLittleEndian)
            {
                // Each byte is cast to uint before shifting, so a top byte of 0x80 gives
                // 0x80000000 as a positive value instead of a negative int.
                return ((uint)ReadRawByte() << 24) +
                    ((uint)ReadRawByte() << 16) +
                    ((uint)ReadRawByte() << 8) +
                    ReadRawByte();
            }
            return ReadRawByte() +
                ((uint)ReadRawByte() << 8) +
                ((uint)ReadRawByte() << 16) +
                ((uint)ReadRawByte() << 24);
        }
        internal string ReadUnicodeString(int length)
        {
            string ret = "";
            // length counts bytes at two per character, and an odd length rounds up: 5 reads three
            // characters, which is six bytes.
            for (int i = 0; i < length; i += 2)
            {
                // ReadUInt16 checks bounds for each character, so a string that runs past the end
                // throws partway through after the cursor has moved.
                ret += ((char)ReadUInt16()).ToString();
            }
            return ret;
        }
        internal ushort ReadUInt16()
        {
            if (GetPosition() < 0 || GetPosition() >= GetLength() - 1)
            {
                throw new Exception("Error in reading FontFile");
            }
            if (BitConverter.IsLittleEndian)
            {
                return (ushort)((ReadRawByte() << 8) +
                    ReadRawByte());
            }
            return (ushort)(ReadRawByte() +
                (ReadRawByte() << 8));
        }
        /// <summary>Gets the length of the binary object.</summary>
        /// <returns>The length of the binary object.</returns>
        abstract internal int GetLength();
        /// <summary>Gets the position in the binary data.</summary>
        /// <returns>The position in the binary data.</returns>
        abstract internal int GetPosition();
        /// <summary>
        /// Reads one byte and advances the cursor without checking bounds; the public readers check
        /// the range first.
        /// </summary>
        abstract internal byte ReadRawByte();
        abstract internal byte[] ReadBytes(int length);
        abstract internal void SetPosition(int param);
    }

    /// <summary>Reads binary data from a stream.</summary>
    internal class StreamFontReader : FontReader
    {
        private System.IO.Stream ms;

        /// <summary>Initializes a new instance of the <see cref="StreamFontReader"/> class.</summary>
        /// <param name="ms">
        /// The <see cref="System.IO.Stream"/> that is used for reading.
        /// </param>
        internal StreamFontReader(System.IO.Stream ms)
        {
            this.ms = ms;
        }
        /// <summary>
        /// The stream's long Length and Position are narrowed to int.
        /// </summary>
        internal override int GetLength() { return (int)ms.Length; }
        internal override int GetPosition() { return (int)ms.Position; }
        internal override byte ReadRawByte()
        {
            // Stream.ReadByte returns an int, which is narrowed to byte here.
            return (byte)ms.ReadByte();
        }

        internal override byte[] ReadBytes(int length)
        {
            // Requires position + length <= stream length: with length 10 and 4 bytes requested,
            // position 6 passes and position 7 throws.
            if (GetPosition() < 0 || GetPosition() >= GetLength() - length + 1)
            {
                throw new Exception("Error in reading FontFile");
            }

            byte[] buffer = new byte[length];
            int received = 0;
            // Stream.Read may return fewer bytes than asked for, so the loop keeps filling the
            // buffer from the offset already reached.
            while (received < length)
            {
                received += ms.Read(buffer, received, length - received);
            }
            return buffer;
        }

        internal override void SetPosition(int param)
        {
            ms.Position = param;
        }
    }

}
