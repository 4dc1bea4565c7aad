using System;
using System.Collections;
using System.Web.UI;

namespace solroRio.DataReports.Web
{

	/// <summary>
	/// The ToolBarList class holds the collection of ToolBars.  It is exposed via
	/// the ReportView ToolBars Property.
	/// </summary>
	public class ToolBarList:CollectionBase
	{
		private Control container;

		/// <summary>
		/// ToolBarList Constructor
		/// </summary>
		public ToolBarList(Control container)
		{
			this.container = container;
		}
	
		/// <summary>
		/// Container
		/// </summary>
		public Control Container
		{
			get{ return container;}
		}

		/// <summary>
		/// Adds a ToolBar to the end of the collection.
		/// </summary>
		/// <param name="toolbar">The ToolBar to add to the list.</param>
		/// <returns>The position into which the new element was inserted. </returns>
		public int Add(ToolBar toolbar){
			return List.Add(toolbar);
		}

		/// <summary>
		/// Determines whether a toolbar is in the collection.
		/// </summary>
		/// <param name="toolbar">The ToolBar to locate in the list.</param>
		/// <returns>true if the ToolBar is found in the list; otherwise, false.</returns>
		public bool Contains(ToolBar toolbar){
			return List.Contains(toolbar);
		}
		
		/// <summary>
		/// Searches the collection for a toolbar.
		/// </summary>
		/// <param name="toolbar">The ToolBar to locate in the list.</param>
		/// <returns>The zero-based index of value in the list, if found; otherwise, -1.</returns>
		public int IndexOf(ToolBar toolbar){
			return List.IndexOf(toolbar);
		}

		/// <summary>
		/// Inserts a ToolBar into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which the ToolBar is to be inserted.</param>
		/// <param name="toolbar">The ToolBar to insert in the list.</param>
		public void Insert(int index, ToolBar toolbar){
			List.Insert(index, toolbar);
		}

		/// <summary>
		/// Removes a ToolBar from the collection.
		/// </summary>
		/// <param name="toolbar">The ToolBar to remove to the list.</param>
		public void Remove(ToolBar toolbar){
			List.Remove(toolbar);
		}

		/// <summary>
		/// Retrieves the ToolBar using its ID.
		/// </summary>
		public ToolBar this[string ID]{
			get{
				int i = findByID(ID);
				if (i==-1)
					return null;
				return (ToolBar)List[i];}
			set{
				int i = findByID(ID);
				if (i!=-1)
					List[i]=value;}
		}

		/// <summary>
		/// Retrieves the ToolBar using its position in the list.
		/// </summary>
		public ToolBar this[int index]{
			get{return (ToolBar)List[index];}
			set{List[index] = value;}
		}

		/// <summary>
		/// Reports whether any button on any toolbar issues the given command. The search stops at
		/// the first match.
		/// </summary>
		internal bool ContainsCommand(CommandType ct)
		{
			int n = this.Count;
			for (int i=0; i < n; i++)
			{
				ToolBar tb = this[i];
				if (tb.HasCommand(ct))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Compares IDs with ordinal string equality and returns the first match or -1. Toolbars
		/// with a null ID match a null lookup.
		/// </summary>
		private int findByID(string pID){
			int n = this.List.Count;
			for (int i=0; i < n; i++){
				if (((ToolBar)this.List[i]).ID == pID)
					return i;
			}
			return -1;
		}
	}
}
