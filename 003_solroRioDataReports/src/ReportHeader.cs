using System.ComponentModel;

namespace solroRio.DataReports
{
  /// <summary>
  /// Report header section, printed once at the start of the report.
  /// </summary>
  [ToolboxItem(false)]
  public class ReportHeader : Section
  {
    public ReportHeader() : this("ReportHeader")
    {
    }

    public ReportHeader(string name)
    {
      this._a244 = name;
      this._a243 = SectionType.ReportHeader;
    }
  }
}
