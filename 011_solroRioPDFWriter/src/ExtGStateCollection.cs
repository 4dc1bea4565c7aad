/*
 * Stores ExtGState objects in insertion order in an array that starts with ten slots and doubles
 * whenever it is full. Count, not the array length, tells how many slots are in use.
 */
using System;

namespace solroRio.PDFWriter
{
	internal class ExtGStateCollection
	{
		internal ExtGStateCollection()
		{
			this.items = new ExtGState[10];
		}

		internal ExtGState this[int index]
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

		internal void Add(ExtGState state)
		{
			this.EnsureCapacity();
			this.items[this.count] = state;
			this.count++;
		}

		private void EnsureCapacity()
		{
			// The array is full only when count reaches its length, so the eleventh Add grows ten
			// slots to twenty and copies only the used ones.
			if (this.count >= this.items.Length)
			{
				ExtGState[] array = new ExtGState[2 * this.items.Length];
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

		private ExtGState[] items;

		private int count;
	}
}
