/*
 * Holds a rendering snapshot of a check box control: colours, text layout settings, the content
 * rectangles with the text, and the checked state. Update builds a new snapshot from the live
 * control in Source. It always refreshes visibility, border and checked state, and rebuilds the
 * other groups only when their flag in pc is non-zero. Clone shares every group, and Draw hands
 * the whole snapshot to à15.à27 in one call.
 */
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class RenderedCheckBox : à263
   {
      #region Public Fields

      internal ColorInfo Colors;
      internal TextRenderInfo TextInfo;
      internal CheckBoxContent Content;

      #endregion

      #region Copies for last rendering
      internal CheckBoxSource Source;
      internal bool Checked;
      #endregion

      internal RenderedCheckBox()
      {
      }

      internal RenderedCheckBox(ref obtaDexControl control)
         : base(ref control)
      {
         obtaDexCheckBox checkBox = (obtaDexCheckBox)control;
         Colors = new ColorInfo(checkBox.ForeColor, checkBox.BackColor);
         // The clip flag is always true here, so the text format uses line limiting rather than
         // no-wrap.
         TextInfo = new TextRenderInfo(checkBox.TextFont, checkBox.CheckAlignment, true, checkBox.RightToLeft);
         Content = new CheckBoxContent(checkBox.à234, checkBox.à235, checkBox.Text);
         Source = new CheckBoxSource(ref checkBox);
      }


      internal static RenderedCheckBox Update(ref RenderedCheckBox item, à413 pc)
      {
         obtaDexCheckBox checkBox = item.Source.CheckBox;
         RenderedCheckBox result = new RenderedCheckBox();
         result.à358 = item.à358;
         result.Source = item.Source;
         result.à267 = checkBox.Visible;
         result.à268 = checkBox.Border;
         // Read on every Update regardless of pc, so a toggled state always reaches the next
         // snapshot.
         result.Checked = checkBox.Checked;
         if (pc.à97 != 0) result.à281 = new à255(checkBox.Left, checkBox.Top, checkBox.Width, checkBox.Height, true);
         else result.à281 = item.à281;
         if (pc.à99 != 0) result.Colors = new ColorInfo(checkBox.ForeColor, checkBox.BackColor);
         else result.Colors = item.Colors;
         if (pc.à63 != 0) result.TextInfo = new TextRenderInfo(checkBox.TextFont, checkBox.CheckAlignment, true, checkBox.RightToLeft);
         else result.TextInfo = item.TextInfo;
         if (pc.à103 != 0) result.Content = new CheckBoxContent(checkBox.à234, checkBox.à235, checkBox.Text);
         else result.Content = item.Content;
         return result;
      }

      internal static RenderedCheckBox Clone(ref RenderedCheckBox item)
      {
         RenderedCheckBox result = new RenderedCheckBox();
         result.à358 = item.à358;
         result.à281 = à255.à374(ref item.à281);
         result.Colors = item.Colors;
         result.TextInfo = item.TextInfo;
         result.Content = item.Content;
         // Visibility and border are taken from the snapshot being cloned.
         result.à267 = item.à267;
         result.à268 = item.à268;
         result.Checked = item.Checked;
         result.Source = item.Source;
         result.à422 = item.à422;
         return result;
      }

      internal static void Draw(Graphics g, RenderedCheckBox item, RectangleF bounds)
      {
         // TextInfo.Format returns a shared StringFormat set up for this item at the moment of the
         // call, so it must be used here before any other Format read.
         à15.à27(ref g, bounds, ref item.TextInfo.Font, item.TextInfo.Format, item.Colors.BackColor, item.Colors.ForeColor, item.Content.Text, item.Checked, item.Content.SecondaryBounds, item.Content.PrimaryBounds, ref item.à268, false);
      }
   }
}
