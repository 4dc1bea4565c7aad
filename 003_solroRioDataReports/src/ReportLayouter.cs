/*
 * Turns report sections into bands and lays them out page by page. BuildBands runs first: it
 * converts each section's controls into elements, binds data fields, numbers controls into rows
 * whose design bottoms go into each band's FieldSnapshots list, and stores the bands on the
 * document or subreport session. LayoutBand then creates per-page items, measures grown content
 * and shifts later rows down with ComputeOffset. SplitBand and SplitText cut a band at a page
 * bottom into a kept part and a continuation, which MergeBand can fold back. The remaining helpers
 * format values and keep running and page-footer summaries.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
namespace solroRio.DataReports
{
	internal class ReportLayouter
	{
		/// <summary>
		/// Shared by LayoutBand, SplitBand and MergeBand to render, split and append subreports;
		/// ClearSubReportHelper sets it to null, after which those subreport paths cannot run
		/// through this instance.
		/// </summary>
		private ReportRenderer renderer;

		/// <summary>
		/// Captured once by the static constructor, and FormatValue uses it for every number and
		/// date, so a culture change made after the class is first used is not seen.
		/// </summary>
		private static CultureInfo culture;

		/// <summary>
		/// Used by SplitText to wrap a value into spans when an item has none yet; the constructor
		/// hands the same instance to the renderer.
		/// </summary>
		private TextWrapper wrapper;

		static ReportLayouter()
		{
			ReportLayouter.culture = CultureInfo.CurrentCulture;
		}

		internal ReportLayouter(TextWrapper textWrapper)
		{
			this.renderer = new ReportRenderer(textWrapper);
			this.wrapper = textWrapper;
		}

		/// <summary>
		/// Lays out one band: each element becomes a page item whose bottom is tracked in
		/// maxBottom, and every item in a later row is moved down by the growth of the rows above
		/// it. Page 0 starts from a fresh clone of the design layout at top, while a higher page
		/// keeps filling the previous layout. After the loop the band height is adjusted for
		/// CanGrow and CanShrink, and cross-section items are stretched to the new height. Enabled
		/// page breaks push their shifted position into cursor.
		/// </summary>
		internal SectionLayout LayoutBand(int index, int page, ref jaldeRel report, ref SectionLayout previous, ref ReportSection section, ref LayoutCursor cursor, float top, bool isLast)
		{
			float maxBottom = 0f;
			float bottom = 0f;
			float offset = 0f;
			int previousOrder = 0;
			int order = 0;
			SectionLayout context = section.Context;
			ReportItem2[] elements = section.Elements;
			SectionLayout layout = (page > 0 ? previous : context.CloneAtIndex(index, top));
			ControlList controls = layout.Record;
			// baseIndex is handed along with every item; with 5 elements on page 2 it is 10, and
			// on page 0 it is 0.
			int baseIndex = (page > 0 ? page * (int)elements.Length : 0);
			if ((int)elements.Length != 0)
			{
				// Starting previousOrder at the first element's row means the first element never
				// triggers an offset; an empty band leaves it 0 and skips the loop.
				previousOrder = elements[0].Order;
			}
			for (int i = 0; i < (int)elements.Length; i++)
			{
				ReportItem2 element = elements[i];
				ControlType kind = element.Kind;
				if (kind == ControlType.TextBox)
				{
					TextBoxSection textBox = TextBoxSection.CreateForPage(ref element, page);
					order = element.Order;
					// Only a horizontal text box with a value is measured, so its bottom can pass
					// the design bottom; rotated or empty ones keep their design top plus height.
					if (textBox.Value() != null && (int)textBox.Format.Angle == 0)
					{
						bottom = TextBoxLayout.Height(ref textBox, ref element.TextBox.Bounds);
					}
					else
					{
						bottom = textBox.Top() + textBox.Height();
					}
					// offset carries over between elements and only changes when the row number
					// changes, so every element of one row moves by the same amount.
					offset = ReportLayouter.ComputeOffset(previousOrder, order, maxBottom, ref context.Info.FieldSnapshots, offset);
					if (offset != 0f)
					{
						// The item is moved, not resized, and bottom is shifted with it so
						// maxBottom sees the moved edge; the other element kinds below follow this
						// same pattern.
						Bounds2.SetTop(ref textBox.Bounds, textBox.Bounds.Top + offset);
						bottom = bottom + offset;
					}
					controls.a(textBox, baseIndex);
				}
				else if (kind == ControlType.Label)
				{
					LabelSection label = LabelSection.CreateForPage(ref element, page);
					order = element.Order;
					bottom = label.Top() + label.Height();
					offset = ReportLayouter.ComputeOffset(previousOrder, order, maxBottom, ref context.Info.FieldSnapshots, offset);
					if (offset != 0f)
					{
						Bounds2.SetTop(ref label.Bounds, label.Bounds.Top + offset);
						bottom = bottom + offset;
					}
					controls.a(label, baseIndex);
				}
				else if (kind == ControlType.Line)
				{
					LineSection line = LineSection.CreateForPage(ref element, page);
					order = element.Order;
					bottom = line.Top() + line.Height();
					offset = ReportLayouter.ComputeOffset(previousOrder, order, maxBottom, ref context.Info.FieldSnapshots, offset);
					if (offset != 0f)
					{
						// A line is moved through its geometry instead of through bounds, so both
						// of its ends shift by the offset.
						LineSegment2.Move(ref line.Geometry, offset);
						bottom = bottom + offset;
					}
					controls.a(line, baseIndex);
				}
				else if (kind == ControlType.Picture)
				{
					PictureSection picture = PictureSection.CreateForPage(ref element, page);
					order = element.Order;
					bottom = picture.Top() + picture.Height();
					offset = ReportLayouter.ComputeOffset(previousOrder, order, maxBottom, ref context.Info.FieldSnapshots, offset);
					if (offset != 0f)
					{
						Bounds2.SetTop(ref picture.Bounds, picture.Bounds.Top + offset);
						bottom = bottom + offset;
					}
					controls.a(picture, baseIndex);
				}
				else if (kind == ControlType.CheckBox)
				{
					CheckBoxItem checkBox = CheckBoxItem.CreateForPage(ref element, page);
					order = element.Order;
					bottom = checkBox.Top() + checkBox.Height();
					offset = ReportLayouter.ComputeOffset(previousOrder, order, maxBottom, ref context.Info.FieldSnapshots, offset);
					if (offset != 0f)
					{
						Bounds2.SetTop(ref checkBox.Bounds, checkBox.Bounds.Top + offset);
						bottom = bottom + offset;
					}
					controls.a(checkBox, baseIndex);
				}
				else if (kind == ControlType.Shape)
				{
					ShapeSection shape = ShapeSection.CreateForPage(ref element, page);
					order = element.Order;
					bottom = shape.Top() + shape.Height();
					offset = ReportLayouter.ComputeOffset(previousOrder, order, maxBottom, ref context.Info.FieldSnapshots, offset);
					if (offset != 0f)
					{
						Bounds2.SetTop(ref shape.Bounds, shape.Bounds.Top + offset);
						bottom = bottom + offset;
					}
					controls.a(shape, baseIndex);
				}
				else if (kind == ControlType.RichTextField)
				{
					RichTextSection richText = RichTextSection.CreateForPage(ref element, page);
					order = element.Order;
					// Empty rich text keeps its design height; otherwise the measured height is
					// used, so the band can grow with the content.
					if (Helper.IsNullString(richText.Rtf))
					{
						bottom = richText.Top() + richText.Height();
					}
					else
					{
						bottom = RichTextBinding.Measure(ref richText, ref element.RichText.Bounds);
					}
					offset = ReportLayouter.ComputeOffset(previousOrder, order, maxBottom, ref context.Info.FieldSnapshots, offset);
					if (offset != 0f)
					{
						Bounds2.SetTop(ref richText.Bounds, richText.Bounds.Top + offset);
						bottom = bottom + offset;
					}
					controls.a(richText, baseIndex);
				}
				else if (kind == ControlType.SubReport)
				{
					SubReportBlock subReport = SubReportBlock.CreateFromContext(ref element, page);
					order = element.Order;
					// The subreport is rendered into the parent report before its bottom is read
					// from Top and Height.
					this.renderer.RenderSection(ref subReport, ref report);
					bottom = subReport.Top() + subReport.Height();
					offset = ReportLayouter.ComputeOffset(previousOrder, order, maxBottom, ref context.Info.FieldSnapshots, offset);
					if (offset != 0f)
					{
						Bounds2.SetTop(ref subReport.Bounds, subReport.Bounds.Top + offset);
						bottom = bottom + offset;
					}
					controls.a(subReport, baseIndex);
				}
				else if (kind == ControlType.Barcode)
				{
					BarcodeSection barcode = BarcodeSection.CreateForPage(ref element, page);
					order = element.Order;
					// A barcode without CodeText keeps its design height; otherwise its height is
					// measured.
					if (barcode.CodeText != null)
					{
						bottom = BarcodeSection.MeasureHeight(ref barcode, ref element.Barcode.Bounds);
					}
					else
					{
						bottom = barcode.Top() + barcode.Height();
					}
					offset = ReportLayouter.ComputeOffset(previousOrder, order, maxBottom, ref context.Info.FieldSnapshots, offset);
					if (offset != 0f)
					{
						Bounds2.SetTop(ref barcode.Bounds, barcode.Bounds.Top + offset);
						bottom = bottom + offset;
					}
					controls.a(barcode, baseIndex);
				}
				else if (kind == ControlType.Chart)
				{
					ChartSection chart = ChartSection.CreateForPage(ref element, page);
					order = element.Order;
					bottom = chart.Top() + chart.Height();
					offset = ReportLayouter.ComputeOffset(previousOrder, order, maxBottom, ref context.Info.FieldSnapshots, offset);
					if (offset != 0f)
					{
						Bounds2.SetTop(ref chart.Bounds, chart.Bounds.Top + offset);
						bottom = bottom + offset;
					}
					controls.a(chart, baseIndex);
				}
				else if (kind == ControlType.PageBreak)
				{
					ReportItem pageBreak = element.PageBreak;
					// A disabled page break keeps order from the previous element, so it joins
					// that row, triggers no offset and adds no break position.
					if (((obtaDexPageBreak)pageBreak.Control).Enabled)
					{
						order = element.Order;
						offset = ReportLayouter.ComputeOffset(previousOrder, order, maxBottom, ref context.Info.FieldSnapshots, offset);
						// The break position handed to cursor is its design top shifted by the
						// growth of the rows above it.
						cursor.Add(pageBreak.Bounds.Top + offset);
					}
					bottom = pageBreak.Top() + pageBreak.Height() + offset;
				}
				// maxBottom is the lowest edge reached by any element so far, not only by the
				// previous row.
				previousOrder = order;
				if (maxBottom < bottom)
				{
					maxBottom = bottom;
				}
			}
			// offset is reused here as the empty design space between the last row's bottom and
			// the band height; with no rows it is 0.
			if (context.Info.FieldSnapshots.Count <= 0)
			{
				offset = 0f;
			}
			else
			{
				offset = context.Height - (float)context.Info.FieldSnapshots[(int)context.Info.FieldSnapshots.Count - 1];
			}
			// For a band of height 2.0 whose last row ends at 1.6, the space is 0.4; content
			// reaching 2.1 gives 2.5 and a CanGrow band grows to 2.5, while content reaching 1.2
			// gives 1.6 and a CanShrink band shrinks to 1.6.
			if (context.Info.SourceSection.CanGrow && maxBottom + offset > context.Height)
			{
				layout.Height = maxBottom + offset;
			}
			else if (context.Info.SourceSection.CanShrink && maxBottom + offset < context.Height)
			{
				layout.Height = maxBottom + offset;
			}
			// Cross-section items come from section.Controls, filled by BuildCrossSectionItems,
			// and get a fresh NextRecord list on every call.
			ReportItem2[] crossItems = section.Controls;
			if (crossItems != null && (int)crossItems.Length != 0)
			{
				int count = (int)crossItems.Length;
				layout.NextRecord = new ControlList(count);
				for (int j = 0; j < count; j++)
				{
					ReportItem2 crossItem = crossItems[j];
					CrossSectionItem item = CrossSectionItem.CreateForPage(ref crossItem);
					// A part that runs on below this section keeps reaching its bottom when the section grows or shrinks.
					if (item.Binding.Style == BorderSide.None || item.Binding.Style == BorderSide.Top)
						item.SetHeight(item.Height() + layout.Height - context.Height);
					layout.NextRecord.Add(item);
				}
			}
			layout.Info.SourceSection.l = layout.Height;
			return layout;
		}

		/// <summary>
		/// Gives current a row number based on previous and keeps rowBottoms holding, for each row,
		/// the lowest design edge among its controls; BuildBands calls it in control order.
		/// </summary>
		internal static void PlaceControlRow(ref ReportItem2 previous, ref ReportItem2 current, ref ArrayList rowBottoms)
		{
			int last = rowBottoms.Count - 1;
			// rowBottoms must hold at least one entry; BuildBands seeds it with the first
			// control's edge before the first call.
			float rowBottom = (float)rowBottoms[last];
			Bounds2 previousBounds = previous.ActiveControl.Bounds;
			Bounds2 currentBounds = current.ActiveControl.Bounds;
			// Decides whether the current control joins the last row or starts a new one. It joins
			// when it has the same top as the previous control or starts above the running row
			// bottom; note the non-short-circuit "|", so both sides are always evaluated. A control
			// placed at the row's bottom edge starts a new row, so it moves down when the row grows.
			// Order is set here and later serves as an index into rowBottoms, so rows must be
			// numbered 0, 1, 2... with no gaps.
			if (currentBounds.Top == previousBounds.Top | rowBottom > currentBounds.Top)
			{
				current.Order = previous.Order;
				// A control joining a row with bottom 1.0, having top 0.8 and Bottom 0.5, raises
				// the row bottom to 1.3; a smaller edge leaves it as is.
				if (rowBottom < currentBounds.Top + currentBounds.Bottom)
				{
					rowBottoms[last] = currentBounds.Top + currentBounds.Bottom;
					return;
				}
			}
			else
			{
				current.Order = previous.Order + 1;
				// The new row's edge is appended, so index previous.Order + 1 exists when
				// ComputeOffset later looks it up.
				rowBottoms.Add(currentBounds.Top + currentBounds.Bottom);
			}
		}

		/// <summary>
		/// Returns how far elements must move down once a new row starts: the gap between the
		/// lowest edge reached so far and the design bottom of the row just finished. previousOrder
		/// must be a valid index into rowBottoms.
		/// </summary>
		internal static float ComputeOffset(int previousOrder, int order, float maxBottom, ref ArrayList rowBottoms, float offset)
		{
			if (previousOrder != order)
			{
				float rowBottom = (float)rowBottoms[previousOrder];
				if (rowBottom != maxBottom)
				{
					// Row 0 designed to end at 1.0 but grown to 1.5 gives 0.5 for row 1; if row 1
					// ends at design 2.0, its shifted edge 2.5 keeps 0.5 for row 2. With equal
					// edges or an unchanged row, the incoming offset is returned as is, not reset
					// to 0.
					offset = maxBottom - rowBottom;
				}
			}
			return offset;
		}

		/// <summary>
		/// True only when snapshots is non-null and non-empty and every entry reports IsChanged; a
		/// null or empty array gives false, and the first unchanged entry ends the scan.
		/// </summary>
		internal static bool AllGroupsEvaluated(ref FieldSnapshot[] snapshots)
		{
			bool evaluated = false;
			if (snapshots != null)
			{
				for (int i = 0; i < (int)snapshots.Length; i++)
				{
					if (!snapshots[i].IsChanged())
					{
						return false;
					}
					evaluated = true;
				}
			}
			return evaluated;
		}

		/// <summary>
		/// Applies the same test as AllGroupsEvaluated to info.Fields.
		/// </summary>
		internal static bool HasGroupsEvaluated(ref SectionInfo info)
		{
			bool evaluated = false;
			FieldSnapshot[] snapshots = info.Fields;
			if (snapshots != null)
			{
				for (int i = 0; i < (int)snapshots.Length; i++)
				{
					if (!snapshots[i].IsChanged())
					{
						return false;
					}
					evaluated = true;
				}
			}
			return evaluated;
		}

		/// <summary>
		/// Turns a field value into display text with the class culture. Strings pass through,
		/// while DateTime and the listed numeric types use format when it is given, and anything
		/// else falls back to ToString. Null, or any exception while formatting such as a bad
		/// format string, gives an empty string.
		/// </summary>
		internal static string FormatValue(ref object value, ref string format)
		{
			string str;
			if (value != null)
			{
				try
				{
					if (value is string)
					{
						str = value.ToString();
					}
					else if (!(value is DateTime))
					{
						// Each listed numeric type is converted to double first, so a decimal
						// beyond double precision is rounded before formatting; other numerics
						// such as byte or uint go to plain ToString.
						if (value is int || value is float || value is double || value is decimal || value is long || value is short || value is short)
						{
							double number = Convert.ToDouble(value);
							if (!Helper.IsNullString(format))
							{
								str = number.ToString(format, ReportLayouter.culture);
							}
							else
							{
								str = number.ToString(ReportLayouter.culture);
							}
						}
						else
						{
							str = value.ToString();
						}
					}
					else
					{
						DateTime dateTime = Convert.ToDateTime(value);
						if (!Helper.IsNullString(format))
						{
							str = dateTime.ToString(format, ReportLayouter.culture);
						}
						else
						{
							str = dateTime.ToString(ReportLayouter.culture);
						}
					}
				}
				catch
				{
					str = string.Empty;
				}
				return str;
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// True when every character passes char.IsNumber, which accepts any Unicode numeric
		/// character and rejects signs, separators and spaces; an empty string gives true, and text
		/// must not be null because its Length is read.
		/// </summary>
		internal static bool IsNumericString(string text)
		{
			string str = text;
			for (int i = 0; i < str.Length; i++)
			{
				if (!char.IsNumber(str[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Cuts a laid-out band at pageBottom. Items ending above it stay in layout, items starting
		/// at or below it move to next, and items crossing it are kept and continued by a clone or
		/// split part in next. next is cloned from layout with its top at nextTop; extra records
		/// how much more room a continuation needs than the original item left, pushing items moved
		/// after it further down.
		/// </summary>
		internal void SplitBand(ref ReportSection section, ref SectionLayout layout, out SectionLayout next, float nextTop, float pageBottom)
		{
			float top;
			ControlList controls = layout.Record;
			next = layout.CloneAt(nextTop, true);
			// SplitBand calls EnsureLayoutState on the band it splits, and MergeBand calls
			// ReleaseLayoutState on the band it merges into.
			SectionLayout.EnsureLayoutState(ref layout);
			// kept receives what stays on this page, while moved is next's own record list, so
			// adding to it fills next directly.
			ControlList kept = new ControlList(controls.e());
			ControlList moved = next.Record;
			controls.c();
			int count = controls.e();
			float extra = 0f;
			for (int i = 0; i < count; i++)
			{
				ReportItem item = controls.b(i);
				// top is absolute here: the band's top plus the item's top within the band.
				top = layout.Top + item.Top();
				if (top + item.Height() > pageBottom)
				{
					if (top >= pageBottom)
					{
						ReportItem.Attach(ref item);
						// Band top 5, item top 3 and pageBottom 7 give an absolute top of 8, so
						// the item moves to 1 plus extra within next.
						item.SetTop(top - pageBottom + extra);
						moved.Add(item);
					}
					else if (top < pageBottom)
					{
						ReportItem.Attach(ref item);
						ControlType controlType = item.Type();
						if (controlType == ControlType.TextBox)
						{
							TextBoxSection textBox = (TextBoxSection)item;
							TextStyle style = textBox.Format;
							ReportItem rest = TextBoxSection.Clone(ref textBox);
							// Only horizontal text is split into lines; rotated text is continued
							// as a whole clone.
							if ((int)style.Angle == 0)
							{
								float height = textBox.Height();
								this.SplitText(ref item, ref rest, ref style.Font, ref style.Text, pageBottom - top, style.RightToLeft);
								if (rest.Spans() != null)
								{
									// Compares the space used on this page plus the continuation
									// height with the original height: height 2.0, 0.5 left on the
									// page and a 1.8 continuation give 2.3, and 2.3 minus 2.0 and
									// the margin becomes extra when larger.
									float overflow = pageBottom - top + rest.Height();
									if (overflow > height)
									{
										overflow = overflow - (height + 0.027777778f);
										if (overflow > extra)
										{
											extra = overflow;
										}
									}
								}
								// A horizontal text continuation is placed one margin above next's
								// top rather than by the amount already printed.
								rest.SetTop(-0.027777778f);
							}
							else
							{
								// An unsplit clone sits above next's top by the part already
								// printed, so only its lower part shows; top 6 with pageBottom 7
								// gives -1.
								rest.SetTop(-(pageBottom - top));
							}
							kept.Add(item);
							moved.Add(rest);
						}
						else if (controlType == ControlType.Label)
						{
							LabelSection label = (LabelSection)item;
							TextStyle labelStyle = label.Format;
							ReportItem labelRest = LabelSection.Clone(ref label);
							if ((int)labelStyle.Angle == 0)
							{
								float labelHeight = label.Height();
								this.SplitText(ref item, ref labelRest, ref labelStyle.Font, ref labelStyle.Text, pageBottom - top, labelStyle.RightToLeft);
								if (labelRest.Spans() != null)
								{
									float labelOverflow = pageBottom - top + labelRest.Height();
									if (labelOverflow > labelHeight)
									{
										labelOverflow = labelOverflow - (labelHeight + 0.027777778f);
										if (labelOverflow > extra)
										{
											extra = labelOverflow;
										}
									}
								}
								labelRest.SetTop(-0.027777778f);
							}
							else
							{
								labelRest.SetTop(-(pageBottom - top));
							}
							kept.Add(item);
							moved.Add(labelRest);
						}
						else if (controlType == ControlType.Line)
						{
							LineSection line = (LineSection)item;
							line = LineSection.Clone(ref line);
							line.SetTop(-(pageBottom - top));
							kept.Add(item);
							moved.Add(line);
						}
						else if (controlType == ControlType.Picture)
						{
							PictureSection picture = (PictureSection)item;
							picture = PictureSection.Clone(ref picture);
							picture.SetTop(-(pageBottom - top));
							kept.Add(item);
							moved.Add(picture);
						}
						else if (controlType == ControlType.CheckBox)
						{
							CheckBoxItem checkBox = (CheckBoxItem)item;
							checkBox = CheckBoxItem.Clone(ref checkBox);
							checkBox.SetTop(-(pageBottom - top));
							kept.Add(item);
							moved.Add(checkBox);
						}
						else if (controlType == ControlType.Shape)
						{
							ShapeSection shape = (ShapeSection)item;
							shape = ShapeSection.Clone(ref shape);
							shape.SetTop(-(pageBottom - top));
							kept.Add(item);
							moved.Add(shape);
						}
						else if (controlType == ControlType.SubReport)
						{
							SubReportBlock subReport = (SubReportBlock)item;
							float subReportHeight = subReport.Height();
							// SplitSection gets the space left on this page and the full height of
							// the next page area; a null continuation means nothing runs over, and
							// only the original is kept.
							SubReportBlock continuation = this.renderer.SplitSection(ref subReport, pageBottom - top, this, pageBottom - nextTop);
							if (continuation != null)
							{
								float subReportOverflow = pageBottom - top + continuation.Height();
								if (subReportOverflow > subReportHeight)
								{
									// Unlike text, no margin is taken off the subreport overflow.
									subReportOverflow = subReportOverflow - subReportHeight;
									if (subReportOverflow > extra)
									{
										extra = subReportOverflow;
									}
								}
								moved.Add(continuation);
							}
							kept.Add(item);
						}
						else if (controlType == ControlType.RichTextField)
						{
							RichTextSection richText = (RichTextSection)item;
							// Rich text splits itself; the original object is kept and the
							// remainder moves to next.
							RichTextSection remainder = RichTextSection.SplitAtHeight(ref richText, pageBottom - top);
							kept.Add(richText);
							moved.Add(remainder);
						}
						else if (controlType == ControlType.Barcode)
						{
							BarcodeSection barcode = (BarcodeSection)item;
							barcode = BarcodeSection.Clone(ref barcode);
							barcode.SetTop(-(pageBottom - top));
							kept.Add(item);
							moved.Add(barcode);
						}
						else if (controlType == ControlType.Chart)
						{
							ChartSection chart = (ChartSection)item;
							chart = ChartSection.Clone(ref chart);
							chart.SetTop(-(pageBottom - top));
							kept.Add(item);
							moved.Add(chart);
						}
					}
				}
				else
				{
					kept.Add(item);
				}
			}
			layout.Record = kept;
			// The kept band now reaches the page bottom, even when its items end higher.
			layout.Height = pageBottom - layout.Top;
			// next carries the height cloned from layout, less the part kept on this page, plus
			// extra; a band of height 3 at top 5 cut at 7 leaves 1 plus extra.
			next.Height = next.Height - layout.Height + extra;
			next.Top = nextTop;
			ControlList crossItems = layout.NextRecord;
			// Cross-section items follow the same three cases; a crossing one is cloned at its
			// shifted top and grown by extra, while the original stays on this page.
			if (crossItems != null && crossItems.e() > 0)
			{
				crossItems.c();
				count = crossItems.e();
				ControlList keptCrossItems = new ControlList(count);
				next.NextRecord = new ControlList(count);
				ControlList movedCrossItems = next.NextRecord;
				for (int j = 0; j < count; j++)
				{
					ReportItem crossItem = crossItems.b(j);
					top = layout.Top + crossItem.Top();
					if (top + crossItem.Height() > pageBottom)
					{
						if (top >= pageBottom)
						{
							ReportItem.Attach(ref crossItem);
							// This uses extra as it stands after all controls, whereas controls
							// moved during the first loop got only the extra reached up to their
							// turn.
							crossItem.SetTop(top - pageBottom + extra);
							movedCrossItems.Add(crossItem);
						}
						else if (top < pageBottom)
						{
							CrossSectionItem continued = (CrossSectionItem)crossItem;
							continued = CrossSectionItem.Clone(ref continued);
							continued.SetTop(-(pageBottom - top));
							CrossSectionItem resized = continued;
							resized.SetHeight(resized.Height() + extra);
							keptCrossItems.Add(crossItem);
							movedCrossItems.Add(continued);
						}
					}
					else
					{
						keptCrossItems.Add(crossItem);
					}
				}
				layout.NextRecord = keptCrossItems;
				return;
			}
		}

		/// <summary>
		/// Splits the text of a crossing item into the lines that fit in available and the lines
		/// left for rest, setting spans and heights on both. Span widths are summed against the
		/// available height less a margin at top and bottom. An item with no spans is wrapped first
		/// from its value, formatted when format is given; with no value nothing changes and rest
		/// stays a plain clone.
		/// </summary>
		private void SplitText(ref ReportItem item, ref ReportItem rest, ref Font font, ref string format, float available, bool rightToLeft)
		{
			float margin = 0.027777778f;
			LayoutSpan[] spans = item.Spans();
			if (spans == null)
			{
				object value = item.Value();
				if (value != null)
				{
					string text = (Helper.IsNullString(format) ? value.ToString() : ReportLayouter.FormatValue(ref value, ref format));
					// Wrapping uses the item width less the margin on each side.
					spans = this.wrapper.Wrap(ref font, ref text, item.Width() - 2f * margin, rightToLeft);
				}
			}
			if (spans != null)
			{
				float limit = available - 2f * margin;
				float used = 0f;
				int fitting = 0;
				while (fitting < (int)spans.Length)
				{
					LayoutSpan span = spans[fitting];
					if (used + span.Width() > limit)
					{
						break;
					}
					used = used + span.Width();
					fitting++;
				}
				// When not even the first line fits, all lines go to rest, the item's spans become
				// TextWrapper.Templates, and the early return leaves the item height unchanged.
				if (fitting <= 0)
				{
					item.SetSpans(TextWrapper.Templates);
					used = 0f;
					for (fitting = 0; fitting < (int)spans.Length; fitting++)
					{
						used = used + spans[fitting].Width();
					}
					rest.SetSpans(spans);
					rest.SetHeight(used + margin);
					return;
				}
				// When every line fits, rest only covers the remainder of the box: its value is
				// emptied and its height is the box height beyond available.
				if (fitting >= (int)spans.Length)
				{
					item.SetSpans(spans);
					rest.SetHeight(item.Height() - available);
					rest.SetValue(string.Empty);
				}
				else
				{
					item.SetSpans(new LayoutSpan[fitting]);
					Array.Copy(spans, item.Spans(), fitting);
					rest.SetSpans(new LayoutSpan[(int)spans.Length - fitting]);
					Array.Copy(spans, fitting, rest.Spans(), 0, (int)spans.Length - fitting);
					used = 0f;
					while (fitting < (int)spans.Length)
					{
						used = used + spans[fitting].Width();
						fitting++;
					}
					// Height 2.0, available 0.5 and remaining lines summing 1.0: since 1.0 fits in
					// 2.0 - 0.5 - two margins, rest keeps the box's remaining 1.5; taller lines
					// make rest just tall enough for them plus one margin.
					if (used <= item.Height() - available - 2f * margin)
					{
						rest.SetHeight(item.Height() - available);
					}
					else
					{
						rest.SetHeight(used + margin);
					}
				}
				// In the all-fit and partial cases the item is cut to the available space plus one
				// margin.
				item.SetHeight(available + margin);
			}
		}

		/// <summary>
		/// Folds the items of source, a continuation made by SplitBand, back into target. Every
		/// non-subreport item is detached, and only items that are not clones are added. A
		/// subreport already laid out is appended through the renderer instead of being added.
		/// </summary>
		internal void MergeBand(ref SectionLayout target, ref SectionLayout source)
		{
			ReportItem detached;
			ControlList controls = target.Record;
			foreach (ReportItem item in source.Record)
			{
				if (item.Type() != ControlType.SubReport)
				{
					detached = item;
					ReportItem.Detach(ref detached);
					// Clones made by SplitBand for crossing items are not added, while items moved
					// whole are.
					if (!item.IsCloned)
					{
						controls.Add(item);
					}
				}
				else
				{
					SubReportBlock subReport = (SubReportBlock)item;
					if (subReport.IsLaidOut)
					{
						ReportLayouter layouter = this;
						this.renderer.AppendToPrevious(ref subReport, ref layouter);
					}
					else
					{
						detached = item;
						ReportItem.Detach(ref detached);
						controls.Add(item);
					}
				}
			}
			ControlList crossItems = source.NextRecord;
			if (crossItems != null && crossItems.e() > 0)
			{
				ControlList targetCrossItems = target.NextRecord;
				foreach (ReportItem crossItem in crossItems)
				{
					detached = crossItem;
					ReportItem.Detach(ref detached);
					if (!crossItem.IsCloned)
					{
						targetCrossItems.Add(crossItem);
					}
				}
				targetCrossItems.c();
			}
			SectionLayout.ReleaseLayoutState(ref target);
			controls.c();
		}

		/// <summary>
		/// Picks the report's cross-section controls that cover source and turns each into an
		/// element whose bounds are the part inside this section, stored in section.Controls for
		/// LayoutBand. Binding.Style records whether the control starts here (Top), ends here
		/// (Bottom), both, or passes through (None).
		/// </summary>
		private void BuildCrossSectionItems(jaldeRel report, ref ReportSection section, Section source)
		{
			ReportItem2 element = null;
			CrossSectionControlCollection crossSectionControls = report.CrossSectionControls;
			if (crossSectionControls == null || crossSectionControls.Count == 0)
			{
				return;
			}
			int count = crossSectionControls.Count;
			ReportItem2[] elements = new ReportItem2[count];
			int found = 0;
			for (int i = 0; i < count; i++)
			{
				obtaDexControl item = crossSectionControls[i];
				float startPointY = 0f;
				float endPointY = 0f;
				BorderSide side = BorderSide.None;
				CrossSectionControl crossSectionControl = item as CrossSectionControl;
				// Only controls with start and end sections set, and whose start section's i does
				// not exceed this section's, are considered; one starting or ending at an equal i
				// in a different section object is skipped below.
				if (crossSectionControl.StartSection != null && crossSectionControl.EndSection != null && crossSectionControl.StartSection.i <= source.i)
				{
					if (crossSectionControl.StartSection.i >= source.i)
					{
						if (crossSectionControl.StartSection != source)
						{
							continue;
						}
						side = BorderSide.Top;
						startPointY = crossSectionControl.StartPointY;
					}
					else
					{
						// A control starting in an earlier section begins at this section's top.
						startPointY = 0f;
					}
					if (crossSectionControl.EndSection.i > source.i)
					{
						// A control ending in a later section runs to this section's full height.
						endPointY = source.Height;
					}
					else
					{
						if (crossSectionControl.EndSection != source)
						{
							continue;
						}
						side = (side == BorderSide.None ? BorderSide.Bottom : BorderSide.Both);
						endPointY = crossSectionControl.EndPointY;
					}
					ReportItem2.CreateGeneric(ref element, ref item);
					element.GenericControl.Binding.Style = side;
					// A control starting here at 0.5 and ending below a section of height 2.0 gets
					// top 0.5, height 1.5 and Style Top.
					element.GenericControl.Bounds = new Bounds2(crossSectionControl.StartPointX, startPointY, crossSectionControl.Width, endPointY - startPointY, false);
					elements.SetValue(element, found);
					found++;
				}
			}
			// With no match section.Controls is left untouched; otherwise the array is trimmed to
			// the found count.
			if (found > 0)
			{
				ReportItem2[] allElements = elements;
				elements = new ReportItem2[found];
				Array.Copy(allElements, elements, found);
				section.Controls = elements;
			}
		}

		/// <summary>
		/// Builds the band set for the main document or, when isSubReport is set, for the
		/// subreport's session, and stores it there. Page header and footer and report header and
		/// footer are kept apart, while detail, group and other bands go into one collection in
		/// section order. Each non-page band gets bound fields, summary text boxes and row bottoms,
		/// and every band gets its cross-section items.
		/// </summary>
		internal void BuildBands(Document document, SubReportBlock subReport, bool isSubReport)
		{
			SectionCollection sections;
			FieldsCollection fields;
			FieldsCollection reportFields;
			ReportSession session = null;
			ArrayList groupFields = new ArrayList(5);
			int groupIndex = -1;
			jaldeRel report = null;
			ReportSection pageHeader = null;
			ReportSection pageFooter = null;
			ReportSection reportHeader = null;
			ReportSection reportFooter = null;
			ReportSectionCollection bands;
			int detailIndex = 0;
			ReportItem2[] detailElements = null;
			ReportSection band = null;
			ReportItem2 element = null;
			ReportItem2 previousElement = null;
			SectionLayout context = null;
			if (isSubReport)
			{
				session = subReport.State2;
				sections = session.Sections;
				fields = session.Fields();
				reportFields = session.Report.ReportFields;
				report = session.Report;
			}
			else
			{
				sections = document.t;
				fields = document.Fields;
				reportFields = document.Report.ReportFields;
				report = document.Report;
			}
			bands = new ReportSectionCollection(sections.Count);
			for (int i = 0; i < sections.Count; i++)
			{
				Section section = sections[i];
				section.a215();
				int count = section.Controls.Count;
				SectionType type = section.Type;
				// Page bands only collect display elements: no field binding, row numbering, page
				// breaks or subreports.
				if (type == SectionType.PageHeader || type == SectionType.PageFooter)
				{
					obtaDexControlCollection controls = section.Controls;
					controls.a();
					band = new ReportSection(ref section, count);
					if (type == SectionType.PageHeader)
					{
						pageHeader = band;
					}
					else
					{
						pageFooter = band;
					}
					int added = 0;
					for (int j = 0; j < count; j++)
					{
						obtaDexControl control = controls[j];
						control.a215();
						ControlType controlType = control.Type;
						if (controlType == ControlType.TextBox)
						{
							ReportItem2.CreateTextBox(ref element, ref control);
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.Label)
						{
							ReportItem2.CreateLabel(ref element, ref control);
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.Line)
						{
							ReportItem2.CreateLine(ref element, ref control);
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.Picture)
						{
							ReportItem2.CreatePicture(ref element, ref control);
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.CheckBox)
						{
							ReportItem2.CreateCheckBox(ref element, ref control);
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.Shape)
						{
							ReportItem2.CreateShape(ref element, ref control);
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.RichTextField)
						{
							RichTextSection richText = new RichTextSection(ref control);
							ReportItem2.CreateRichText(ref element, ref richText);
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.Barcode)
						{
							ReportItem2.CreateBarcode(ref element, ref control);
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.Chart)
						{
							ReportItem2.CreateChart(ref element, ref control);
							band.Elements.SetValue(element, added);
							added++;
						}
					}
					// Resize shrinks the element array to the elements actually created.
					band.Resize(added);
				}
				else
				{
					// -1 marks the horizontal extent as not yet set; it is only tracked for a
					// multi-column detail band.
					float minLeft = -1f;
					float maxRight = -1f;
					bool multiColumn = false;
					if (type == SectionType.Detail)
					{
						MultiColumn columns = ((Detail)section).MultiColumn;
						columns.a();
						if (columns.ColumnCount > 1)
						{
							multiColumn = true;
						}
					}
					bool hasPageBreak = false;
					obtaDexControl[] controls = null;
					section.Controls.a(out controls);
					band = new ReportSection(ref section, (int)controls.Length);
					context = band.Context;
					obtaDexField field;
					obtaDexField boundField;
					int summaryCount = 0;
					int added = 0;
					bool noGroupFields = true;
					if (type == SectionType.GroupHeader)
					{
						string[] groupFieldNames = ((GroupHeader)section).GroupFields;
						// Named group fields are snapshotted here; when none are named, text boxes
						// bound in this header become the group fields instead.
						if (groupFieldNames != null && (int)groupFieldNames.Length != 0)
						{
							for (int k = 0; k < (int)groupFieldNames.Length; k++)
							{
								field = fields[groupFieldNames[k]];
								if (field != null)
								{
									groupFields.Add(new FieldSnapshot(ref field));
								}
							}
							noGroupFields = false;
						}
						// Group headers are never laid out in columns.
						multiColumn = false;
					}
					for (int l = 0; l < count; l++)
					{
						obtaDexControl control = controls[l];
						control.a215();
						if (multiColumn)
						{
							if (control.Type == ControlType.Line)
							{
								float left;
								float right;
								obtaDexLine line = (obtaDexLine)control;
								// A line is measured between its left and right ends whichever way
								// it was drawn.
								if (line.X1 < line.X2)
								{
									left = line.X1;
									right = line.X2;
								}
								else
								{
									left = line.X2;
									right = line.X1;
								}
								if (minLeft == -1f || minLeft > left)
								{
									minLeft = left;
								}
								if (maxRight == -1f || maxRight < right)
								{
									maxRight = right;
								}
							}
							else
							{
								if (minLeft == -1f || minLeft > control.Left)
								{
									minLeft = control.Left;
								}
								if (maxRight == -1f || maxRight < control.Left + control.Width)
								{
									maxRight = control.Left + control.Width;
								}
							}
						}
						ControlType controlType = control.Type;
						if (controlType == ControlType.TextBox)
						{
							ReportItem2.CreateTextBox(ref element, ref control);
							TextBoxSection textBox = element.TextBox;
							obtaDexTextBox textBoxControl = textBox.Renderer.TextBox;
							if (!Helper.IsNullString(textBoxControl.DataField))
							{
								field = fields[textBoxControl.DataField];
								if (field != null)
								{
									// Each bound control gets its own report field named control
									// name, a dot and field name, such as txtTotal.Amount, built
									// from the data field.
									boundField = new obtaDexField(string.Concat(control.Name, ".", field.Name), field);
									reportFields.Add(boundField);
									TextBoxLayout textBoxLayout = textBox.Renderer;
									textBoxLayout.Field = boundField;
									if (type == SectionType.GroupHeader)
									{
										if (noGroupFields)
										{
											groupFields.Add(new FieldSnapshot(ref boundField));
										}
										textBoxControl.Field = boundField;
									}
									else if (type == SectionType.GroupFooter || type == SectionType.ReportFooter)
									{
										// Footer summaries are kept in band.TextBoxes with their
										// fields marked Stored; the control's Field is not
										// replaced here.
										if (textBoxControl.SummaryFunc != AggregateType.None)
										{
											textBoxLayout.Field.Stored = true;
											band.TextBoxes.SetValue(textBox, summaryCount);
											summaryCount++;
										}
									}
									else
									{
										// In other bands only running summaries are collected, and
										// the control's Field is replaced.
										if (textBoxControl.SummaryRunning != SummaryRunning.None)
										{
											band.TextBoxes.SetValue(textBox, summaryCount);
											summaryCount++;
										}
										textBoxControl.Field = boundField;
									}
								}
							}
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.Label)
						{
							ReportItem2.CreateLabel(ref element, ref control);
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.Line)
						{
							ReportItem2.CreateLine(ref element, ref control);
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.Picture)
						{
							ReportItem2.CreatePicture(ref element, ref control);
							PictureBinding pictureBinding = element.Picture.Renderer;
							obtaDexPicture pictureControl = pictureBinding.Picture;
							// Picture, check box, rich text, barcode and chart bindings follow the
							// text box pattern and set the control's Field when the field is
							// found.
							if (pictureControl.DataField != null)
							{
								field = fields[pictureControl.DataField];
								if (field != null)
								{
									boundField = new obtaDexField(string.Concat(control.Name, ".", field.Name), field);
									reportFields.Add(boundField);
									pictureBinding.Field = boundField;
									pictureControl.Field = boundField;
								}
							}
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.CheckBox)
						{
							ReportItem2.CreateCheckBox(ref element, ref control);
							CheckBoxBinding checkBoxBinding = element.CheckBox.Item;
							obtaDexCheckBox checkBoxControl = checkBoxBinding.CheckBox;
							if (checkBoxControl.DataField != null)
							{
								field = fields[checkBoxControl.DataField];
								if (field != null)
								{
									boundField = new obtaDexField(string.Concat(control.Name, ".", field.Name), field);
									reportFields.Add(boundField);
									checkBoxBinding.Field = boundField;
									checkBoxControl.Field = boundField;
								}
							}
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.Shape)
						{
							ReportItem2.CreateShape(ref element, ref control);
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.PageBreak)
						{
							hasPageBreak = true;
							// Subreports drop page breaks: these are neither added nor numbered
							// into rows.
							if (isSubReport)
							{
								continue;
							}
							ReportItem2.CreatePageBreak(ref element, ref control);
							band.Elements.SetValue(element, added);
							// A page break in a detail band also turns off multi-column layout.
							if (context.Kind == SectionType.Detail)
							{
								document.u = true;
								multiColumn = false;
							}
							else if (context.Kind == SectionType.GroupHeader || context.Kind == SectionType.GroupFooter)
							{
								document.v = true;
							}
							added++;
						}
						else if (controlType == ControlType.SubReport)
						{
							SubReportBlock block = new SubReportBlock(ref control);
							ReportItem2.CreateSubReport(ref element, ref block);
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.RichTextField)
						{
							RichTextSection richText = new RichTextSection(ref control, ref fields);
							ReportItem2.CreateRichText(ref element, ref richText);
							RichTextBinding richTextBinding = richText.Renderer;
							obtaDexRichText richTextControl = richTextBinding.RichText;
							if (richTextControl.DataField != null)
							{
								field = fields[richTextControl.DataField];
								if (field != null)
								{
									boundField = new obtaDexField(string.Concat(control.Name, ".", field.Name), field);
									reportFields.Add(boundField);
									richTextBinding.Field = boundField;
									richTextControl.Field = boundField;
								}
							}
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.Barcode)
						{
							ReportItem2.CreateBarcode(ref element, ref control);
							BarcodeBinding barcodeBinding = element.Barcode.Owner;
							obtaDexBarcode barcodeControl = barcodeBinding.Barcode;
							if (barcodeControl.DataField != null)
							{
								field = fields[barcodeControl.DataField];
								if (field != null)
								{
									boundField = new obtaDexField(string.Concat(control.Name, ".", field.Name), field);
									reportFields.Add(boundField);
									barcodeBinding.Field = boundField;
									barcodeControl.Field = boundField;
								}
							}
							band.Elements.SetValue(element, added);
							added++;
						}
						else if (controlType == ControlType.Chart)
						{
							ReportItem2.CreateChart(ref element, ref control);
							ChartBinding chartBinding = element.Chart.Binding;
							obtaDexChart chartControl = chartBinding.Chart;
							if (chartControl.DataField != null)
							{
								field = fields[chartControl.DataField];
								if (field != null)
								{
									boundField = new obtaDexField(string.Concat(control.Name, ".", field.Name), field);
									reportFields.Add(boundField);
									chartBinding.Field = boundField;
									chartControl.Field = boundField;
								}
							}
							band.Elements.SetValue(element, added);
							added++;
						}
						// Row numbering follows the order of the controls array; the first control
						// seeds row 0 with its edge and the rest go through PlaceControlRow.
						if (l != 0)
						{
							ReportLayouter.PlaceControlRow(ref previousElement, ref element, ref context.Info.FieldSnapshots);
							previousElement = element;
						}
						else
						{
							context.Info.FieldSnapshots.Add(element.ActiveControl.Bounds.Top + element.ActiveControl.Bounds.Bottom);
							previousElement = element;
						}
					}
					// Both arrays are shrunk to the counts used, since only some controls are
					// summaries or supported kinds.
					band.ResizeTextBoxes(summaryCount);
					if (added != (int)controls.Length)
					{
						band.Resize(added);
					}
					if (type == SectionType.GroupHeader)
					{
						bands.Add(band);
						// groupIndex passes each header the index of the last field added by the
						// headers before it: a first header adding two fields gets -1 and leaves
						// 1, so the next header gets 1.
						context.Info.BuildFields(groupFields, groupIndex);
						groupIndex = groupFields.Count - 1;
						// A header with RepeatAllPages is only registered when it holds no page
						// break.
						if (!hasPageBreak)
						{
							GroupHeader groupHeader = context.Info.GroupHeaderSection;
							if (groupHeader.RepeatAllPages)
							{
								document.ad.Add(groupHeader.Name);
								document.ac = true;
							}
						}
					}
					else if (type == SectionType.GroupFooter)
					{
						bands.Add(band);
						// Pairs the footer with a header counted back from the detail band: with
						// headers at 0 and 1 and detail at 2, the first footer (count 4) gets
						// index 1 and the second (count 5) gets 0, innermost first.
						SectionLayout headerContext = bands[detailIndex - bands.Count + 1 + detailIndex].Context;
						context.Info.Parent = headerContext.Info;
					}
					else if (type == SectionType.ReportHeader)
					{
						reportHeader = band;
					}
					else if (type == SectionType.ReportFooter)
					{
						reportFooter = band;
					}
					else if (type == SectionType.Detail)
					{
						// detailIndex is the detail band's position in bands, used by later group
						// footers.
						detailElements = band.Elements;
						bands.Add(band);
						detailIndex = bands.Count - 1;
						if (multiColumn)
						{
							// Column width is the span of all controls; controls from 0.25 to 3.0
							// give 2.75.
							band.ApplyColumns(maxRight - minLeft);
						}
					}
					else
					{
						bands.Add(band);
					}
				}
				// Runs for every section, page bands included; band is the one just built.
				this.BuildCrossSectionItems(report, ref band, section);
			}
			// Page footer summaries are bound to the last detail band's elements, and only when
			// the footer has elements.
			if (detailElements != null && pageFooter != null && (int)pageFooter.Elements.Length != 0)
			{
				this.BindSummaries(ref pageFooter, ref detailElements, fields);
			}
			// Results go to the document for the main report and to the session for a subreport.
			if (!isSubReport)
			{
				document.x = pageHeader;
				document.y = pageFooter;
				document.z = reportHeader;
				document.aa = reportFooter;
				document.w = bands;
				document.ab = this.ToSnapshotArray(groupFields);
				return;
			}
			session.SavedLayout = pageHeader;
			session.BaseLayout = pageFooter;
			session.PendingLayout = reportHeader;
			session.CachedLayout = reportFooter;
			session.LayoutCache = bands;
			session.FieldSnapshots = this.ToSnapshotArray(groupFields);
		}

		/// <summary>
		/// Copies the group field snapshots into an array; no fields gives null rather than an
		/// empty array, which AllGroupsEvaluated treats as false.
		/// </summary>
		private FieldSnapshot[] ToSnapshotArray(ArrayList list)
		{
			if (list == null || list.Count <= 0)
			{
				return null;
			}
			else
			{
				FieldSnapshot[] snapshots = new FieldSnapshot[list.Count];
				for (int i = 0; i < list.Count; i++)
				{
					snapshots[i] = (FieldSnapshot)list[i];
				}
				return snapshots;
			}
		}

		/// <summary>
		/// Links each summary text box of section to the detail text box bound to the same field,
		/// so the footer totals what the detail shows. A match marks the detail field Stored,
		/// points the footer's layout at it and records the pair in a ControlState; only the first
		/// matching detail text box is used.
		/// </summary>
		internal void BindSummaries(ref ReportSection section, ref ReportItem2[] detailElements, FieldsCollection fields)
		{
			obtaDexField summaryField;
			obtaDexField sourceField;
			TextBoxLayout layout;
			string dataField;
			int found = 0;
			ReportItem2[] elements = section.Elements;
			ControlState[] states = new ControlState[(int)elements.Length];
			for (int i = 0; i < (int)elements.Length; i++)
			{
				ReportItem2 element = elements[i];
				if (element.Kind == ControlType.TextBox)
				{
					layout = element.TextBox.Renderer;
					obtaDexTextBox textBoxControl = layout.TextBox;
					dataField = textBoxControl.DataField;
					// A text box takes part only with both a summary function and a data field
					// naming a field in fields.
					if (textBoxControl.SummaryFunc != AggregateType.None && !Helper.IsNullString(dataField))
					{
						summaryField = fields[dataField];
						if (summaryField != null)
						{
							for (int j = 0; j < (int)detailElements.Length; j++)
							{
								ReportItem2 detailElement = detailElements[j];
								// Only a detail text box bound to a field has a source field to match.
								sourceField = detailElement.Kind == ControlType.TextBox && detailElement.TextBox.Renderer.Field != null ? detailElement.TextBox.Renderer.Field.k : null;
								if (summaryField == sourceField)
								{
									sourceField.Stored = true;
									layout.Field = sourceField;
									ControlState state = new ControlState();
									state.Layout = element.TextBox;
									state.Control = ((ReportItem)detailElement.TextBox).Control;
									states.SetValue(state, found);
									found++;
									break;
								}
							}
						}
					}
				}
			}
			// section.Items is only set when something matched, trimmed to the match count.
			if (found > 0)
			{
				if (found < (int)elements.Length)
				{
					ControlState[] allStates = states;
					states = new ControlState[found];
					Array.Copy(allStates, states, found);
				}
				section.Items = states;
			}
		}

		/// <summary>
		/// Advances running Sum and Count summaries by one record: the running total is kept in
		/// Value2 and written to the field's Value. When reset is set, Value2 goes back to a boxed
		/// 0 after the total is written.
		/// </summary>
		internal static void ComputeSummaries(ref ReportSection section, bool reset)
		{
			foreach (TextBoxSection textBox in section.TextBoxes)
			{
				object total;
				obtaDexTextBox textBoxControl = textBox.Renderer.TextBox;
				SummaryRunning summaryRunning = textBoxControl.SummaryRunning;
				AggregateType aggregateType = textBoxControl.SummaryFunc;
				obtaDexField field = textBox.Renderer.Field;
				if (summaryRunning != SummaryRunning.None && (aggregateType == AggregateType.Sum || aggregateType == AggregateType.Count))
				{
					// Accumulates unless the summary runs per group and section is laid out; that
					// case restarts from the current record.
					if (summaryRunning != SummaryRunning.Group || !section.IsLaidOut)
					{
						object previous = textBox.Renderer.Value2;
						object value = field.Value;
						// A Sum over string or DateTime fields just shows the current value.
						if (aggregateType != AggregateType.Count && (field.Typecode == System.TypeCode.String || field.Typecode == System.TypeCode.DateTime))
						{
							total = value;
						}
						else
						{
							// On the first record Value2 is null and the unboxing casts below
							// throw, so the catch starts a sum at the current value; a Count
							// treats null as 0 instead.
							try
							{
								if (aggregateType == AggregateType.Count)
								{
									// With IgnoreNullValue set, a null field leaves the count as
									// is; otherwise a count of 4 becomes 5.
									int count = (previous == null ? 0 : (int)previous);
									if (!textBoxControl.IgnoreNullValue || field.Value != null)
									{
										total = count + 1;
									}
									else
									{
										total = count + 0;
									}
								}
								else if (field.Typecode == System.TypeCode.Int32)
								{
									total = (int)previous + (int)value;
								}
								else if (field.Typecode == System.TypeCode.Single)
								{
									total = (float)previous + (float)value;
								}
								else if (field.Typecode != System.TypeCode.Decimal)
								{
									// Types other than Int32, Single, Double and Decimal are not
									// summed and show the current value.
									total = (field.Typecode != System.TypeCode.Double ? value : (double)previous + (double)value);
								}
								else
								{
									total = (decimal)previous + (decimal)value;
								}
							}
							catch
							{
								total = value;
							}
						}
					}
					else if (aggregateType == AggregateType.Count)
					{
						if (!textBoxControl.IgnoreNullValue || field.Value != null)
						{
							total = 1;
						}
						else
						{
							total = 0;
						}
					}
					else
					{
						total = field.Value;
					}
					field.Value = total;
					// After a reset, the stored boxed int 0 adds to an Int32 sum or count, but a
					// Single, Double or Decimal cast fails and the catch restarts from the current
					// value.
					textBox.Renderer.Value2 = (reset ? (object)0 : total);
				}
			}
		}

		/// <summary>
		/// Sets each text box's Value from its field's a, given first, last and the summary
		/// function; entries whose Type is not TextBox are skipped.
		/// </summary>
		internal void UpdateSummaryValues(ref TextBoxSection[] textBoxes, int first, int last)
		{
			TextBoxLayout layout;
			foreach (TextBoxSection textBox in textBoxes)
			{
				if (textBox.Type() == ControlType.TextBox)
				{
					layout = textBox.Renderer;
					obtaDexTextBox textBoxControl = layout.TextBox;
					textBoxControl.Value = layout.Field.a(first, last, textBoxControl.SummaryFunc);
				}
			}
		}

		/// <summary>
		/// Drops the renderer; after this, laying out, splitting or merging a band holding
		/// subreports through this instance fails, so call it only once that work is done.
		/// </summary>
		internal void ClearSubReportHelper()
		{
			this.renderer = null;
		}
	}
}
