/*
 * Stream-backed input buffer. Reads return the pushed-back byte first and then bytes from the
 * stream; with no stream, reads and positions report -1. CharPos_gm subtracts one while a byte is
 * pushed back, Seek_gm drops that byte, and the stream is closed only if canClose_pm was true.
 */
using System.IO;

namespace solroRio.PDFWriter
{
	internal class PDFInput_gm : PDFInputBuffer_gm
	{
		private System.IO.Stream ms_pm;
		private bool _canClose_pm;
		internal PDFInput_gm(System.IO.Stream input_pm, bool canClose_pm)
		{
			ms_pm = input_pm;
			_canClose_pm = canClose_pm;
		}
		internal override int CharPos_gm
		{
			get
			{
				if (ms_pm != null)
				{
					return (int)ms_pm.Position - (this.isBack_gm ? 1 : 0);
				}
				return -1;
			}
		}
		internal override int Length_gm
		{
			get
			{
				if (ms_pm != null)
				{
					return (int)ms_pm.Length;
				}
				return -1;
			}
		}
		internal override int Read_gm()
		{
			if (this.isBack_gm)
			{
				this.isBack_gm = false;
				return (int)(back_gm & 255);
			}
			if (ms_pm != null)
			{
				return ms_pm.ReadByte();
			}
			return -1;
		}
		internal override void Seek_gm(int pos)
		{
			this.isBack_gm = false;
			if (ms_pm != null)
			{
				ms_pm.Position = (long)pos;
			}
		}
		internal override void Close_gm()
		{
			this.isBack_gm = false;
			if (_canClose_pm && ms_pm != null)
			{
				ms_pm.Close();
				ms_pm.Dispose();
			}
		}
	}
}
