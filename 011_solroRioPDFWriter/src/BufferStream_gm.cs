/*
 * Abstract byte sink used to build PDF output: subclasses supply single-byte writes, block reads
 * and writes, and the current size, and the helpers here turn strings, hex and line endings into
 * calls on those. Block writes pass Size_gm as the destination index, so they append at the
 * current end. String writes go byte by byte through _write_gm.
 */
using System;
using System.ComponentModel;
namespace solroRio.PDFWriter
{
    /// <summary>
    /// BufferStream类 功能： 向缓冲区按字节流方式写入数据
    /// </summary>

     [EditorBrowsable(EditorBrowsableState.Never)]
     [Browsable(false)]
    public abstract class BufferStream_gm
    {

        /// <summary>
        /// Uppercase hex digit table indexed by a nibble value from 0 to 15; it is filled once in
        /// the static constructor.
        /// </summary>
        internal static char[] HexDigits_gm;

        static BufferStream_gm() {

            HexDigits_gm = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
        }

        internal BufferStream_gm() {
        }

        public abstract void _write_gm(byte value_pm);

        internal abstract byte[] ReadBytes_gm(int srcIndex_pm, int srcCount_pm);

        internal abstract void WriteBytes_gm(byte[] desBuffer_pm, int desIndex_pm, int desCount_pm);

        public abstract long Size_gm { get; }

        internal void   WriteBytes_gm(byte[] buffer_pm)
	    {
     		// Using the current size as the destination index makes this an append of the whole
     		// array.
     		WriteBytes_gm(buffer_pm, (int)this.Size_gm, buffer_pm.Length);
	    }

        internal void Write_gm(byte b_pm)
	    { 
		    _write_gm( b_pm);
	    }
	
	    internal void WriteHex_gm(byte[] bytes_pm )
        {
            // Each byte becomes two ASCII characters, high nibble first: 0x3C gives index 3 and
            // then 12, writing "3C", so the output is twice the input length.
            for (int i = 0; i < bytes_pm.Length; ++i)
            {
                byte b = bytes_pm[i];
                _write_gm((byte)HexDigits_gm[b >> 4]);
                _write_gm((byte)HexDigits_gm[b & 0x0f]);
            }
        }

	    internal void Write_gm(byte[] bytes_pm, int size_pm )
	    {
            WriteBytes_gm(bytes_pm, (int)this.Size_gm,size_pm);
	    }

        /// <summary>
        /// Writes a bare carriage return (13); the Write10 variants write a line feed (10), and
        /// Write1310 writes both in CR LF order.
        /// </summary>
        public void Write13_gm() { 
            _write_gm(13);
        }

	    public void Write13_gm(String str_pm) {
		    Write_gm(str_pm);
		    _write_gm(13);
	    }

        public void Write10_gm() { 
            _write_gm(10);
        }
	    public void Write10_gm(String str_pm) {
		    Write_gm(str_pm);
		    _write_gm(10);
	    }

        internal void Write32_gm() { 
            _write_gm(32);
        }

        internal void Write20_gm(String str_pm) {
            Write_gm(str_pm);
            _write_gm(20);
        }

        internal void Write1310_gm(String str_pm) {
            Write_gm(str_pm);
            _write_gm(13);
            _write_gm(10);
        }

        public void Write_gm(String str_pm)
	    {

		    // Each char is cast to byte, so only its low 8 bits reach the stream; WriteUTF8_gm
		    // instead encodes the string as UTF-8 and appends it as one block.
		    int len = str_pm.Length;
		    for (int i = 0; i < len; i++)
		    {
                _write_gm((byte)str_pm[i]);
		    }
	    }

        internal void WriteUTF8_gm(String str_pm)
	    {
            WriteBytes_gm(Helper_gm.GetUTF8Bytes_gm(ref str_pm));
	    }

      
    }
}
