using System;

using System.Drawing;
using System.Drawing.Printing;

namespace solroRio.DataReports
{
	/// <summary>
	/// A collection class to store PaperInfo objects.
	/// </summary>
	public class PaperInfos
	{
		PaperInfo[] _items;
		int _count;
		/// <summary>
		/// Constructor
		/// </summary>
		internal PaperInfos()
		{
			// Starts with room for 120 entries. Slots at _count and above stay null.
			_items=new PaperInfo[120];
		}
		/// <summary>
		/// Retreives the paper size at the provided index..
		/// </summary>
		public PaperInfo this[int index]
		{
			get
			{
				// An index outside 0.._count-1 gives null rather than an exception.
				if(index <=-1 || index >=_count)
					return null;
				return _items[index];
			}
		} // this
		/// <summary>
		/// Retreives a paper size using its PaperKind value.
		/// </summary>
		public PaperInfo this[PaperKind paperkind]
		{
			get
			{
				PaperInfo pInfo=null;
				// Only the first _count slots are searched, and the first matching Kind wins.
				for(int i=0;i<_count;i++)
					if(paperkind==(pInfo=_items[i]).Kind)
						return pInfo;
				return null;
			}
		} // this
		/// <summary>
		/// Returns the number of paper sizes in this collection.
		/// </summary>
		public int Size { get { return _count; } }


		internal void Add(PaperInfo paperKind)
		{
			// Room must exist before writing, so _items[_count] is always in range.
			InitSpace();
			_items[_count] = paperKind;
			_count++;
		} // Add

		void InitSpace()
		{
			if(_count>=_items.Length)
			{
				// Doubling, e.g. 120 slots become 240 when the 121st entry is added.
				PaperInfo[] newSizes = new PaperInfo[_items.Length*2];
				Array.Copy(_items,newSizes,_count);
				_items = newSizes;
			}
		} // InitSpace
	} // PaperInfos
} // solroRio.DataReports
