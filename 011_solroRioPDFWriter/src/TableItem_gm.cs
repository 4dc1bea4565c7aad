/*
 * Describes one inclusive value range of a code table used with ZipBuffer_gm. Contains_gm picks
 * the range a value falls in. EncodeExtraBits_gm then writes that value's offset from the start as
 * a fixed number of bits. Base_gm is stored but not used here.
 */
namespace solroRio.PDFWriter 
{
	internal class TableItem_gm
	{
		private int _base_pm;
		private int _end_pm;
		private int _extraBitsCount_pm;
		private int _start_pm;

		internal TableItem_gm(int start_pm, int end_pm, int base1_pm, int extraBitsCount_pm)
		{
			_start_pm = start_pm;
			_end_pm = end_pm;
			_base_pm = base1_pm;
			_extraBitsCount_pm = extraBitsCount_pm;
		}
        internal bool Contains_gm(int value_pm)
        {
            return value_pm >= _start_pm && value_pm <= _end_pm;
        }
        internal void EncodeExtraBits_gm(int value_pm, ZipBuffer_gm zipBuffer_pm)
        {
            // The offset must fit in the extra bits. For example, with start 11 and 1 extra bit,
            // value 12 writes the bit 1, and value 11 writes 0.
            zipBuffer_pm.WriteBits_gm(value_pm - _start_pm, _extraBitsCount_pm);
        }

        internal int Base_gm
		{
            get { return _base_pm; }
		}
        internal int End_gm
		{
            get { return _end_pm; }
		}
        internal int ExtraBitsCount_gm
		{
            get { return _extraBitsCount_pm; }
		}
        internal int Start_gm
		{
            get { return _start_pm; }
		}
    }

}
