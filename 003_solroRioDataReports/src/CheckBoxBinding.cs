/*
 * Holds a check box control with its field and the CheckBoxItem built from it; the constructor
 * sets only the check box.
 */
#region Imports

using System.Drawing.Printing;
using System.Windows.Forms;

#endregion
#region <<  USINGS >>

using solroRio.DataReports;
#endregion
namespace solroRio.DataReports
{
    internal class CheckBoxBinding
    {
        internal obtaDexField Field;
        internal obtaDexCheckBox CheckBox;
        internal CheckBoxItem Item;


        internal CheckBoxBinding(ref obtaDexCheckBox checkBox)
        {
            this.CheckBox = checkBox;
        }
    }
}
