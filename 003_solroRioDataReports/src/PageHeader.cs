using System.ComponentModel;

namespace solroRio.DataReports
{
  /// <summary>
  /// Page header section, printed at the top of every page.
  /// </summary>
  [ToolboxItem(false)]
  public class PageHeader : Section
  {
    public PageHeader() : this("PageHeader")
    {
    }

    public PageHeader(string name)
    {
      this._a244 = name;
      this._a243 = SectionType.PageHeader;
    }
  }
}
