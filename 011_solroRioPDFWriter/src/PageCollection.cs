/*
 * Keeps Page objects in order from index 0 to Count - 1 in a growable array. Insert and RemoveAt
 * shift the tail with Array.Copy so there are no gaps.
 */
using System;

namespace solroRio.PDFWriter
{
	internal class PageCollection
	{
		internal PageCollection()
		{
			this.count = 0;
			this.items = new Page[10];
		}

		internal Page this[int index]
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

		internal void Add(Page page)
		{
			this.EnsureCapacity();
			this.items[this.count] = page;
			this.count++;
		}

		internal void Insert(Page page, int index)
		{
			// An index equal to count is allowed and appends: with 3 pages, Insert at 3 adds a
			// fourth page, while 4 throws.
			if (index < 0 || index > this.count)
			{
				throw new ArgumentOutOfRangeException("index", "ArgumentOutOfRange");
			}
			this.EnsureCapacity();
			if (index < this.count)
			{
				// Moves items index..count-1 up one slot; EnsureCapacity has already made room at
				// count.
				System.Array.Copy(this.items, index, this.items, index + 1, this.count - index);
			}
			this.items[index] = page;
			this.count++;
		}

		internal void RemoveAt(int index)
		{
			if (index < 0 || index >= this.count)
			{
				throw new ArgumentOutOfRangeException("index", "ArgumentOutOfRange");
			}
			// After the decrement, count is the index of the last item, so count - index items
			// move down one slot and the vacated last slot is nulled.
			this.count--;
			if (index < this.count)
			{
				System.Array.Copy(this.items, index + 1, this.items, index, this.count - index);
			}
			this.items[this.count] = null;
		}

		internal void Remove(Page page)
		{
			int num = this.IndexOf(page);
			if (num != -1)
			{
				this.RemoveAt(num);
			}
		}

		internal int IndexOf(Page page)
		{
			for (int i = 0; i < this.count; i++)
			{
				// The casts force a reference comparison, so only the exact same Page instance
				// matches.
				if ((object)page == (object)this.items[i])
				{
					return i;
				}
			}
			return -1;
		}

		private void EnsureCapacity()
		{
			if (this.count >= this.items.Length)
			{
				Page[] array = new Page[2 * this.items.Length];
				System.Array.Copy(this.items, array, this.count);
				this.items = array;
			}
		}

		private Page[] items;

		private int count;
	}
}
