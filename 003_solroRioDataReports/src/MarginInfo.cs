/*
 * Holds four barcode margins. The constructor order is top, bottom, right, left, which
 * RenderedBarcode follows when reading them from the control.
 */
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class MarginInfo
   {

      #region Copies for last rendering
      internal float Top;
      internal float Bottom;
      internal float Right;
      internal float Left;

      internal MarginInfo(float top, float bottom, float right, float left)
      {
         Top = top;
         Bottom = bottom;
         Right = right;
         Left = left;
      }

      #endregion
   }
}
