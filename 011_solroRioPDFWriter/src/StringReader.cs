/*
 * Serves a string as ReaderBase input, one char per byte. Position is the index of the last char
 * read and starts at -1. Pushback steps that index back instead of using the pending byte slot, so
 * HasPendingByte stays false here.
 */
using System;
using System.IO;

namespace solroRio.PDFWriter
{
    // StringStream: This class is derived from the generic ReaderBase class to
    //  provide stream specific methods and properties for a string stream
    //  object.
    internal class StringReader : ReaderBase
    {
        private string text;

        #region [required] Abstract Implementations

        internal override int GetPosition()
        {
            return this.Position;
        }

        internal override int GetLength()
        {
            return this.text.Length;
        }

        /// <summary>
        /// Stepping back makes the next ReadRawByte return the char just read; the value passed is
        /// not stored.
        /// </summary>
        internal override void UnreadByte(int value)
        {
            if (value != -1 && this.Position > -1)
            {
                this.Position--;
            }
        }

        /// <summary>
        /// Called by PeekByte; rewinds in the same way as UnreadByte.
        /// </summary>
        internal override void SetPendingByte(byte value)
        {
            if (this.Position > -1)
            {
                this.Position--;
            }
        }

        /// <summary>
        /// Advances before reading: for "ab" starting at -1, reads give 'a' (Position 0), 'b' (1),
        /// and then -1.
        /// </summary>
        internal override int ReadRawByte()
        {
            if (this.Position + 1 < this.GetLength())
            {
                this.Position++;
                return (int)this.text[this.Position];
            }
            return -1;
        }

        internal override void Seek(int offset)
        {
            this.Position = offset;
        }

        internal override void Close()
        {
            this.text = null;
            this.Position = -1;
        }

        internal override void CopyRangeTo(PdfStreamWriter destination, int start, int count)
        {
            throw new NotSupportedException();
        }
        #endregion
        #region [public] (Constructors[1]): StringReader(string)

        internal StringReader(string text)
        {
            this.Position = -1;
            this.text = text;
        }
        #endregion
    }
}
