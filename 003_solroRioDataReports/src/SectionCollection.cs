using System;
using System.Collections;

namespace solroRio.DataReports
{
	/// <summary>
	/// strongly typed collection of Sections such as PageHeader, GroupHeader,
	/// Detail, etc.
	/// </summary>
	public class SectionCollection : IList, ICollection, IEnumerable
	{
		ArrayList _items;
		/// <summary>
		/// Constructor
		/// </summary>
		public SectionCollection()
		{
			_items = new ArrayList();
		}

		/// <summary>
		/// Insert event gets triggered when an Item is inserted.
		/// </summary>
		public event CollectionChange Inserted;
		/// <summary>
		///Remove event gets triggered when an Item is removed.
		/// </summary>
		public event CollectionChange Removed;

		
		/// <summary>
		/// Get a reference to the Section object stored at the specified index.
		/// </summary>
		public Section this[int index] 
		{ 
			// The setter replaces an item without raising Inserted or Removed.
			get { return (Section)_items[index]; }
			set { _items[index]=value;}
		} // this

		/// <summary>
		/// Get reference to the Section object stored under the specified Name.
		/// </summary>
		public Section this[string name] 
		{
			get 
			{
				// The name match ignores case and the first match wins. Returns null when nothing
				// matches.
				foreach(Section sect in _items)
					if(String.Compare(sect.Name, name, true)==0)
						return sect;
				return null;
			}
		} // this

		/// <summary>
		/// Return a section of specific type.
		/// </summary>
		/// <param name="sType">SectionType of which the desired section object</param>
		/// <returns>Section object if found, otherwise null is returned.</returns>
		public Section GetItem(SectionType sType)
		{
			// When several sections share a type, the first one in list order is returned.
			foreach(Section sect in _items)
				if(sType==sect.Type)
					return sect;
			return null;
		} // GetItem
		/// <summary>
		/// Get the index of the item which is equivalent to the specified value.
		/// </summary>
		public int IndexOf(Section value)		
		{
			return _items.IndexOf(value); 
		} // IndexOf
		/// <summary>
		/// Get the index of the item which matches the specified Name.
		/// </summary>
		public int IndexOf(string name)
		{
			int index=0;
			foreach(Section sec in _items)
			{
				if(String.Compare(sec.Name,name,true)==0)
					return index;
				index ++;
			}
			return -1;
		} // IndexOf
		/// <summary>
		/// Get the index of item by the specified section type.
		/// </summary>
		public int IndexOf(SectionType sType)
		{
			int index=0;
			foreach(Section sec in _items)
			{
				if(sType==sec.Type)
					return index;
				index ++;
			}
			return -1;
		} // IndexOf
		/// <summary>
		/// Insert a new item into the collection, and return the index where Section was added.
		/// </summary>
		public int Add(Section value) 
		{
			int index = _items.Count;
			_items.Add(value); 
			// Inserted is raised only after the item is stored, with the index it now holds.
			if(Inserted!=null) Inserted(index,value);
			return index;
		} // Add
		/// <summary>
		/// Insert an item into the collection at a specific index location.
		/// </summary>
		public void Insert(int index, Section value) 
		{ 
			_items.Insert(index,value); 
			if(Inserted!=null) Inserted(index,value);
		} // Insert
		/// <summary>
		/// Remove an item from the collection at the specified index.
		/// </summary>
		public void RemoveAt(int index) 
		{
			// The section is read before removal so the Removed handler still receives it.
			Section sect = (Section)_items[index];
			_items.RemoveAt(index); 
			if(Removed!=null) Removed(index,sect);
		} // RemoveAt
		/// <summary>
		/// Remove the specified item from the collection.
		/// </summary>
		public void Remove(Section value) 
		{ 
			int index = _items.IndexOf(value);
			// For a section not in the list the index is -1. RemoveAt then throws, and Removed is
			// not raised.
			_items.RemoveAt(index); 
			if(Removed!=null) Removed(index,value);
		} // Remove
		/// <summary>
		/// Load array of Sections into the collection
		/// </summary>
		/// <param name="s"></param>
		public void AddRange(Section[] s)
		{
			// AddRange and Clear raise no Inserted or Removed events.
			_items.AddRange(s);
		} // AddRange
		/// <summary>
		/// Reset the collection to an empty state.
		/// </summary>
		public void Clear() { _items.Clear(); } // Clear
		/// <summary>
		/// Get a generic enumerator for the collection.
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator() { return _items.GetEnumerator(); } // GetEnumerator


		#region implement IList
		void IList.RemoveAt(int index) { RemoveAt(index); } // IList.RemoveAt
		void IList.Insert(int index, object value) 
		{
			// A null value also fails the "is" test, so it throws ArgumentException.
			if(!(value is Section))
				throw new ArgumentException("value");
			Insert(index,(Section)value); 
		} // IList.Insert
		void IList.Remove(object value) 
		{
			if(!(value is Section))
				throw new ArgumentException("value");
			Remove((Section)value);
		} // IList.Remove
		/// <summary>
		/// Unlike the usual IList behaviour, a value that is not a Section throws instead of
		/// returning false.
		/// </summary>
		bool IList.Contains(object value) 
		{
			if(!(value is Section))
				throw new ArgumentException("value");
			return _items.Contains(value); 
		} // IList.Contains
		void IList.Clear() { _items.Clear(); } // IList.Clear
		/// <summary>
		/// No type check here. Any object not in the list gives -1.
		/// </summary>
		int IList.IndexOf(object value) { return _items.IndexOf(value); } // IList.IndexOf
		int IList.Add(object value) 
		{
			if(!(value is Section))
				throw new ArgumentException("value");
			return Add((Section)value); 
		} // IList.Add
		bool IList.IsReadOnly { get { return false; } } // IList.IsReadOnly

		object IList.this[int index] 
		{
			get { return _items[index]; }
			set 
			{ 
				if(!(value is Section))
					throw new ArgumentException("value");
				// Like the typed indexer, this replaces an item without raising events.
				_items[index]=value; 
			}
		} // IList.this
		bool IList.IsFixedSize { get { return false; } } // IList.IsFixedSize

		/// <summary>
		/// Copy the contents of the collection to a System.Array object.
		/// </summary>
		public void CopyTo(Array array, int index) { _items.CopyTo(array, index); } // ICollection.CopyTo
		bool ICollection.IsSynchronized { get { return false; } } // ICollection.IsSynchronized
		/// <summary>
		/// Get the number of items currently in the collection.
		/// </summary>
		public int Count { get { return _items.Count; } } // ICollection.Count
		/// <summary>
		/// The collection object itself serves as the lock object.
		/// </summary>
		object ICollection.SyncRoot { get { return this; } } // ICollection.SyncRoot
		#endregion
	}  // SectionCollection
} // namespace solroRio.DataReports
