using System;
using System.Collections;
using System.Web.UI;

namespace solroRio.DataReports.Web
{
	/// <summary>
	/// The ToolBar class is a collection of toolbar items.  Each ReportView
	/// has its own ToolBar.
	/// </summary>
	public class ToolBar:CollectionBase
	{
		private string id;
		private bool enabled;
		private bool visible;
		private int height;
		/// <summary>
		/// The WebControl items of this toolbar are added to and removed from this container's
		/// Controls.
		/// </summary>
		private Control container;

		/// <summary>
		/// ToolBar Constructor
		/// </summary>
		/// <param name="container">A Container can be a Page or any type of Control that holds 
		/// items.  The toolbar will add its children to this container.</param>
		public ToolBar(Control container)
		{
			this.container = container;
			this.enabled = true;
			this.visible = true;
			this.height = 30;
		}

		internal Control Container{
			get{ return container;}
		}

		/// <summary>
		/// The Identifier of the ToolBar
		/// </summary>
		public string ID{
			set{ id = value;}
			get{ return id;}
		}

		/// <summary>
		/// The height of the ToolBar
		/// </summary>
		public int Height{
			set{ height = value;}
			get{ return height;}
		}

		/// <summary>
		/// Adds a ToolBarItem to the end of the collection.
		/// </summary>
		/// <param name="toolbarItem">The ToolBarItem to add to the list.</param>
		/// <returns>The position into which the new element was inserted. </returns>
		public int Add(ToolBarItem toolbarItem){
            OnToolbarItemAdded(toolbarItem);
			return List.Add(toolbarItem);
		}

		/// <summary>
		/// Determines whether a toolbarItem is in the collection.
		/// </summary>
		/// <param name="toolbarItem">The ToolBarItem to locate in the list.</param>
		/// <returns>true if the ToolBarItem is found in the list; otherwise, false.</returns>
		public bool Contains(ToolBarItem toolbarItem){
			return List.Contains(toolbarItem);
		}
		
		/// <summary>
		/// Searches the collection for a toolbarItem.
		/// </summary>
		/// <param name="toolbarItem">The ToolBarItem to locate in the list.</param>
		/// <returns>The zero-based index of value in the list, if found; otherwise, -1.</returns>
		public int IndexOf(ToolBarItem toolbarItem){
			return List.IndexOf(toolbarItem);
		}

		/// <summary>
		/// Inserts a ToolBarItem into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value is to be inserted.</param>
		/// <param name="toolbarItem">The ToolBarItem to insert in the list.</param>
		public void Insert(int index, ToolBarItem toolbarItem){
            OnToolbarItemAdded(toolbarItem);
			List.Insert(index, toolbarItem);
		}

		/// <summary>
		/// Removes a ToolBarItem from the collection.
		/// </summary>
		/// <param name="toolbarItem">The ToolBarItem to remove to the list.</param>
		public void Remove(ToolBarItem toolbarItem){
            OnToolbarItemRemoved(toolbarItem);
			List.Remove(toolbarItem);
		}

		/// <summary>
		/// Retrieves the ToolBarItem using its ID.
		/// </summary>
		public ToolBarItem this[string ID]{
			get{
				int i = findByID(ID);
				if (i==-1)
					return null;
				return (ToolBarItem)List[i];}
			set{
				int i = findByID(ID);
				if (i!=-1)
					List[i]=value;}
		}

		/// <summary>
		/// Retrieves the ToolBarItem using its position in the list.
		/// </summary>
		public ToolBarItem this[int index]{
			get{return (ToolBarItem)List[index];}
			set{List[index] = value;}
		}

		/// <summary>
		/// Determines whether the ToolBar is enabled.
		/// </summary>
		public bool Enabled{
			set{ enabled = value;}
			get{ return enabled;}
		}

		/// <summary>
		/// Determines whether the ToolBar is visible.
		/// </summary>
		public bool Visible{
			set{ visible = value;}
			get{ return visible;}
		}

		/// <summary>
		/// Returns the index of the first item whose ID matches exactly, or -1 if none does.
		/// Duplicate IDs are allowed, and later duplicates cannot be reached by ID.
		/// </summary>
		private int findByID(string pID){
			int n = this.List.Count;
			for (int i=0; i < n; i++){
				if (((ToolBarItem)this.List[i]).ID == pID)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Only items of type Button are checked for a command. Separators and web controls are
		/// skipped, so the cast to ToolButton is only made on buttons.
		/// </summary>
		internal bool HasCommand(CommandType ct)
		{
			int n = this.Count;
			for (int i=0; i < n; i++)
			{
				ToolBarItem item = this[i];
				if (item.ButtonType == ButtonType.Button && ((ToolButton)item).CommandType == ct)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Only WebControl items need attaching. Buttons and separators are rendered from their own
		/// data.
		/// </summary>
		private void OnToolbarItemAdded(ToolBarItem toolbarItem){
			if (toolbarItem.ButtonType == ButtonType.WebControl){
				// add the webcontrol to the report container
				this.Container.Controls.Add(((ToolWebControl)toolbarItem).Control);}
		}

        private void OnToolbarItemRemoved(ToolBarItem toolbarItem){
            if (toolbarItem.ButtonType == ButtonType.WebControl){
                // remove the webcontrol from the report container
                this.Container.Controls.Remove(((ToolWebControl)toolbarItem).Control);}
        }
    }

    /// <summary>
    /// A naming container, so the IDs of child controls placed inside it are made unique within the
    /// page.
    /// </summary>
    internal class ToolBarContainer : Control, INamingContainer
    {
        internal ToolBarContainer() {}
    }
}
