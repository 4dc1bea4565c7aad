/*
 * Typed list of PdfResource that supplies GenericList with its backing array and growth rule
 * through the Items_gm and CheckCapacity_gm overrides. Storage starts at 50 slots and doubles when
 * size_gm reaches the length, so 50 becomes 100.
 */
using System;

namespace solroRio.PDFWriter
{
	internal class PdfResList_gm : GenericList
	{
		private PdfResource[] _items_pm;
		internal PdfResList_gm()
		{
			_items_pm = new PdfResource[50];
		}
		/// <summary>
		/// Indexes the backing array directly, without checking index against size_gm.
		/// </summary>
		internal PdfResource this[int index]
		{
			get
			{
				return _items_pm[index];
			}
			set
			{
				_items_pm[index] = value;
			}
		}
		protected override object[] Items_gm
		{
			get
			{
				return _items_pm;
			}
		}
		protected override void CheckCapacity_gm()
		{
			if (size_gm >= _items_pm.Length)
			{
				PdfResource[] array = new PdfResource[2 * _items_pm.Length];
				System.Array.Copy(_items_pm, array, size_gm);
				_items_pm = array;
			}
		}
		internal void Add(PdfResource pdfRes_pm)
		{
			base.Add_gm(pdfRes_pm);
		}
		internal void Insert(int index, PdfResource pdfRes_pm)
		{
			base.Insert_gm(index, pdfRes_pm);
		}
		internal int IndexOf(PdfResource pdfRes_pm)
		{
			return base.IndexOf_gm(pdfRes_pm);
		}
	}
}
