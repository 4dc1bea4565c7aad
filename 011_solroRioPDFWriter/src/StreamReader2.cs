/*
 * Backs ReaderBase with a Stream. Raw reads take the pending byte first and then read from the
 * stream, position and length come from the stream, and seeking or closing drops any pending byte.
 * The ownsStream flag given to the constructor decides whether Close disposes the stream.
 */
using System.IO;

namespace solroRio.PDFWriter
{
    // Stream reader: This class is derived from the generic ReaderBase class and
    //  provides stream specific methods and properties for a stream object.
    internal class StreamReader2 : ReaderBase
    {
        private Stream stream;
        /// <summary>
        /// When false, Close leaves the stream open for whoever supplied it.
        /// </summary>
        private bool ownsStream;

        #region [required] Abstract Members

        /// <summary>
        /// A pushed-back byte has already been taken from the stream, so one is subtracted to give
        /// the logical position. Returns -1 without a stream.
        /// </summary>
        internal override int GetPosition()
        {
            if (this.stream != null)
            {
                return (int)this.stream.Position - ((this.HasPendingByte) ? 1 : 0);
            }
            return -1;
        }

        internal override int GetLength()
        {
            if (this.stream != null)
            {
                return (int)this.stream.Length;
            }
            return -1;
        }

        /// <summary>
        /// The pending byte, masked to 0..255, is returned before any stream read; this is how
        /// PeekByte and UnreadByte take effect.
        /// </summary>
        internal override int ReadRawByte()
        {
            if (this.HasPendingByte)
            {
                this.HasPendingByte = false;
                return (int)(this.PendingByte & 255);
            }
            if (this.stream != null)
            {
                return this.stream.ReadByte();
            }
            return -1;
        }

        /// <summary>
        /// Clearing the pending byte keeps a byte pushed back before the seek from being returned
        /// at the new position.
        /// </summary>
        internal override void Seek(int offset)
        {
            this.HasPendingByte = false;
            if (this.stream != null)
            {
                this.stream.Position = (long)offset;
            }
        }

        internal override void Close()
        {
            this.HasPendingByte = false;
            if (this.ownsStream && this.stream != null)
            {
                this.stream.Close();
                this.stream.Dispose();
            }
        }

        /// <summary>
        /// Copies count bytes from start in chunks of at most 32768, passing each chunk with the
        /// number of bytes copied so far. A range that starts outside the stream or runs past its
        /// end copies nothing.
        /// </summary>
        internal override void CopyRangeTo(PdfStreamWriter destination, int start, int count)
        {
            if (start < 0 || start > this.GetLength() - 1 || start + count > this.GetLength())
            {
                return;
            }
            this.stream.Position = (long)start;
            byte[] array = new byte[32768];
            int read;
            int offset = 0;
            while (offset < count && (read = this.stream.Read(array, 0, (count - offset < array.Length) ? count - offset : array.Length)) > 0)
            {
                destination.WriteBytesAt(array, offset, read);
                offset += read;
            }
        }
        #endregion
        #region [public] (Constructors[1]): StreamReader2(Stream, bool)

        internal StreamReader2(Stream stream, bool ownsStream)
        {
            this.stream = stream;
            this.ownsStream = ownsStream;
        }
        #endregion
    }
}
