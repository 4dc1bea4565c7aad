/*
 * Base class for PDF output: subclasses supply single-byte output, positioned block writes, a
 * Position and table data lookup, and this class builds text, line-ending and hex helpers on top.
 * The string helpers write one byte per UTF-16 char and keep only its low 8 bits, so only
 * ASCII-range text passes through unchanged. WriteEncodedString goes through Helper.Utf8Bytes
 * instead.
 */
using System;
namespace solroRio.PDFWriter
{
    /// <summary>
    /// Hides the type from designer property grids and IntelliSense listings.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    abstract public class PdfStreamWriter
    {
        /// <summary>
        /// These are upper-case digits, so WriteHex emits 0xAB as "AB".
        /// </summary>
        internal static Char[] HexDigits = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

        abstract public void writeStreamByte(byte value);
        abstract internal byte[] getTableData(int offset, int length);
        abstract internal void WriteBytesAt(byte[] data, int position, int length);
        public abstract long Position { get; }

        internal PdfStreamWriter()
        {
        }

        /// <summary>
        /// Appends at the current Position by passing it to WriteBytesAt together with the full
        /// array length.
        /// </summary>
        internal void WriteBytes(byte[] data)
        {
            WriteBytesAt(data, (int)this.Position, data.Length);
        }
        internal void WriteRawByte(byte value)
        {
            this.writeStreamByte(value);
        }

		internal void WriteHex(byte[] data)
		{
			for (int i = 0; i < data.Length; i++) 
			{
				byte value = data[i];
				// The high nibble goes first: 0x3F gives '3' (0x33) and then 'F' (0x46).
				this.writeStreamByte((byte)(HexDigits[value >> 4]));
				this.writeStreamByte((byte)(HexDigits[value & 0xf]));
			}
        }
        internal void WriteBytesWithLength(byte[] data, int length)
        {
            WriteBytesAt(data, (int)this.Position, length);
        }
        /// <summary>
        /// Writes CR (13) alone, while WriteLine writes LF (10) and WriteStringCrLf writes both.
        /// </summary>
        public void WriteLineCr()
        {
            writeStreamByte(13);
        }
        public void WriteLineCr(string strLine)
        {
            Write(strLine);
            writeStreamByte(13);
        }

        public void WriteLine()
        {
            writeStreamByte(10);
        }
        public void WriteLine(String strLine)
        {
            Write(strLine);
            writeStreamByte(10);
        }
        internal void WriteSpace()
        {
            this.writeStreamByte(32);
        }

        internal void WriteStringEnd(string data)
        {
            this.Write(data);
            this.writeStreamByte(32);
        }

        internal void WriteStringCrLf(string data)
        {
            this.Write(data);
            this.writeStreamByte(13);
            this.writeStreamByte(10);
        }
        public void Write(string data)
        {
            // Each char is cast to byte, which drops its high byte: 'é' (U+00E9) becomes 0xE9, but
            // U+0142 becomes 0x42.
            for (int i = data.Length, j = 0; j < i; j++)
            {
                this.writeStreamByte((byte)data[j]);
            }
        }
        internal void WriteEncodedString(string data)
        {
            this.WriteBytes(Helper.Utf8Bytes(ref data));
        }

        /// <summary>
        /// Appends count bytes of data, starting at offset in data.
        /// </summary>
        internal void WriteBytes(byte[] data, int offset, int count)
        {
            // With offset 0 the array itself is passed along with count, so no copy is made;
            // otherwise count bytes are copied into a new array first. For example, offset 5 with
            // count 3 copies data[5] to data[7].
            byte[] part = data;
            if (offset != 0)
            {
                part = new byte[count];
                Array.Copy(data, offset, part, 0, count);
            }
            WriteBytesAt(part, (int)this.Position, count);
        }
    }
}
