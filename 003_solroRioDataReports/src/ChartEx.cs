/*
 * Chart subclass that hides Location, Size, Anchor and Dock from the property grid while passing
 * them straight to the base control, and replaces Parent with its own obtaDexChart reference.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace solroRio.DataReports
{
	[DefaultProperty("Series")]
	public class ChartEx : Chart
	{
		private obtaDexChart parent = null;

		public ChartEx()
		{
		}

		[System.ComponentModel.Browsable(false)]
		new public System.Drawing.Point Location
		{
			get { return base.Location; }
			set { base.Location = value; }
		}

		[Browsable(false)]
		new public Size Size
		{
			get { return base.Size; }
			set { base.Size = value; }
		}

		[Browsable(false)]
		public override AnchorStyles Anchor
		{
			get { return base.Anchor; }
			set { base.Anchor = value; }
		}

		[Browsable(false)]
		public override DockStyle Dock
		{
			get { return base.Dock; }
			set { base.Dock = value; }
		}

		/// <summary>
		/// Hides Control.Parent: get and set touch only the private field, so the chart's place in
		/// the WinForms control tree is unchanged, and code typed as Control still sees the real
		/// parent.
		/// </summary>
		[Browsable(false)]
		new public obtaDexChart Parent
		{
			get { return parent; }
			set { parent = value; }
		}
	}
}
