/*
 * Turns report sections into positioned rows of controls. à461 walks every section once, wraps
 * each design control in a per-type print entry held by an à456, binds data-bound controls to
 * renamed field copies and sorts controls into vertical bands whose bottoms are kept in a list.
 * For each record, à474 builds a row from a section's entries, pushes each later band down by
 * however much earlier bands grew, records enabled page breaks and lets the row grow or shrink.
 * à493 splits a row that crosses the page bottom into a part that fills the page and a
 * continuation row, using q to cut text by lines, and à495 merges a continuation's controls back
 * into a row. à482, à485 and the footer-to-detail links made by à562 keep summary values current.
 */
using System;
using System.Collections;
using System.Drawing;

namespace solroRio.DataReports
{
	/// <summary>
	/// Its only instance state is one à470, so one instance can lay out many rows in turn; the
	/// other helpers are static.
	/// </summary>
	internal class à399
	{
		/// <summary>
		/// Shared by à474, à493 and à495 for the subreport-specific steps of building, splitting
		/// and merging rows.
		/// </summary>
		private à470 subReportLayout;
		
		internal à399()
		{
			subReportLayout = new à470();
		}
		
		/// <summary>
		/// Builds the row for one record: each print entry of the section becomes a control, in
		/// print order, because the band shift computed by à555 depends on the largest bottom seen
		/// so far (maxBottom). Bottoms are taken from measured content where a control has any,
		/// otherwise from à266 + à23. The band bottoms list in à545 is the one filled by à461
		/// through à556.
		/// </summary>
		internal à306 à474(int index, ref à456 section, ref à355 pageBreaks, float top, bool isRepeated)
		{
			float maxBottom = 0f;
			float bottom = 0f;
			float offset = 0f;
			
			int prevAlign = 0;
			int alignTo = 0;
			
			ControlType oType;
			
			à306 oDataDef = section.à472;
			à496[] arControls = section.à531;

			à306 retRow = oDataDef.à243(index,top);
			à307 retRow_controls = retRow.à310;
			
			// Starting prevAlign at the first entry's band means the first control never triggers
			// a shift.
			if (arControls.Length > 0) {
				prevAlign = arControls[0].à498;	
			}
		
			foreach (à496 print in arControls) {
				oType = print.à497;
				if (oType == ControlType.TextBox) {
					à293 oTxtBox = à293.à243(ref print.à491,print.à509);
					alignTo = print.à498;
// A text box with a value is measured, so its bottom can exceed its design height; that growth is
// what pushes later bands down.
if (oTxtBox.à275 != null) {
	bottom = à294.à388(ref oTxtBox,ref print.à491.à281);	
} else {
	bottom = oTxtBox.à266 + oTxtBox.à23;	
}					
					// Example: band 0 has a recorded bottom of 0.7 and a text box in it grows to
					// 1.0, so the first control of band 1 gets offset 0.3; controls later in band
					// 1 reuse that 0.3.
					offset = à555(prevAlign,alignTo,maxBottom, ref oDataDef.à296.à545, offset);			
					if (offset != 0f) {
						// Only the control's position is moved; bottom is adjusted separately so
						// maxBottom reflects the shifted place.
						à255.à429(ref oTxtBox.à281, oTxtBox.à281.à266+offset); 
						bottom += offset;
					}
					retRow_controls.à357(oTxtBox); 
				} else if (oType == ControlType.Label) {
					à292 oLbl = à292.à243(ref print.à499,print.à509);
					alignTo = print.à498;
					bottom = oLbl.à266 + oLbl.à23;
					offset = à555(prevAlign,alignTo,maxBottom, ref oDataDef.à296.à545, offset);			
					if (offset != 0f) {
						à255.à429(ref oLbl.à281, oLbl.à281.à266+offset);
						bottom += offset;
					}
					retRow_controls.à357(oLbl);
				} else if (oType == ControlType.Line) {
					à285 oLine = à285.à243(ref print.à500,print.à509);
					alignTo = print.à498;
					bottom = oLine.à266 + oLine.à23;										
					offset = à555(prevAlign,alignTo,maxBottom, ref oDataDef.à296.à545, offset);
					if (offset != 0f) {
						à259.à429(ref oLine.à287, offset); 
						bottom += offset;
					}
					retRow_controls.à357(oLine);
				} else if (oType == ControlType.Picture) {
					à276 oPicture = à276.à243(ref print.à502,print.à509);
					alignTo = print.à498;
					bottom = oPicture.à266 + oPicture.à23;					
					offset = à555(prevAlign,alignTo,maxBottom, ref oDataDef.à296.à545, offset);
					if (offset != 0f) {
						à255.à429(ref oPicture.à281, oPicture.à281.à266+offset); 
						bottom += offset;
					}
					retRow_controls.à357(oPicture);
				} else if (oType == ControlType.CheckBox) {
					à272 oChkBox = à272.à243(ref print.à501, print.à509);
					alignTo = print.à498;
					bottom = oChkBox.à266 + oChkBox.à23;
					offset = à555(prevAlign,alignTo,maxBottom, ref oDataDef.à296.à545, offset);
					if (offset != 0f) {
						à255.à429(ref oChkBox.à281, oChkBox.à281.à266+offset); 
						bottom += offset;
					}
					retRow_controls.à357(oChkBox);
				} else if (oType == ControlType.Shape) {
					à290 oShape = à290.à243(ref print.à503,print.à509);
					alignTo = print.à498;
					bottom = oShape.à266 + oShape.à23;
					offset = à555(prevAlign,alignTo,maxBottom, ref oDataDef.à296.à545, offset);
					if (offset != 0f) {
						à255.à429(ref oShape.à281, oShape.à281.à266+offset); 
						bottom += offset;
					}
					retRow_controls.à357(oShape);
				} else if (oType == ControlType.RichTextField) {
					à289 oRichText = à289.à243(ref print.à505,print.à509);
					alignTo = print.à498;
if (!Helper.IsNullString(oRichText.à64)) {
	bottom = à387.à388(ref oRichText,ref print.à505.à281);	
} else {
	bottom = oRichText.à266 + oRichText.à23;
}					
					offset = à555(prevAlign,alignTo,maxBottom, ref oDataDef.à296.à545, offset);
					if (offset != 0f) {
						à255.à429(ref oRichText.à281, oRichText.à281.à266 + offset);
						bottom += offset;
					}
					retRow_controls.à357(oRichText);
				} else if (oType == ControlType.SubReport) {
					à298 oSubReport = à298.à243(ref print.à506,print.à509);
					alignTo = print.à498;
					// The subreport is processed before its size is read, so its bottom reflects
					// that processing.
					subReportLayout.à35(ref oSubReport);
					bottom = oSubReport.à266 + oSubReport.à23;
					offset = à555(prevAlign,alignTo,maxBottom, ref oDataDef.à296.à545, offset);
					if (offset != 0f) {
						à255.à429(ref oSubReport.à281, oSubReport.à281.à266+offset); 
						bottom += offset;
					}
					retRow_controls.à357(oSubReport);
				} else if (oType == ControlType.Barcode) {
					à300 oBarcode = à300.à243(ref print.à507,print.à509);
					alignTo = print.à498;
if (oBarcode.à160 != null) {
	bottom = à300.à388(ref oBarcode,ref print.à507.à281);	
} else {
	bottom = oBarcode.à266 + oBarcode.à23;
}
					offset = à555(prevAlign,alignTo,maxBottom, ref oDataDef.à296.à545, offset);
					if (offset != 0f) {
						à255.à429(ref oBarcode.à281, oBarcode.à281.à266+offset);
						bottom += offset;							
					}
					retRow_controls.à357(oBarcode);
				} else if (oType == ControlType.Chart) {
					à304 oChart = à304.à243(ref print.à508,print.à509);
					alignTo = print.à498;
					bottom = oChart.à266 + oChart.à23;
					offset = à555(prevAlign,alignTo,maxBottom, ref oDataDef.à296.à545, offset);
					if (offset != 0f) {
						à255.à429(ref oChart.à281, oChart.à281.à266+offset); 
						bottom += offset;
					}
					retRow_controls.à357(oChart);
				} else if (oType == ControlType.PageBreak) {
					// The design entry itself is used, not a per-record copy, and only enabled
					// breaks are recorded, at their shifted position.
					à263 oPageBreak = print.à504; 
					if (((obtaDexPageBreak)oPageBreak.à358).Enabled) {
						alignTo = print.à498;
						offset = à555(prevAlign,alignTo,maxBottom, ref oDataDef.à296.à545, offset);
						pageBreaks.à2(oPageBreak.à281.à266 + offset);
					}
					// offset here is whatever the last computed value was, also when the break is
					// disabled.
					bottom = oPageBreak.à266 + oPageBreak.à23 + offset;
				}
				prevAlign = alignTo;
				// maxBottom is the running maximum over all controls so far, not just the current
				// band.
				if (maxBottom < bottom) {
					maxBottom = bottom;						
				}
			}
			// Keeps the space under the last band: section height minus the last band's recorded
			// bottom, or zero if no band was recorded.
			if (oDataDef.à296.à545.Count > 0) {
				offset = oDataDef.à23-(float)oDataDef.à296.à545[oDataDef.à296.à545.Count-1];
			} else {
				offset = 0f;
			}
			// The height changes only when the matching flag allows it; otherwise the row keeps
			// the height it got from à243.
			if (oDataDef.à296.à540.CanGrow && ((maxBottom+offset) > oDataDef.à23)) {
				retRow.à23 = maxBottom + offset;
			} else if (oDataDef.à296.à540.CanShrink && ((maxBottom+offset) < oDataDef.à23)) {
				retRow.à23 = maxBottom + offset;
			}
			return retRow;
		}
		
