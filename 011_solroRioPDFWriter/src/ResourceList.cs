/*
 * Holds LineStyle2 items in an array that starts with 10 slots and doubles when full, counting
 * used slots separately.
 */
using System;
namespace solroRio.PDFWriter
{
    [System.Reflection.DefaultMember("Item")]
    internal class ResourceList
	{
		internal ResourceList()
		{
			this.items = new LineStyle2[10];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal LineStyle2 Item(int index)
		{
			// The index is checked only against the array's own bounds, not against the count.
			return this.items[index];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetCount()
		{
			return this.count;
		}

		internal void Add(LineStyle2 item)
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
			LineStyle2[] array = new LineStyle2[2 * this.items.Length];
			Array.Copy(this.items, array, this.count);
			this.items = array;
		}

		private LineStyle2[] items;

		private int count;
	}
}
