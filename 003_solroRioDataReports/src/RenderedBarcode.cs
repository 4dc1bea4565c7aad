/*
 * Holds a rendering snapshot of a barcode control: shared groups for colours, barcode type and
 * units, caption, format, code text format, supplement and margins, plus the code and caption
 * strings. Update builds a new snapshot from the live control held in Source, rebuilding only the
 * groups whose flag in the change set is non-zero and reusing the rest by reference. Clone copies
 * a snapshot and shares its groups. Measure and Draw each build a barcode graphics object through
 * CreateBarcodeGraphics: Measure uses it to auto size à281 once per snapshot, and Draw uses it to
 * paint a bitmap before the border.
 */
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
namespace solroRio.DataReports
{
   internal class RenderedBarcode : à263
   {
      #region Public Fields

      /// <summary>
      /// Update and Clone share groups by reference between snapshots, so editing one in place
      /// would affect every snapshot that holds it.
      /// </summary>
      internal ColorInfo Colors;
      internal BarcodeInfo Barcode;
      internal CaptionInfo Caption;
      internal BarcodeFormatInfo Format;
      internal à406 CodeTextFormat;
      internal SupplementInfo Supplement;
      internal MarginInfo Margins;
      /// <summary>
      /// Copied on every Update regardless of the change flags, so text changes always reach the
      /// next snapshot.
      /// </summary>
      internal string CodeText;
      internal string CaptionText;

      #endregion

      #region Copies for last rendering
      /// <summary>
      /// Records whether Measure has already applied the auto size to this snapshot. Update resets
      /// it so that the next Measure measures again, and Clone carries it over so that a clone is
      /// not resized twice.
      /// </summary>
      private bool _sizeApplied = false;
      /// <summary>
      /// A single measuring context, created when the class is first used and shared by every
      /// Measure call, so measuring does not need the target Graphics.
      /// </summary>
      static System.Drawing.Graphics m_Graphics = Helper.CreateGraphics();
      /// <summary>
      /// Holds the live barcode control. Update reads current values from it and hands the same
      /// reference to each new snapshot.
      /// </summary>
      internal à375 Source;

      #endregion
      internal RenderedBarcode()
      {
      }



      /// <summary>
      /// The cast throws InvalidCastException for any control that is not an obtaDexBarcode. Every
      /// group is filled from the control here.
      /// </summary>
      internal RenderedBarcode(ref obtaDexControl control)
         : base(ref control)
      {
         obtaDexBarcode barcode = (obtaDexBarcode)control;
         Colors = new ColorInfo(barcode.ForeColor, barcode.BackColor);
         Barcode = new BarcodeInfo(ref barcode);
         Caption = new CaptionInfo(ref barcode);
         Format = new BarcodeFormatInfo(ref barcode);
         CodeTextFormat = new à406(ref barcode);
         Supplement = new SupplementInfo(ref barcode);
         Margins = new MarginInfo(barcode.TopMargin, barcode.BottomMargin, barcode.RightMargin, barcode.LeftMargin);
         Source = new à375(ref barcode);
      }

      /// <summary>
      /// Builds a fresh snapshot and leaves item unchanged. Visibility, border, code text and
      /// caption text always come from the control, while each group is reloaded only when its flag
      /// in pc is non-zero and is otherwise shared with item. Example: with only pc.à99 set, result
      /// gets a new ColorInfo, and Format, Barcode and the other groups are the same objects as in
      /// item.
      /// </summary>
      internal static RenderedBarcode Update(ref RenderedBarcode item, à413 pc)
      {
         obtaDexBarcode barcode = item.Source.à376;
         RenderedBarcode result = new RenderedBarcode();
         result.à358 = item.à358;
         result.à267 = barcode.Visible;
         result.à268 = barcode.Border;
         result.CodeText = barcode.CodeText;
         result.CaptionText = barcode.CaptionText;
         result.Source = item.Source;
         // A new snapshot has not been auto sized yet, so the next Measure call measures the
         // current code text again.
         result._sizeApplied = false;
         // When the flag is zero, the existing à281 object is shared with item, not copied.
         if (pc.à97 != 0) result.à281 = new à255(barcode.Left, barcode.Top, barcode.Width, barcode.Height, true);
         else result.à281 = item.à281;
         if (pc.à99 != 0) result.Colors = new ColorInfo(barcode.ForeColor, barcode.BackColor);
         else result.Colors = item.Colors;
         if (pc.à106 != 0) result.Format = new BarcodeFormatInfo(ref barcode);
         else result.Format = item.Format;
         if (pc.à107 != 0) result.Barcode = new BarcodeInfo(ref barcode);
         else result.Barcode = item.Barcode;
         if (pc.à108 != 0) result.Caption = new CaptionInfo(ref barcode);
         else result.Caption = item.Caption;
         if (pc.à109 != 0) result.CodeTextFormat = new à406(ref barcode);
         else result.CodeTextFormat = item.CodeTextFormat;
         if (pc.à110 != 0) result.Supplement = new SupplementInfo(ref barcode);
         else result.Supplement = item.Supplement;
         if (pc.à111 != 0) result.Margins = new MarginInfo(barcode.TopMargin, barcode.BottomMargin, barcode.RightMargin, barcode.LeftMargin);
         else result.Margins = item.Margins;
         return result;
      }

