/*
 * Captures a barcode's UPC supplement type, supplement text and left padding at construction.
 * RenderedBarcode passes these values to the EAN13, EAN8, UPCA and UPCE graphics objects.
 */
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class SupplementInfo
   {

      #region Copies for last rendering
      internal solroRio.DataReports.Barcodes.UPCSupplement Supplement;
      internal string Text;
      internal float LeftPad;

      internal SupplementInfo(ref obtaDexBarcode bc)
      {
         Supplement = bc.UPCSupplement;
         Text = bc.UPCSupplementText;
         LeftPad = bc.SupplementLeftPad;
      }

      #endregion
   }
}
