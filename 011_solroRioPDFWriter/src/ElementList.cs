/*
 * Holds CharGlyph items in a growable array with a count of used slots, appended to and read back
 * by index.
 */
using System;

#pragma warning disable 1591

namespace solroRio.PDFWriter
{
    [System.Reflection.DefaultMember("Item")]
    internal class ElementList
	{
		internal ElementList()
		{
			this.items = new CharGlyph[10];
		}

		internal ElementList(CharGlyph[] items)
		{
			// The given array is stored as is, not copied, and counted as full, so the first Add
			// reallocates it.
			this.items = items;
			this.count = items.Length;
		}

        private CharGlyph[] items;

		private int count;

		[System.Runtime.CompilerServices.SpecialName]
		internal CharGlyph Item(int index)
		{
			return this.items[index];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetCount()
		{
			return this.count;
		}

		internal void Add(CharGlyph item)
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
			// Math.Max lets an empty starting array grow to 1 slot instead of staying at 0.
			CharGlyph[] array = new CharGlyph[Math.Max(2 * this.items.Length, 1)];
			Array.Copy(this.items, array, this.count);
			this.items = array;
		}
	}
}
