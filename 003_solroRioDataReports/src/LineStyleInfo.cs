/*
 * Captures a line control's style, colour and weight at construction. RenderedLine keeps it as a
 * shared group and passes all three values to its drawing call.
 */
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class LineStyleInfo
   {
      #region Copies for last rendering

      internal System.Drawing.Color Color;
      internal LineStyle Style;
      internal float Weight;
      internal LineStyleInfo(ref obtaDexLine line)
      {
         Style = line.LineStyle;
         Color = line.LineColor;
         Weight = line.LineWeight;
      }

      #endregion
   }
}
