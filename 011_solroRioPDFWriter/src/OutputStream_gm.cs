/*
 * Puts a Stream behind the BufferStream_gm contract. Single bytes go straight to the stream, and
 * Size_gm reports its length. The ranged write and read both seek to an offset, do their work,
 * then seek to the end so later byte writes keep appending. The wrapped stream must support
 * seeking.
 */
using System;
using System.IO;

namespace solroRio.PDFWriter
{
    internal class OutputStream_gm : BufferStream_gm
    {
        private Stream _stream_pm;

        internal OutputStream_gm(Stream stream_pm)
        {
            _stream_pm = stream_pm;
        }
        public override long Size_gm
        {
            get
            {
                return _stream_pm.Length;
            }
        }
        public override void _write_gm(byte b_pm)
        {
            _stream_pm.WriteByte(b_pm);
        }
        internal override void WriteBytes_gm(byte[] desBuffer_pm, int desIndex_pm, int desCount_pm)
        {
            // A count larger than the buffer is rejected before any seek, so the stream position
            // is unchanged on failure.
            if (desBuffer_pm == null || desIndex_pm < 0 || desCount_pm < 0 || desBuffer_pm.Length < desCount_pm)
            {
                throw new ArgumentException("_writeBytes");
            }
            // desIndex_pm is a stream offset, not a buffer offset: the buffer is always read from
            // 0. For example, (buf, 100, 4) overwrites stream bytes 100 to 103 with buf[0] to
            // buf[3].
            _stream_pm.Seek(desIndex_pm, SeekOrigin.Begin);
            _stream_pm.Write(desBuffer_pm, 0, desCount_pm);
            _stream_pm.Seek(0, SeekOrigin.End);
        }
        /// <summary>
        /// Reads from srcIndex_pm, then seeks back to the end so later writes append.
        /// </summary>
        internal override byte[] ReadBytes_gm(int srcIndex_pm, int srcCount_pm)
        {
            byte[] buffer = new byte[srcCount_pm];
            _stream_pm.Seek(srcIndex_pm, SeekOrigin.Begin);
            _stream_pm.Read(buffer, 0, srcCount_pm);
            _stream_pm.Seek(0, SeekOrigin.End);
            return buffer;
        }
    }
}
