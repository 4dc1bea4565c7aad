using System.ComponentModel;

namespace solroRio.DataReports
{
  /// <summary>
  /// Page footer section, printed at the bottom of every page.
  /// </summary>
  [ToolboxItem(false)]
  public class PageFooter : Section
  {
    public PageFooter() : this("PageFooter")
    {
    }

    public PageFooter(string name)
    {
      this._a244 = name;
      this._a243 = SectionType.PageFooter;
    }
  }
}
