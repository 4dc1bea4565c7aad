/*
 * Growable in-memory byte buffer used as a BufferStream_gm. _size_gm marks the highest byte
 * written so far. Single bytes append at _size_gm, and WriteBytes_gm can write at any index,
 * overwriting or extending. The backing array grows by at least doubling, so Data_gm may be longer
 * than Size_gm until Flush_gm trims it.
 */
using System;

namespace solroRio.PDFWriter
{
	public class OutputBytes_gm : BufferStream_gm
	{
		#region Constructors and Finalizers
		public OutputBytes_gm()
		{
			_size_gm = 0;
			_buffer_gm = new byte[1024];
		}
		

		/// <summary>
		/// Capacities below 1024 are raised to 1024.
		/// </summary>
		public OutputBytes_gm(long capacity_pm)
		{
			_size_gm = 0;
			if(capacity_pm < 1024)
				capacity_pm = 1024;
			
			_buffer_gm = new byte[capacity_pm];
		} 
		#endregion

		#region Properties
		public override long Size_gm
		{
			get {return _size_gm;}
		}

		/// <summary>
		/// Returns the backing array itself, including any unused tail past Size_gm, unless
		/// Flush_gm has trimmed it.
		/// </summary>
		public byte[] Data_gm
		{
			get {return _buffer_gm;}
		} 
		#endregion

		#region Methods
		public override void _write_gm(byte b_pm)
		{
			CheckCapacity_pm(_size_gm);
			_buffer_gm[_size_gm] = b_pm;
			_size_gm++;
		}
		internal override void WriteBytes_gm(byte[] srcBuffer_pm, int desIndex_pm, int length_pm)
		{
			WriteBytes_gm(srcBuffer_pm, 0, desIndex_pm, length_pm);
		}

		/// <summary>
		/// Copies length_pm bytes from srcIndex_pm into the buffer at desIndex_pm. Size only grows
		/// when the write ends past it, so writing 4 bytes at index 2 of a 10-byte buffer leaves
		/// size 10.
		/// </summary>
		internal void WriteBytes_gm(byte[] srcBuffer_pm, int srcIndex_pm, int desIndex_pm, int length_pm)
		{
			if(	srcBuffer_pm == null  
				|| desIndex_pm < 0
				|| length_pm < 0
				|| srcIndex_pm < 0
				|| srcBuffer_pm.Length < length_pm)
				throw new ArgumentException("_writeBytes");

			CheckCapacity_pm(desIndex_pm + length_pm);
			Array.Copy(srcBuffer_pm, srcIndex_pm, _buffer_gm, desIndex_pm,length_pm);
			if(desIndex_pm + length_pm > _size_gm)
				_size_gm = desIndex_pm + length_pm;
		}

		/// <summary>
		/// Grows only when size_pm reaches the array length. The new length is the larger of twice
		/// the array and twice the request, so a 1024 buffer asked for 3000 becomes 6000. Only the
		/// first _size_gm bytes are carried over.
		/// </summary>
		private void CheckCapacity_pm(long size_pm)
		{
			if(size_pm < _buffer_gm.Length)
				return;

			long newSize = 2*_buffer_gm.LongLength;
			newSize = newSize<size_pm*2?size_pm*2:newSize;
			byte[] newbuffer = new byte[newSize];
			Array.Copy(_buffer_gm, newbuffer, _size_gm);

			_buffer_gm = newbuffer;
		}

		/// <summary>
		/// Shrinks the backing array to exactly _size_gm bytes, so Data_gm then holds only the
		/// written data. The next single-byte write doubles it again.
		/// </summary>
		internal void Flush_gm()
		{
			byte[] newbuffer = _buffer_gm;
			_buffer_gm = new byte[_size_gm];
			Array.Copy(newbuffer, 0, _buffer_gm, 0, _size_gm);
		}
		
		internal override byte[] ReadBytes_gm(int srcIndex_pm, int srcCount_pm)
		{
			byte[] rez = new byte[srcCount_pm];
			Array.Copy(_buffer_gm, srcIndex_pm, rez, 0, srcCount_pm);
			return rez;
		}

		/// <summary>
		/// Drops one trailing EOL byte by lowering the size; the byte stays in the array but falls
		/// outside Size_gm.
		/// </summary>
		internal void TrimEOLMarker_gm()
		{
			if(_size_gm > 0 && Helper_gm.IsEOL_gm(_buffer_gm[_size_gm-1]))
				_size_gm--;
		} 
		#endregion

		#region Vars
		protected int			_size_gm;
		protected byte[]       _buffer_gm; 
		#endregion
	}
}
