using System;

namespace solroRio.DataReports.Web
{
	/// <summary>
	/// Base class for ToolButton, ToolSeperator, and ToolWebControl
	/// </summary>
	public abstract class ToolBarItem
	{
		private string id;
		private bool visible;
		private bool enabled;
		/// <summary>
		/// Internal so that subclasses can give their default image sizes in their constructors.
		/// </summary>
		internal MenuImage menuImage;
		internal solroRio.DataReports.Web.ButtonType buttonType;

		/// <summary>
		/// The Constructor of a ToolBarItem.
		/// </summary>
		/// <param name="id">The ID of the ToolBarItem.</param>
		public ToolBarItem(string id){
			this.id = id;
			this.menuImage = new MenuImage();
			this.visible = true;
			this.enabled = true;
		}

		/// <summary>
		/// The identifier of a ToolBarItem.
		/// </summary>
		public virtual string ID{
			get{ return id;}
		}

		/// <summary>
		/// An Enum of ButtonType which determines the type of the ToolBarItem.
		/// </summary>
		public solroRio.DataReports.Web.ButtonType ButtonType{
			get{ return buttonType;}
		}

		/// <summary>
		/// Determines whether the ToolBarItem is visible.  If false, it will not 
		/// appear on the ToolBar.
		/// </summary>
		public virtual bool Visible{
			set{ visible = value;}
			get{ return visible;}
		}
		
		/// <summary>
		/// Determines whether the ToolBarItem is enabled.  If false, the ToolButton 
		/// will appear greyed.
		/// </summary>
		public virtual bool Enabled{
			set{ enabled = value;}
			get{ return enabled;}
		}

		/// <summary>
		/// A MenuImage class that holds the MenuImage.
		/// </summary>
		public virtual MenuImage MenuImage{
			set{ menuImage = value;}
			get{ return menuImage;}
		}
	}
}