      /// <summary>
      /// Shallow copy: à281 goes through à255.à374, but all groups, strings and Source are shared
      /// with item, and _sizeApplied is kept so that the clone is not measured again.
      /// </summary>
      internal static RenderedBarcode Clone(ref RenderedBarcode item)
      {
         RenderedBarcode result = new RenderedBarcode();
         result.à358 = item.à358;
         result.à281 = à255.à374(ref item.à281);
         result.à267 = item.à267;
         result.à268 = item.à268;
         result.CodeText = item.CodeText;
         result.CaptionText = item.CaptionText;
         result.Source = item.Source;
         result.Colors = item.Colors;
         result.Barcode = item.Barcode;
         result.Caption = item.Caption;
         result.Format = item.Format;
         result.CodeTextFormat = item.CodeTextFormat;
         result.Supplement = item.Supplement;
         result.Margins = item.Margins;
         result._sizeApplied = item._sizeApplied;
         result.à422 = item.à422;
         return result;
      }
      #region Drawing Methods
      /// <summary>
      /// Rebuilds the barcode graphics from the snapshot, renders the code text as a bitmap at the
      /// stored DPI, draws it at the top-left of bounds, and then renders the border. If the type
      /// has no graphics class or no image is produced, only the border is drawn, using bounds as
      /// passed.
      /// </summary>
      internal static void Draw(System.Drawing.Graphics g, RenderedBarcode item, RectangleF bounds)
      {
         Region clip = g.Clip;//do not alter the clip
         try
         {
            solroRio.DataReports.Barcodes.BarcodeGraphics barcodeGraphics = CreateBarcodeGraphics(item);
            if (barcodeGraphics != null)
            {
               float dpiX = item.Barcode.DpiX;
               float dpiY = item.Barcode.DpiY;
               Bitmap image = barcodeGraphics.à205(item.CodeText, dpiX, dpiY);
               if (image != null)
               {
                  g.DrawImage(image, bounds.X, bounds.Y);
                  // Gives the border the bitmap's width: pixels divided by DPI, times 96 in
                  // Display units. Example: a 300-pixel image at 150 dpi gives 2, which becomes
                  // 192 in Display units and stays 2 in any other unit. RectangleF is a struct, so
                  // the caller's rectangle is unchanged.
                  bounds.Width = (image.Width / dpiX) * (g.PageUnit == GraphicsUnit.Display ? 96 : 1);
                  // A new bitmap is created on each Draw call and disposed straight after drawing.
                  image.Dispose();
               }
            }
         }
         finally
         {
            g.Clip = clip;
         }
         // When an image was drawn, the border uses the width computed from it above.
         item.à268.Render(g, bounds);
      }
      #endregion

