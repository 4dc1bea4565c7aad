/*
 * Links a CrossSectionControl to its CrossSectionItem and carries the BorderSide that is passed to
 * ReportDrawing.DrawBorder; the side starts as BorderSide.None.
 */
#region Imports

using System.Drawing.Printing;
using System.Windows.Forms;

#endregion
#region << USINGS >>

using solroRio;
using solroRio.DataReports;

#endregion
namespace solroRio.DataReports
{
    internal class CrossSectionBinding
    {
        internal CrossSectionControl Control;
        internal BorderSide Style;
        internal CrossSectionItem Item;


        internal CrossSectionBinding(ref CrossSectionControl control)
        {
            this.Control = control;
            this.Style = BorderSide.None;
        }
    }
}
