/*
 * Keeps pattern colour objects in an array that grows as needed. Add_gm calls CheckCapacity_pm,
 * which doubles the array when the count reaches its length (10, 20, 40 and so on), and then
 * stores at Size_gm. Clear_gm nulls the used slots and resets the count but keeps the capacity.
 */
using System;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	internal class PdfPatternColors_gm
	{
		private PdfPatternColor_gm[] _items_pm;
		private int _size_pm;

		internal PdfPatternColors_gm()
		{
			_items_pm = new PdfPatternColor_gm[10];
		}
		/// <summary>
		/// There is no check against Size_gm: slots past the count but within capacity read as
		/// null.
		/// </summary>
		internal PdfPatternColor_gm this[int idx_pm]
		{
			get { return _items_pm[idx_pm]; }
		}
		internal int Size_gm
		{
			get { return _size_pm; }
		}
        internal void Add_gm(PdfPatternColor_gm patternColor_pm)
		{
			CheckCapacity_pm();
            _items_pm[_size_pm] = patternColor_pm;
			_size_pm++;
		}
		private void CheckCapacity_pm()
		{
			if (_size_pm >= _items_pm.Length)
			{
                PdfPatternColor_gm[] arr = new PdfPatternColor_gm[2 * _items_pm.Length];
				Array.Copy(_items_pm, arr, _size_pm);
				_items_pm = arr;
			}
		}
        internal void Clear_gm()
        {
            for (int i = 0; i < _size_pm; i++)
            {
                _items_pm[i] = null;
            }
            _size_pm = 0;
        }
	}
}
