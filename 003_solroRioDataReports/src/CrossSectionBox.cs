using System.ComponentModel;


namespace solroRio.DataReports {
  /// <summary>
  /// CrossSectionBox is a control to use in CrossSection bands
  /// that want to use a normal property grid for editing their
  /// properties.
  /// </summary>
  [ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Require)]
  public class CrossSectionBox : CrossSectionControl {

    /// <summary>
    /// Default Constructor
    /// </summary>
    public CrossSectionBox():base() {
      ctype = ControlType.CrossSectionBox;
    }

    /// <summary>
    /// Constructor that lets you specify the name
    /// </summary>
    /// <param name="name">The Conroll name</param>
    public CrossSectionBox(string name):base(name) {
      ctype = ControlType.CrossSectionBox;
    }

    /// <summary>
    /// Height is hidden from the property grid, the code editor and designer serialization, so no
    /// edit or saved layout carries a height for this box.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [PropertyMode(EditMode.ReadOnly)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]    
    public override float Height {
      // Always reads zero and ignores any assigned value, so this box never adds a height of its
      // own.
      get { return 0; }
      set {  }
    }
  }
}
