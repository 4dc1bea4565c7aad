/*
 * Holds a rendering snapshot of a line control: a style group and a pair of end points. It
 * overrides the layout properties so that position and size come from the points. Update refreshes
 * from the live line in Source, Clone gives the copy its own points, and setting à266 moves the
 * line vertically. Draw converts the points to device coordinates before drawing.
 */
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class RenderedLine : à263
   {
      #region Public Fields

      internal LineStyleInfo Style;
      internal LinePoints Points;

      #endregion

      #region Copies for last rendering
      internal à384 Source;

      #endregion


      internal RenderedLine()
      {
      }

      internal RenderedLine(ref obtaDexControl control)
         : base(ref control)
      {
         obtaDexLine line = (obtaDexLine)control;
         Source = new à384(ref line);
         Style = new LineStyleInfo(ref line);
         Points = new LinePoints(ref line, false);
      }

      internal static RenderedLine Update(ref RenderedLine item, à413 pc)
      {
         obtaDexLine line = item.Source.à100;
         RenderedLine result = new RenderedLine();
         result.à358 = item.à358;
         result.à267 = line.Visible;
         result.Source = item.Source;
         if (pc.à100 != 0) result.Style = new LineStyleInfo(ref line);
         else result.Style = item.Style;
         // The points are not marked as a copy here, because later snapshots may share them.
         if (pc.à101 != 0) result.Points = new LinePoints(ref line, false);
         else result.Points = item.Points;
         return result;
      }

      internal static RenderedLine Clone(ref RenderedLine item)
      {
         RenderedLine result = new RenderedLine();
         result.à358 = item.à358;
         result.à281 = à255.à374(ref item.à281);
         result.Style = item.Style;
         // Points are copied, not shared, so moving the clone through à266 cannot shift the line
         // in item.
         result.Points = LinePoints.Clone(ref item.Points);
         result.à267 = item.à267;
         result.à424 = true;
         result.Source = item.Source;
         result.à422 = item.à422;
         return result;
      }

      #region Layout Methods
      /// <summary>
      /// The left edge is the smaller X, whichever end it belongs to.
      /// </summary>
      internal override float à265
      {
         get
         {
            if (Points.X1 > Points.X2) return Points.X2;
            else
               return Points.X1;
         }
      }

      internal override float à266
      {
         get { return GetTop(ref Points); }
         // Shifts both Y values by the distance from the current top. Example: Y1 = 2 and Y2 = 1
         // give a top of 1; setting 3 offsets by 2, giving Y1 = 4 and Y2 = 3. Unmarked shared
         // points are replaced first, so other snapshots do not move.
         set { LinePoints.Offset(ref Points, value - GetTop(ref Points)); }
      }

      /// <summary>
      /// Height and width are absolute differences, so a line drawn in either direction measures
      /// the same.
      /// </summary>
      internal override float à23
      {
         get
         {
            if (Points.Y1 > Points.Y2) return Points.Y1 - Points.Y2;
            else
               return Points.Y2 - Points.Y1;
         }
      }

      internal override float à43
      {
         get
         {
            if (Points.X1 > Points.X2) return Points.X1 - Points.X2;
            else
               return Points.X2 - Points.X1;
         }
      }

      private static float GetTop(ref LinePoints points)
      {
         if (points.Y1 > points.Y2) return points.Y2;
         else
            return points.Y1;
      }
      #endregion

      /// <summary>
      /// In Display units the points and extraY are multiplied by 96 and the DPI scale, and offsetX
      /// and offsetY are scaled only when scaleOffsets is true. Example: X1 = 1, scale 1.25 and
      /// offsetX 10 with scaleOffsets give 1 × 96 × 1.25 + 12.5 = 132.5. In other units all values
      /// are added unscaled.
      /// </summary>
      internal static void Draw(Graphics g, RenderedLine item, float offsetY, float offsetX, float extraY, bool scaleOffsets)
      {
         float x1 = item.Points.X1;
         float y1 = item.Points.Y1;
         float x2 = item.Points.X2;
         float y2 = item.Points.Y2;
         float yOffset;
         if (g.PageUnit == GraphicsUnit.Display)
         {
            float dpiScale = à15.GetScaleDpi();
            yOffset = offsetY * (scaleOffsets ? dpiScale : 1) + extraY * 96 * dpiScale;
            x1 = item.Points.X1 * 96 * dpiScale + offsetX * (scaleOffsets ? dpiScale : 1);
            y1 = item.Points.Y1 * 96 * dpiScale + yOffset;
            x2 = item.Points.X2 * 96 * dpiScale + offsetX * (scaleOffsets ? dpiScale : 1);
            y2 = item.Points.Y2 * 96 * dpiScale + yOffset;
         }
         else
         {
            yOffset = offsetY + extraY;
            x1 = item.Points.X1 + offsetX;
            y1 = item.Points.Y1 + yOffset;
            x2 = item.Points.X2 + offsetX;
            y2 = item.Points.Y2 + yOffset;
         }
         à15.à25(ref g, x1, y1, x2, y2, item.Style.Color, item.Style.Style, item.Style.Weight);
      }
   }
}
