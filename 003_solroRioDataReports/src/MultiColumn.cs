using System.ComponentModel;

namespace solroRio.DataReports
{
  /// <summary>
  /// Multi-column layout of the Detail section: ColumnCount copies of the detail side by side,
  /// ColumnSpacing apart. The spacing is held in design units of 1/96 inch until a() prepares it
  /// for a run.
  /// </summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class MultiColumn
  {
    private int columnCount_;
    private float columnSpacing_;
    private bool rendering_;

    public MultiColumn()
    {
      columnCount_ = 1;
      columnSpacing_ = 0f;
    }

    /// <summary>
    /// Values below 1 are taken as 1.
    /// </summary>
    [DefaultValue(1)]
    [Description("Number of columns the Detail section is printed in.")]
    public int ColumnCount
    {
      get { return columnCount_; }
      set { columnCount_ = (value < 1) ? 1 : value; }
    }

    [DefaultValue(0f)]
    [TypeConverter(typeof(ScaledValueConverter))]
    [Description("Space between two columns.")]
    public float ColumnSpacing
    {
      get { return columnSpacing_; }
      set { columnSpacing_ = value; }
    }

    internal bool Rendering
    {
      get { return rendering_; }
    }

    /// <summary>
    /// Prepares the settings for a run: the spacing becomes inches the first time only.
    /// </summary>
    internal void a()
    {
      if (!rendering_)
      {
        columnSpacing_ /= 96f;
        rendering_ = true;
      }
    }
  }
}
