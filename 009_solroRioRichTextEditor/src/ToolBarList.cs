/*
 * A typed CollectionBase of ToolBar objects tied to a container control, with lookup by position
 * or by ID. It can also check whether any toolbar holds a given command type. Lookups by ID scan
 * the list through GetIndex and take the first match, so a later toolbar with a duplicate ID is
 * never reached.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;

using System.Web.UI;

namespace solroRio.RichTextEditor
{
	public class ToolBarList : CollectionBase
	{
		private Control _container;

		public ToolBarList(Control container)
		{
			this._container = container;
		}

		public Control Container
		{
			get
			{
				return this._container;
			}
		}

		public int Add(ToolBar toolbar)
		{
			return this.List.Add(toolbar);
		}

		public bool Contains(ToolBar toolbar)
		{
			return this.List.Contains(toolbar);
		}

		public int IndexOf(ToolBar toolbar)
		{
			return this.List.IndexOf(toolbar);
		}

		public void Insert(int index, ToolBar toolbar)
		{
			this.List.Insert(index, toolbar);
		}

		public void Remove(ToolBar toolbar)
		{
			this.List.Remove(toolbar);
		}

		public ToolBar this[string ID]
		{
			get
			{
				int index = GetIndex(ID);
				// An unknown ID returns null instead of throwing.
				if (index == -1)
				{
					return null;
				}
				else
				{
					return (ToolBar)this.List[index];
				}
			}
			set
			{
				int index = GetIndex(ID);
				// Setting an unknown ID is silently ignored and adds nothing.
				if (index != -1)
				{
					this.List[index] = value;
				}
			}
		}

		public ToolBar this[int index]
		{
			get
			{
				return (ToolBar)this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		internal bool Contains(CommandType commandType)
		{
			int count = Count;
			for (int i = 0; i < count; ++i)
			{
				// Returns at the first toolbar that reports the command type.
				if (this[i].Contains(commandType))
					return true;
			}

			return false;
		}

		private int GetIndex(string id)
		{
			for (int i = 0, count = this.List.Count; i < count; ++i)
			{
				// The == operator compares strings ordinally and case-sensitively.
				if (((ToolBar)this.List[i]).ID == id)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
