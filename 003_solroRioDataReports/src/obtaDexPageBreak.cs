using System.ComponentModel;
using System.Drawing;

namespace solroRio.DataReports
{
  /// <summary>
  /// obtaDex page break control: while Enabled, the run starts a new page at its Top.
  /// </summary>
  [ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Require)]
  public class obtaDexPageBreak : obtaDexControl
  {
    private bool enabled_;

    public obtaDexPageBreak() : base()
    {
      this.ctype = ControlType.PageBreak;
      enabled_ = true;
      this.Height = 0f;
    }

    public obtaDexPageBreak(string name) : this()
    {
      base.name = name;
    }

    [Category("Behavior")]
    [DefaultValue(true)]
    [PropertyMode(EditMode.Editable)]
    public bool Enabled
    {
      get { return enabled_; }
      set { enabled_ = value; Refresh(); }
    }

    /// <summary>
    /// Marks the break in the designer with a dashed line across the control.
    /// </summary>
    public override void OnPaint(object sender, PaintEventArgs e)
    {
      base.OnPaint(sender, e);
      Graphics g = e.Graphics;
      ReportDrawing.DrawLine(ref g, this.Left, this.Top, this.Left + this.Width, this.Top, Color.Gray, LineStyle.Dash, 1f);
    }
  }
}