      #region Layout Methods
      /// <summary>
      /// Returns à281.à266 + à281.à23 for item. When AutoSize is on and the type has a graphics
      /// class, the first call per snapshot measures the code text in inches on the shared context
      /// and writes the result into à281. Later calls skip measuring until Update creates a new
      /// snapshot.
      /// </summary>
      internal static float Measure(ref RenderedBarcode item, ref à255 bounds)
      {
         if (item.Barcode.AutoSize)
         {
            solroRio.DataReports.Barcodes.BarcodeGraphics barcodeGraphics = CreateBarcodeGraphics(item);
            if (barcodeGraphics != null)
            {
               if (!item._sizeApplied)
               {
                  // Set before measuring, so a zero result is not retried on the next call.
                  item._sizeApplied = true;
                  SizeF size = barcodeGraphics.MeasureSize(item.CodeText, m_Graphics, GraphicsUnit.Inch);
                  float width = size.Width;
                  float height = size.Height;
                  // A zero width or height leaves à281 as it was.
                  if ((width != 0) && (height != 0))
                  {
                     // At 0 and 180 degrees the measured width goes to à423 and the height to
                     // à390; at other orientations the two swap. Example: a 2 by 0.5 measurement
                     // at Angle90 passes 0.5 to à423 and 2 to à390.
                     if ((barcodeGraphics.Orientation == solroRio.DataReports.Barcodes.Orientation.Angle0) || (barcodeGraphics.Orientation == solroRio.DataReports.Barcodes.Orientation.Angle180))
                     {
                        à255.à423(ref item.à281, width);
                        à255.à390(ref item.à281, height);
                     }
                     else
                     {
                        à255.à423(ref item.à281, height);
                        à255.à390(ref item.à281, width);
                     }
                  }
               }
            }
         }
         return (item.à281.à266 + item.à281.à23);
      }
      /// <summary>
      /// Maps the snapshot's barcode type to a new graphics object, copies the type-specific
      /// settings onto it, then applies the settings shared by all types. Returns null when the
      /// type matches none of the branches, and callers then skip sizing and drawing. A new object
      /// is created on each call, so Measure and Draw each build their own.
      /// </summary>
      internal static solroRio.DataReports.Barcodes.BarcodeGraphics CreateBarcodeGraphics(RenderedBarcode bc)
      {
         solroRio.DataReports.Barcodes.BarCodeType barcodeType = bc.Barcode.BarcodeType;
         solroRio.DataReports.Barcodes.BarcodeGraphics m_OBarCodeGraphics = null;
         BarcodeInfo barcode = bc.Barcode;//barcode
         BarcodeFormatInfo format = bc.Format;//format
         CaptionInfo caption = bc.Caption;//Caption
         à406 codeTextFormat = bc.CodeTextFormat;//barcodeformat
         SupplementInfo supplement = bc.Supplement;//UPC
         MarginInfo margins = bc.Margins;//margin
         // The wide/narrow ratio goes only to CodaBar, Code39, Code39Extended, Industrial2of5 and
         // Interleaved2of5. Code128, Code93, Code93Extended, Matrix2of5 and PostNet take no
         // type-specific settings.
         if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.CodaBar)
         {
            solroRio.DataReports.Barcodes.CodaBarGraphics CodaBarGraphics1 = new solroRio.DataReports.Barcodes.CodaBarGraphics();
            CodaBarGraphics1.StartStopPair = format.StartStopPair;
            CodaBarGraphics1.WideNarrowRatio = format.WideNarrowRatio;
            m_OBarCodeGraphics = CodaBarGraphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.Code11)
         {
            solroRio.DataReports.Barcodes.Code11Graphics Code11Graphics1 = new solroRio.DataReports.Barcodes.Code11Graphics();
            Code11Graphics1.CheckSum = format.Code11CheckSum;
            m_OBarCodeGraphics = Code11Graphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.Code128)
         {
            solroRio.DataReports.Barcodes.Code128Graphics Code128Graphics1 = new solroRio.DataReports.Barcodes.Code128Graphics();
            m_OBarCodeGraphics = Code128Graphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.Code39)
         {
            solroRio.DataReports.Barcodes.Code39Graphics Code39Graphics1 = new solroRio.DataReports.Barcodes.Code39Graphics();
            Code39Graphics1.WideNarrowRatio = format.WideNarrowRatio;
            m_OBarCodeGraphics = Code39Graphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.Code39Extended)
         {
            solroRio.DataReports.Barcodes.Code39ExtendedGraphics Code39ExtendedGraphics1 = new solroRio.DataReports.Barcodes.Code39ExtendedGraphics();
            Code39ExtendedGraphics1.WideNarrowRatio = format.WideNarrowRatio;
            m_OBarCodeGraphics = Code39ExtendedGraphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.Code93)
         {
            solroRio.DataReports.Barcodes.Code93Graphics Code93Graphics1 = new solroRio.DataReports.Barcodes.Code93Graphics();
            m_OBarCodeGraphics = Code93Graphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.Code93Extended)
         {
            solroRio.DataReports.Barcodes.Code93ExtendedGraphics Code93ExtendedGraphics1 = new solroRio.DataReports.Barcodes.Code93ExtendedGraphics();
            m_OBarCodeGraphics = Code93ExtendedGraphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.EAN128)
         {
            solroRio.DataReports.Barcodes.EAN128Graphics EAN128Graphics1 = new solroRio.DataReports.Barcodes.EAN128Graphics();
            EAN128Graphics1.FNC1Substitute = format.FNC1Substitute;
            m_OBarCodeGraphics = EAN128Graphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.EAN13)
         {
            // EAN13, EAN8, UPCA and UPCE each take the same three values from the Supplement
            // group.
            solroRio.DataReports.Barcodes.EAN13Graphics EAN13Graphics1 = new solroRio.DataReports.Barcodes.EAN13Graphics();
            EAN13Graphics1.SupplementLeftPad = supplement.LeftPad;
            EAN13Graphics1.UPCSupplement = supplement.Supplement;
            EAN13Graphics1.UPCSupplementText = supplement.Text;
            m_OBarCodeGraphics = EAN13Graphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.EAN8)
         {
            solroRio.DataReports.Barcodes.EAN8Graphics EAN8Graphics1 = new solroRio.DataReports.Barcodes.EAN8Graphics();
            EAN8Graphics1.SupplementLeftPad = supplement.LeftPad;
            EAN8Graphics1.UPCSupplement = supplement.Supplement;
            EAN8Graphics1.UPCSupplementText = supplement.Text;
            m_OBarCodeGraphics = EAN8Graphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.Industrial2of5)
         {
            solroRio.DataReports.Barcodes.Industrial2of5Graphics Industrial2of5Graphics1 = new solroRio.DataReports.Barcodes.Industrial2of5Graphics();
            Industrial2of5Graphics1.WideNarrowRatio = format.WideNarrowRatio;
            m_OBarCodeGraphics = Industrial2of5Graphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.Interleaved2of5)
         {
            solroRio.DataReports.Barcodes.Interleaved2of5Graphics Interleaved2of5Graphics1 = new solroRio.DataReports.Barcodes.Interleaved2of5Graphics();
            Interleaved2of5Graphics1.WideNarrowRatio = format.WideNarrowRatio;
            m_OBarCodeGraphics = Interleaved2of5Graphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.Matrix2of5)
         {
            solroRio.DataReports.Barcodes.Matrix2of5Graphics Matrix2Of5Graphics1 = new solroRio.DataReports.Barcodes.Matrix2of5Graphics();
            m_OBarCodeGraphics = Matrix2Of5Graphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.MSI)
         {
            solroRio.DataReports.Barcodes.MSIGraphics MSIGraphics1 = new solroRio.DataReports.Barcodes.MSIGraphics();
            MSIGraphics1.CheckSumType = format.MSICheckSum;
            m_OBarCodeGraphics = MSIGraphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.PostNet)
         {
            solroRio.DataReports.Barcodes.PostNetGraphics PostNetGraphics1 = new solroRio.DataReports.Barcodes.PostNetGraphics();
            m_OBarCodeGraphics = PostNetGraphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.UPCA)
         {
            solroRio.DataReports.Barcodes.UPCAGraphics UPCAGraphics1 = new solroRio.DataReports.Barcodes.UPCAGraphics();
            UPCAGraphics1.SupplementLeftPad = supplement.LeftPad;
            UPCAGraphics1.UPCSupplement = supplement.Supplement;
            UPCAGraphics1.UPCSupplementText = supplement.Text;
            m_OBarCodeGraphics = UPCAGraphics1;
         }
         else if (barcodeType == solroRio.DataReports.Barcodes.BarCodeType.UPCE)
         {
            solroRio.DataReports.Barcodes.UPCEGraphics UPCEGraphics1 = new solroRio.DataReports.Barcodes.UPCEGraphics();
            UPCEGraphics1.SupplementLeftPad = supplement.LeftPad;
            UPCEGraphics1.UPCSupplement = supplement.Supplement;
            UPCEGraphics1.UPCSupplementText = supplement.Text;
            m_OBarCodeGraphics = UPCEGraphics1;
         }

