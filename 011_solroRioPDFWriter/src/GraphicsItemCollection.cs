/*
 * Holds PatternColorObject items in insertion order in an array that starts at ten slots and
 * doubles when full (10, 20, 40, ...).
 */
using System;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	internal class GraphicsItemCollection
	{
		internal GraphicsItemCollection()
		{
			this.items = new PatternColorObject[10];
		}

		internal PatternColorObject this[int index]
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

		internal void Add(PatternColorObject item)
		{
			// Growing first guarantees that items[count] is a valid slot before the write and the
			// increment.
			this.EnsureCapacity();
			this.items[this.count] = item;
			this.count++;
		}

		private void EnsureCapacity()
		{
			if (this.count >= this.items.Length)
			{
				PatternColorObject[] array = new PatternColorObject[2 * this.items.Length];
				System.Array.Copy(this.items, array, this.count);
				this.items = array;
			}
		}

		internal void Clear()
		{
			// Clearing the used slots releases their references; the array keeps its current size.
			for (int i = 0; i < this.count; i++)
			{
				this.items[i] = null;
			}
			this.count = 0;
		}

		private PatternColorObject[] items;

		private int count;
	}
}
