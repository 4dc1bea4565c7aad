/*
 * Keeps a reference to the live check box, which RenderedCheckBox.Update reads for current values
 * and passes on to each new snapshot.
 */
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class CheckBoxSource
   {

      #region Copies for last rendering

      internal obtaDexField Field;
      internal obtaDexCheckBox CheckBox;

      internal CheckBoxSource(ref obtaDexCheckBox checkBox)
      {
         CheckBox = checkBox;
      }


      #endregion
   }
}
