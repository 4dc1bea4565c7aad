/*
 * Turns designer controls and data sources into print-time objects for a report engine.
 * BarcodeItem and ChartItem each build a snapshot of a bound control, copy it, measure it and draw
 * it. The data source classes walk tables, views, lists, XML and data readers one record at a
 * time, fill the report's fields and raise the script's DataFetch event. ItemList, SectionList and
 * MeasureTable are small fixed or growing arrays that hold print controls, section items and
 * per-field section heights. SectionRunner connects a subreport to its report, script and data
 * source.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Text;
using System.Collections;
using System.Windows.Forms;
using solroRio.DataReports.Barcodes;
namespace solroRio.DataReports
{
	#region PrintControl CLR Barcode

	class BarcodeItem : ReportElementBase
		{
		/// <summary>
		/// Settings groups that a Capture result either rebuilds from the live control or shares
		/// with the case item it was captured from. Clone always shares them by reference.
		/// </summary>
		internal ColorPair Colors;
		internal BarcodeLayout Layout;
		internal CaptionFormat Caption;
		internal BarcodeOptions Options;
		internal CodeTextFormat CodeTextStyle;
		internal SupplementOptions Supplement;
		internal MarginSet Margins;
		internal string CodeValue;
		internal string CaptionText;
		/// <summary>
		/// Set once Measure has applied the native barcode size to the bounds, so later Measure
		/// calls skip the work. Capture resets it; Clone keeps it.
		/// </summary>
		private bool mbSizeVerified;
		internal BarcodeBinding Source;

		/// <summary>
		/// One Graphics shared by every instance, used only as the measuring surface in Measure.
		/// </summary>
		static System.Drawing.Graphics moGraphic;
		
		/// <summary>
		/// Creates the shared measuring surface once, before any instance or static member is used.
		/// </summary>
		static BarcodeItem()
		{
			moGraphic = Helper.CreateGraphics();
		}


		internal BarcodeItem()
		{}
		/// <summary>
		/// Splits the barcode control's settings into separate option objects, so Capture can swap
		/// each group on its own later.
		/// </summary>
		internal BarcodeItem(ref obtaDexControl oObtaDexControl) : base(ref oObtaDexControl)
		{
			obtaDexBarcode oObtaDexBarcode = (obtaDexBarcode) oObtaDexControl;
			Colors = new ColorPair(oObtaDexBarcode.ForeColor,oObtaDexBarcode.BackColor);
			Layout = new BarcodeLayout(ref oObtaDexBarcode);
			Caption = new CaptionFormat(ref oObtaDexBarcode);
			Options = new BarcodeOptions(ref oObtaDexBarcode);
			CodeTextStyle = new CodeTextFormat(ref oObtaDexBarcode);
			Supplement = new SupplementOptions(ref oObtaDexBarcode);
			Margins = new MarginSet(oObtaDexBarcode.TopMargin,oObtaDexBarcode.BottomMargin,oObtaDexBarcode.RightMargin,oObtaDexBarcode.LeftMargin);
			Source = new BarcodeBinding(ref oObtaDexBarcode);
			mbSizeVerified = false;
		}



		/// <summary>
		/// Builds a per-record snapshot from the case item stored in the report state. Text,
		/// caption, visibility and border are always read fresh from the control. Each settings
		/// group is rebuilt from the control only when its matching ChangeFlags entry equals
		/// cn.ConstantPrintExpression; otherwise the case item's object is shared. Source is always
		/// shared, and mbSizeVerified starts false so the next Measure recomputes the size.
		/// </summary>
		internal static BarcodeItem Capture(ref ReportState oFldData,int nCtlIndex)
		{
			BarcodeItem oCtlCase  = oFldData.moBarcodeCase;
			ChangeFlags dPField = oFldData.moPFieldData;
			obtaDexBarcode oObtaDexBarcode = oCtlCase.Source.moObtaDexBarcode;
			
			BarcodeItem oCtlAlt = new BarcodeItem();
			
			oCtlAlt.moObtaDexControl = oCtlCase.moObtaDexControl;
			oCtlAlt.mbVisible = oObtaDexBarcode.Visible;
			oCtlAlt.moBorder = oObtaDexBarcode.Border;
			oCtlAlt.CodeValue = oObtaDexBarcode.CodeText;
			oCtlAlt.CaptionText = oObtaDexBarcode.CaptionText;
			oCtlAlt.Source = oCtlCase.Source;
			oCtlAlt.mbSizeVerified = false;
			
			// override bound properties
			if (dPField.Height == cn.ConstantPrintExpression)
				oCtlAlt.moPBounds = new Bounds(oObtaDexBarcode.Left, oObtaDexBarcode.Top, oObtaDexBarcode.Width, oObtaDexBarcode.Height, true);
			else
				// set parent if defined else set to outer container
				oCtlAlt.moPBounds = 0 < nCtlIndex && oFldData.moControlsData != null ? oFldData.moControlsData[nCtlIndex] : oCtlCase.moPBounds;
			
			if (dPField.ForeColor == cn.ConstantPrintExpression)
				oCtlAlt.Colors = new ColorPair(oObtaDexBarcode.ForeColor , oObtaDexBarcode.BackColor);
			else
				oCtlAlt.Colors = oCtlCase.Colors;

			if (dPField.MaximumWidth == cn.ConstantPrintExpression)
				oCtlAlt.Caption = new CaptionFormat(ref oObtaDexBarcode);
			else
				oCtlAlt.Caption = oCtlCase.Caption;

			if (dPField.CodeTextFont == cn.ConstantPrintExpression)
				oCtlAlt.Options = new BarcodeOptions(ref oObtaDexBarcode);
			else
				oCtlAlt.Options = oCtlCase.Options;

			if (dPField.FillStyle == cn.ConstantPrintExpression)
				oCtlAlt.Supplement = new SupplementOptions(ref oObtaDexBarcode);
			else
				oCtlAlt.Supplement = oCtlCase.Supplement;
		
			if (dPField.LineStyle == cn.ConstantPrintExpression)
				oCtlAlt.Layout = new BarcodeLayout(ref oObtaDexBarcode);
			else
				oCtlAlt.Layout = oCtlCase.Layout;

			if (dPField.LineWidth == cn.ConstantPrintExpression)
				oCtlAlt.CodeTextStyle = new CodeTextFormat(ref oObtaDexBarcode);
			else
				oCtlAlt.CodeTextStyle = oCtlCase.CodeTextStyle;

			if (dPField.MaximumHeight == cn.ConstantPrintExpression)
				oCtlAlt.Margins = new MarginSet(oObtaDexBarcode.TopMargin,oObtaDexBarcode.BottomMargin,oObtaDexBarcode.RightMargin,oObtaDexBarcode.LeftMargin);
			else
				oCtlAlt.Margins = oCtlCase.Margins;


			return oCtlAlt;
		}
		
		/// <summary>
		/// The bounds are copied with CloneRect so that Measure can resize the copy without
		/// touching the case. Every other reference-type member is shared with the case.
		/// </summary>
		internal static BarcodeItem Clone(ref BarcodeItem oCtlCase)
		{
			BarcodeItem oCtlClone = new BarcodeItem();
			oCtlClone.moObtaDexControl = oCtlCase.moObtaDexControl;
			oCtlClone.moPBounds = Bounds.CloneRect(ref oCtlCase.moPBounds);
			oCtlClone.mbVisible = oCtlCase.mbVisible;
			oCtlClone.moBorder = oCtlCase.moBorder;
			oCtlClone.CodeValue = oCtlCase.CodeValue;
			oCtlClone.CaptionText = oCtlCase.CaptionText;
			oCtlClone.Source = oCtlCase.Source;

			oCtlClone.Colors = oCtlCase.Colors;
			oCtlClone.Layout = oCtlCase.Layout;
			oCtlClone.Caption = oCtlCase.Caption;
			oCtlClone.Options = oCtlCase.Options;
			oCtlClone.CodeTextStyle = oCtlCase.CodeTextStyle;
			oCtlClone.Supplement = oCtlCase.Supplement;
			oCtlClone.Margins = oCtlCase.Margins;

			oCtlClone.mbSizeVerified = oCtlCase.mbSizeVerified;
			oCtlClone.mnCLRObjectsIndex = oCtlCase.mnCLRObjectsIndex;
			return oCtlClone;
		}
		/// <summary>
		/// Renders the barcode bitmap into the target rectangle and then draws the border. The clip
		/// saved at the start is put back in the finally block, even if renderer creation or bitmap
		/// creation throws. The border is drawn even when no renderer exists for the barcode type.
		/// </summary>
		internal static void Draw(System.Drawing.Graphics oGraphics, BarcodeItem oCtlAlt, RectangleF oRectType)
		{
			Region oClipRegion = oGraphics.Clip;

			try 
			{
			
				BarcodeGraphics oBarcodeGraphics = CreateRenderer(oCtlAlt);
			
				if (oBarcodeGraphics != null)
				{
					float resX = oCtlAlt.Layout.mnResX;
					float resY = oCtlAlt.Layout.mnResY;
					Bitmap oBitMap = oBarcodeGraphics.CreateBitmap(oCtlAlt.CodeValue, resX, resY);

					if (oBitMap != null)
					{
						// Pixels divided by resolution give inches. On a Display page unit this is
						// scaled by 96. For example, 300 px at a resolution of 100 gives 3 inches,
						// which becomes 288 display units.
						float fBarCodeWidth = RenderHelper.Normalize(oBitMap.Width / resX * (oGraphics.PageUnit == GraphicsUnit.Display ? 96 : 1));
						float fBarCodeHeight = RenderHelper.Normalize(oBitMap.Height / resY * (oGraphics.PageUnit == GraphicsUnit.Display ? 96 : 1));
				
						// if the AutoSize then  adjust rect to native barcode size
						if (oCtlAlt.Layout.mbAutoSize)
						{					
							oRectType.Width = fBarCodeWidth;
							oRectType.Height = fBarCodeHeight;
							// no printregion area necessary completely size on native bc size and no resize necessary
							oGraphics.DrawImage(oBitMap,oRectType.X,oRectType.Y);
						}
						else
						{
							// clip based on orientation
							if (oCtlAlt.Layout.moOrientation == Barcodes.Orientation.Angle0 || oCtlAlt.Layout.moOrientation == Barcodes.Orientation.Angle180)
							{
								if (fBarCodeWidth > oRectType.Width)
									fBarCodeWidth = oRectType.Width;
							}
							else
							{
								if (fBarCodeHeight > oRectType.Height)
									fBarCodeHeight = oRectType.Height;
							}

							// no printregion area necessary cause AutoSize clips to maximum size so perform no resize
							oGraphics.DrawImage(oBitMap,oRectType.X,oRectType.Y,fBarCodeWidth,fBarCodeHeight);
						}

						// The bitmap is disposed here on the success path only. An exception in
						// DrawImage skips this line.
						oBitMap.Dispose();
					}
				}
			}
			finally 
			{
				oGraphics.Clip = oClipRegion;
			}

			// draw border
			oCtlAlt.moBorder.Render(oGraphics,oRectType);

		}
		/// <summary>
		/// Returns the bottom edge (top plus height) of the item's bounds. When AutoSize is on, it
		/// first sets the bounds to the measured native barcode size, in inches, once per snapshot.
		/// </summary>
		internal static float Measure(ref BarcodeItem oCtlAlt, ref Bounds moPBounds)
		{
			if (oCtlAlt.Layout.mbAutoSize)
			{
				BarcodeGraphics oBarcodeGraphics = CreateRenderer(oCtlAlt);
			
				if (oBarcodeGraphics != null)
				{
					if (!oCtlAlt.mbSizeVerified)
					{
						oCtlAlt.mbSizeVerified = true;
						SizeF oBarcodeSize = oBarcodeGraphics.MeasureSize(oCtlAlt.CodeValue, moGraphic, GraphicsUnit.Inch);
						float fBarWidth = oBarcodeSize.Width;
						float fBarHeight = oBarcodeSize.Height;
						
						// A zero width or height from MeasureSize leaves the bounds as they were.
						// The flag is still set, so the measure is not retried.
						if (fBarWidth != 0 && fBarHeight != 0)
						{
							// swap on 90,270 orientation
							if (oBarcodeGraphics.Orientation == Barcodes.Orientation.Angle0 || oBarcodeGraphics.Orientation == Barcodes.Orientation.Angle180)
							{
								Bounds.SetWidthInches(ref oCtlAlt.moPBounds,fBarWidth);
								Bounds.SetHeightInches(ref oCtlAlt.moPBounds,fBarHeight);
							}
							else
							{
								// At 90 or 270 degrees the measured width and height are swapped.
								// A 2 by 0.5 inch barcode at 90 degrees gets bounds 0.5 wide and 2
								// tall.
								Bounds.SetWidthInches(ref oCtlAlt.moPBounds,fBarHeight);
								Bounds.SetHeightInches(ref oCtlAlt.moPBounds,fBarWidth);
							}
						}
					}
				}
			}
			return oCtlAlt.moPBounds.mfTop + oCtlAlt.moPBounds.mfHeight;
		}
		/// <summary>
		/// Maps the barcode type to a renderer and copies the type-specific options onto it. Types
		/// not listed here leave the result null, and Draw and Measure then do nothing.
		/// </summary>
		internal static BarcodeGraphics CreateRenderer(BarcodeItem oCtlAlt)
		{
			BarCodeType oBarCodeType = oCtlAlt.Layout.moBarcodeType;
			BarcodeGraphics oBarcodeGraphics = null;

			// smart style
			BarcodeLayout moBarcode = oCtlAlt.Layout;
			BarcodeOptions moCodeText = oCtlAlt.Options;
			CaptionFormat moBarcodeCaption = oCtlAlt.Caption;
			CodeTextFormat moCodeTextFont = oCtlAlt.CodeTextStyle;
			SupplementOptions moSupplements = oCtlAlt.Supplement;
			MarginSet moBarcodeMargins = oCtlAlt.Margins;

			if (oBarCodeType == BarCodeType.CodaBar)
			{
				CodaBarGraphics oCodaBarGraphics = new CodaBarGraphics();
				oCodaBarGraphics.StartStopPair = moCodeText.mcStartStopPair;
				oCodaBarGraphics.WideNarrowRatio = moCodeText.mnWideNarrowRatio;
				oBarcodeGraphics = oCodaBarGraphics;
			}
			else if (oBarCodeType == BarCodeType.Code11)
			{
				Code11Graphics oCode11Graphics = new Code11Graphics();
				oCode11Graphics.CheckSum = moCodeText.mnCheckSum;
				oBarcodeGraphics = oCode11Graphics;
			}
			else if (oBarCodeType == BarCodeType.Code128)
			{
				oBarcodeGraphics = new Code128Graphics();
			}
			else if (oBarCodeType == BarCodeType.Code39)
			{
				Code39Graphics oCode39Graphics = new Code39Graphics();
				oCode39Graphics.WideNarrowRatio = moCodeText.mnWideNarrowRatio;
				oBarcodeGraphics = oCode39Graphics;
			}
			else if (oBarCodeType == BarCodeType.Code39Extended)
			{
				Code39ExtendedGraphics oCode39ExtendedGraphics = new Code39ExtendedGraphics();
				oCode39ExtendedGraphics.WideNarrowRatio = moCodeText.mnWideNarrowRatio;
				oBarcodeGraphics = oCode39ExtendedGraphics;
			}
			else if (oBarCodeType == BarCodeType.Code93)
			{
				oBarcodeGraphics = new Code93Graphics();
			}
			else if (oBarCodeType == BarCodeType.Code93Extended)
			{
				oBarcodeGraphics = new Code93ExtendedGraphics();
			}
			else if (oBarCodeType == BarCodeType.EAN128)
			{
				EAN128Graphics oEAN128Graphics = new EAN128Graphics();
				oEAN128Graphics.FNC1Substitute = moCodeText.mcFNC1Substitute;
				oBarcodeGraphics = oEAN128Graphics;
			}
			else if (oBarCodeType == BarCodeType.EAN13)
			{
				EAN13Graphics oEAN13Graphics = new EAN13Graphics();
				oEAN13Graphics.SupplementLeftPad = moSupplements.mnSupplementLeftPad;
				oEAN13Graphics.UPCSupplement = moSupplements.mnUPCSupplement;
				oEAN13Graphics.UPCSupplementText = moSupplements.msUPCSupplementText;
				oBarcodeGraphics = oEAN13Graphics;
			}
			else if (oBarCodeType == BarCodeType.EAN8)
			{
				EAN8Graphics oEAN8Graphics = new EAN8Graphics();
				oEAN8Graphics.SupplementLeftPad = moSupplements.mnSupplementLeftPad;
				oEAN8Graphics.UPCSupplement = moSupplements.mnUPCSupplement;
				oEAN8Graphics.UPCSupplementText = moSupplements.msUPCSupplementText;
				oBarcodeGraphics = oEAN8Graphics;
			}
			else if (oBarCodeType == BarCodeType.Industrial2of5)
			{
				Industrial2of5Graphics oIndustrial2of5Graphics = new Industrial2of5Graphics();
				oIndustrial2of5Graphics.WideNarrowRatio = moCodeText.mnWideNarrowRatio;
				oBarcodeGraphics = oIndustrial2of5Graphics;
			}
			else if (oBarCodeType == BarCodeType.Interleaved2of5)
			{
				Interleaved2of5Graphics oInterleaved2of5Graphics = new Interleaved2of5Graphics();
				oInterleaved2of5Graphics.WideNarrowRatio = moCodeText.mnWideNarrowRatio;
				oBarcodeGraphics = oInterleaved2of5Graphics;
			}
			else if (oBarCodeType == BarCodeType.Matrix2of5)
			{
				oBarcodeGraphics = new Matrix2of5Graphics();
			}
			else if (oBarCodeType == BarCodeType.MSI)
			{
				MSIGraphics oMSIGraphics = new MSIGraphics();
				oMSIGraphics.CheckSumType = moCodeText.mnCheckSumType;
				oBarcodeGraphics = oMSIGraphics;
			}
			else if (oBarCodeType == BarCodeType.PostNet)
			{
				oBarcodeGraphics = new PostNetGraphics();
			}
			else if (oBarCodeType == BarCodeType.UPCA)
			{
				UPCAGraphics oUPCAGraphics = new UPCAGraphics();
				oUPCAGraphics.SupplementLeftPad = moSupplements.mnSupplementLeftPad;
				oUPCAGraphics.UPCSupplement = moSupplements.mnUPCSupplement;
				oUPCAGraphics.UPCSupplementText = moSupplements.msUPCSupplementText;
				oBarcodeGraphics = oUPCAGraphics;
			}
			else if (oBarCodeType == BarCodeType.UPCE)
			{
				UPCEGraphics oUPCEGraphics = new UPCEGraphics();
				oUPCEGraphics.SupplementLeftPad = moSupplements.mnSupplementLeftPad;
				oUPCEGraphics.UPCSupplement = moSupplements.mnUPCSupplement;
				oUPCEGraphics.UPCSupplementText = moSupplements.msUPCSupplementText;
				oBarcodeGraphics = oUPCEGraphics;
			}

			// Settings shared by all symbologies are copied only after a renderer was chosen: code
			// text, caption, margins, colors, orientation, checksum, bar height, module and unit.
			if (oBarcodeGraphics != null)
			{
				oBarcodeGraphics.CodeTextVisible = moCodeTextFont.mbCodeTextVisible;
				oBarcodeGraphics.CodeTextSpace = moCodeTextFont.mnCodeTextSpace;
				oBarcodeGraphics.CodeTextAsSymbol = moCodeTextFont.mbCodeTextAsSymbol;
				oBarcodeGraphics.CodeTextFont = moCodeTextFont.moCodeTextFont;
				oBarcodeGraphics.CodeTextAlignment = moCodeTextFont.moCodeTextAlignment;

				oBarcodeGraphics.CaptionText =  oCtlAlt.CaptionText;
				oBarcodeGraphics.CaptionSpace = moBarcodeCaption.mnCaptionSpace;
				oBarcodeGraphics.CaptionAlignment = moBarcodeCaption.mbCaptionAlignment;
				oBarcodeGraphics.CaptionType = moBarcodeCaption.moCaptionType;
				oBarcodeGraphics.CaptionFont = moBarcodeCaption.moCaptionFont;

				oBarcodeGraphics.TopMargin = moBarcodeMargins.mnTopMargin;
				oBarcodeGraphics.BottomMargin = moBarcodeMargins.mnBottomMargin;
				oBarcodeGraphics.RightMargin = moBarcodeMargins.mnRightMargin;
				oBarcodeGraphics.LeftMargin = moBarcodeMargins.mnLeftMargin;

				oBarcodeGraphics.BackColor = oCtlAlt.Colors.moBackColor;
				oBarcodeGraphics.ForeColor = oCtlAlt.Colors.moForeColor;

				oBarcodeGraphics.Orientation = moBarcode.moOrientation;
				oBarcodeGraphics.EnableCheckSum = moCodeText.mbEnableCheckSum;
				oBarcodeGraphics.BarHeight = moCodeText.mnBarHeight;
				oBarcodeGraphics.Module = moCodeText.mnModule;
				oBarcodeGraphics.Unit = moBarcode.mnUnit;

			}

			return oBarcodeGraphics;

		}
	}
	#endregion  PrintControl CLR Barcode
	#region PrintControl CLR Chart

	/// <summary>
	/// Print-time counterpart of a chart control. It holds the chart's rendered image and its
	/// shared binding.
	/// </summary>
	class ChartItem : ReportElementBase
	{	
		internal ChartBinding Binding;		
		internal Image Picture;
		
		internal ChartItem()
		{
		}
		internal ChartItem(ref obtaDexControl oObtaDexControl) : base(ref oObtaDexControl)
		{
			obtaDexChart oObtaDexChart = (obtaDexChart) oObtaDexControl;
			Binding = new ChartBinding(ref oObtaDexChart);
			Picture = oObtaDexChart.ChartImage;
		}
		
		/// <summary>
		/// The chart image is regenerated at most once per binding: only on the first capture, and
		/// only if no image exists yet. Later captures copy whatever ChartImage holds at that
		/// moment.
		/// </summary>
		internal static ChartItem Capture(ref ReportState oFldData, int nCtlIndex)
		{	
			ChartItem oCtlCase  = oFldData.moChartCase;
			ChangeFlags dPField = oFldData.moPFieldData;
			obtaDexChart oObtaDexChart = oCtlCase.Binding.moObtaDexChart;
            if (!oCtlCase.Binding.mbVerified)
            {
                oCtlCase.Binding.mbVerified = true;
                if (oObtaDexChart.ChartImage == null)
                    oObtaDexChart.UpdateChart();
            }


            ChartItem oCtlAlt = new ChartItem();
			oCtlAlt.moObtaDexControl = oCtlCase.moObtaDexControl;
			oCtlAlt.mbVisible = oObtaDexChart.Visible;
			oCtlAlt.moBorder = oObtaDexChart.Border;
			oCtlAlt.Picture = oObtaDexChart.ChartImage;


			// override bound properties
			if (dPField.Height == cn.ConstantPrintExpression)
				oCtlAlt.moPBounds = new Bounds(oObtaDexChart.Left,oObtaDexChart.Top,oObtaDexChart.Width,oObtaDexChart.Height,true);
			else
				// set parent if defined else set to outer container
				oCtlAlt.moPBounds = 0 < nCtlIndex && oFldData.moControlsData != null ? oFldData.moControlsData[nCtlIndex] : oCtlCase.moPBounds;
           
            oCtlAlt.Binding = oCtlCase.Binding;
			return oCtlAlt;
		}
		internal static ChartItem Clone(ref ChartItem oCtlCase)
		{	

			ChartItem oCtlClone = new ChartItem();
			oCtlClone.moObtaDexControl = oCtlCase.moObtaDexControl;
			oCtlClone.moPBounds = Bounds.CloneRect(ref oCtlCase.moPBounds);
			oCtlClone.mbVisible = oCtlCase.mbVisible;
			oCtlClone.moBorder = oCtlCase.moBorder;
			oCtlClone.Picture = oCtlCase.Picture;
			// Clones are marked as size-verified, and the binding is shared, not copied.
			oCtlClone.mbVerifiedSize = true;
            //Set the Common CLR Objects as we are Cloning it
            oCtlClone.Binding = oCtlCase.Binding;
			oCtlClone.mnCLRObjectsIndex = oCtlCase.mnCLRObjectsIndex;
			
			return oCtlClone;
		}
		/// <summary>
		/// Draws the image at its native size at the rectangle's corner, clipped to the rectangle,
		/// then puts the earlier clip back. Any part of the image outside the rectangle is cut off.
		/// A null image skips drawing, and a null border skips the border.
		/// </summary>
		internal static void Draw(System.Drawing.Graphics oGraphics, ChartItem oCtlAlt, RectangleF oRectType)
		{
			Image oImage = oCtlAlt.Picture;
		

			if (oImage != null)
			{
				Region oClipRegion = oGraphics.Clip;
				oGraphics.Clip = new Region(oRectType);
				oGraphics.DrawImage(oImage,oRectType.X,oRectType.Y);
				oGraphics.Clip = oClipRegion;
			}
			
			// draw border
			if (oCtlAlt.moBorder != null)
				oCtlAlt.moBorder.Render(oGraphics,oRectType);
		}
	
	}
	#endregion  PrintControl CLR Chart

	#region PrintControl Ctl Collection
	/// <summary>
	/// Fixed-capacity array of print controls. Count tracks how many were added; Capacity is the
	/// array length set at construction or by Reset.
	/// </summary>
	internal class ItemList : IEnumerable
	{
		
		private ReportElementBase[] moPControls;
		private int mnCtlCount;
		
		internal ItemList(int bMaxCtls)
			{
				moPControls = new ReportElementBase[bMaxCtls];
				mnCtlCount = 0;
			}
		
		internal ReportElementBase this[int index]
			{
			get{ return moPControls[index]; }
			}

		/// <summary>
		/// Scans the whole array, including slots never filled, skipping nulls. Returns the first
		/// control whose Name matches exactly under a case-sensitive culture compare, or null.
		/// </summary>
		internal ReportElementBase FindByName(string nName)
		{
			foreach(ReportElementBase moPC in moPControls)
			{
				if(moPC != null && string.Compare(nName, moPC.Name) == 0)
				{
					return moPC;
				}
			}
			return null;
		}
		
		internal int Count
			{
			get{ return mnCtlCount; }
			}

		internal int Capacity
			{
			get{ return moPControls.Length; }
			}
		internal void Add(ReportElementBase oPBaseCtl)
			{
			if (mnCtlCount < moPControls.Length)
			{
				moPControls.SetValue(oPBaseCtl, mnCtlCount);
				mnCtlCount++;
			}
			else
				throw new IndexOutOfRangeException("Exceeds Capacity of fixed sized Array");
		}

		/// <summary>
		/// Places the control at its own control Index plus the offset, not at the next free slot.
		/// The capacity check compares Count, not that slot, so an out-of-range slot throws from
		/// SetValue.
		/// </summary>
		internal void AddAt(ReportElementBase oPBaseCtl, int index)
			{
			if (mnCtlCount < moPControls.Length)
			{
				moPControls.SetValue(oPBaseCtl, oPBaseCtl.moObtaDexControl.Index + index);
				mnCtlCount++;
			}
			else
				throw new IndexOutOfRangeException("Exceeds Capacity of fixed sized Array");
		}

		/// <summary>
		/// Only the first Count slots are sorted, in ascending control Index. Items with equal
		/// Index compare as 0, and Array.Sort does not promise to keep their order.
		/// </summary>
		internal void SortByIndex()
			{
				// sort by the control index
				Array.Sort(moPControls,0,mnCtlCount,new IndexComparer());
			}

		private class IndexComparer : IComparer
			{
				public int Compare(object x, object y)
				{
					int nXIndex = ((ReportElementBase)x).moObtaDexControl.Index;
					int nYIndex = ((ReportElementBase)y).moObtaDexControl.Index;
					int nResult = 0;

					if (nXIndex > nYIndex)
						nResult = 1;
					if (nXIndex < nYIndex)
						nResult = -1;

					return nResult;
				}
			}

		/// <summary>
		/// Shrinks the array to exactly Count entries. After this, Capacity equals Count, so any
		/// further Add throws.
		/// </summary>
		internal void Trim()
			{
				// only include added one(s)
				ReportElementBase[] oPControlsOld = moPControls;
				moPControls = new ReportElementBase[mnCtlCount];
				Array.Copy(oPControlsOld, moPControls, mnCtlCount);
			}

		/// <summary>
		/// Discards every entry and starts empty with a new capacity of len.
		/// </summary>
		internal void Reset(int len)
			{
				moPControls = new ReportElementBase[len];
				mnCtlCount = 0;
			}


		#region  IEnumerable implementation
		/// <summary>
		/// Hands the enumerator both the array and Count, not just the array.
		/// </summary>
		public IEnumerator GetEnumerator()
			{
				return new ArrayEnumerator(moPControls,mnCtlCount);
			}
		#endregion
		

		}
	
	#endregion

	#region Data Consumer Classes
	/// <summary>
	/// Data source over a DataTable. Fields are bound by column ordinal.
	/// </summary>
	internal class TableSource : ReportDataSource
	{

		private DataTable	moDataTable;


		internal TableSource(jaldeRel moReport, ScriptContext moScript, DataTable moDataTable) : base(moReport, moScript)	
		{
			this.moDataTable = moDataTable;
		}

		internal TableSource(jaldeRel moReport, ScriptContext moScript, DataSet moDataSet) : base(moReport, moScript)
		{
			// When built from a DataSet, only the first table is used.
			this.moDataTable = moDataSet.Tables[0]; 
		}

		/// <summary>
		/// Adds one field per column, with its ordinal and the TypeCode of its data type, in column
		/// order.
		/// </summary>
		internal override void BuildFields()
		{
			DataColumnCollection moCols = moDataTable.Columns;

			int nColIndex=0;
			foreach (DataColumn moCol in moCols)
			{
				moFields.Add(moCol.ColumnName, nColIndex, Type.GetTypeCode(moCol.DataType), true);
				nColIndex++;
			}
		}

		/// <summary>
		/// The first call after a Reset only clears the flag and advances the record index, without
		/// loading values. Each later call loads the next row if one exists. For each field it
		/// saves the prior value, assigns the column value, notifies the currency manager, raises
		/// the script's DataFetch event, and then runs the base step. When no row is left, it sets
		/// EOF on the currency manager.
		/// </summary>
		internal override void MoveNext()
		{
			// Requery the table, this will start from the next or in the case of a Reset, the first record.
			if (!mbFirstCallAfterReset)
			{
				DataRowCollection moDataRows = moDataTable.Rows;
					if (mnCurrentRecord + 1 < moDataRows.Count)
				{
					mnCurrentRecord++;
					DataRow moDataRow = moDataRows[mnCurrentRecord];

					foreach(obtaDexField moField in moFields)
					{
						moField.CacheValue();

						// Fields with ColIndex -1 have no column and keep their current value.
						if(moField.ColIndex != -1)
							moField.Value = moDataRow[moField.ColIndex];
					}
					moCurrencyManager.Updating();

					// call Report DataFetch method
					if(moScript.IsEventDefined == true)
					{
						object[] oParams = 	{ moCurrencyManager, new EventArgs() };
						moScript.CallMethod("Report",Methods.DataFetch,oParams);
					}

					base.MoveNext();
					return;
				}

				moCurrencyManager.EOF = true;
				return;
			}
			mbFirstCallAfterReset = false;
			mnCurrentRecord++;
		}


		}
	
	/// <summary>
	/// Data source over a DataView. Rows are read through the view, so its current sort and filter
	/// decide the row order.
	/// </summary>
	internal class ViewSource : ReportDataSource
	{
		private DataView moDataView;

		internal ViewSource(jaldeRel moReport, ScriptContext moScript, DataView moDataView) : base(moReport, moScript)	
		{
			this.moDataView = moDataView;
		}

		/// <summary>
		/// A view with no Table produces no fields.
		/// </summary>
		internal override void BuildFields()
		{
			if (moDataView.Table != null)
			{
				DataColumnCollection moCols = moDataView.Table.Columns;

				int nColIndex=0;
				foreach (DataColumn moCol in moCols)
				{
					moFields.Add(moCol.ColumnName, nColIndex, Type.GetTypeCode(moCol.DataType), true);
					nColIndex++;
				}
			}
		}

		internal override void MoveNext()
		{
			// Requery the table, this will start from the next or in the case of a Reset, the first record.
			if (!mbFirstCallAfterReset)
			{
				if (mnCurrentRecord + 1 < moDataView.Count)
				{
					mnCurrentRecord++;
					DataRowView moDataRowView = moDataView[mnCurrentRecord] ;
					foreach(obtaDexField moField in moFields)
					{
						moField.CacheValue();

						// Values are looked up by field name, not ordinal, and only for fields
						// marked as bound.
						if(moField.bIsBound)
							moField.Value = moDataRowView[moField.Name];
					}
					moCurrencyManager.Updating();

					// call Report DataFetch method
					if(moScript.IsEventDefined == true)
					{
						object[] oParams = 	{ moCurrencyManager, new EventArgs() };
						moScript.CallMethod("Report",Methods.DataFetch,oParams);
					}

					base.MoveNext();
					return;
				}

				moCurrencyManager.EOF = true;
				return;
			}
			mbFirstCallAfterReset = false;
			mnCurrentRecord++;
		}
		}
	
	/// <summary>
	/// Data source over an IListDataSource list. Field values are read by reflection from the
	/// current list item, which MoveNext stores in moData.
	/// </summary>
	internal class ListSource : ReportDataSource
	{	
		private object				moData;

		// data binding
		private IListDataSource		moListData;

		internal ListSource(jaldeRel moReport, ScriptContext moScript, IListDataSource moListData) : base(moReport, moScript)	
		{
			moData = null;
			this.moListData = moListData;
		
		}

		internal override void BuildFields()
		{
			DataFieldSchemaList moSchemaList = moListData.DataFieldSchemaList;

			DataFieldSchema moSchema;
			for (int i = 0; i < moSchemaList.Count; i++)
			{
				moSchema = moSchemaList[i];
				// List fields have no column ordinal, so -1 is stored; values are resolved by name
				// in GetValue.
				moFields.Add(moSchema.DataFieldName, -1 /* not applicable */, moSchema.TypeCode, true);
			}
		}

		/// <summary>
		/// Resolves a dotted property path against the current item. For "Customer.Address.City",
		/// the loop resolves Customer, then Address, and breaks with one element left. City is then
		/// read from the Address object. A null anywhere along the path returns null.
		/// </summary>
		internal object GetValue(string sDataField)
		{
			string[] moElements;
			moElements = sDataField.Split(new char[]{'.'});


			if(moElements.Length == 1)
				return GetDataFieldValue(null, moElements[0], -1);
			

			object moData = null;
			int n = 0;
			for(int i=0; i < moElements.Length; i++)
			{
				moData = GetDataFieldValue(moData, moElements[i], -1);
				if(moData == null)
					return null;
				n++;
				if(moData != null && n == moElements.Length - 1)
					break;
			}

			string sLastElement = moElements[moElements.Length - 1];
			if(sLastElement == null)
				return null;

			if(moData == null)
				return null;

			return GetDataFieldValue(moData, sLastElement, -1);
		}


		/// <summary>
		/// With idx -1, returns the value of the property whose name equals sField exactly; with
		/// another idx, returns the property at that position. It reads from the given object, or
		/// from the current item when that is null. It returns null if there is no current item or
		/// nothing matches. Any exception from the getter also gives null, including indexers that
		/// need arguments.
		/// </summary>
		private object GetDataFieldValue(object moData, string sField, int idx)
		{
			if(this.moData != null)
			{
				object moPropertyValue=null;
                object value0;
                if(moData == null)
                    value0 = this.moData;
                else
                    value0 = moData;

				System.Reflection.PropertyInfo[] moDataProperties = value0.GetType().GetProperties();
					
				System.Reflection.PropertyInfo moDataProperty = null;
				for(int l =0;l < moDataProperties.Length;l++)
				{
					moDataProperty = moDataProperties[l];
					if(moDataProperty == null)
						return null;
					try
					{
                        if (idx == (-1))
                        {
						    if(moDataProperty.Name == sField)
							    return moDataProperty.GetValue(value0, null);
                            continue;
                        }
                        if(idx != l)
                            continue;
						moPropertyValue = moDataProperty.GetValue(value0, null);
					}catch(System.Reflection.TargetParameterCountException)
					{
						// can't call it its a collection or any other structure with a default
						moPropertyValue = null;
					}
					catch (System.Exception)
					{
                        moPropertyValue = null;
                    }
                    return moPropertyValue;
				}
			}

			return null;
		}

		/// <summary>
		/// Same record-stepping rules as the table source. The current item must be stored in
		/// moData before the field loop, because GetValue reads from it.
		/// </summary>
		internal override void MoveNext()
		{
            IList list = moListData.List;

			if (!mbFirstCallAfterReset)
			{
				if (mnCurrentRecord + 1 < list.Count)
				{
					mnCurrentRecord++;
					moData = list[mnCurrentRecord];

					foreach(obtaDexField moField in moFields)
					{
						moField.CacheValue();

						if(moField.bIsBound)
							moField.Value = GetValue(moField.Name);
					}
					moCurrencyManager.Updating();

					// call Report DataFetch method
					if(moScript.IsEventDefined == true)
					{
						object[] oParams = 	{ moCurrencyManager, new EventArgs() };
						moScript.CallMethod("Report",Methods.DataFetch,oParams);
					}
                    base.MoveNext();
                    return;
				}

				moCurrencyManager.EOF = true;
				return;
			}
			mbFirstCallAfterReset = false;
			mnCurrentRecord++;
		}

		}
	
	/// <summary>
	/// Data source over an XML source. All values come back as strings.
	/// </summary>
	internal class XmlSource : ReportDataSource
	{

		private XmlDataSource moXMLSource;


		internal XmlSource(jaldeRel moReport, ScriptContext moScript, XmlDataSource moXMLSource) : base(moReport, moScript)	
		{
			this.moXMLSource  = moXMLSource;
		}

		internal override void BuildFields()
		{
			// CacheData runs before the schema is read, so the schema list reflects the loaded
			// data.
			moXMLSource.CacheData();
			DataFieldSchemaList moSchemaList = moXMLSource.DataFieldSchemaList;

			DataFieldSchema moSchema;
			for (int i = 0; i < moSchemaList.Count; i++)
			{
				moSchema = moSchemaList[i];
				moFields.Add(moSchema.DataFieldName, -1 /* not applicable */ , moSchema.TypeCode, true);
			}
		}

		internal override void MoveNext()
		{
			if (!mbFirstCallAfterReset)
			{
				// MoveTo with the next index doubles as the end-of-data test: false sets EOF.
				if (moXMLSource.MoveTo(mnCurrentRecord + 1))
				{
					mnCurrentRecord++;
					foreach(obtaDexField moField in moFields)
					{
						moField.CacheValue();

						if(moField.bIsBound)
							moField.Value = moXMLSource.GetStringFieldValue(moField.Name);
					}
					moCurrencyManager.Updating();

					// call Report DataFetch method
					if(moScript.IsEventDefined == true)
					{
						object[] oParams = 	{ moCurrencyManager, new EventArgs() };
						moScript.CallMethod("Report",Methods.DataFetch,oParams);
					}
                    base.MoveNext();
                    return;
				}

				moCurrencyManager.EOF = true;
				return;
			}
			mbFirstCallAfterReset = false;
			mnCurrentRecord++;
		}

		/// <summary>
		/// Reports whether the given object is this source's XML source, by reference identity.
		/// </summary>
		internal override bool Owns(object oIdentity)
		{
			if(moXMLSource != null && (object) moXMLSource == oIdentity)
				return true;
			
			return false;
		}
	
		}


	/// <summary>
	/// Data source over a forward-only IDataReader. Read() is both the step and the end test, so
	/// rows cannot be revisited.
	/// </summary>
	internal class ReaderSource : ReportDataSource
	{
		
		private IDataReader moDataReader;

		internal ReaderSource(jaldeRel moReport, ScriptContext moScript, IDataReader moDataReader) : base(moReport, moScript)	
		{
			this.moDataReader= moDataReader;
		}

		internal override void BuildFields()
		{
			DataTable moTable = moDataReader.GetSchemaTable();
			DataRowCollection moRows = moTable.Rows;

			int nColIndex=0;
			foreach (DataRow moRow in moRows)
			{
				// ColumnName and DataType are standard columns of the schema table returned by
				// GetSchemaTable. Fields are numbered in schema-row order.
				moFields.Add((string) moRow["ColumnName"], nColIndex, Type.GetTypeCode((System.Type) moRow["DataType"]), true);
				nColIndex++;
			}
		}

		internal override void MoveNext()
		{
			// Requery the table, this will start from the next or in the case of a Reset, the first record.
			if (!mbFirstCallAfterReset)
			{
				if (moDataReader.Read())
				{
					mnCurrentRecord++;

					foreach(obtaDexField moField in moFields)
					{
						moField.CacheValue();

						if(moField.ColIndex != -1)
							moField.Value = moDataReader[moField.ColIndex];
					}
					moCurrencyManager.Updating();

					// call Report DataFetch method
					if(moScript.IsEventDefined == true)
					{
						object[] oParams = 	{ moCurrencyManager, new EventArgs() };
						moScript.CallMethod("Report",Methods.DataFetch,oParams);
					}
                    base.MoveNext();
                    return;
				}

				moCurrencyManager.EOF = true;
				return;
			}
			mbFirstCallAfterReset = false;
			mnCurrentRecord++;
		}

		/// <summary>
		/// The base close runs first. The reader is then closed only if it still exists and is
		/// open.
		/// </summary>
		internal override void Close()
		{
			base.Close();
			if(moDataReader != null && !moDataReader.IsClosed)
				moDataReader.Close();
		}
		}
	#endregion

	#region Image Control Classes
	/// <summary>
	/// Pairs a picture control with a field; only the picture is set by the constructor.
	/// </summary>
	internal class PictureBinding
	{	
		internal obtaDexField Field;
		internal obtaDexPicture Picture;

		internal PictureBinding(ref obtaDexPicture moCtl)
			{
				Picture = moCtl;
			}
		}
	#endregion Image Control Classes
	#region TxPrintControl classes
	/// <summary>
	/// Pairs a rich text control with the report fields whose placeholders appear in its text.
	/// </summary>
	internal class RichTextBinding
		{	
			
			internal obtaDexField Field;
			internal obtaDexRichText moDBTextCtl;
			internal obtaDexField[] Fields;
			
			internal RichTextBinding(ref obtaDexRichText moCtl)
				{
					moDBTextCtl = moCtl;
				}			
			internal RichTextBinding(ref obtaDexRichText moCtl, ref FieldsCollection moFields)
			{
				moDBTextCtl = moCtl;
				GetDataBindings(ref moFields);
			}

			
			/// <summary>
			/// Collects, in collection order, each field whose token appears in the control, such
			/// as "[!Total]" for a field named Total. Nothing is searched when the control is not
			/// data bound or its RTF is null or empty. With no matches, Fields stays null rather
			/// than becoming an empty array.
			/// </summary>
			private void GetDataBindings(ref FieldsCollection moFields)
			{
				ArrayList moBindings = new ArrayList();
				if(moDBTextCtl.DataBound == false || Helper.IsNullString(moDBTextCtl.RTF))
					return;
				string sBinding;
				foreach (obtaDexField moField in moFields)
				{
					sBinding = String.Format("[!{0}]", moField.Name);	
					if(moDBTextCtl.Find(sBinding, RichTextBoxFinds.None) != -1)
						moBindings.Add(moField);

				}

				if(moBindings.Count > 0)
				{
					Fields = new obtaDexField[moBindings.Count];
					moBindings.CopyTo(Fields);
				}
			}


			/// <summary>
			/// Returns the bottom edge of the text item after fitting its height to the rendered
			/// RTF. Fitting happens only when the RTF is not empty and the control can grow or
			/// shrink.
			/// </summary>
			internal static float MeasureHeight(ref TextElement oCtlAlt, ref Bounds moPBounds)
			{
				if (!Helper.IsNullString(oCtlAlt.Rtf))
				{
					Bounds moCtlPBounds = oCtlAlt.moPBounds;
					RichTextBinding moBindingsCtl = oCtlAlt.Text;
					obtaDexRichText oRTCtl = moBindingsCtl.moDBTextCtl;

					if (oRTCtl.CanGrow || oRTCtl.CanShrink)
					{
						RenderHelper.EnsureRichText();

						// A single shared RichTextBox is reused for measuring, so its content is
						// replaced on every call.
						System.Windows.Forms.RichTextBox oRT = TextElement.ScratchBox;
						oRT.Rtf = oCtlAlt.Rtf;
						
						float fSizeInch = RenderHelper.MeasureRtfHeight(null,oRT.Handle, oRT.TextLength,moCtlPBounds.mfWidth, moCtlPBounds.mfHeight);
						
						// A measured height of zero or less leaves the bounds unchanged.
						// Otherwise, with bounds 1.0 inch tall, a measure of 0.6 shrinks them to
						// 0.6 only if CanShrink is set. A measure of 1.4 grows them to 1.4 only if
						// CanGrow is set.
						if (fSizeInch > 0)
						{
							//  size just to fit for growth
							if (fSizeInch < oCtlAlt.moPBounds.mfHeight)
							{
								if (oRTCtl.CanShrink)
									Bounds.SetHeightInches(ref oCtlAlt.moPBounds, fSizeInch);
							}
							else
							{
								if (oRTCtl.CanGrow)
									Bounds.SetHeightInches(ref oCtlAlt.moPBounds, fSizeInch);	
							}
						}
					}
				}

				return oCtlAlt.moPBounds.mfTop + oCtlAlt.moPBounds.mfHeight;
			}
			
		}
	#endregion

	#region Cached Report Data Classes
	/// <summary>
	/// Drives a subreport: it caches the report's sections, script context and section list, and
	/// passes record stepping to the report's data source.
	/// </summary>
	internal class SectionRunner
	{
		private ReportDataSource			moObtaDexConsumer;
		private bool						mbChanged;

		// SubReport SectionCollection reference
		internal SectionCollection			Sections;
		
		//cached stuff
		internal SectionPart[]				Parts;
		internal jaldeRel					report;
		internal ScriptContext				script;
		internal obtaDexSubReport				subReport;
		internal SectionList				sectionList;	
		internal SectionItem				firstBand;	
		internal SectionItem				secondBand;
		internal SectionItem				thirdBand;
		internal SectionItem				fourthBand;

		internal SectionRunner(ref obtaDexSubReport moSubReport)
		{
			Parts = null;
			subReport = moSubReport;
		}

		/// <summary>
		/// True when the last Start rebuilt the cached report state because the subreport now
		/// points to a different report.
		/// </summary>
		internal bool IsRebuilt
		{
			get{return mbChanged;}
		}

		/// <summary>
		/// This and the accessors below dereference the data source directly, so they need Start to
		/// have found one; HasDataSource tells whether it did.
		/// </summary>
		internal bool IsPastEnd
		{
			get{return moObtaDexConsumer.IsEOF; }
		}
		internal int RecordIndex
		{
			get { return moObtaDexConsumer.CurrentRecord;}
		}

		internal FieldsCollection SourceFields
		{
			get { return moObtaDexConsumer.Fields;}
		}
	
		internal bool HasDataSource
		{
			get
			{
				if(moObtaDexConsumer != null)
					return true;

				return false;
			}
		}

		/// <summary>
		/// The caches are rebuilt only on the first Start or when the subreport's report has
		/// changed; otherwise the existing script and section list are reused. The order matters:
		/// the script is set up before the Start event is raised and before Prepass runs. Fields
		/// are built only after the report's data source is known.
		/// </summary>
		internal void Start()
		{
			mbChanged = false;
			if (report == null || subReport.Report != report)
			{
				report = subReport.Report;
				Sections = report.Sections;
				sectionList = new SectionList(Sections.Count);
				script = new ScriptContext();
				InitScripter();
				mbChanged = true;
				
			}

			// the report is not run by the print controller, so raise its Start event here
			if (report.HasPrintController() == false && script.IsEventDefined)
			{
				object[] oParams = 	{ report, System.EventArgs.Empty };
				script.CallMethod("Report",Methods.Start, oParams);
			}
			
			ReportDataSource.Prepass(report,script);

			moObtaDexConsumer = report.moObtaDexConsumer;
			if (moObtaDexConsumer != null)
				moObtaDexConsumer.BuildFields();
		}

		/// <summary>
		/// Loads the report's script code. A scripter is created only when a script is defined, and
		/// the language is set before creation.
		/// </summary>
		private void InitScripter()
		{	
			script.ScriptCode = report.Script;
			if (script.IsScriptDefined())
			{
				script.ScriptingLanguage = report.ScriptLanguage;
				script.CreateScripter(true);
			}
		}
		
	
		// client should call this method when needed to read in data from datasource
		internal void Advance()
		{
			moObtaDexConsumer.MoveNext();
		}
		
		internal void MarkDone()
		{
			moObtaDexConsumer.Done = true;
		}

		// client should call this method when finished consuming data in Fields
		internal void CloseSource()
		{
			// close datareader
			moObtaDexConsumer.Close();
		}

		}

	/// <summary>
	/// Section items in a fixed-size array sized at construction.
	/// </summary>
	internal class SectionList : IEnumerable
	{	
		private SectionItem[] moReportCases;
		private int mnCtlCount;
		
		internal SectionList(int nCount)
		{
			moReportCases = new SectionItem[nCount];
			mnCtlCount = 0;
		}
		
		internal SectionItem this[int nIndex]
		{
			get{ return moReportCases[nIndex]; }
		}
		
		/// <summary>
		/// There is no capacity check; adding past the constructed size throws from the array
		/// index.
		/// </summary>
		internal void Add(SectionItem oPCFldNPCB)
		{
			moReportCases[mnCtlCount] = oPCFldNPCB;
			mnCtlCount++;
		}
		
		internal int Count
		{
			get{ return mnCtlCount; }
		}
		
		internal void Trim()
		{
			// only include added one(s)
			SectionItem[] oPCFldNPCBOld = moReportCases;
			moReportCases = new SectionItem[mnCtlCount];
			Array.Copy(oPCFldNPCBOld, moReportCases, mnCtlCount);
		}

		#region  IEnumerable implementation
		/// <summary>
		/// Enumerates the whole backing array, so unfilled slots show up as nulls unless Trim has
		/// run.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return moReportCases.GetEnumerator();
		}
		#endregion
		
		
	}
	#endregion

	#region Measure Table
	/// <summary>
	/// Maps field names to report sections through parallel arrays that start at 10 slots and
	/// double when full. It also caches the sum of the section heights, which collapses to zero
	/// when it would not fit in the space given by SetSpace.
	/// </summary>
	internal class MeasureTable
	{
		private string[] moFieldNames;
		private ReportSection[] moMeasures;
		private int mnFieldCount;
		//cached data
		private float mfTotalHeight;
		private bool mbUpdateHeight;

		private float mfOffset;
		private float mfLimit;
		private float mfReserve;

		internal MeasureTable() 
		{
			mnFieldCount = 0;
			moFieldNames = new String[10];
			moMeasures = new ReportSection[10];
		}

		internal ReportSection this[int index]
		{
			get { return moMeasures[index];}
		}

		internal int Count
		{
			get { return mnFieldCount;}
		}

		internal void SetSpace(float fOffset, float fLimit, float fReserve)
		{
			mfOffset = fOffset;
			mfLimit = fLimit;
			mfReserve = fReserve;
		}

		/// <summary>
		/// Null or empty names never match, so AddName always gives them a new slot and SetMeasure
		/// ignores them.
		/// </summary>
		private int IndexOfField(String sFldName)
		{
			if(Helper.IsNullString(sFldName))
				return -1;

			for (int i = 0; i < mnFieldCount; i++)
				if(sFldName == moFieldNames[i])
					return i;
			
			return -1;
		}
		/// <summary>
		/// Names already present are ignored, so each non-empty name holds one slot.
		/// </summary>
		internal void AddName(String sFldName)
		{
			if (IndexOfField(sFldName) == -1)
			{
				AdjustPoolIfFull();	
				moFieldNames[mnFieldCount] = sFldName;
				mnFieldCount++;
			}
		}

		/// <summary>
		/// Unknown names are ignored. A stored measure marks the total height for recomputation.
		/// </summary>
		internal void SetMeasure(String sFldName, ReportSection oMeasure)
		{	
			int nIdx = IndexOfField(sFldName);
			if (nIdx > - 1)
			{
				moMeasures[nIdx] = oMeasure;
				mbUpdateHeight = true;
			}
		}

		/// <summary>
		/// Recomputes the total only after a SetMeasure, summing every slot and counting empty ones
		/// as 0. SetSpace alone does not mark the total for recomputation. If offset + total +
		/// reserve exceeds the limit, the total becomes 0: offset 8, total 1.5, reserve 0.5 and
		/// limit 9.5 give 10 &gt; 9.5, so the result is 0.
		/// </summary>
		internal float GetTotalHeight()
		{
			if (mbUpdateHeight)
			{
				mfTotalHeight = 0;
				ReportSection oMeasure;
				for (int i = 0; i < moMeasures.Length; i++)
				{
					oMeasure = moMeasures[i];
					mfTotalHeight += oMeasure != null ? oMeasure.Height : 0;
				}
				mbUpdateHeight = false;

				// drop the extra height when it no longer fits
				if (mfOffset + mfTotalHeight + mfReserve > mfLimit)
					mfTotalHeight = 0;
			}
		
			return mfTotalHeight;
		}

		internal void Clear()
		{
			mnFieldCount = 0;
			moFieldNames = new String[10];
			moMeasures = new ReportSection[10];
		}

		/// <summary>
		/// Both arrays grow together, and only when Count has reached the measures length, so they
		/// always stay the same size. For example, 10 slots become 20.
		/// </summary>
		private void AdjustPoolIfFull()
		{
			if (mnFieldCount < moMeasures.Length)
				return;

			String[] moNewFieldNames = new String[2 * mnFieldCount];
			Array.Copy(moFieldNames, moNewFieldNames, mnFieldCount);
			moFieldNames = moNewFieldNames;

			// Expand the Pool by Two
			ReportSection[] moNewMeasures = new ReportSection[2 * mnFieldCount];
			Array.Copy(moMeasures, moNewMeasures, mnFieldCount);
			moMeasures = moNewMeasures;
		}
		
		}
	#endregion
}
