/*
 * Holds a TextBoxSection together with a control and an IsDirty flag that starts false; the class
 * has no behavior beyond these fields.
 */
#region Imports

using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

#endregion
#region <<  USINGS >>
using solroRio;
using solroRio.DataReports;
#endregion
namespace solroRio.DataReports
{
    internal class ControlState
    {
        internal TextBoxSection Layout;
        internal obtaDexControl Control;
        internal bool IsDirty;

        public ControlState()
        {

        }
    }
}
