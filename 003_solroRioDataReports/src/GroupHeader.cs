using System.ComponentModel;
using System.Drawing.Design;

namespace solroRio.DataReports
{
  /// <summary>
  /// Group header section. A new group starts when one of GroupFields changes; without
  /// GroupFields the fields bound to the header's text boxes decide.
  /// </summary>
  [ToolboxItem(false)]
  public class GroupHeader : Section
  {
    private string[] groupFields_;
    private bool repeatAllPages_;

    public GroupHeader() : this("GroupHeader")
    {
    }

    public GroupHeader(string name)
    {
      this._a244 = name;
      this._a243 = SectionType.GroupHeader;
    }

    /// <summary>
    /// The layout serializer writes this list itself, so it carries no PropertyMode.
    /// </summary>
    [Category("Data")]
    [Description("Names of the fields whose change starts a new group.")]
    [Editor(typeof(UITypeEditorList), typeof(UITypeEditor))]
    public string[] GroupFields
    {
      get { return groupFields_; }
      set { groupFields_ = value; }
    }

    [Category("Appearance")]
    [DefaultValue(false)]
    [PropertyMode(EditMode.Editable)]
    [Description("Determines whether the section should be printed on a single page")]
    public bool KeepTogether
    {
      get { return this._a274; }
      set { this._a274 = value; }
    }

    [Category("Appearance")]
    [DefaultValue(false)]
    [PropertyMode(EditMode.Editable)]
    [Description("Determines whether the header is printed again on every page its group runs over")]
    public bool RepeatAllPages
    {
      get { return repeatAllPages_; }
      set { repeatAllPages_ = value; }
    }
  }
}
