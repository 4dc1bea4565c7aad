/*
 * Holds the two rectangles and the text of a check box snapshot. RenderedCheckBox fills it from
 * the control's à234, à235 and Text and passes SecondaryBounds, then PrimaryBounds, to its draw
 * call.
 */
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class CheckBoxContent
   {
      #region Copies for last rendering

      internal System.Drawing.RectangleF PrimaryBounds;
      internal System.Drawing.RectangleF SecondaryBounds;
      internal string Text;

      internal CheckBoxContent(System.Drawing.RectangleF primaryBounds, System.Drawing.RectangleF secondaryBounds, string text)
      {
         PrimaryBounds = primaryBounds;
         SecondaryBounds = secondaryBounds;
         Text = text;
      }

      #endregion
   }
}
