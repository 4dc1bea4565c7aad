/*
 * Keeps annotations in an array that grows as needed. Add_gm calls CheckCapacity_pm, which doubles
 * the array when it is full, and then writes at Size_gm. Clear_gm nulls the used slots and resets
 * the count but keeps the capacity.
 */
using System;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
	internal class Annotations_gm
	{
		private Annot_gm[] _items_pm;
		private int _size_pm;

		internal Annotations_gm()
		{
            _items_pm = new Annot_gm[10];
		}
        /// <summary>
        /// No check against Size_gm: an index past the count but within capacity returns null, and
        /// one past capacity throws.
        /// </summary>
        internal Annot_gm this[int idx_pm]
		{
			get { return _items_pm[idx_pm]; }
		}
		internal int Size_gm
		{
			get { return _size_pm; }
		}
        internal void Add_gm(Annot_gm annot_pm)
		{
			CheckCapacity_pm();
			_items_pm[_size_pm] = annot_pm;
			_size_pm++;
		}
		private void CheckCapacity_pm()
		{
			if (_size_pm >= _items_pm.Length)
			{
                Annot_gm[] arr = new Annot_gm[2 * _items_pm.Length];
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
