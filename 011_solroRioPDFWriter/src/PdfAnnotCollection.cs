/*
 * Holds PdfAnnot objects in insertion order in an array that starts with ten slots and doubles
 * when full. Clear drops the references but keeps the capacity.
 */
using System;

namespace solroRio.PDFWriter
{
	internal class PdfAnnotCollection
	{
		internal PdfAnnotCollection()
		{
			this.items = new PdfAnnot[10];
		}

		/// <summary>
		/// Only the array bounds are checked, so an index from Count up to the capacity yields
		/// null.
		/// </summary>
		internal PdfAnnot this[int index]
		{
			get
			{
				return this.items[index];
			}
		}

		internal int Count
		{
			get
			{
				return this.count;
			}
		}

		internal void Add(PdfAnnot annot)
		{
			this.EnsureCapacity();
			this.items[this.count] = annot;
			this.count++;
		}

		private void EnsureCapacity()
		{
			if (this.count >= this.items.Length)
			{
				PdfAnnot[] array = new PdfAnnot[2 * this.items.Length];
				System.Array.Copy(this.items, array, this.count);
				this.items = array;
			}
		}

		internal void Clear()
		{
			for (int i = 0; i < this.count; i++)
			{
				this.items[i] = null;
			}
			this.count = 0;
		}

		private PdfAnnot[] items;

		private int count;
	}
}
