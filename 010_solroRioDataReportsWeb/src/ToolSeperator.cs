namespace solroRio.DataReports.Web
{
	/// <summary>
	/// Summary description for ToolSeperator.
	/// </summary>
	public class ToolSeperator:ToolBarItem
	{
		/// <summary>
		/// A separator is 10 pixels wide and 26 pixels high, matching the button height.
		/// </summary>
		public ToolSeperator(string id):base(id){
			this.buttonType = ButtonType.Seperator;
			this.menuImage.Width = 10;
			this.menuImage.Height = 26;
		}
	}
}
