/*
 * Captures a barcode's caption alignment, font, spacing and caption type at construction.
 * RenderedBarcode keeps it as the Caption group, and CreateBarcodeGraphics copies it onto the
 * graphics object; the caption text is held separately.
 */
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class CaptionInfo
   {


      #region Copies for last rendering


      internal solroRio.DataReports.Barcodes.TextAlignment Alignment;
      internal System.Drawing.Font Font;
      internal float Space;
      internal solroRio.DataReports.Barcodes.CaptionType Kind;


      internal CaptionInfo(ref obtaDexBarcode bc)
      {
         Alignment = bc.CaptionAlignment;
         Font = bc.CaptionFont;
         Space = bc.CaptionSpace;
         Kind = bc.CaptionType;
      }

      #endregion
   }
}
