/*
 * Presents the bytes of one int as an EmfReader so that individual flag bytes can be read in turn.
 * BitConverter supplies four bytes in the machine's byte order. The position starts at -1, meaning
 * before the first byte; each ReadByte moves forward one byte and returns -1 once the data runs
 * out. The write hook is left empty.
 */
using System;

namespace solroRio.PDFWriter.ToolKit
{
    internal class FlagBufferReader: EmfReader
    {
        private byte[] _data;

        private int _length;

        private int _pos;

        internal FlagBufferReader(int flag)
        {
            _data = BitConverter.GetBytes(flag);

            _length = _data.Length;

            _pos = -1;
        }

        unsafe internal override void WriteUnsafe(byte* b, int m)
        {

        }

        internal override int Position
        {
            get
            {
                return _pos;
            }
            set
            {
                _pos = value;
            }
        }

        internal override int Length
        {
            get
            {
                return _length;
            }
        }

        /// <summary>
        /// Returns every byte after the current position: at position -1 with length 4, all 4 bytes
        /// come back. Returns null when none remain.
        /// </summary>
        internal override byte[] ReadAllBytes()
        {
            int len = _length - _pos - 1;

            if (len < 1)
                return null;

            byte[] _bytes = new byte[len];

            for (int i = 0; i < len; i++)
            {
                _bytes[i] = (byte)ReadByte();
            }

            return _bytes;
        }

        internal override int ReadByte()
        {
            if (_pos + 1 < _length)
            {
                _pos++;

                return _data[_pos];
            }

            return -1;
        }

        /// <summary>
        /// Reads past the end come back as 255, the byte cast of -1.
        /// </summary>
        internal override byte[] ReadBytes(int len)
        {
            byte[] _bytes = new byte[len];

            for (int i = 0; i < len; i++)
            {
                _bytes[i] = (byte)ReadByte();
            }

            return _bytes;
        }

        /// <summary>
        /// Fills buffer[index..index+count) from the reader, and does nothing for a null buffer or
        /// a range that would run past its end.
        /// </summary>
        internal override void WriteBytes(byte[] buffer, int index, int count)
        {
            if (buffer == null || index + count > buffer.Length)
                return;

            for (int i = index; i < index + count; i++)
                buffer[i] = (byte)ReadByte();
        }

        /// <summary>
        /// Moves the position without a bounds check; after skipping past the end, ReadByte returns
        /// -1.
        /// </summary>
        internal override void Skip(int len)
        {
            _pos = _pos + len;
        }
    }
}
