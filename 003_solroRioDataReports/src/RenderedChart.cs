/*
 * Holds a rendering snapshot of a chart control: its chart image plus visibility, border and à281.
 * Update refreshes the snapshot from the live chart in Source and generates the chart image on
 * first use. Clone copies a snapshot and shares the image and Source, and Draw paints the image
 * clipped to bounds, then the border.
 */
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class RenderedChart : à263
   {
      #region Public Fields
      internal Image ChartImage;
      #endregion
      #region Copies for last rendering
      internal à377 Source;

      #endregion
      internal RenderedChart()
      {
      }

      internal RenderedChart(ref obtaDexControl control)
         : base(ref control)
      {
         obtaDexChart chart = (obtaDexChart)control;
         Source = new à377(ref chart);
         ChartImage = chart.ChartImage;
      }


      internal static RenderedChart Update(ref RenderedChart item, à413 pc)
      {
         obtaDexChart chart = item.Source.à378;
         // Source.à379 limits this step to once per Source: the first Update asks the chart to
         // build its image if it has none, and the image is read afterwards so the new one is
         // picked up.
         if (item.Source.à379 == false)
         {
            item.Source.à379 = true;
            if (chart.ChartImage == null) chart.UpdateChart();
         }
         RenderedChart result = new RenderedChart();
         result.à358 = item.à358;
         result.à267 = chart.Visible;
         result.à268 = chart.Border;
         result.ChartImage = chart.ChartImage;
         result.Source = item.Source;
         if (pc.à97 != 0) result.à281 = new à255(chart.Left, chart.Top, chart.Width, chart.Height, true);
         else result.à281 = item.à281;

         return result;
      }

      internal static RenderedChart Clone(ref RenderedChart item)
      {
         RenderedChart result = new RenderedChart();
         result.à358 = item.à358;
         result.à281 = à255.à374(ref item.à281);
         result.à267 = item.à267;
         result.à268 = item.à268;
         result.à424 = true;
         result.Source = item.Source;
         result.ChartImage = item.ChartImage;
         result.à422 = item.à422;
         return result;
      }
      #region Drawing Methods
      internal static void Draw(Graphics g, RenderedChart item, RectangleF bounds)
      {
         if (item.ChartImage != null)
         {
            Region clip = g.Clip;
            // Clipping to bounds keeps a larger image from painting outside the control; the
            // previous clip is restored right after.
            g.Clip = new Region(bounds);
            g.DrawImage(item.ChartImage, bounds.X, bounds.Y);
            g.Clip = clip;
         }
         if (item.à268 != null) item.à268.Render(g, bounds);
      }
      #endregion
   }
}
