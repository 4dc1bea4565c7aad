/*
 * Keeps CharInfo_gm entries in an array that grows on demand: Add_gm first calls CheckCapacity_pm
 * to ensure room, then stores the entry at the current count and increments it, while the indexer
 * reads the backing array directly.
 */
using System;
using System.Drawing.Imaging;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter {
	#region CharInfoList_gm

	/// <summary>
	/// Summary description for CharInfoList_gm.
	/// </summary>
	internal class CharInfoList_gm 
	{
		private CharInfo_gm[] _items_pm;	
		private int _size_pm = 0;

		internal CharInfoList_gm()
		{
			_items_pm = new CharInfo_gm[10];
		}		

		internal CharInfoList_gm(CharInfo_gm[] items_pm)
		{
			// Adopts the caller's array as storage without copying it, so the list starts full and
			// the next Add_gm doubles it.
			_items_pm = items_pm;
			_size_pm = items_pm.Length;			
		}						

		internal CharInfo_gm this[int index_pm]
		{
			get 
			{
				return _items_pm[index_pm]; 
			}			
		}		

		internal int Size_gm
		{
			get {return _size_pm;}
		}
							
		internal void Add_gm(CharInfo_gm charInfo_pm)
		{
			this.CheckCapacity_pm();
			_items_pm[_size_pm] = charInfo_pm;
			_size_pm++;
		}

		private void CheckCapacity_pm()
		{
			if(_size_pm < _items_pm.Length)
				return;

			// Doubles capacity, for example from 10 slots to 20, and copies only the first
			// _size_pm used entries.
			CharInfo_gm[] newitems = new CharInfo_gm[2*_items_pm.Length];
			Array.Copy(_items_pm, newitems, _size_pm);
			_items_pm = newitems;
		}		
	}
						
	#endregion

} //end of root namespace