		/// <summary>
		/// Assigns current's band index (à498) while controls are read in order; bottoms must
		/// already hold at least one entry, which à461 adds for the first control.
		/// </summary>
		internal static void à556(ref à496 previous, ref à496 current, ref System.Collections.ArrayList bottoms)
		{
			int last = bottoms.Count - 1;
			float lastBottom = (float)bottoms[last];			
			à255 prevBounds = previous.à340.à281;
			à255 bounds = current.à340.à281;
			// A control joins the previous band when it has the same à266 or starts above that
			// band's bottom; both sides are evaluated since | is used.
			if ((bounds.à266 == prevBounds.à266) | (lastBottom > bounds.à266)) {
				current.à498 = previous.à498;
				// Example: band bottom 0.5, current at 0.4 with à23 0.3 joins and raises the
				// bottom to 0.7.
				if (lastBottom < (bounds.à266+bounds.à23)) {
					bottoms[last] = bounds.à266+bounds.à23;
				}
			} else {
				// Band indices rise by one, so bottoms[k] always holds band k's bottom, which à555
				// relies on.
				current.à498 = previous.à498 + 1;
				bottoms.Add(bounds.à266+bounds.à23);
			}
		}
		
		/// <summary>
		/// Returns the shift for controls of band align: on a band change it becomes maxBottom
		/// minus the recorded bottom of the band just left; within a band, or when the two are
		/// equal, the incoming offset is returned unchanged.
		/// </summary>
		internal static float à555(int prevAlign, int align, float maxBottom, ref System.Collections.ArrayList bottoms, float offset)
		{
			if (prevAlign != align) {
				float rowBottom = (float)bottoms[prevAlign];
				if (rowBottom != maxBottom) { 
					offset = maxBottom - rowBottom;
				}
			}
			return offset;
		}
		
