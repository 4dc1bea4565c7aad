/*
 * Captures a barcode control's type, orientation, auto size flag, unit and resolution at
 * construction, for RenderedBarcode to size and draw from.
 */
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class BarcodeInfo
   {

      #region Copies for last rendering
      internal bool AutoSize;
      internal solroRio.DataReports.Barcodes.BarCodeType BarcodeType;
      internal solroRio.DataReports.Barcodes.Orientation Orientation;
      internal System.Drawing.GraphicsUnit Unit;
      /// <summary>
      /// RenderedBarcode.Draw uses DpiX and DpiY to render the bitmap and to convert its width back
      /// into page units.
      /// </summary>
      internal float DpiX;
      internal float DpiY;


      internal BarcodeInfo(ref obtaDexBarcode bc)
      {
         AutoSize = bc.AutoSize;
         BarcodeType = bc.BarcodeType;
         Orientation = bc.Orientation;
         Unit = bc.Unit;
         DpiX = bc.DpiX;
         DpiY = bc.DpiY;
      }

      #endregion
   }
}
