/*
 * Keeps PDFTilingPattern objects in insertion order in an array that begins with ten slots and
 * doubles when full.
 */
using System;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	internal class TilingPatternCollection
	{
		internal TilingPatternCollection()
		{
			this.items = new PDFTilingPattern[10];
		}

		internal PDFTilingPattern this[int index]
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

		internal void Add(PDFTilingPattern pattern)
		{
			this.EnsureCapacity();
			// EnsureCapacity has already run, so the slot at count exists before the write and the
			// increment.
			this.items[this.count] = pattern;
			this.count++;
		}

		private void EnsureCapacity()
		{
			if (this.count >= this.items.Length)
			{
				PDFTilingPattern[] array = new PDFTilingPattern[2 * this.items.Length];
				System.Array.Copy(this.items, array, this.count);
				this.items = array;
			}
		}

		internal void Clear()
		{
			// Only the used slots are nulled; the count returns to zero and the capacity is kept.
			for (int i = 0; i < this.count; i++)
			{
				this.items[i] = null;
			}
			this.count = 0;
		}

		private PDFTilingPattern[] items;

		private int count;
	}
}