		/// <summary>
		/// True only when groups is non-null, non-empty and every entry has à373 set; the first
		/// false entry returns false at once.
		/// </summary>
		internal static bool à481(ref à372[] groups) 
		{
			bool result = false;
			if (groups != null) {
				for (int i=0; i<groups.Length; i++) {					
					if (groups[i].à373) {
						result = true;
					} else {
						return false; 
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Same test as à481, applied to header.à544.
		/// </summary>
		internal static bool à476(ref à471 header) 
		{
			bool result = false;
			à372[] groups = header.à544;
			if (groups != null) {
				for (int i=0; i<groups.Length; i++) {					
					if (groups[i].à373) {
						result = true;
					} else {
						return false; 
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Formats value with format: DateTime values and the listed number types (via double) use
		/// the format, strings come back unchanged, anything else uses ToString. Without a format
		/// ToString is used throughout.
		/// </summary>
		internal static string à400(ref Object value, ref string format)
		{
			string result;
			try {
				if ((format != null) && (format.Length > 0)) {
					if (value is DateTime) {
						result = Convert.ToDateTime(value).ToString(format);
					} else if (value is string) {
						return value.ToString();
					} else if (value is int || value is float || value is double || value is decimal || value is long || value is short || value is Int16) {
						double number = Convert.ToDouble(value);
						result = number.ToString(format);
					} else {
						result = value.ToString();
					}
				} else {
					result = value.ToString();
				}
			} catch {
				result = "";
			}
			return result;
		}
		
		/// <summary>
		/// True when every character is numeric by Char.IsNumber, which accepts more than 0 to 9;
		/// an empty string gives true.
		/// </summary>
		internal static bool à557(string text)
		{
			string chars = text;
			foreach (char ch in chars) {
				if (!Char.IsNumber(ch)) return false;
			}
			return true;
		}
		
		/// <summary>
		/// Splits row at pageBottom. Controls that fit stay in row, controls starting at or below
		/// it move into nextRow, and straddling controls are cut in two. expandBy collects how much
		/// more room the continuation pieces need than their cut-off remainder, and it pushes
		/// controls moved later in the loop further down.
		/// </summary>
		internal void à493(ref à456 section, ref à306 row, out à306 nextRow, float top, float pageBottom)
		{
			float ctrlTop = 0f;
			
			à307 oControls = row.à310;
			// nextRow is created from row before row is changed, so it starts from the row's
			// original height and controls.
			nextRow = row.à243(top,true);
			à306.à431(ref row);
			à307 retControls = new à307(oControls.à309);
			à307 retControls2 = nextRow.à310;
			
			int[] odrAlign = new int[oControls.à356];
			à263[] odrControl = new à263[oControls.à309];

// Orders the row's controls by the section's print order, so earlier splits raise expandBy before
// later controls are placed.
t(ref section.à531,ref oControls,ref odrControl,ref odrAlign);
			
			à263 oCtrl;
			int oCnt = odrControl.Length;
			float expandBy = 0f;
			float margin = (1.0f / 36.0f);
			
			for (int i=0; i<oCnt; i++) {
				oCtrl = odrControl[i];
				// ctrlTop is page-absolute: row position à42 plus the control's offset within the
				// row.
				ctrlTop = row.à42 + oCtrl.à266;
				if ((ctrlTop + oCtrl.à23) > pageBottom) {
					if (ctrlTop >= pageBottom) {
						à263.à431(ref oCtrl);
						// Rebased so the continuation row begins at pageBottom. Example: ctrlTop
						// 10.8, pageBottom 10.5, expandBy 0.2 gives 0.5.
						oCtrl.à266 = ctrlTop - pageBottom + expandBy;
						retControls2.à2(oCtrl);
					} else if (ctrlTop < pageBottom) {
						à263.à431(ref oCtrl);
						if (oCtrl.à127 == ControlType.TextBox) {
							à293 datTextbox = (à293)oCtrl;
							à263 oNewLine = à293.à374(ref datTextbox);
							à256 oFontDef = datTextbox.à282;
							// The cut height is the part of the control above the page bottom; q
							// splits its lines between the original and oNewLine.
							q(ref oCtrl,ref oNewLine,ref oFontDef.à269,ref oFontDef.à49,pageBottom-ctrlTop);
							if (oNewLine.à274 != null) {
								// Example: 0.4 is above the break and the continuation needs 0.9,
								// so 1.3 against a height of 1.0 adds 0.3 minus margin to
								// expandBy.
								float oFontHeight = (pageBottom-ctrlTop) + oNewLine.à23;
								if (oFontHeight > datTextbox.à23) { 
									oFontHeight = oFontHeight - datTextbox.à23 - margin;
									if (oFontHeight > expandBy) { 
										expandBy = oFontHeight;
									}
								}
							}
							// The continuation text starts just above the top of the next row.
							oNewLine.à266 = -margin;
							retControls.à2(oCtrl);
							retControls2.à2(oNewLine);
						} else if (oCtrl.à127 == ControlType.Label) {
							à292 oLbl = (à292)oCtrl;
							à263 oNewLine = à292.à374(ref oLbl);
							à256 oFontDef = oLbl.à282;
							q(ref oCtrl,ref oNewLine,ref oFontDef.à269,ref oFontDef.à49,pageBottom-ctrlTop);
							if (oNewLine.à274 != null) {
								float oFontHeight = (pageBottom-ctrlTop) + oNewLine.à23;
								if (oFontHeight > oLbl.à23) { 
									oFontHeight = oFontHeight - oLbl.à23 - margin;
									if (oFontHeight > expandBy) { 
										expandBy = oFontHeight;
									}
								}
							}
							oNewLine.à266 = -margin;
							retControls.à2(oCtrl);
							retControls2.à2(oNewLine);
						} else if (oCtrl.à127 == ControlType.Line) {
							à285 newLine = (à285)oCtrl;
							newLine = à285.à374(ref newLine);
							// Non-text controls are copied whole; the copy's negative à266 puts
							// the part already printed above the next row, so drawing continues
							// where the page cut it.
							newLine.à266 = -(pageBottom-ctrlTop);
							retControls.à2(oCtrl);
							retControls2.à2(newLine);
						} else if (oCtrl.à127 == ControlType.Picture) {						
							à276 newPicture = (à276)oCtrl;
							newPicture = à276.à374(ref newPicture);
							newPicture.à266 = -(pageBottom-ctrlTop);
							retControls.à2(oCtrl);
							retControls2.à2(newPicture);
						} else if (oCtrl.à127 == ControlType.CheckBox) {
							à272 newChkBox = (à272)oCtrl;
							newChkBox = à272.à374(ref newChkBox);
							newChkBox.à266 = -(pageBottom-ctrlTop);
							retControls.à2(oCtrl);
							retControls2.à2(newChkBox);
						} else if (oCtrl.à127 == ControlType.Shape) {
							à290 newShape = (à290)oCtrl;
							newShape = à290.à374(ref newShape);
							newShape.à266 = -(pageBottom-ctrlTop);
							retControls.à2(oCtrl);
							retControls2.à2(newShape);
						} else if (oCtrl.à127 == ControlType.SubReport) {
							à298 oSubReport = (à298)oCtrl;
							float oSubReportHeight = oSubReport.à23;
							// à492 returns null when nothing carries over, in which case only the
							// original stays on this page.
							à298 oNewSubReport = subReportLayout.à492(ref oSubReport,pageBottom-ctrlTop,this,pageBottom-top);
							if (oNewSubReport != null) {
								float oLineHeight = pageBottom-ctrlTop+oNewSubReport.à23;
								if (oLineHeight > oSubReportHeight) {
									oLineHeight = oLineHeight - oSubReportHeight;
									if (oLineHeight > expandBy) { 
										expandBy = oLineHeight;
									}
								}
								retControls2.à2(oNewSubReport);
							}
							retControls.à2(oCtrl);									
						} else if (oCtrl.à127 == ControlType.RichTextField) {
							à289 oTxtNew = (à289)oCtrl;
							// Rich text is split by à440 at the cut height instead of by q.
							à289 oTxt2 = à289.à440(ref oTxtNew,pageBottom-ctrlTop);
							retControls.à2(oTxtNew);
							retControls2.à2(oTxt2);
						} else if (oCtrl.à127 == ControlType.Barcode) {
							à300 oBarcode = (à300)oCtrl;
							oBarcode = à300.à374(ref oBarcode);
							oBarcode.à266 = -(pageBottom-ctrlTop);
							retControls.à2(oCtrl);
							retControls2.à2(oBarcode);
						} else if (oCtrl.à127 == ControlType.Chart) {
							à304 oChart = (à304)oCtrl;
							oChart = à304.à374(ref oChart);
							oChart.à266 = -(pageBottom-ctrlTop);
							retControls.à2(oCtrl);
							retControls2.à2(oChart);
						}
					}
				} else {
					retControls.à2(oCtrl);
				}
			}
			// row now holds only controls for this page and reaches exactly to pageBottom.
			row.à310 = retControls;		
			row.à23 = pageBottom - row.à42;
			// Example: row at 9.0 with height 3.0 and pageBottom 10.5 keeps 1.5, so nextRow gets
			// 1.5 plus expandBy and starts at top.
			nextRow.à23 = nextRow.à23 - row.à23 + expandBy;
			nextRow.à42 = top;
		}
		
		/// <summary>
		/// Splits the text lines of source at height cutH; source keeps the lines that fit and
		/// target gets the rest. Lines come from à274, or are built from à275 (formatted by à400
		/// when format is non-empty) and wrapped to à43 minus two margins. Without lines or a value
		/// nothing changes.
		/// </summary>
		internal static void q(ref à263 source, ref à263 target, ref System.Drawing.Font font, ref string format,float cutH)
		{					
			float margin = (1.0f / 36.0f);
			à18[] oLines = source.à274;
			object oValue;
			
			if (oLines == null) {
				oValue = source.à275;
				if (oValue != null) {
					string key = (!Helper.IsNullString(format)) ? à400(ref oValue,ref format) : oValue.ToString();
					oLines = lineSplitter.à444(ref font,ref key, source.à43-2*margin);
				}
			}			
			
			if (oLines != null) {
				à18 line;
				// Example: line height 0.2 and cutH 0.5 give scanH of about 0.444; lines totalling
				// 0.2 and 0.4 fit, the third would reach 0.6, so i = 2.
				float scanH = cutH-(2*margin);
				float la = 0f;
				int i = 0;
				for (; i < oLines.Length; i++) {
					line = oLines[i];
					if ((la + line.à23) > scanH) {
						break;
					}
					la += line.à23;
				}
				
				if (i > 0) {
					if (i < oLines.Length) {
						source.à274 = new à18[i]; 
						Array.Copy(oLines,source.à274,i);
						target.à274 = new à18[oLines.Length - i]; 
						Array.Copy(oLines,i,target.à274,0,(oLines.Length-i));
						
						la = 0f;
						for (; i < oLines.Length; i++) {
							la += oLines[i].à23;
						}

						// target takes the larger of the remaining lines' height plus margin and
						// the leftover original height, source.à23 - cutH.
						if (la > (source.à23-cutH-(2*margin))) {
							target.à23 = la + margin;
						} else {
							target.à23 = source.à23-cutH;
						}
					} else {
						// Every line fit, so target keeps only the leftover height and gets an
						// empty value.
						source.à274 = oLines;
						target.à23 = source.à23-cutH;
						target.à275 = "";
					}
					// source is trimmed to the cut height plus margin whenever at least one line
					// fit.
					source.à23 = cutH + margin;
				} else {
					// Nothing fit, so source gets à442.à443 and every line moves to target, sized
					// to their total height plus margin.
					source.à274 = à442.à443;	
					la = 0f;
					for (; i < oLines.Length; i++) {
						la += oLines[i].à23;
					}
					target.à274 = oLines;
					target.à23 = la + margin;
				}
			}	
		}
		
		/// <summary>
		/// Fills ordered and aligns in print order: each print takes the first control sharing its
		/// à358 design control, with that print's band index; prints without a match add nothing.
		/// </summary>
		internal static void t(ref à496[] prints, ref à307 controls, ref à263[] ordered, ref int[] aligns)
		{	
			à496 oPrint;
			obtaDexControl oCtrl;
			à263 oControl;
			int cnt = 0;
			int row_cnt = prints.Length;
			int c_cnt = controls.à309;
			for (int l=0; l<row_cnt; l++) {
				oPrint = prints[l];
				oCtrl = oPrint.à340.à358;
				for (int j=0; j<c_cnt; j++) {
					oControl = controls[j];
					if (oControl.à358 == oCtrl) {
						ordered[cnt] = oControl;
						aligns[cnt] = oPrint.à498;
						++cnt;
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Moves nPRow's controls into oPRow. Subreports with à308 set go to à494 instead of being
		/// added; other controls get à263.à433 and, unless subreports, are added only when à424 is
		/// false. oPRow then gets à306.à433 and its collection à359.
		/// </summary>
		internal void à495(ref à306 oPRow, ref à306 nPRow)
		{
			à263 oCtrl;
			
			à307 oControl = oPRow.à310;  
			à307 nControl = nPRow.à310;

			foreach (à263 oCtrl1 in nControl) {
				if (oCtrl1.à127 == ControlType.SubReport) {
					à298 nSubReport = (à298)oCtrl1;
					if (nSubReport.à308) {
						à399 self = this;
						subReportLayout.à494(ref nSubReport, ref self);
					} else {
						// The foreach variable is read-only and cannot be passed by ref, so it is
						// copied into oCtrl first.
						oCtrl = oCtrl1;
						à263.à433(ref oCtrl);
						oControl.à2(oCtrl1);
					}
				} else {
					oCtrl = oCtrl1;
					à263.à433(ref oCtrl);
					if(!oCtrl1.à424) 
						oControl.à2(oCtrl1);
				}
			}
			à306.à433(ref oPRow);
			oControl.à359();
		}
		
		/// <summary>
		/// Prepares the layout for the main report or, when IsSubReport is true, for PSrField's
		/// subreport. Results go to doc or to the subreport's à449: page header and footer, report
		/// header and footer, the ordered body sections in o__Controls and the group fields.
		/// </summary>
		internal void à461(Document doc, à298 PSrField, bool IsSubReport)
		{
			SectionCollection oSectors; 
			System.Collections.ArrayList oGroupFields = new System.Collections.ArrayList(5);
			int i_oGroupFields = -1;

			FieldsCollection oFields;
			FieldsCollection oFields2;
			
			à449 oInfo = null;
			à456 __PageHeader = null;
			à456 __PageFooter = null;
			à456 __ReportFooter = null;
			à456 oReportHeader = null;
			
			à496[] detailControls = null;
			int oSectCnt = 0;
			à456 __Print = null;
			à496 mPrint = null;
			à496 Last_mPrint = null;
			à306 oKSArray = null;
			
			if (IsSubReport) {
				oInfo = PSrField.à449;	
				oSectors = oInfo.à450;
				oFields = oInfo.à332;
				oFields2 = oInfo.à452.à329;
			} else {
				oSectors = doc.à450;
				oFields = doc.à332;
				oFields2 = doc.Report.à329;
			}

			// o__Controls keeps body sections in section order; report headers and footers and
			// page sections are kept apart.
			à454 o__Controls = new à454(oSectors.Count);			

			for (int i=0; i<oSectors.Count; i++) {
				Section oSector = oSectors[i];
				oSector.à236(); 
				int oCtrlCount = oSector.Controls.Count;
				SectionType oSectType = oSector.Type;
				
				// Page sections get print entries only, without field binding, bands, page breaks
				// or subreports.
				if ((oSectType == SectionType.PageHeader) | (oSectType == SectionType.PageFooter)) {
					obtaDexControlCollection oCtrls = oSector.Controls;
					oCtrls.à0();
					__Print = new à456(ref oSector,oCtrlCount);
					if (oSectType == SectionType.PageHeader) {
						__PageHeader = __Print;
					} else {
						__PageFooter = __Print;
					}
					
					int cnt = 0;

					for (int j=0; j<oCtrlCount; j++) {
						obtaDexControl oCtrl = oCtrls[j];
						oCtrl.à236();
						if (oCtrl.Type == ControlType.TextBox) {
							à496.à510(ref mPrint,ref oCtrl);
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.Label) {
							à496.à512(ref mPrint,ref oCtrl);
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.Line) {
							à496.à514(ref mPrint,ref oCtrl);
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.Picture) {							
							à496.à516(ref mPrint,ref oCtrl);					
							__Print.à531.SetValue(mPrint,cnt);							
							++cnt;
						} else if (oCtrl.Type == ControlType.CheckBox) {
							à496.à518(ref mPrint,ref oCtrl);
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.Shape) {
							à496.à520(ref mPrint,ref oCtrl);
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.RichTextField) {
							à289 rtfObj = new à289(ref oCtrl);
							à496.à523(ref mPrint,ref rtfObj);
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.Barcode) {
							à496.à527(ref mPrint,ref oCtrl);
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.Chart) {
							à496.à529(ref mPrint,ref oCtrl);
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						}
					}
					
					// Trims the entries to the controls that were converted, since other types
					// leave slots unused.
					__Print.à360(cnt);

				} else {
					bool isBreakPageStype = false;
					
					obtaDexControl[] oCtrls = null;
					oSector.Controls.à1(out oCtrls);
					__Print = new à456(ref oSector,oCtrls.Length);
					oKSArray = __Print.à472;
					obtaDexField oField;
					obtaDexField oField2;
					int i_SaveRunningValueEx=0;
					int cnt = 0;
					
					// When a group header lists GroupFields, those fields define the group and
					// bound text boxes add none.
					bool canMakeGroupField=true;
					if (oSectType == SectionType.GroupHeader) {
						GroupHeader oH = (GroupHeader)oSector;
						string[] o_arr = oH.GroupFields;
						if (o_arr != null && o_arr.Length > 0) {
foreach (string oField_Name in o_arr) {
								oField = oFields[oField_Name]; 
								if (oField != null) {
									oGroupFields.Add(new à372(ref oField));
								}
							}
							canMakeGroupField = false;
						}
					}
					for (int j=0; j<oCtrlCount; j++) {
						obtaDexControl oCtrl = oCtrls[j];
						oCtrl.à236();
						if (oCtrl.Type == ControlType.TextBox) {
							à496.à510(ref mPrint,ref oCtrl);
							à293 sumTextBox = mPrint.à491;
							à294 oKS = sumTextBox.à296;
							obtaDexTextBox oTextBox = oKS.à395;
							String oField_Name = oTextBox.DataField;
							if (!Helper.IsNullString(oField_Name)) {
								oField = oFields[oField_Name];
								if (oField != null) {
									// Each binding gets its own field copy named control name, a
									// dot, then field name, added to the section's field list.
									oField2 = new obtaDexField(oCtrl.Name + "." + oField.Name, oField);
									oFields2.Add(oField2);
									oKS.à345 = oField2;
									if (oSectType == SectionType.GroupHeader) {
										if (canMakeGroupField) { 
											oGroupFields.Add(new à372(ref oField2));
										}
										oTextBox.Field = oField2;
									} else if ((oSectType == SectionType.GroupFooter) | (oSectType == SectionType.ReportFooter)) {
										if (oTextBox.SummaryFunc != AggregateType.None) {
											oKS.à345.à242 = true;
											__Print.à486.SetValue(sumTextBox,i_SaveRunningValueEx);
											i_SaveRunningValueEx++; 
										}
									} else {
										// In other sections running summaries are recorded in à486
										// for à482 to update per record.
										if (oTextBox.SummaryRunning != SummaryRunning.None) {
											__Print.à486.SetValue(sumTextBox,i_SaveRunningValueEx);
											i_SaveRunningValueEx++;
										}
										oTextBox.Field = oField2;
									}
								}
							}
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.Label) {
							à496.à512(ref mPrint,ref oCtrl);
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.Line) {
							à496.à514(ref mPrint,ref oCtrl);
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.Picture) {							
							à496.à516(ref mPrint,ref oCtrl);
							à385 picData = mPrint.à502.à296;
							obtaDexPicture oPicture = picData.à386;
							if (oPicture.DataField != null) {
								oField = oFields[oPicture.DataField];
								if (oField != null) {
									oField2 = new obtaDexField(oCtrl.Name + "." + oField.Name, oField);
									oFields2.Add(oField2);
									picData.à345 = oField2;
									oPicture.Field = oField2;
								}
							}					
							__Print.à531.SetValue(mPrint,cnt);							
							++cnt;
						} else if (oCtrl.Type == ControlType.CheckBox) {
							à496.à518(ref mPrint,ref oCtrl);
							à380 chkBData = mPrint.à501.à296;
							obtaDexCheckBox oCheckbox = chkBData.à381;
							if (oCheckbox.DataField != null) {
								oField = oFields[oCheckbox.DataField];
								if (oField != null) {
									oField2 = new obtaDexField(oCtrl.Name + "." + oField.Name, oField);
									oFields2.Add(oField2);
									chkBData.à345 = oField2;
									oCheckbox.Field = oField2;
								}
							}
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.Shape) {
							à496.à520(ref mPrint,ref oCtrl);
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.PageBreak) {
							// A page break marks the section even in a subreport, where it is
							// dropped and so also skips the band step below.
							isBreakPageStype = true;
							if (IsSubReport) {
								continue;
							}
							à496.à522(ref mPrint,ref oCtrl);
							__Print.à531.SetValue(mPrint,cnt);
							// These flags tell doc whether detail or group sections contain page
							// breaks.
							if (oKSArray.à127 == SectionType.Detail) {
								doc.à558 = true;
							} else if ((oKSArray.à127 == SectionType.GroupHeader) || (oKSArray.à127 == SectionType.GroupFooter)) {
								doc.à559 = true;
							}
							++cnt;
						} else if (oCtrl.Type == ControlType.SubReport) {
							à298 mSubReport = new à298(ref oCtrl);
							à496.à525(ref mPrint,ref mSubReport);
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.RichTextField) {
							à289 rtfObj = new à289(ref oCtrl,ref oFields);
							à496.à523(ref mPrint,ref rtfObj);
							à387 rtfData = rtfObj.à296;
							obtaDexRichText oRichTxt = rtfData.à105;
							if (oRichTxt.DataField != null) {
								oField = oFields[oRichTxt.DataField];
								if (oField != null) {
									oField2 = new obtaDexField(oCtrl.Name + "." + oField.Name, oField);
									oFields2.Add(oField2);
									rtfData.à345 = oField2;
									oRichTxt.Field = oField2;
								}
							}
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.Barcode) {
							à496.à527(ref mPrint,ref oCtrl);
							à375 barData = mPrint.à507.à296;
							obtaDexBarcode oBarcode = barData.à376;
							if (oBarcode.DataField != null) {
								oField = oFields[oBarcode.DataField];
								if (oField != null) {
									oField2 = new obtaDexField(oCtrl.Name + "." + oField.Name, oField);
									oFields2.Add(oField2);
									barData.à345 = oField2;
									oBarcode.Field = oField2;
								}
							}
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						} else if (oCtrl.Type == ControlType.Chart) {
							à496.à529(ref mPrint,ref oCtrl);
							à377 chartData = mPrint.à508.à296;
							obtaDexChart oChart = chartData.à378;
							if (oChart.DataField != null) {
								oField = oFields[oChart.DataField];
								if (oField != null) {
									oField2 = new obtaDexField(oCtrl.Name + "." + oField.Name, oField);
									oFields2.Add(oField2);
									chartData.à345 = oField2;
									oChart.Field = oField2;
								}
							}
							__Print.à531.SetValue(mPrint,cnt);
							++cnt;
						}
						// The first control opens band 0 with its bottom; each later one joins or
						// opens a band through à556.
						if (j == 0) {
							oKSArray.à296.à545.Add(mPrint.à340.à281.à266 + mPrint.à340.à281.à23);
							Last_mPrint = mPrint;
						} else {
							à556(ref Last_mPrint,ref mPrint,ref oKSArray.à296.à545);
							Last_mPrint = mPrint;
						}
					}

					// Cuts à486 down to the summary boxes actually found.
					__Print.à532(i_SaveRunningValueEx);
					
					if (cnt != oCtrls.Length) {
						__Print.à360(cnt);
					}

					if (oSectType == SectionType.GroupHeader) {
						o__Controls.à2(__Print);
						// à546 gets the group fields and the index of the last field owned by
						// earlier headers; the index is then moved to the end.
						oKSArray.à296.à546(oGroupFields,i_oGroupFields);
						i_oGroupFields = oGroupFields.Count-1;
						// Repeating headers are registered only when the section has no page
						// break.
						if (isBreakPageStype == false) {
							GroupHeader oGH = oKSArray.à296.à478;
							if (oGH.RepeatAllPages) {
								doc.à560.à351(oGH.Name);
								doc.à561 = true;
							}
						}
					} else if (oSectType == SectionType.GroupFooter) {
						o__Controls.à2(__Print);
						// Pairs the footer with its header, mirrored around the detail section,
						// which must come first. Example: H1, H2, Detail give oSectCnt 2; the
						// first footer gets index 2-4+1+2 = 1 (H2), the next 2-5+1+2 = 0 (H1).
						à306 LastODEF = o__Controls[oSectCnt-o__Controls.à309+1+oSectCnt].à472;
						oKSArray.à296.à484 = LastODEF.à296; 
					} else if (oSectType == SectionType.ReportHeader) {
						oReportHeader = __Print;						
					} else if (oSectType == SectionType.ReportFooter) {
						__ReportFooter = __Print;
					} else if (oSectType == SectionType.Detail) {
						detailControls = __Print.à531;
						o__Controls.à2(__Print);
						// oSectCnt is the detail section's index in o__Controls.
						oSectCnt = o__Controls.à309-1;
					} else {
						o__Controls.à2(__Print);
					}
				}		
			}
			
			// Page footer summaries are linked to detail fields only when both sections exist and
			// the footer has entries.
			if ((detailControls != null) && (__PageFooter != null)) {
				if (__PageFooter.à531.Length > 0) {
					à562(ref __PageFooter,ref detailControls,oFields);
				}
			}
			
			if (IsSubReport == false) {
				doc.à459 = __PageHeader;
				doc.à460 = __PageFooter;
				doc.à457 = oReportHeader;
				doc.à458 = __ReportFooter;
				doc.à455 = o__Controls;
				doc.à451 = ToGroupFieldArray(oGroupFields);
			} else {
				oInfo.à459 = __PageHeader;
				oInfo.à460 = __PageFooter;
				oInfo.à457 = oReportHeader;
				oInfo.à458 = __ReportFooter;
				oInfo.à455 = o__Controls;
				oInfo.à451 = ToGroupFieldArray(oGroupFields);
			}
		}
		
		/// <summary>
		/// Returns null for a null or empty list, so group fields are null rather than an empty
		/// array when there are none.
		/// </summary>
		private à372[] ToGroupFieldArray(System.Collections.ArrayList list)
		{
			if (list != null && list.Count > 0) {
				à372[] ret = new à372[list.Count];
				for (int i=0; i<list.Count; i++) {
					ret[i] = (à372)list[i];
				}
				return ret;
			}
			return null;	
		}
		
		/// <summary>
		/// Links each aggregating text box in the page footer to the first detail text box bound to
		/// the same source field. The link marks that field with à242, points the footer's à345 at
		/// it and records the pair in à490. Footer boxes without a match are left as they were.
		/// </summary>
		internal void à562(ref à456 footer, ref à496[] detailPrints, FieldsCollection fields)
		{			
			int i = 0;
			
			à496[] arr = footer.à531;
			à489[] __arrP = new à489[arr.Length];
			
			obtaDexField oFX;
			obtaDexField oF;
			
			foreach (à496 print in arr) {
				if (print.à497 == ControlType.TextBox) {
					à294 summaryData = print.à491.à296;
					obtaDexTextBox oOT = summaryData.à395;
					
					String fName = oOT.DataField;
					if (oOT.SummaryFunc != AggregateType.None ) {
						if (!Helper.IsNullString(fName)) {
							oF = fields[fName];	
							if (oF != null) {
								foreach (à496 print1 in detailPrints) {
									// The field copies made by à461 are compared through à240;
									// non-text boxes and unbound text boxes give null and never
									// match.
									oFX = (print1.à497 == ControlType.TextBox && print1.à491.à296.à345 != null) ? print1.à491.à296.à345.à240 : null;
									if (print1.à497 == ControlType.TextBox && oF == oFX) {

										oFX.à242 = true;
										summaryData.à345 = oFX;

										à489 sr = new à489();
										sr.à491 = print.à491;
										sr.à533 = print1.à491.à358;
										__arrP.SetValue(sr,i);
										i++;
										break;
									}
								}
							}
						}
					}
				}
			}
			// à490 is replaced only when at least one pair was found, trimmed to the number of
			// matches.
			if (i > 0) {
				if (i < arr.Length) {
					à489[] full = __arrP;
					__arrP = new à489[i];
					Array.Copy(full,__arrP,i);
				}
				footer.à490 = __arrP;
			}
		}
		
		/// <summary>
		/// Updates running Sum and Count summaries in mPageRow's à486 for the current record,
		/// writing the result into the field and keeping it in à394 for the next call. With reset
		/// the stored total becomes 0 while the field still shows the new value.
		/// </summary>
		internal static void à482(ref à456 mPageRow,bool reset)
		{
			à293[] sumTextbox = mPageRow.à486;

			object newValue;
			
			à294 oKS;
			obtaDexTextBox oTextBox;
			
			SummaryRunning ti;
			AggregateType ta;
			obtaDexField oField;
			
			foreach (à293 oSumTxt in sumTextbox) {
				oKS = oSumTxt.à296;
				oTextBox = oKS.à395;
				ti = oTextBox.SummaryRunning;
				ta = oTextBox.SummaryFunc;
				oField = oKS.à345;
				if (ti != SummaryRunning.None) {
					if (ta == AggregateType.Sum || ta == AggregateType.Count) {
						// A group-level running value restarts when à480 is set: Count becomes 0
						// or 1, Sum the current value.
						if (ti == SummaryRunning.Group && (mPageRow.à480==true)) {
							if (ta == AggregateType.Count) {
								newValue = ((oTextBox.IgnoreNullValue==true) && (oField.Value==null)) ? 0 : 1;
							} else {
								newValue = oField.Value;
							}
						} else {
							Object oldValue = oKS.à394;
							Object fieldValue = oField.Value;
							// A Sum over string or DateTime fields is not added up; the current
							// value is taken as it is.
							if (!((ta != AggregateType.Count)&&((oField.Typecode == TypeCode.String)||(oField.Typecode == TypeCode.DateTime)))) {
								try {
									if (ta == AggregateType.Count) {
										// Example: previous count 3 and a non-null value give 4; a
										// null value counts 0 only when IgnoreNullValue is set.
										newValue = ((oldValue == null) ? (0) : ((Int32)oldValue)) + ( ((oTextBox.IgnoreNullValue==true) && (oField.Value==null)) ? 0 : 1);
									} else if (oField.Typecode == TypeCode.Int32) {
										newValue = ((Int32)oldValue) + ((Int32)fieldValue);
									} else if (oField.Typecode == TypeCode.Single) {
										newValue = ((Single)oldValue) + ((Single)fieldValue);
									} else if (oField.Typecode == TypeCode.Decimal) {
										newValue = ((Decimal)oldValue) + ((Decimal)fieldValue);
									} else if (oField.Typecode == TypeCode.Double) {
										newValue = ((Double)oldValue) + ((Double)fieldValue);
									} else {
										newValue = fieldValue;
									}
								} catch  {
									newValue = fieldValue;
								}
							} else {
								newValue = fieldValue;
							}
						}
						oField.Value = newValue;
						oKS.à394 = ((reset==true) ? 0 : newValue);
					}
				}
			}
		}

		/// <summary>
		/// Sets each text box's Value to the aggregate that à248 computes for its SummaryFunc over
		/// start to end; every entry's à345 must be set.
		/// </summary>
		internal void à485(ref à293[] summaryBoxes,int start,int end)
		{
			à294 oKS;
			obtaDexTextBox oTextBox;
			
			foreach (à293 sumTextBox in summaryBoxes) {
				if (sumTextBox.à127 == ControlType.TextBox) {
					oKS = sumTextBox.à296;
					oTextBox = oKS.à395;
					oTextBox.Value = oKS.à345.à248(start, end, oTextBox.SummaryFunc);
				}
			}
		}
		
		/// <summary>
		/// Static, so all instances share this splitter, which q uses for wrapping text.
		/// </summary>
		private static à442 lineSplitter = new à442();
	}
	
	/// <summary>
	/// Holds the prepared layout of one section: the row template à472, print entries à531, summary
	/// boxes à486, the group restart flag à480 read by à482 and page footer links à490.
	/// </summary>
	internal class à456
	{
		internal à306 à472;
		internal à496[] à531;
		internal à293[] à486;
		internal bool à480;
		internal à489[] à490;

		/// <summary>
		/// All arrays start at count slots; à360 and à532 later cut them to the slots filled.
		/// </summary>
		internal à456(ref Section s,int count)
		{
			à472 = new à306(ref s);
			à472.à310 = new à307(count);
			à531 = new à496[count];
			à486 = new à293[count];
			à480 = false;
		}
		
		/// <summary>
		/// Replaces the template's control collection with an empty one of the new size and
		/// truncates the print entries; count must not exceed their current length.
		/// </summary>
		internal void à360(int count)
		{
			à472.à310 = new à307(count);
			TrimPrints(count);
		}

		/// <summary>
		/// Keeps the first count summary boxes; zero gives an empty array, and count above the
		/// current length makes Array.Copy throw.
		/// </summary>
		internal void à532(int count)
		{
			if (count == 0) {
				à486 = new à293[0];
				return;
			}
			à293[] old = à486;
			à486 = new à293[count];
			System.Array.Copy(old,à486,count);
		}
		
		private void TrimPrints(int count)
		{
			à496[] old = à531;
			à531 = new à496[count];
			Array.Copy(old,à531,count);			
		}
	}
}