         // The shared settings are applied after the type-specific ones. EnableCheckSum is set for
         // every type, alongside the checksum choice that only Code11 and MSI receive.
         if (m_OBarCodeGraphics != null)
         {
            m_OBarCodeGraphics.CodeTextVisible = codeTextFormat.à90;
            m_OBarCodeGraphics.CodeTextSpace = codeTextFormat.à89;
            m_OBarCodeGraphics.CodeTextAsSymbol = codeTextFormat.à87;
            m_OBarCodeGraphics.CodeTextFont = codeTextFormat.à88;
            m_OBarCodeGraphics.CodeTextAlignment = codeTextFormat.à86;
            // The caption text comes from the snapshot string, not the Caption group, so it
            // follows Update even when the caption flag is zero.
            m_OBarCodeGraphics.CaptionText = bc.CaptionText;
            m_OBarCodeGraphics.CaptionSpace = caption.Space;
            m_OBarCodeGraphics.CaptionAlignment = caption.Alignment;
            m_OBarCodeGraphics.CaptionType = caption.Kind;
            m_OBarCodeGraphics.CaptionFont = caption.Font;
            m_OBarCodeGraphics.TopMargin = margins.Top;
            m_OBarCodeGraphics.BottomMargin = margins.Bottom;
            m_OBarCodeGraphics.RightMargin = margins.Right;
            m_OBarCodeGraphics.LeftMargin = margins.Left;
            m_OBarCodeGraphics.BackColor = bc.Colors.BackColor;
            m_OBarCodeGraphics.ForeColor = bc.Colors.ForeColor;
            m_OBarCodeGraphics.Orientation = barcode.Orientation;
            m_OBarCodeGraphics.EnableCheckSum = format.EnableCheckSum;
            m_OBarCodeGraphics.BarHeight = format.BarHeight;
            m_OBarCodeGraphics.Module = format.Module;
            m_OBarCodeGraphics.Unit = barcode.Unit;

         }
         return m_OBarCodeGraphics;
      }

      #endregion
   }
}
