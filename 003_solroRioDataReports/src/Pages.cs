/*
 * Builds render-time snapshots of report controls and sections and draws them. Each element class
 * can be built from its design control, rebuilt per occurrence by CreateFromState from a
 * ReportState, copied for reuse, and drawn through a static method that forwards to RenderHelper.
 * In CreateFromState, change flags decide whether style and bounds are re-read live from the
 * control or reused from the cached source. ReportSection holds one placed occurrence of a section
 * and tracks page splits through a ReportCursor. TextElement does all rich-text work through one
 * static RichTextBox that each call reloads, and TextLayout supplies the grow and shrink math for
 * text boxes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace solroRio.DataReports
{
      /// <summary>
      /// Describes a change to one report item: the item, the flag it targets, and its value before
      /// and after the change.
      /// </summary>
      internal class ElementEventArgs : EventArgs
      {
            internal ReportItem Source;
            internal ReportFlags Target;
            internal object OldValue;
            internal object NewValue;

            internal ElementEventArgs(ReportItem source, ReportFlags target, object oldValue, object newValue)
            {
                  Source = source;
                  Target = target;
                  OldValue = oldValue;
                  NewValue = newValue;
            }
      }

      /// <summary>
      /// Typed wrapper around CollectionBase holding the ReportSections of a subreport. Every
      /// member forwards to the base List, so bad indexes surface as that list's own exceptions.
      /// </summary>
      internal class SectionCollection2 : CollectionBase
      {
            internal ReportSection GetAt(int index)
            {
                  return (ReportSection)base.List[index];
            }

            internal void Add(ReportSection section)
            {
                  base.List.Add(section);
            }

            internal int IndexOf(ReportSection section)
            {
                  return base.List.IndexOf(section);
            }

            internal void InsertAt(int index, ReportSection section)
            {
                  base.List.Insert(index, section);
            }

            /// <summary>
            /// Hides CollectionBase.RemoveAt with an internal version that forwards to the same
            /// list.
            /// </summary>
            internal new void RemoveAt(int index)
            {
                  base.List.RemoveAt(index);
            }

            internal void Remove(ReportSection section)
            {
                  base.List.Remove(section);
            }
      }

      /// <summary>
      /// Snapshot of a picture control: a binding back to the control, the alignment, size-mode and
      /// back-color style, and the image together with its file name.
      /// </summary>
      internal class PictureElement : ReportElementBase
      {
            internal PictureBinding Binding;
            internal PictureStyle Style;
            internal Image PictureImage;
            internal string ImageFile;

            internal PictureElement()
            {
            }

            /// <summary>
            /// Casts the control to obtaDexPicture, so passing any other control type throws
            /// InvalidCastException.
            /// </summary>
            internal PictureElement(ref obtaDexControl c)
                  : base(ref c)
            {
                  obtaDexPicture b = (obtaDexPicture)c;

                  Binding = new PictureBinding(ref b);
                  Style = new PictureStyle(b.PictureAlignment, b.SizeMode, b.BackColor);
                  PictureImage = b.Image;
                  ImageFile = b.ImageFile;
            }

            /// <summary>
            /// Builds a new element for one occurrence. Visibility, border and image are always
            /// read live from the bound control, while bounds and style are read live only when
            /// their change flag is nonzero. For example, with no bounds change and index 2, the
            /// area is state.BoundsList[2]. With index 0 or no list, the area falls back to the
            /// cached source area.
            /// </summary>
            internal static PictureElement CreateFromState(ref ReportState state, int index)
            {
                  PictureElement source = state.Picture;
                  ChangeFlags changes = state.Changes;
                  obtaDexPicture obtaDexPicture = source.Binding.Picture;
                  PictureElement element = new PictureElement();
                  element.Control = source.Control;
                  element.Visible = obtaDexPicture.Visible;
                  element.Border = obtaDexPicture.Border;
                  element.PictureImage = obtaDexPicture.Image;
                  element.ImageFile = obtaDexPicture.ImageFile;
                  element.Binding = source.Binding;
                  if (changes.BoundsChanged != 0)
                        element.Area = new Bounds(obtaDexPicture.Left, obtaDexPicture.Top, obtaDexPicture.Width, obtaDexPicture.Height, true);
                  else
                        element.Area = (index > 0 && state.BoundsList != null) ? state.BoundsList[index] : source.Area;

                  if (changes.PictureStyleChanged != 0)
                        element.Style = new PictureStyle(obtaDexPicture.PictureAlignment, obtaDexPicture.SizeMode, obtaDexPicture.BackColor);
                  else
                        element.Style = source.Style;

                  return element;
            }

            /// <summary>
            /// Makes a copy flagged IsCopy. Area goes through Bounds.Copy rather than plain
            /// assignment, while style, binding and image are assigned as they are, and Parent
            /// carries over.
            /// </summary>
            internal static PictureElement Copy(ref PictureElement b)
            {
                  PictureElement p = new PictureElement();

                  p.Control = b.Control;
                  p.Area = Bounds.Copy(ref b.Area);
                  p.Style = b.Style;
                  p.Visible = b.Visible;
                  p.Border = b.Border;
                  p.IsCopy = true;
                  p.Binding = b.Binding;
                  p.PictureImage = b.PictureImage;
                  p.ImageFile = b.ImageFile;
                  p.Parent = b.Parent;

                  return p;
            }

            /// <summary>
            /// Draws into rectangle c using the element's stored style. The image field is passed
            /// by ref, so DrawImage can replace the image the element holds for later draws.
            /// </summary>
            internal static void DrawPicture(Graphics g, PictureElement b, RectangleF c)
            {
                  PictureStyle style = b.Style;

                  b.Binding.Picture.DrawImage(g, c, ref b.PictureImage, b.ImageFile, style.Alignment, style.SizeMode, style.BackColor);
            }
      }

      /// <summary>
      /// One placed occurrence of a report section: where it starts, its height, its items, and
      /// Source as the link back to the design section. Split is non-null only between BeginSplit
      /// and EndSplit.
      /// </summary>
      internal class ReportSection
      {
            internal float Position;
            internal float Height;
            internal int Index;
            internal SectionType Type;
            internal ItemList Items;
            internal SectionSource Source;
            internal Color BackColor;
            internal bool Visible;
            internal ReportCursor Split;

            /// <summary>
            /// Creates an empty item list of the given capacity; all other fields stay at their
            /// defaults until a caller sets them.
            /// </summary>
            internal ReportSection(int capacity)
            {
                  Items = new ItemList(capacity);
            }

            /// <summary>
            /// Copies design values from the section and leaves Items null. The Duplicate methods
            /// read Items.Capacity, so Items must be assigned before they are called.
            /// </summary>
            internal ReportSection(ref Section s)
            {
                  BackColor = s.BackColor;
                  Height = s.Height;
                  Type = s.Type;
                  Source = new SectionSource(ref s);
            }

            /// <summary>
            /// Returns a duplicate at a new position that shares this section's item list, not a
            /// copy of it, so items added through either instance show in both. Visible and
            /// BackColor keep this instance's values.
            /// </summary>
            internal ReportSection CloneAtPosition(float position)
            {
                  ReportSection section = Duplicate(position, true);
                  section.Items = Items;
                  return section;
            }

            /// <summary>
            /// Makes a section with the same index, height, type and source but an empty item list
            /// of equal capacity. keepState true keeps this instance's Visible and BackColor; false
            /// resets them from the design section, dropping any runtime changes.
            /// </summary>
            internal ReportSection Duplicate(float position, bool keepState)
            {
                  ReportSection section = new ReportSection(Items.Capacity);

                  section.Index = Index;
                  section.Position = position;
                  section.Height = Height;
                  section.Type = Type;
                  section.Source = Source;
                  if (keepState)
                  {
                        section.Visible = Visible;
                        section.BackColor = BackColor;
                  }
                  else
                  {
                        section.Visible = Source.Section.Visible;
                        section.BackColor = Source.Section.BackColor;
                  }
                  return section;
            }

            /// <summary>
            /// Works like Duplicate with keepState false, except that the caller also supplies a
            /// new index and position.
            /// </summary>
            internal ReportSection DuplicateAtPosition(int index, float position)
            {
                  ReportSection section = new ReportSection(Items.Capacity);

                  section.Index = index;
                  section.Position = position;
                  section.Height = Height;
                  section.Type = Type;
                  section.Source = Source;
                  section.Visible = Source.Section.Visible;
                  section.BackColor = Source.Section.BackColor;

                  return section;
            }

            /// <summary>
            /// Resets visibility and color from the design section and changes only the index,
            /// keeping the current position.
            /// </summary>
            internal ReportSection DuplicateForIndex(int index)
            {
                  ReportSection section = new ReportSection(Items.Capacity);

                  section.Index = index;
                  section.Position = Position;
                  section.Height = Height;
                  section.Type = Type;
                  section.Source = Source;
                  section.Visible = Source.Section.Visible;
                  section.BackColor = Source.Section.BackColor;

                  return section;
            }

            /// <summary>
            /// Identifies an occurrence by source name plus index, so a source named Detail with
            /// Index 3 gives Detail3.
            /// </summary>
            internal string Key
            {
                  get
                  {
                        return string.Format("{0}{1}", Source.Name, Index);
                  }
            }

            internal bool IsSplit
            {
                  get
                  {
                        return Split != null;
                  }
            }

            /// <summary>
            /// Starts tracking a split by creating a cursor on first use and pointing it at this
            /// section. Calling again reuses the same cursor and sets its source once more.
            /// </summary>
            internal static void BeginSplit(ref ReportSection pr)
            {
                  if (pr.Split == null)
                        pr.Split = new ReportCursor();

                  pr.Split.SetSource(ref pr);
            }

            /// <summary>
            /// Ends a split by adopting the cursor's Offset as the section height, then clears
            /// Split so IsSplit turns false. With no split active, the height is left alone.
            /// </summary>
            internal static void EndSplit(ref ReportSection pr)
            {
                  if (pr.Split != null)
                        pr.Height = pr.Split.Offset;

                  pr.Split = null;
            }
      }

      /// <summary>
      /// Snapshot of a line control, stored as two endpoints in Geometry rather than as a bounding
      /// Area. Left, Top, Width and Height are derived from those endpoints.
      /// </summary>
      internal class LineElement : ReportElementBase
      {
            internal LineStyle Style;
            internal LineGeometry Geometry;
            internal LineHolder Data;

            internal LineElement()
            {
            }

            internal LineElement(ref obtaDexControl c)
                  : base(ref c)
            {
                  obtaDexLine line = (obtaDexLine)c;
                  Data = new LineHolder(ref line);
                  Style = new LineStyle(ref line);
                  Geometry = new LineGeometry(ref line, false);
            }

            /// <summary>
            /// Visibility is read live, and style is rebuilt when LineStyleChanged is nonzero.
            /// Geometry is rebuilt, with its second argument true, when LineGeometryChanged is
            /// nonzero. Otherwise, for index &gt; 0 it takes GeometryList[index] when the state has
            /// a BoundsList, and else the cached geometry.
            /// </summary>
            internal static LineElement CreateFromState(ref ReportState state, int index)
            {
                  LineElement source = state.Line;
                  ChangeFlags changes = state.Changes;
                  obtaDexLine line = source.Data.Line;
                  LineElement element = new LineElement();
                  element.Control = source.Control;
                  element.Visible = line.Visible;
                  element.Data = source.Data;
                  if (changes.LineStyleChanged != 0)
                        element.Style = new LineStyle(ref line);
                  else
                        element.Style = source.Style;

                  if (changes.LineGeometryChanged != 0)
                        element.Geometry = new LineGeometry(ref line, true);
                  else
                        element.Geometry = (index > 0 && state.BoundsList != null) ? state.GeometryList[index] : source.Geometry;

                  return element;
            }

            /// <summary>
            /// Geometry goes through LineGeometry.Copy, which is what the Top setter later offsets.
            /// Unlike the picture, shape and label copies, no Border is set.
            /// </summary>
            internal static LineElement Copy(ref LineElement b)
            {
                  LineElement p = new LineElement();
                  p.Control = b.Control;
                  p.Style = b.Style;
                  p.Geometry = LineGeometry.Copy(ref b.Geometry);
                  p.Visible = b.Visible;
                  p.IsCopy = true;
                  p.Data = b.Data;
                  p.Parent = b.Parent;
                  return p;
            }

            /// <summary>
            /// Endpoints may run in either direction, so Left is the smaller X: X1 3 and X2 1 give
            /// Left 1, and Width gives 2.
            /// </summary>
            internal override float Left
            {
                  get
                  {
                        if (Geometry.X1 > Geometry.X2)
                              return Geometry.X2;
                        else
                              return Geometry.X1;
                  }
            }

            internal override float Top
            {
                  get
                  {
                        return GetTop(ref Geometry);
                  }
                  // Moves the line vertically by the difference between the new and current top,
                  // through LineGeometry.Offset. With Y1 1 and Y2 2, setting Top to 2.5 passes
                  // 1.5.
                  set
                  {
                        LineGeometry.Offset(ref Geometry, value - GetTop(ref Geometry));
                  }
            }

            internal override float Height
            {
                  get
                  {
                        if (Geometry.Y1 > Geometry.Y2)
                              return Geometry.Y1 - Geometry.Y2;
                        else
                              return Geometry.Y2 - Geometry.Y1;
                  }
            }

            internal override float Width
            {
                  get
                  {
                        if (Geometry.X1 > Geometry.X2)
                              return Geometry.X1 - Geometry.X2;
                        else
                              return Geometry.X2 - Geometry.X1;
                  }
            }

            private static float GetTop(ref LineGeometry b)
            {
                  if (b.Y1 > b.Y2)
                        return b.Y2;
                  else
                        return b.Y1;
            }

            /// <summary>
            /// Converts both endpoints to page coordinates and draws the line. c and e are the
            /// vertical and horizontal offsets, f is an extra vertical offset in geometry units,
            /// and r says whether c and e still need the DPI scale. In Display mode, geometry
            /// values and f are multiplied by 96 and by the scale factor; otherwise every value is
            /// simply added.
            /// </summary>
            internal static void DrawLine(Graphics g, LineElement b, float c, float e, float f, bool r)
            {
                  float s;
                  float x;
                  float y;
                  float y2;
                  float bc;
                  LineStyle style = b.Style;
                  LineGeometry geometry = b.Geometry;

                  if (g.PageUnit == GraphicsUnit.Display)
                  {
                        float scale = RenderHelper.GetScaleDpi();

                        // With scale 1, c 10, f 1 and r false, bc is 10 + 96 = 106, and a Y1 of
                        // 0.5 maps to 48 + 106 = 154.
                        bc = c * (r ? scale : 1.0f) + f * 96f * scale;
                        s = geometry.X1 * 96f * scale + e * (r ? scale : 1.0f);
                        x = geometry.Y1 * 96f * scale + bc;
                        y = geometry.X2 * 96f * scale + e * (r ? scale : 1.0f);
                        y2 = geometry.Y2 * 96f * scale + bc;
                  }
                  else
                  {
                        bc = c + f;
                        s = geometry.X1 + e;
                        x = geometry.Y1 + bc;
                        y = geometry.X2 + e;
                        y2 = geometry.Y2 + bc;
                  }

                  // Arguments go in the order X1, Y1, X2, Y2, whatever the local names s, x, y and
                  // y2 suggest.
                  RenderHelper.DrawLine(ref g, s, x, y, y2, style.Color, style.Weight, style.Dash);
            }
      }

      /// <summary>
      /// Snapshot of a rich-text control. Values holds field values captured per occurrence, in the
      /// same order as Text.Fields. FirstCharIndex and LastCharIndex select the slice of text this
      /// piece shows, and a LastCharIndex of -1 means up to the end.
      /// </summary>
      internal class TextElement : ReportElementBase
      {
            internal ColorPair Colors;
            internal RichTextBinding Text;
            internal string[] Values;
            internal string Rtf;
            internal bool RightToLeft;
            internal int FirstCharIndex;
            internal int LastCharIndex;
            /// <summary>
            /// One RichTextBox shared by every TextElement for substitution, measuring and drawing.
            /// Each user reloads Rtf and colors first, so no result depends on what the previous
            /// call left behind, but calls must not interleave.
            /// </summary>
            internal static RichTextBox ScratchBox;

            static TextElement()
            {
                  // The type initializer runs once, before the class is first used, and turns
                  // scroll bars off on the shared box.
                  ScratchBox = new RichTextBox();
                  ScratchBox.ScrollBars = RichTextBoxScrollBars.None;
            }

            /// <summary>
            /// Starts with the whole text selected: from the first character to the end, with -1 as
            /// the end marker.
            /// </summary>
            internal TextElement()
            {
                  FirstCharIndex = 0;
                  LastCharIndex = -1;
            }

            internal TextElement(ref obtaDexControl c)
                  : base(ref c)
            {
                  obtaDexRichText p = (obtaDexRichText)c;
                  Colors = new ColorPair(p.ForeColor, p.BackColor);
                  Text = new RichTextBinding(ref p);
                  Values = null;
                  FirstCharIndex = 0;
                  LastCharIndex = -1;
            }

            internal TextElement(ref obtaDexControl c, ref FieldsCollection b)
                  : base(ref c)
            {
                  obtaDexRichText p = (obtaDexRichText)c;
                  Colors = new ColorPair(p.ForeColor, p.BackColor);
                  Text = new RichTextBinding(ref p, ref b);
                  Values = null;
                  FirstCharIndex = 0;
                  LastCharIndex = -1;
            }

            /// <summary>
            /// Reads Rtf, direction, visibility and border live, then stores each bound field's
            /// current value as a string, with null and DBNull becoming empty. Bounds and colors
            /// follow the same change-flag rule as the other elements.
            /// </summary>
            internal static TextElement CreateFromState(ref ReportState state, int index)
            {
                  TextElement source = state.RichText;
                  ChangeFlags changes = state.Changes;
                  obtaDexRichText r = source.Text.RichText;
                  obtaDexField[] fields = source.Text.Fields;
                  TextElement element = new TextElement();
                  element.Text = source.Text;
                  element.Control = source.Control;
                  element.Visible = r.Visible;
                  element.Border = r.Border;
                  element.Rtf = r.RTF;
                  element.RightToLeft = r.RightToLeft;
                  if (fields != null)
                  {
                        // Values is sized to Fields and filled by position, which is the order
                        // ApplyFieldValues reads it in.
                        element.Values = new string[fields.Length];
                        int n = 0;
                        foreach (obtaDexField field in fields)
                        {
                              object value = field.Value;
                              if (value != null && !(value is DBNull))
                                    element.Values[n] = field.Value.ToString();
                              else
                                    element.Values[n] = string.Empty;
                              n++;
                        }
                  }
                  if (changes.BoundsChanged != 0)
                        element.Area = new Bounds(r.Left, r.Top, r.Width, r.Height, true);
                  else
                        element.Area = (index > 0 && state.BoundsList != null) ? state.BoundsList[index] : source.Area;

                  if (changes.ColorsChanged != 0)
                        element.Colors = new ColorPair(r.ForeColor, r.BackColor);
                  else
                        element.Colors = source.Colors;

                  return element;
            }

            /// <summary>
            /// Splits b at splitHeight and returns a new piece holding the text that does not fit.
            /// The shared box is loaded with b's RTF, colors and field values. MeasureRichText then
            /// starts at b's first character and reports in start the first character past the fit,
            /// and in height the height of the remaining text.
            /// </summary>
            internal static TextElement SplitAtHeight(ref TextElement b, float splitHeight)
            {
                  TextElement p = new TextElement();
                  p.Control = b.Control;
                  p.Area = Bounds.Copy(ref b.Area);
                  p.Colors = b.Colors;
                  p.Visible = b.Visible;
                  p.Border = b.Border;
                  p.IsCopy = true;
                  p.Text = b.Text;
                  p.Values = b.Values;
                  p.RightToLeft = b.RightToLeft;
                  p.Rtf = b.Rtf;
                  ScratchBox.Rtf = b.Rtf;
                  ScratchBox.ForeColor = b.Colors.ForeColor;
                  ScratchBox.BackColor = b.Colors.BackColor;
                  ApplyFieldValues(b);
                  int start = b.FirstCharIndex;
                  float width = 0.0f;
                  float height = 0.0f;
                  RenderHelper.MeasureRichText(ScratchBox.Handle, ScratchBox.TextLength, p.Area.Width, p.Area.Height, splitHeight, ref start, out height, out width);
                  // A start of -1 leaves b's end unchanged. Otherwise, a start of 120 gives b the
                  // characters up to 119 and the new piece the characters from 120 to the box's
                  // text length.
                  if (start > -1)
                        b.LastCharIndex = start - 1;
                  // b is cut to the split height, while the continuation's Top is reset to 0 and
                  // its height set to the measured remainder.
                  b.Height = splitHeight;
                  p.FirstCharIndex = start;
                  p.LastCharIndex = ScratchBox.TextLength;
                  p.Top = 0.0f;
                  p.Height = height;
                  p.Parent = b.Parent;

                  return p;
            }

            /// <summary>
            /// Replaces every [!Name] token in the shared box with the value at the same index in
            /// b.Values, searching again until Find returns -1. Values that Helper.IsNullString
            /// reports as empty show as [Null]. This must run after Rtf is loaded, and Values must
            /// be filled whenever Fields is non-null.
            /// </summary>
            private static void ApplyFieldValues(TextElement b)
            {
                  obtaDexField[] fields = b.Text.Fields;
                  if (fields == null)
                        return;
                  int n = 0;
                  foreach (obtaDexField field in fields)
                  {
                        string text = string.Format("[!{0}]", field.Name);
                        string text2 = b.Values[n];
                        n++;
                        int position = ScratchBox.Find(text);
                        while (position != -1)
                        {
                              // Find selects the match; widening the selection to the token length
                              // and assigning SelectedText swaps the token in place.
                              ScratchBox.SelectionLength = text.Length;
                              if (!Helper.IsNullString(text2))
                                    ScratchBox.SelectedText = text2;
                              else
                                    ScratchBox.SelectedText = "[Null]";
                              position = ScratchBox.Find(text);
                        }
                  }
            }

            /// <summary>
            /// Reloads and substitutes just as SplitAtHeight does, then draws only the characters
            /// from FirstCharIndex. A LastCharIndex of -1 is replaced by the box's whole text
            /// length.
            /// </summary>
            internal static void DrawText(Graphics g, TextElement b, RectangleF c)
            {
                  ScratchBox.Rtf = b.Rtf;
                  ScratchBox.ForeColor = b.Colors.ForeColor;
                  ScratchBox.BackColor = b.Colors.BackColor;
                  ApplyFieldValues(b);
                  int length = (b.LastCharIndex == -1) ? ScratchBox.TextLength : b.LastCharIndex;

                  RenderHelper.DrawRichText(g, ScratchBox.Handle, ScratchBox.BackColor, b.Border, c, false, b.RightToLeft, b.FirstCharIndex, length);
            }
      }

      /// <summary>
      /// Snapshot of a shape control: the shape's type, fill and line settings, plus a holder
      /// referring back to the control.
      /// </summary>
      internal class ShapeElement : ReportElementBase
      {
            internal ShapeStyle Style;
            internal ShapeHolder Data;

            internal ShapeElement()
            {
            }

            internal ShapeElement(ref obtaDexControl c)
                  : base(ref c)
            {
                  obtaDexShape shape = (obtaDexShape)c;
                  Data = new ShapeHolder(ref shape);
                  Style = new ShapeStyle(ref shape);
            }

            /// <summary>
            /// Reads visibility and border live. Bounds follow the usual change-flag rule, and
            /// style is rebuilt only when ShapeStyleChanged is nonzero.
            /// </summary>
            internal static ShapeElement CreateFromState(ref ReportState state, int index)
            {
                  ShapeElement source = state.Shape;
                  ChangeFlags changes = state.Changes;
                  obtaDexShape shape = source.Data.Shape;
                  ShapeElement element = new ShapeElement();
                  element.Control = source.Control;
                  element.Visible = shape.Visible;
                  element.Border = shape.Border;
                  element.Data = source.Data;
                  if (changes.BoundsChanged != 0)
                        element.Area = new Bounds(shape.Left, shape.Top, shape.Width, shape.Height, true);
                  else
                        element.Area = (index > 0 && state.BoundsList != null) ? state.BoundsList[index] : source.Area;

                  if (changes.ShapeStyleChanged != 0)
                        element.Style = new ShapeStyle(ref shape);
                  else
                        element.Style = source.Style;

                  return element;
            }

            /// <summary>
            /// Unlike the other Copy methods, Visible and Border come from the control rather than
            /// from the source element, and IsCopy is not set.
            /// </summary>
            internal static ShapeElement Copy(ref ShapeElement b)
            {
                  ShapeElement p = new ShapeElement();
                  p.Control = b.Control;
                  p.Area = Bounds.Copy(ref b.Area);
                  p.Style = b.Style;
                  p.Visible = b.Control.Visible;
                  p.Border = b.Control.Border;
                  p.Data = b.Data;
                  p.Parent = b.Parent;
                  return p;
            }

            /// <summary>
            /// Draws the shape filling rectangle c, using the stored type, fill color, line color,
            /// line width and dash.
            /// </summary>
            internal static void DrawShape(Graphics g, ShapeElement b, RectangleF c)
            {
                  ShapeStyle style = b.Style;
                  RenderHelper.DrawShape(ref g, c, style.ShapeType, style.FillColor, style.LineColor, style.LineWidth, style.LineDash);
            }
      }

      /// <summary>
      /// Snapshot of a label. Value and Runs carry the per-occurrence content, and at draw time
      /// non-empty Runs take precedence over Value.
      /// </summary>
      internal class LabelElement : ReportElementBase
      {
            internal TextFormat Format;
            internal ColorPair Colors;
            internal FieldLabelHolder Data;
            private object value;
            private TextRun[] runs;

            internal LabelElement()
            {
            }

            internal LabelElement(ref obtaDexControl c)
                  : base(ref c)
            {
                  obtaDexLabel obtaDexLabel = (obtaDexLabel)c;
                  Format = new TextFormat(obtaDexLabel.TextFont, obtaDexLabel.TextAlign, obtaDexLabel.WordWrap, obtaDexLabel.RightToLeft, obtaDexLabel.Angle);
                  Colors = new ColorPair(obtaDexLabel.ForeColor, obtaDexLabel.BackColor);
                  Data = new FieldLabelHolder(ref obtaDexLabel);
            }

            internal override TextRun[] Runs
            {
                  get
                  {
                        return runs;
                  }
                  set
                  {
                        runs = value;
                  }
            }

            internal override object Value
            {
                  get
                  {
                        return value;
                  }
                  set
                  {
                        this.value = value;
                  }
            }

            /// <summary>
            /// Value comes from the bound field when the label has one, and otherwise from the
            /// label's literal text. Format and colors are rebuilt only when their flags are
            /// nonzero.
            /// </summary>
            internal static LabelElement CreateFromState(ref ReportState state, int index)
            {
                  LabelElement source = state.Label;
                  ChangeFlags changes = state.Changes;
                  obtaDexLabel obtaDexLabel = source.Data.Label;
                  LabelElement element = new LabelElement();
                  element.Control = source.Control;
                  element.Visible = obtaDexLabel.Visible;
                  element.Border = obtaDexLabel.Border;
                  element.Data = source.Data;
                  obtaDexField obtaDexField;
                  if ((obtaDexField = source.Data.Field) != null)
                        element.Value = obtaDexField.Value;
                  else
                        element.Value = obtaDexLabel.Text;

                  if (changes.BoundsChanged != 0)
                        element.Area = new Bounds(obtaDexLabel.Left, obtaDexLabel.Top, obtaDexLabel.Width, obtaDexLabel.Height, true);
                  else
                        element.Area = (index > 0 && state.BoundsList != null) ? state.BoundsList[index] : source.Area;

                  if (changes.FormatChanged != 0)
                        element.Format = new TextFormat(obtaDexLabel.TextFont, obtaDexLabel.TextAlign, obtaDexLabel.WordWrap, obtaDexLabel.RightToLeft, obtaDexLabel.Angle);
                  else
                        element.Format = source.Format;

                  if (changes.ColorsChanged != 0)
                        element.Colors = new ColorPair(obtaDexLabel.ForeColor, obtaDexLabel.BackColor);
                  else
                        element.Colors = source.Colors;

                  return element;
            }

            /// <summary>
            /// Copies content and style into a new element flagged IsCopy; Area goes through
            /// Bounds.Copy, and Runs are not carried over.
            /// </summary>
            internal static LabelElement Copy(ref LabelElement b)
            {
                  LabelElement element = new LabelElement();
                  element.Control = b.Control;
                  element.Area = Bounds.Copy(ref b.Area);
                  element.Format = b.Format;
                  element.Colors = b.Colors;
                  element.Visible = b.Visible;
                  element.Border = b.Border;
                  element.IsCopy = true;
                  element.Data = b.Data;
                  element.Value = b.Value;
                  element.Parent = b.Parent;
                  return element;
            }

            /// <summary>
            /// When Runs is non-empty, the runs are drawn and null is passed as text. Otherwise
            /// Value is converted with Convert.ToString, which turns null into an empty string.
            /// </summary>
            internal static void DrawLabel(Graphics g, LabelElement b, RectangleF c)
            {
                  TextFormat format = b.Format;
                  string text = string.Empty;
                  TextRun[] runs = b.Runs;
                  if (runs != null && runs.Length > 0)
                        text = null;
                  else
                        text = Convert.ToString(b.Value);

                  RenderHelper.DrawText(ref g, c, b.Colors.BackColor, text, runs, b.Colors.ForeColor, ref b.Format.Font, b.Format.Layout, format.Angle, ref b.Border);
            }
      }

      /// <summary>
      /// Snapshot of a text box. Data holds the layout figures used by AutoGrow, and Value and Runs
      /// carry the per-occurrence content.
      /// </summary>
      internal class TextBoxElement : ReportElementBase
      {
            internal TextFormat Format;
            internal ColorPair Colors;
            internal TextLayout Data;
            private object value;
            private TextRun[] runs;

            internal TextBoxElement()
            {
            }

            internal TextBoxElement(ref obtaDexControl c)
                  : base(ref c)
            {
                  obtaDexTextBox p = (obtaDexTextBox)c;
                  Format = new TextFormat(p.TextFont, p.TextAlign, p.WordWrap, p.OutputFormat, p.RightToLeft, p.Angle);
                  Colors = new ColorPair(p.ForeColor, p.BackColor);
                  Data = new TextLayout(ref p);
            }

            internal override TextRun[] Runs
            {
                  get
                  {
                        return runs;
                  }
                  set
                  {
                        runs = value;
                  }
            }

            internal override object Value
            {
                  get
                  {
                        return value;
                  }
                  set
                  {
                        this.value = value;
                  }
            }

            /// <summary>
            /// Value is always read from the control itself. The TextFormat built here includes
            /// OutputFormat, which the label's TextFormat does not take.
            /// </summary>
            internal static TextBoxElement CreateFromState(ref ReportState state, int index)
            {
                  TextBoxElement source = state.TextBox;
                  ChangeFlags changes = state.Changes;
                  obtaDexTextBox obtaDexTextBox = source.Data.TextBox;
                  TextBoxElement element = new TextBoxElement();
                  element.Control = source.Control;
                  element.Visible = obtaDexTextBox.Visible;
                  element.Border = obtaDexTextBox.Border;
                  element.Data = source.Data;

                  element.Value = obtaDexTextBox.Value;
                  if (changes.BoundsChanged != 0)
                        element.Area = new Bounds(obtaDexTextBox.Left, obtaDexTextBox.Top, obtaDexTextBox.Width, obtaDexTextBox.Height, true);
                  else
                        element.Area = (index > 0 && state.BoundsList != null) ? state.BoundsList[index] : source.Area;

                  if (changes.FormatChanged != 0)
                        element.Format = new TextFormat(obtaDexTextBox.TextFont, obtaDexTextBox.TextAlign, obtaDexTextBox.WordWrap, obtaDexTextBox.OutputFormat, obtaDexTextBox.RightToLeft, obtaDexTextBox.Angle);
                  else
                        element.Format = source.Format;

                  if (changes.ColorsChanged != 0)
                        element.Colors = new ColorPair(obtaDexTextBox.ForeColor, obtaDexTextBox.BackColor);
                  else
                        element.Colors = source.Colors;

                  return element;
            }

            /// <summary>
            /// Same copy pattern as the label: a new element flagged IsCopy, with Area through
            /// Bounds.Copy and without Runs.
            /// </summary>
            internal static TextBoxElement Copy(ref TextBoxElement b)
            {
                  TextBoxElement element = new TextBoxElement();
                  element.Control = b.Control;
                  element.Area = Bounds.Copy(ref b.Area);
                  element.Format = b.Format;
                  element.Colors = b.Colors;
                  element.Visible = b.Visible;
                  element.Border = b.Border;
                  element.IsCopy = true;
                  element.Data = b.Data;
                  element.Value = b.Value;
                  element.Parent = b.Parent;
                  return element;
            }

            /// <summary>
            /// Without runs, Value goes through FormatValue, so null and DBNull print as empty text
            /// and non-strings are formatted with OutputFormat.
            /// </summary>
            internal static void DrawTextBox(Graphics g, TextBoxElement b, RectangleF c)
            {
                  TextFormat format = b.Format;
                  string text = string.Empty;
                  TextRun[] runs = b.Runs;
                  if (runs != null && runs.Length > 0)
                        text = null;
                  else
                  {
                        text = TextLayout.FormatValue(b.Value, format.OutputFormat);
                        runs = null;
                  }

                  RenderHelper.DrawText(ref g, c, b.Colors.BackColor, text, runs, b.Colors.ForeColor, ref format.Font, format.Layout, format.Angle, ref b.Border);
            }
      }

      /// <summary>
      /// Per-text-box layout figures computed once from the control at construction: characters per
      /// line, lines that fit, and the line height in inches. AutoGrow uses these figures to decide
      /// whether to remeasure.
      /// </summary>
      internal class TextLayout
      {
            /// <summary>
            /// Padding in points applied on each side; the static constructor sets it to 2.
            /// </summary>
            private static int TextPadding;
            internal int CharsPerLine;
            internal int MaxLines;
            internal float LineSpacing;
            internal obtaDexField BoundField;
            internal object CurrentValue;
            internal obtaDexTextBox TextBox;

            internal TextLayout()
            {
            }

            internal TextLayout(ref obtaDexTextBox b)
            {
                  TextBox = b;
                  TextLayout layout = this;
                  Measure(ref layout);
            }

            internal object Value
            {
                  get
                  {
                        return TextBox.Value;
                  }
            }

            internal AggregateType SummaryFunction
            {
                  get
                  {
                        return TextBox.SummaryFunc;
                  }
            }

            internal string OutputFormat
            {
                  get
                  {
                        return TextBox.OutputFormat;
                  }
            }

            static TextLayout()
            {
                  TextPadding = 2;
            }

            /// <summary>
            /// Width is converted to points and padded: a 2-inch box gives 144 - 4 = 140 points,
            /// and a 10-point font then fits floor(140 / 10) = 14 characters, treating each
            /// character as one em wide. Height stays in inches, minus 2/72 of padding on each
            /// side.
            /// </summary>
            private static void Measure(ref TextLayout b)
            {
                  Font textFont = b.TextBox.TextFont;
                  bool wordWrap = b.TextBox.WordWrap;
                  float num = (b.TextBox.Width * 72f) - (2 * TextPadding);
                  float num2 = b.TextBox.Height - 2f * (TextPadding / 72f);
                  FontFamily family = textFont.FontFamily;
                  float sizeInPoints = textFont.SizeInPoints;
                  // Converts the font's line spacing from design units to inches: line spacing
                  // over em height, times the point size, divided by 72.
                  b.LineSpacing = family.GetLineSpacing(textFont.Style) * sizeInPoints / (family.GetEmHeight(textFont.Style) * 72);
                  b.CharsPerLine = (int)Math.Floor((double)(num / sizeInPoints));
                  if (wordWrap)
                  {
                        // With word wrap, MaxLines is the number of whole lines that fit. A 1-inch
                        // box leaves about 0.944 inches, and a 0.16-inch line then gives 5 lines.
                        // Without wrap, MaxLines is 1.
                        b.MaxLines = (int)Math.Floor((double)(num2 / b.LineSpacing));
                        return;
                  }
                  b.MaxLines = 1;
            }

            /// <summary>
            /// Adjusts b.Area's height to fit the formatted value when the control can grow, and
            /// returns the area's bottom. Growing always applies, but shrinking needs CanShrink. A
            /// null Value leaves the area unchanged.
            /// </summary>
            internal static float AutoGrow(ref TextBoxElement b, ref Bounds c)
            {
                  if (b.Value != null)
                  {
                        float n;
                        Bounds bounds = b.Area;
                        TextLayout layout = b.Data;
                        obtaDexTextBox obtaDexTextBox = layout.TextBox;
                        if (obtaDexTextBox.CanGrow)
                        {
                              string text = TextLayout.FormatValue(b.Value, layout.OutputFormat);
                              if (obtaDexTextBox.MultiLine)
                              {
                                    StringFormat stringFormat = b.Format.Layout;
                                    // Multi-line boxes are always remeasured, and half a line
                                    // spacing is subtracted from the measured height before
                                    // comparing.
                                    n = RenderHelper.MeasureTextHeight(ref stringFormat, ref b.Format.Font, ref text, bounds.Width, TextPadding) - layout.LineSpacing / 2f;
                                    if (n < b.Area.Height)
                                    {
                                          if (obtaDexTextBox.CanShrink)
                                                Bounds.SetHeight(ref b.Area, n);
                                    }
                                    else
                                          Bounds.SetHeight(ref b.Area, n);
                              }
                              else if (c.Width < bounds.Width | c.Height < bounds.Height | (text.Length > layout.CharsPerLine * layout.MaxLines) | layout.LineSpacing > b.Area.Height)
                              {
                                    // The single-line path remeasures only when the bounds c are
                                    // smaller than the area, the text exceeds CharsPerLine ×
                                    // MaxLines, or one line is taller than the area. For example,
                                    // 14 × 5 = 70 lets 80 characters qualify. The | operators
                                    // evaluate every test.
                                    n = MeasureHeight(ref b.Format, bounds.Width, ref text);
                                    if (n < b.Area.Height)
                                    {
                                          if (obtaDexTextBox.CanShrink)
                                                Bounds.SetHeight(ref b.Area, n);
                                    }
                                    else
                                          Bounds.SetHeight(ref b.Area, n);
                              }
                              else if (obtaDexTextBox.CanShrink && text.Length <= layout.CharsPerLine && layout.MaxLines > 1)
                              {
                                    // Otherwise, short text that fits on one line in a box laid
                                    // out for several lines may shrink to its measured height;
                                    // this branch never grows the box.
                                    n = MeasureHeight(ref b.Format, bounds.Width, ref text);
                                    if (n < b.Area.Height)
                                          Bounds.SetHeight(ref b.Area, n);
                              }
                        }
                  }
                  return b.Area.Top + b.Area.Height;
            }

            /// <summary>
            /// Measures e wrapped at width c, given in inches, on the shared measuring Graphics.
            /// The result is the height in inches, padding included. PageUnit is switched to Point
            /// and restored in finally even if measuring throws, so other users of that Graphics
            /// keep their unit.
            /// </summary>
            private static float MeasureHeight(ref TextFormat b, float c, ref string e)
            {
                  Graphics graphics = RenderHelper.GetMeasureGraphics();
                  GraphicsUnit pageUnit = graphics.PageUnit;
                  float result = 0f;
                  try
                  {
                        int num = 2 * TextPadding;
                        graphics.PageUnit = GraphicsUnit.Point;
                        // For width 2, the wrap width is 144 - 4 = 140 points. A measured height
                        // of 30 points then gives (30 + 4) / 72 ≈ 0.47 inches.
                        result = (float)((graphics.MeasureString(e, b.Font, (int)(c * 72f) - num, b.Layout).Height + (float)num) / 72.0);
                  }
                  finally
                  {
                        graphics.PageUnit = pageUnit;
                  }
                  return result;
            }

            /// <summary>
            /// Formats a value for display: null and DBNull give an empty string, strings pass
            /// through unchanged, and anything else goes to ValueFormatter with the format string.
            /// </summary>
            internal static string FormatValue(object b, string c)
            {
                  if (b != null && b != DBNull.Value)
                  {
                        if (b is string)
                              return Convert.ToString(b);
                        else
                              return ValueFormatter.Format(ref b, ref c);
                  }
                  else
                        return string.Empty;
            }
      }

      /// <summary>
      /// Snapshot of a subreport control. Data holds the SectionRunner built from the control, and
      /// Sections collects the ReportSections laid out for this occurrence.
      /// </summary>
      internal class SubReportElement : ReportElementBase
      {
            internal SectionRunner Data;
            internal bool KeepTogether;
            internal SubReportElement Child;
            internal SectionCollection2 Sections;

            internal SubReportElement()
            {
                  Sections = new SectionCollection2();
            }

            internal SubReportElement(ref obtaDexControl c)
                  : base(ref c)
            {
                  obtaDexSubReport obtaDexSubReport = (obtaDexSubReport)c;
                  Sections = new SectionCollection2();
                  Data = new SectionRunner(ref obtaDexSubReport);
            }

            /// <summary>
            /// Follows the same rebuild pattern, with only bounds subject to a change flag;
            /// Sections starts out empty.
            /// </summary>
            internal static SubReportElement CreateFromState(ref ReportState state, int index)
            {
                  SubReportElement source = state.SubReport;
                  ChangeFlags changes = state.Changes;
                  obtaDexSubReport obtaDexSubReport = source.Data.subReport;
                  SubReportElement element = new SubReportElement();
                  element.Control = source.Control;
                  element.Visible = obtaDexSubReport.Visible;
                  element.Border = obtaDexSubReport.Border;
                  element.Data = source.Data;
                  if (changes.BoundsChanged != 0)
                        element.Area = new Bounds(obtaDexSubReport.Left, obtaDexSubReport.Top, obtaDexSubReport.Width, obtaDexSubReport.Height, true);
                  else
                        element.Area = (index > 0 && state.BoundsList != null) ? state.BoundsList[index] : source.Area;

                  return element;
            }

            /// <summary>
            /// Bounds are rebuilt from the source's Left, Top, Width and Height rather than copied.
            /// The copy starts with an empty Sections collection, and Parent, IsCopy, Child and
            /// KeepTogether do not carry over.
            /// </summary>
            internal static SubReportElement Copy(ref SubReportElement b)
            {
                  obtaDexSubReport obtaDexSubReport = b.Data.subReport;
                  SubReportElement element = new SubReportElement();
                  element.Control = b.Control;
                  element.Visible = obtaDexSubReport.Visible;
                  element.Border = obtaDexSubReport.Border;
                  element.Data = b.Data;
                  element.Area = new Bounds(b.Left, b.Top, b.Width, b.Height, true);
                  return element;
            }

            /// <summary>
            /// Scans Sections in order and returns the first section of the given type, or null
            /// when none matches or the collection is empty.
            /// </summary>
            internal ReportSection FindSection(SectionType type)
            {
                  ReportSection section;
                  for (int n = 0; n < Sections.Count; n++)
                  {
                        section = Sections.GetAt(n);
                        if (type == section.Type)
                              return section;
                  }
                  return null;
            }
      }
}
