/*
 * Wraps a web control as a toolbar item, reading its ID and visibility from that control and
 * offering no menu image.
 */
using System.Web.UI;

namespace solroRio.DataReports.Web
{
	/// <summary>
	/// Summary description for ToolWebControl.
	/// </summary>
	public class ToolWebControl:ToolBarItem
	{
		private Control control;

		public ToolWebControl(Control control):base(""){
			this.control = control;
			this.buttonType = ButtonType.WebControl;
		}

		public override string ID{
			get{return control.ID;}
		}

		public override bool Visible{
			set{ control.Visible = value;}
			get{ return control.Visible;}
		}

		public override MenuImage MenuImage{
			set{}
			get{ return null;}
		}

		public Control Control{
			get{ return control;}
		}

		internal void RenderHtml(ref System.Text.StringBuilder sb)
		{
			// The writer appends the control's markup after whatever sb already holds.
			using (HtmlTextWriter tw = new HtmlTextWriter(new System.IO.StringWriter(sb))){
				this.control.RenderControl(tw);}
		}
	}
}
