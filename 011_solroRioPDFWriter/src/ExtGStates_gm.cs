/*
 * Collects ExtGState_gm objects in an array that starts with 10 slots and doubles when full.
 * Add_gm makes room before storing at index _size_pm, and Clear_gm resets the list so it can be
 * reused.
 */
using System;

namespace solroRio.PDFWriter
{
	#region ExtGStates_gm
	/// <summary>
	/// Summary description for ExtGStates_gm.
	/// </summary>
	internal class ExtGStates_gm
	{
		private solroRio.PDFWriter.Element.ExtGState_gm[] _items_pm;
		private int _size_pm;

		internal ExtGStates_gm()
		{
			_items_pm = new solroRio.PDFWriter.Element.ExtGState_gm[10];
			_size_pm = 0;

		}				
		
		internal solroRio.PDFWriter.Element.ExtGState_gm this[int index_pm]
		{
			get {return _items_pm[index_pm];}
		}
		
		internal int Size_gm
		{
			get {return _size_pm;}
		}				

		internal void Add_gm(solroRio.PDFWriter.Element.ExtGState_gm gs_pm)
		{
			CheckCapacity_pm();
			_items_pm[_size_pm] = gs_pm;
			_size_pm++;
		}
		
		private void CheckCapacity_pm()
		{
			if(_size_pm < _items_pm.Length)
				return;
			// Growth doubles capacity, so slots go 10, 20, 40 as entries are added, and only the
			// used entries are copied across.
			solroRio.PDFWriter.Element.ExtGState_gm[] newitems = new solroRio.PDFWriter.Element.ExtGState_gm[2*_items_pm.Length];
			Array.Copy(_items_pm, newitems, _size_pm);
			_items_pm = newitems;
		}

		internal void Clear_gm()
		{
			// Nulls each used slot so cleared entries are no longer referenced, while keeping the
			// grown array's capacity.
			for(int i=0; i<_size_pm; i++)
				_items_pm[i] = null;
			_size_pm = 0;
		}
	}
	#endregion
}
