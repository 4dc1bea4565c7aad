/*
 * Holds LineSnapshot items in a growable array with a count of used slots, either starting empty
 * with 10 slots or wrapping a given array as already full.
 */
using System;

#pragma warning disable 1591

namespace solroRio.PDFWriter
{
    [System.Reflection.DefaultMember("Item")]
    internal class PageList
	{
		internal PageList()
		{
			this.count = 0;
			this.items = new LineSnapshot[10];
		}

		internal PageList(LineSnapshot[] items)
		{
			this.count = items.Length;
			// The array is used directly, so the caller's array and this list share storage until
			// Add reallocates.
			this.items = items;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal LineSnapshot Item(int index)
		{
			return this.items[index];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetCount()
		{
			return this.count;
		}

		internal void Add(LineSnapshot item)
		{
			this.EnsureCapacity();
			this.items[this.count] = item;
			this.count++;
		}

		private void EnsureCapacity()
		{
			if (this.count < this.items.Length)
			{
				return;
			}
			LineSnapshot[] array = new LineSnapshot[2 * this.items.Length];
			Array.Copy(this.items, array, this.count);
			this.items = array;
		}

		internal void Clear()
		{
			for (int i = 0; i < this.count; i++)
			{
				// Nulling the used slots drops their references while the capacity stays.
				this.items[i] = null;
			}
			this.count = 0;
		}

		private LineSnapshot[] items;

		private int count;
	}
}
