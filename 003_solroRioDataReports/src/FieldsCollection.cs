using System;
using System.Collections;

namespace solroRio.DataReports
{
	/// <summary>
	/// strongly typed collection of Fields used by StaticReport
	/// </summary>
	public class FieldsCollection : IEnumerable
	{
		/// <summary>
		/// Fields are kept in insertion order, so the positions returned by IndexOf and Add match
		/// the int indexer.
		/// </summary>
		ArrayList _items=null;
		/// <summary>
		/// Constructor
		/// </summary>
		public FieldsCollection()
		{
			_items = new ArrayList();
		}
		/// <summary>
		/// Get reference to the Field object stored at the specified index.
		/// </summary>
		public obtaDexField this[int index] { get { return (obtaDexField)_items[index]; } }
		/// <summary>
		/// Get reference to the Field object stored under the specified name.
		/// </summary>
		public obtaDexField this[string name] 
		{
			get
			{
				// The name match ignores case and the first match wins, so "Amount" finds a field
				// named "AMOUNT". Returns null when nothing matches.
				foreach(obtaDexField fld in _items)
					if(String.Compare(fld.Name, name, true)==0)
						return fld;
				return null;
			}
		} // this
		public int Count
		{
			get{ return _items.Count; }
		} // Count

		/// <summary>
		/// Get the index of the item which is equivalent to the specified value.
		/// </summary>
		public int IndexOf(obtaDexField value) { return _items.IndexOf(value); }
		/// <summary>
		/// Get the index of the item which matches the specified name.
		/// </summary>
		public int IndexOf(string name)
		{
			// A foreach keeps no position, so this counter follows it. -1 means no field has that
			// name, ignoring case.
			int index=0;
			foreach(obtaDexField fld in _items)
			{
				if(String.Compare(fld.Name,name,true)==0)
					return index;
				index ++;
			}
			return -1;
		} // IndexOf
		/// <summary>
		/// Add the specified obtaDexField object to the collection. Name field of 
		/// obtaDexField object must be unique.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int Add(obtaDexField value) 
		{
			// A null field, or one whose name fails Helper.IsNullString, throws instead of being
			// added.
			if(value!=null && !Helper.IsNullString(value.Name))
			{
				// This check uses ArrayList.IndexOf, which compares objects with Equals, not by
				// name.
				int existing = IndexOf(value);
				if(existing!=-1)
					return existing;
				_items.Add(value);
			}
			else
				throw new Exception("Not valid Field name");
			// -1 means the field was appended. Any other value is the index of the equal item
			// already held.
			return -1;
		} // Add
		/// <summary>
		/// Add a new Field by name and System.TypeCode into the collection. Field name 
		/// to be added must be unique.
		/// </summary>
		/// <param name="FieldName"></param>
		/// <param name="tc"></param>
		/// <returns></returns>
		public int Add(string FieldName, TypeCode tc) 
		{
			if(!Helper.IsNullString(FieldName))
			{
				// Here duplicates are found by name, ignoring case, before a new obtaDexField is
				// built.
				int existing = IndexOf(FieldName);
				if(existing!=-1)
					return existing;
				// Goes through Add(obtaDexField), so the name check and the equality check run again.
				Add(new obtaDexField(FieldName, tc));
			}
			else
				throw new Exception("Not valid Field name");
			return -1;
		} // Add
		/// <summary>
		/// add calculated field without properly setting of fields
		/// </summary>
		/// <param name="FieldName"></param>
		/// <param name="Length"></param>
		/// <param name="tc"></param>
		/// <param name="isDateTime"></param>
		/// <returns></returns>
		internal int Add(string FieldName, int Length, TypeCode tc, bool isDateTime) 
		{
			if(!Helper.IsNullString(FieldName))
			{
				int existing = IndexOf(FieldName);
				if(existing!=-1)
					return existing;
				Add(new obtaDexField(FieldName, Length, tc, isDateTime));
			}
			else
				throw new Exception("Not valid Field name");
			return -1;
		} 
		/// <summary>
		/// Insert a new Field into the collection at the specified location. Field name
		/// to be inserted must be unique.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		public void Insert(int index, obtaDexField value) 
		{
			if(value!=null && !Helper.IsNullString(value.Name))
			{
				int existing = IndexOf(value);
				// When an equal item is already held, nothing is inserted and no error is raised.
				if(existing==-1)
					_items.Insert(index,value);
			}
			else
				throw new Exception("Not valid Field name");
		} // Insert

		/// <summary>
		/// Remove an item from the collection at the specified index.
		/// </summary>
		public void RemoveAt(int index) { _items.RemoveAt(index); } // RemoveAt
		/// <summary>
		/// Remove the specified item from the collection.
		/// </summary>
		public void Remove(obtaDexField value) 
		{
			int index = _items.IndexOf(value);
			// For a field not in the collection the index is -1, and RemoveAt throws
			// ArgumentOutOfRangeException.
			_items.RemoveAt(index);
		} // Remove
		/// <summary>
		/// Reset the collection to an empty state.
		/// </summary>
		public void Clear() { _items.Clear(); } // Clear
		/// <summary>
		/// Get a generic enumerator for the collection.
		/// </summary>
		/// <returns></returns>
		public IEnumerator GetEnumerator() { return _items.GetEnumerator(); } // GetEnumerator
	} // FieldsCollection
} // solroRio.DataReports
