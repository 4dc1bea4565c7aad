/*
 * Takes a snapshot of a cross-section control's background color, line color, line style and line
 * weight, and compares two snapshots. AreEqual returns true for the same instance or when these
 * values match. A null argument paired with a non-null one throws when its fields are read.
 */
#region Imports

using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

#endregion
#region << USINGS >>

using solroRio.DataReports;

#endregion
namespace solroRio.DataReports
{
    internal class CrossSectionStyle
    {
        internal Color BackColor;
        internal Color LineColor;
        internal LineStyle LineStyle;
        internal float LineWeight;

        internal CrossSectionStyle(ref CrossSectionControl control)
        {

            this.BackColor = control.BackColor;
            this.LineColor = control.LineColor;
            this.LineStyle = control.LineStyle;
            this.LineWeight = control.LineWeight;
        }
        internal static bool AreEqual(CrossSectionStyle first, CrossSectionStyle second)
        {
            // The same reference, including two nulls, counts as equal before any field is read.
            if (ReferenceEquals(first, second)) {
                return true;
            }
            if (first.BackColor == second.BackColor &&
                first.LineColor == second.LineColor &&
                first.LineColor == second.LineColor &&
                first.LineStyle == second.LineStyle &&
                first.LineWeight == second.LineWeight) {
                return true;
            }
            return false;
        }
    }
}
