/*
 * Stores a control's fore and back colours as one shareable group. The constructor takes the fore
 * colour first, while the fields list the back colour first.
 */
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class ColorInfo
   {
      #region Copies for last rendering
      internal System.Drawing.Color BackColor;
      internal System.Drawing.Color ForeColor;



      internal ColorInfo(System.Drawing.Color foreColor, System.Drawing.Color backColor)
      {
         BackColor = backColor;
         ForeColor = foreColor;
      }
      #endregion
   }
}
