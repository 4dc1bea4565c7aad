/*
 * Holds a line's two end points plus a flag marking a private copy. Points built from a line
 * control are unmarked and may be shared between snapshots, so Offset replaces them with a shifted
 * copy, while it shifts a marked copy in place.
 */
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class LinePoints
   {
      #region Copies for last rendering

      internal float X1;
      internal float Y1;
      internal float X2;
      internal float Y2;
      internal bool IsCopy;

      internal LinePoints(ref LinePoints points, float pos, bool copy)
      {
         X1 = points.X1;
         Y1 = points.Y1 + pos;
         X2 = points.X2;
         Y2 = points.Y2 + pos;
         IsCopy = copy;
      }
      internal LinePoints(ref obtaDexLine line, bool copy)
      {
         X1 = line.X1;
         Y1 = line.Y1;
         X2 = line.X2;
         Y2 = line.Y2;
         IsCopy = copy;
      }
      /// <summary>
      /// Example: unmarked points with Y1 = 1, Y2 = 3 and y = 0.5 become a new marked object at 1.5
      /// and 3.5, and the original stays untouched; a second Offset then edits that copy directly.
      /// </summary>
      internal static void Offset(ref LinePoints points, float y)
      {
         if (points.IsCopy == false)
         {
            points = new LinePoints(ref points, y, true);
         }
         else
         {
            points.Y1 += y;
            points.Y2 += y;
         }
      }

      internal static LinePoints Clone(ref LinePoints points)
      {
         return new LinePoints(ref points, 0f, true);
      }
      #endregion
   }
}
