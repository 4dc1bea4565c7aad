/*
 * Saves an item's top and height together with the item itself, so that ReportItem.Detach can
 * restore one of them later.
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
    internal class ReportItemState
    {
        internal float Top;
        internal float Height;
        internal ReportItem Item;

        internal ReportItemState()
        {
        }
        internal void Capture(ref ReportItem item)
        {
            this.Item = item;
            Top = item.Top();
            this.Height = item.Height();
        }
    }

}
