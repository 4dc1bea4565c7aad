namespace solroRio.PDFWriter
{
	/// <summary>
	/// Base of the typed lists: the derived class holds the array (Items) and grows it
	/// (EnsureCapacity); this class keeps the count and moves the items.
	/// </summary>
	public abstract class GenericList
	{
		protected int ItemCount;

		protected abstract object[] Items { get; }

		/// <summary>
		/// Makes room for one more item.
		/// </summary>
		protected abstract void EnsureCapacity();

		public int Count
		{
			get { return this.ItemCount; }
		}

		protected void Add(object item)
		{
			this.EnsureCapacity();
			this.Items[this.ItemCount] = item;
			this.ItemCount++;
		}

		/// <summary>
		/// An index at or past the end appends.
		/// </summary>
		protected void Insert(int index, object item)
		{
			if (index < 0)
			{
				index = 0;
			}
			if (index >= this.ItemCount)
			{
				this.Add(item);
				return;
			}
			this.EnsureCapacity();
			object[] items = this.Items;
			System.Array.Copy(items, index, items, index + 1, this.ItemCount - index);
			items[index] = item;
			this.ItemCount++;
		}

		/// <summary>
		/// Position of the item among the first Count slots (by reference or Equals), or -1.
		/// </summary>
		protected int IndexOf(object item)
		{
			object[] items = this.Items;
			for (int i = 0; i < this.ItemCount; i++)
			{
				if (items[i] == item || (items[i] != null && items[i].Equals(item)))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Removes the item at index; the items after it move up.
		/// </summary>
		public void RemoveAt(int index)
		{
			if (index < 0 || index >= this.ItemCount)
			{
				return;
			}
			object[] items = this.Items;
			System.Array.Copy(items, index + 1, items, index, this.ItemCount - index - 1);
			this.ItemCount--;
			items[this.ItemCount] = null;
		}

		public void Clear()
		{
			object[] items = this.Items;
			for (int i = 0; i < this.ItemCount; i++)
			{
				items[i] = null;
			}
			this.ItemCount = 0;
		}
	}
}
