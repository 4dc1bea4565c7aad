/*
 * Declares the section printed when its group ends: both constructors write the name and the
 * GroupFooter section type into fields of the base Section.
 */
using System.ComponentModel;

namespace solroRio.DataReports
{
  /// <summary>
  /// Group footer section, printed when its group ends.
  /// </summary>
  [ToolboxItem(false)]
  public class GroupFooter : Section
  {
    private bool printAtBottom_;

    public GroupFooter() : this("GroupFooter")
    {
    }

    public GroupFooter(string name)
    {
      this._a244 = name;
      this._a243 = SectionType.GroupFooter;
    }

    [Category("Appearance")]
    [DefaultValue(false)]
    [PropertyMode(EditMode.Editable)]
    [Description("Determines whether the section should be printed on a single page")]
    public bool KeepTogether
    {
      // Stored in the base field _a274, the same field GroupHeader.KeepTogether uses.
      get { return this._a274; }
      set { this._a274 = value; }
    }

    [Category("Appearance")]
    [DefaultValue(false)]
    [PropertyMode(EditMode.Editable)]
    [Description("Determines whether the section is printed at the bottom of the page")]
    public bool PrintAtBottom
    {
      // Kept only in this class, unlike KeepTogether.
      get { return printAtBottom_; }
      set { printAtBottom_ = value; }
    }
  }
}
