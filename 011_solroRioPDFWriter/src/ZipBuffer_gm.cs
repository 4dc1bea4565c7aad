using System;
using System.IO;

namespace solroRio.PDFWriter
{
	#region ZipBuffer_gm
	/// <summary>
	/// Stream manager for Zlib Compression/Decopression.
	/// </summary>
	/// <remarks>
	/// - Automatically alocates memory when required, avoiding 
	/// serious memory waste.
	/// 
	/// - Also provides function for writing bit level data to the 
	/// stream, which is required for Zlib compression.
	/// </remarks>
	internal class ZipBuffer_gm 
	{
		/// <summary>
		/// Data lives in 4096-byte chunks; only the last chunk is partly filled, and _end_pm is the
		/// next free position in it.
		/// </summary>
		private const int _ItemLength_pm = 4096;

		private int _bitCount_pm = 0;
		/// <summary>
		/// Pending bits, least significant first; _bitCount_pm stays below 16 between calls.
		/// </summary>
		private uint _bits_pm = 0;
		private System.Collections.ArrayList _byteList_pm;
		private int _end_pm;

		/// <summary>
		/// Default constructor
		/// </summary>
		internal ZipBuffer_gm()
		{
			_byteList_pm = new System.Collections.ArrayList();
			UpdateByteList_pm();
		}

		/// <summary>
		/// Make the stream is byte aligned for compression.
		/// </summary>
		internal void AlignToByte_gm()
		{
			if(_bitCount_pm > 0) 
			{
				// A partial byte goes out with its unused high bits as zero; 9 to 15 pending bits
				// need a second byte.
				this.SetByte_pm((byte)_bits_pm);
				if(_bitCount_pm > 8)
					this.SetByte_pm((byte)(_bits_pm >> 8));
			}
			_bits_pm = 0;
			_bitCount_pm = 0;
		}

		private byte[] GetBytes_pm(int index_pm)
		{
			return (byte[])_byteList_pm[index_pm];
		}
		
		private void SetByte_pm(byte value_pm) 
		{		
			// A full chunk is replaced at once, so the current chunk always has room for the next
			// byte.
			this.CurrentBytes_pm[_end_pm++] = value_pm;
			if(_end_pm >= this.CurrentBytes_pm.Length)
				UpdateByteList_pm();
		}

		/// <summary>
		/// Copies the contents of the stream to a (presumably empty) 
		/// Stream.
		/// </summary>
		/// <param name="stream_pm">Stream of the destination.</param>
		internal void ToStream_gm(Stream stream_pm) 
		{
			if(Count_pm == 0)
				return;			
			
			// All chunks but the last are full. Pending bits are written too but stay in the
			// buffer.
			for(int i=0; i<(Count_pm - 1); i++) 
			{
				byte[] bytes=GetBytes_pm(i);
                stream_pm.Write(bytes,0,bytes.Length);
			}
			if(_end_pm > 0) 
				 stream_pm.Write(this.CurrentBytes_pm,0,_end_pm);				
			
			if(_bitCount_pm > 0) 
			{
				stream_pm.WriteByte((byte)_bits_pm);
				if(_bitCount_pm > 8)
					stream_pm.WriteByte((byte)(_bits_pm >> 8));
			}
		}

		/// <summary>
		/// Allocate more memory for stream information.
		/// </summary>
		private void UpdateByteList_pm() 
		{			
			this._byteList_pm.Add(new byte[_ItemLength_pm]);
			this._end_pm = 0;
		}

		/// <summary>
		/// Write a bit level data to the stream.
		/// </summary>
		/// <param name="b_pm">Data to write.</param>
		/// <param name="count_pm">(1, 8).</param>
		internal void WriteBits_gm(int b_pm, int count_pm) 
		{
			// b_pm must hold no bits above count_pm. Example: with 14 bits pending, writing 3
			// makes 17; two bytes go out and 1 bit stays.
			this._bits_pm |= (uint) (b_pm << (_bitCount_pm & 0x1F));
			this._bitCount_pm += count_pm;
			if(this._bitCount_pm >= 16) 
			{
				this.SetByte_pm((byte)_bits_pm);
				this.SetByte_pm((byte)(_bits_pm>>8));
				this._bits_pm >>= 16;
				this._bitCount_pm -= 16;
			}			
		}

		/// <summary>
		/// Write a byte data in reversed order.
		/// </summary>
		/// <param name="s_pm">Byte to write.</param>
		internal void WriteShortMSB_gm(int s_pm) 
		{
			// High byte first. This bypasses the bit accumulator, so pending bits must be aligned
			// first to keep the byte order.
			this.SetByte_pm((byte)(s_pm>>8));
			this.SetByte_pm((byte)s_pm);
		}

		/// <summary>
		/// Number of items in the list.
		/// </summary>
		private int Count_pm 
		{
			get {return this._byteList_pm.Count;}
		}

		/// <summary>
		/// Returns the the byte[] at the end of the list.
		/// </summary>
		private byte[] CurrentBytes_pm 
		{
			get {return (byte[])this._byteList_pm[Count_pm-1];}
		}
	}
	#endregion
}
