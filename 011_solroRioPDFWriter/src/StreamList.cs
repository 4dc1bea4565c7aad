/*
 * Holds PositionedText items in a growable array: Add appends after doubling the array when every
 * slot is used, and Item and GetCount read the contents back.
 */
using System;
namespace solroRio.PDFWriter
{
    [System.Reflection.DefaultMember("Item")]
    internal class StreamList
	{
		internal StreamList()
		{
			this.items = new PositionedText[10];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal PositionedText Item(int index)
		{
			return this.items[index];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetCount()
		{
			return this.count;
		}

		internal void Add(PositionedText item)
		{
			// Capacity is checked first so the write below always has a free slot.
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
			PositionedText[] array = new PositionedText[2 * this.items.Length];
			Array.Copy(this.items, array, this.count);
			this.items = array;
		}

		private PositionedText[] items;

		private int count;
	}
}
