/*
 * Holds StrokeStyle items in an array that starts with 10 slots and doubles when full; Item reads
 * by index and GetCount gives the used slots.
 */
using System;
namespace solroRio.PDFWriter
{
    [System.Reflection.DefaultMember("Item")]
    internal class ImageList
	{
		internal ImageList()
		{
			this.items = new StrokeStyle[10];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal StrokeStyle Item(int index)
		{
			return this.items[index];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetCount()
		{
			return this.count;
		}

		internal void Add(StrokeStyle item)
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
			// Doubling from 10 gives capacities of 10, 20, 40 and so on.
			StrokeStyle[] array = new StrokeStyle[2 * this.items.Length];
			Array.Copy(this.items, array, this.count);
			this.items = array;
		}

		private StrokeStyle[] items;

		private int count;
	}
}
