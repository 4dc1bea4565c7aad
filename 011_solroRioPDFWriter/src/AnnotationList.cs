/*
 * Keeps ContentSource items in an array that grows on demand, with a separate count of used slots.
 * Add skips nulls, Clear empties the used slots but keeps the array, and CopyFrom replaces the
 * contents with another list's used slots.
 */
using System;
namespace solroRio.PDFWriter
{
    [System.Reflection.DefaultMember("Item")]
    internal class AnnotationList
	{
		internal AnnotationList()
		{
			this.items = new ContentSource[10];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ContentSource Item(int index)
		{
			return this.items[index];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetCount()
		{
			return this.count;
		}

		internal void Add(ContentSource item)
		{
			// A null item is dropped silently, so every counted slot holds an item.
			if (item != null)
			{
				this.EnsureCapacity();
				this.items[this.count] = item;
				this.count++;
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

		internal void CopyFrom(AnnotationList source)
		{
			// Copies into an array sized exactly to the count; EnsureCapacity grows it again on the
			// next Add, also from 0 slots.
			this.items = new ContentSource[source.GetCount()];
			this.count = source.GetCount();
			Array.Copy(source.items, this.items, this.count);
		}

		private void EnsureCapacity()
		{
			if (this.count < this.items.Length)
			{
				return;
			}
			// Grows to twice the current length, or to 10 if that is less: 0 becomes 10, 10
			// becomes 20.
			ContentSource[] array = new ContentSource[Math.Max(10, 2 * this.items.Length)];
			Array.Copy(this.items, array, this.count);
			this.items = array;
		}

		private ContentSource[] items;

		private int count;
	}
}
