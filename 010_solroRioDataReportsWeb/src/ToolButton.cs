/*
 * A toolbar item carrying a command type, a title, client-side click function names and postback
 * settings, all stored as given without checks.
 */
namespace solroRio.DataReports.Web
{
	/// <summary>
	/// Summary description for ToolButton.
	/// </summary>
	public class ToolButton:ToolBarItem
	{
		private solroRio.DataReports.Web.CommandType commandType;
		private string title;
		private string clientOnBeforeClickFunction;
		private string clientOnAfterClickFunction;
		private bool postBack;
		private string postbackArgs;

		public  ToolButton(string id, CommandType commandType):base(id)
		{
			// ToolBar.HasCommand casts an item to ToolButton only when its ButtonType is Button.
			this.buttonType = ButtonType.Button;
			this.commandType = commandType;
			// PageOfPages keeps the 0 by 0 size of the MenuImage made by the base constructor;
			// every other command gets 26 by 26.
			if (commandType != CommandType.PageOfPages){
				this.menuImage.Height = 26;
				this.menuImage.Width = 26;}
		}

		public string Title{
			set{ title = value;}
			get{ return title;}
		}

		public string ClientOnBeforeClickFunction{
			set{ clientOnBeforeClickFunction = value;}
			get{ return clientOnBeforeClickFunction;}
		}

		public string ClientOnAfterClickFunction{
			set{ clientOnAfterClickFunction = value;}
			get{ return clientOnAfterClickFunction;}
		}

		public bool PostBack{
			set{ postBack = value;}
			get{ return postBack;}
		}

		public string PostbackArgs{
			set{ postbackArgs = value;}
			get{ return postbackArgs;}
		}

		public solroRio.DataReports.Web.CommandType CommandType{
			get{ return commandType;}
			set{ commandType = value;}
		}
	}
}
