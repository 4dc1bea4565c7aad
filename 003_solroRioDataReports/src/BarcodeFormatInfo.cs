/*
 * Captures a barcode control's format settings (bar height, module, wide/narrow ratio, checksum
 * choices, CodaBar start/stop pair and FNC1 substitute) at construction. RenderedBarcode keeps one
 * as its Format group, and CreateBarcodeGraphics reads it to configure the graphics object for
 * each barcode type.
 */
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class BarcodeFormatInfo
   {

      #region Copies for last rendering
      internal float BarHeight;
      internal solroRio.DataReports.Barcodes.Code11CheckSum Code11CheckSum;
      internal bool EnableCheckSum;
      internal string FNC1Substitute;
      internal float Module;
      internal solroRio.DataReports.Barcodes.MSICheckSum MSICheckSum;
      internal solroRio.DataReports.Barcodes.CodaBarStartStopPair StartStopPair;
      internal float WideNarrowRatio;

      /// <summary>
      /// Values are read once here, so later changes on the control reach a snapshot only through a
      /// new instance.
      /// </summary>
      internal BarcodeFormatInfo(ref obtaDexBarcode bc)
      {
         BarHeight = bc.BarHeight;
         Code11CheckSum = bc.Code11CheckSumType;
         EnableCheckSum = bc.EnableCheckSum;
         FNC1Substitute = bc.FNC1Substitute;
         Module = bc.Module;
         MSICheckSum = bc.MSICheckSumType;
         StartStopPair = bc.StartStopPair;
         WideNarrowRatio = bc.WideNarrowRatio;
      }


      #endregion
   }
}
