/*
 * Tracks, for each report control, which layout and style properties differ from the values held
 * in its section object, and groups those controls into report sections. Each Create factory wraps
 * a control in a typed section object and records that object as ActiveControl with a Kind. Most
 * factories also subscribe a handler to the control's OnPropertyChanged event. Each handler uses
 * the change's PropertyType to pick one flag field in Changes and passes it by ref to an
 * UpdateFlags overload, which sets or clears one bit per property. ReportSection holds the items
 * of one section and, for multi-column detail sections, has each item build per-column shifted
 * copies of its geometry. ReportSectionCollection stores the sections in a fixed-capacity array.
 */
using System;
using System.Collections;
using System.Drawing;
using solroRio.DataReports.Barcodes;

namespace solroRio.DataReports
{
    /// <summary>
    /// Holds one report control. Each Create factory fills exactly one typed section field, and
    /// ActiveControl points at that same object. Changes collects per-property difference flags as
    /// change events arrive. After its section's ApplyColumns runs, Elements, or LineElements for a
    /// line, holds one shifted copy of the control's geometry per column.
    /// </summary>
    internal class ReportItem2
    {
        #region "Declaration Part"

        /// <summary>
        /// Set by every factory. CreateGeneric copies it from the control's own Type, so a generic
        /// item can carry any control type. BuildElements branches on this value.
        /// </summary>
        internal ControlType Kind;

        internal int Order;

        /// <summary>
        /// Base-typed view of the one typed section that is filled. BuildElements reads its Bounds
        /// for every kind except Line, so it must be set before columns are built.
        /// </summary>
        internal ReportItem ActiveControl;

        internal TextBoxSection TextBox;

        internal LabelSection Label;

        internal LineSection Line;

        internal CheckBoxItem CheckBox;

        internal PictureSection Picture;

        internal ShapeSection Shape;

        /// <summary>
        /// A plain ReportItem. CreatePageBreak attaches no change handler, so the Changes flags of
        /// a page break are never updated.
        /// </summary>
        internal ReportItem PageBreak;

        internal RichTextSection RichText;

        internal SubReportBlock SubReport;

        internal BarcodeSection Barcode;

        internal CrossSectionItem GenericControl;

        internal ChartSection Chart;

        /// <summary>
        /// Holds one bit set per group of changes. The handlers pass individual fields of it by
        /// ref, so each group's bits are updated in place.
        /// </summary>
        internal DefaultStyles Changes;

        /// <summary>
        /// Per-column bounds built by BuildElements. Index 0 holds the unshifted bounds. The field
        /// stays null until BuildElements runs for an item whose Kind is not Line.
        /// </summary>
        internal Bounds2[] Elements;

        /// <summary>
        /// Per-column line segments, filled instead of Elements when Kind is Line.
        /// </summary>
        internal LineSegment2[] LineElements;

        #endregion

        #region "Constructors"

        internal ReportItem2()
        {
            // Created here so the handlers can pass its fields by ref from the first event on,
            // without a null check.
            this.Changes = new DefaultStyles();
        }

        /// <summary>
        /// Builds ai copies of the control's geometry, with copy i shifted by af * i. With ai = 3
        /// and af = 210 the offsets are 0, 210 and 420. Index 0 takes the geometry as is, without
        /// calling Shifted. Each call replaces only one of LineElements or Elements; the other
        /// keeps whatever it held.
        /// </summary>
        internal void BuildElements(int ai, float af)
        {
            LineSegment2 pbFi;

            // A line is copied through its segment geometry rather than ActiveControl.Bounds. This
            // branch returns before Elements is touched.
            if (this.Kind == ControlType.Line)
            {
                LineElements = new LineSegment2[ai];
                pbFi = this.Line.Geometry;
                for (int i = 0; i < ai; ++i)
                {
                    // Each copy gets the cumulative offset af * i, so the third column is shifted
                    // by twice af, not by af from the previous copy.
                    LineElements[i] = i > 0 ? LineSegment2.Shifted(ref pbFi, af * i, false) : pbFi;
                }
                return;                
            }

            Elements = new Bounds2[ai];
            // ActiveControl must be set, as every Create factory does. On an item made with the
            // bare constructor this line throws NullReferenceException.
            Bounds2 clFi = this.ActiveControl.Bounds;

            for (int ii = 0; ii < ai; ++ii)
            {
                Elements[ii] = ii > 0 ? Bounds2.Shifted(ref clFi, af*ii, false) : clFi;
            }

        }

        /// <summary>
        /// Creation of TextBox Control
        /// </summary>
        internal static void CreateTextBox(ref ReportItem2 Ascns, ref obtaDexControl Ctl)
        {
            // The ref parameter is overwritten, so the caller's variable ends up holding the new
            // item. Whatever it held before is neither reused nor unsubscribed here.
            Ascns = new ReportItem2();
            Ascns.TextBox = new TextBoxSection(ref Ctl);
            Ascns.ActiveControl = Ascns.TextBox;
            Ascns.Kind = ControlType.TextBox;

            // The control's event now holds a delegate to this item. The item therefore receives
            // every later change of the control and stays reachable as long as that event does.
            Ctl.OnPropertyChanged += new PropertyChangedHandler(Ascns.OnTextBoxChanged);
        }

        /// <summary>
        /// Creation of Label Control
        /// </summary>
        internal static void CreateLabel(ref ReportItem2 Ascns, ref obtaDexControl Ctl)
        {
            // Same steps as CreateTextBox. OnLabelChanged tracks the same three groups with the
            // same flag fields.
            Ascns = new ReportItem2();
            Ascns.Label = new LabelSection(ref Ctl);
            Ascns.ActiveControl = Ascns.Label;
            Ascns.Kind = ControlType.Label;

            Ctl.OnPropertyChanged += new PropertyChangedHandler(Ascns.OnLabelChanged);
        }

        /// <summary>
        /// Creation of Line Control
        /// </summary>
        internal static void CreateLine(ref ReportItem2 Ascns, ref obtaDexControl Ctl)
        {
            // Kind Line makes BuildElements copy Line.Geometry instead of bounds.
            Ascns = new ReportItem2();
            Ascns.Line = new LineSection(ref Ctl);
            Ascns.ActiveControl = Ascns.Line;
            Ascns.Kind = ControlType.Line;

            // OnLineChanged tracks position, line style and the segment's endpoints.
            Ctl.OnPropertyChanged += new PropertyChangedHandler(Ascns.OnLineChanged);
        }

        internal static void CreatePicture(ref ReportItem2 Ascns, ref obtaDexControl Ctl)
        {
            // OnPictureChanged tracks position and picture layout only.
            Ascns = new ReportItem2();
            Ascns.Picture = new PictureSection(ref Ctl);
            Ascns.ActiveControl = Ascns.Picture;
            Ascns.Kind = ControlType.Picture;

            Ctl.OnPropertyChanged += new PropertyChangedHandler(Ascns.OnPictureChanged);
        }

        internal static void CreateCheckBox(ref ReportItem2 Ascns, ref obtaDexControl Ctl)
        {
            // The checkbox section provides both the bounds and the Binding text whose box flags
            // the handler recomputes.
            Ascns = new ReportItem2();
            Ascns.CheckBox = new CheckBoxItem(ref Ctl);
            Ascns.ActiveControl = Ascns.CheckBox;
            Ascns.Kind = ControlType.CheckBox;

            Ctl.OnPropertyChanged += new PropertyChangedHandler(Ascns.OnCheckBoxChanged);
        }

        internal static void CreateShape(ref ReportItem2 Ascns, ref obtaDexControl Ctl)
        {
            // OnShapeChanged tracks position and shape settings.
            Ascns = new ReportItem2();
            Ascns.Shape = new ShapeSection(ref Ctl);
            Ascns.ActiveControl = Ascns.Shape;
            Ascns.Kind = ControlType.Shape;

            Ctl.OnPropertyChanged += new PropertyChangedHandler(Ascns.OnShapeChanged);
        }

        internal static void CreateGeneric(ref ReportItem2 Ascns, ref obtaDexControl Ctl)
        {
            Ascns = new ReportItem2();
            Ascns.GenericControl = new CrossSectionItem(ref Ctl);
            Ascns.ActiveControl = Ascns.GenericControl;
            // Kind comes from the control itself, so a generic item reports its real control type.
            // BuildElements treats the item as a line only if Ctl.Type is Line.
            Ascns.Kind = Ctl.Type;
            // OnGenericChanged reacts only to CrossSection changes, so position changes of a
            // generic item are not tracked.
            Ctl.OnPropertyChanged += new PropertyChangedHandler(Ascns.OnGenericChanged);
        }

        internal static void CreatePageBreak(ref ReportItem2 Ascns, ref obtaDexControl Ctl)
        {
            // No handler is attached here, unlike the other factories.
            Ascns = new ReportItem2();
            Ascns.PageBreak = new ReportItem(ref Ctl);
            Ascns.ActiveControl = Ascns.PageBreak;
            Ascns.Kind = ControlType.PageBreak;
        }

        internal static void CreateRichText(ref ReportItem2 Ascns, ref RichTextSection Ctl)
        {
            Ascns = new ReportItem2();
            // The rich-text section arrives already built and is stored as given. Most other
            // factories build the section from a control.
            Ascns.RichText = Ctl;
            Ascns.ActiveControl = Ascns.RichText;
            Ascns.Kind = ControlType.RichTextField;
            // The parameter is the section, so the subscription goes through its Control.
            Ctl.Control.OnPropertyChanged += new PropertyChangedHandler(Ascns.OnRichTextChanged);
        }

        internal static void CreateSubReport(ref ReportItem2 Ascns, ref SubReportBlock Ctl)
        {
            Ascns = new ReportItem2();
            // The sub-report block is stored as given, like the rich-text section.
            Ascns.SubReport = Ctl;
            Ascns.ActiveControl = Ascns.SubReport;
            Ascns.Kind = ControlType.SubReport;
            // OnSubReportChanged has an empty body, so this subscription records nothing.
            Ctl.Control.OnPropertyChanged += new PropertyChangedHandler(Ascns.OnSubReportChanged);
        }

        internal static void CreateBarcode(ref ReportItem2 BarF, ref obtaDexControl Ctl)
        {
            BarF = new ReportItem2();
            // The barcode section supplies the seven settings groups that OnBarcodeChanged
            // compares against, plus its bounds.
            BarF.Barcode = new BarcodeSection(ref Ctl);
            BarF.ActiveControl = BarF.Barcode;
            BarF.Kind = ControlType.Barcode;
            Ctl.OnPropertyChanged += new PropertyChangedHandler(BarF.OnBarcodeChanged);
        }

        internal static void CreateChart(ref ReportItem2 Ascns, ref obtaDexControl Ctl)
        {
            Ascns = new ReportItem2();
            // OnChartChanged tracks only Position.
            Ascns.Chart = new ChartSection(ref Ctl);
            Ascns.ActiveControl = Ascns.Chart;
            Ascns.Kind = ControlType.Chart;
            Ctl.OnPropertyChanged += new PropertyChangedHandler(Ascns.OnChartChanged);
        }
        #endregion

        #region "RepField Class Property Changed events"

        /// <summary>
        /// TextBox Control changed event
        /// </summary>
        internal void OnTextBoxChanged(object sender, PropertyChangeArgs e)
        {
            // Each PropertyType maps to one flag field: Position to FillDefault, Text to
            // LineDefault and Style to StrokeDefault. Any other type is ignored. The label handler
            // uses the same mapping.
            if (e.PropertyType == ChangeSource.Position)
            {
                ReportItem2.UpdateFlags(ref this.Changes.FillDefault, e, this.TextBox.Bounds);
            }
            else if (e.PropertyType == ChangeSource.Text)
            {
                ReportItem2.UpdateFlags(ref this.Changes.LineDefault, e, this.TextBox.Format);
            }
            else if (e.PropertyType == ChangeSource.Style)
            {
                ReportItem2.UpdateFlags(ref this.Changes.StrokeDefault, e, this.TextBox.Colors);
            }
        }

        /// <summary>
        /// Label Control Changed event
        /// </summary>
        internal void OnLabelChanged(object sender, PropertyChangeArgs e)
        {
            // Same mapping as the text box, compared against the label's own bounds, format and
            // colours.
            if (e.PropertyType == ChangeSource.Position)
            {                
                ReportItem2.UpdateFlags(ref this.Changes.FillDefault, e, this.Label.Bounds);
            }
            else if (e.PropertyType == ChangeSource.Text)
            {
                ReportItem2.UpdateFlags(ref this.Changes.LineDefault, e, this.Label.Format);
            }
            else if (e.PropertyType == ChangeSource.Style)
            {
                ReportItem2.UpdateFlags(ref this.Changes.StrokeDefault, e, this.Label.Colors);
            }
        }

        /// <summary>
        /// Line Control changed event
        /// </summary>
        internal void OnLineChanged(object sender, PropertyChangeArgs e)
        {
            // Position goes to FillDefault as for the other kinds. LineStyle goes to
            // OpacityDefault and the endpoint group goes to RadiusDefault.
            if (e.PropertyType == ChangeSource.Position)
            {                
                ReportItem2.UpdateFlags(ref this.Changes.FillDefault, e, this.Line.Bounds);
            }
            else if (e.PropertyType == ChangeSource.LineStyle)
            {
                ReportItem2.UpdateFlags(ref this.Changes.OpacityDefault, e, this.Line.Style);
            }
            else if (e.PropertyType == ChangeSource.LineSegment)
            {
                // Endpoint changes are compared against Line.Geometry, the same segment that
                // BuildElements copies per column.
                ReportItem2.UpdateFlags(ref this.Changes.RadiusDefault, e, this.Line.Geometry);
            }
        }

        /// <summary>
        /// Picture Control changed event
        /// </summary>
        internal void OnPictureChanged(object sender, PropertyChangeArgs e)
        {
            if (e.PropertyType == ChangeSource.Position)
            {                
                ReportItem2.UpdateFlags(ref this.Changes.FillDefault, e, this.Picture.Bounds);
            }
            else if (e.PropertyType == ChangeSource.Picture)
            {
                // Picture changes go to AngleDefault and are compared against the picture's
                // Layout.
                ReportItem2.UpdateFlags(ref this.Changes.AngleDefault, e, this.Picture.Layout);
            }
        }

        /// <summary>
        /// CheckBox Control changed event
        /// </summary>
        internal void OnCheckBoxChanged(object sender, PropertyChangeArgs e)
        {
            // Read before the branches because two of them need the checkbox's sizes. The read
            // happens on every event, Style changes included.
            obtaDexCheckBox obtaDexChkB = this.CheckBox.Item.CheckBox;
            if (e.PropertyType == ChangeSource.Position)
            {                
                // UpdateFlags returns true only when a width or height comparison differed. A pure
                // move (Top, Left or Location) leaves the box flags unchanged.
                if (ReportItem2.UpdateFlags(ref this.Changes.FillDefault, e, this.CheckBox.Bounds))
                {
                    // Compares Binding's Box with DefSize and its TextBox with CheckSize, writing
                    // the Box and TextBox bits of HeightDefault.
                    ReportItem2.UpdateFlags(ref this.Changes.HeightDefault, this.CheckBox.Binding, obtaDexChkB.DefSize, obtaDexChkB.CheckSize);
                }
            }
            else if (e.PropertyType == ChangeSource.Style)
            {
                ReportItem2.UpdateFlags(ref this.Changes.StrokeDefault, e, this.CheckBox.Colors);
            }                
            else if (e.PropertyType == ChangeSource.CheckBoxLayout)
            {
                // Both calls write HeightDefault. The first updates the Box and TextBox bits. The
                // second updates the Text bit, and only when the change key is SourceFileKey.
                ReportItem2.UpdateFlags(ref this.Changes.HeightDefault, this.CheckBox.Binding, obtaDexChkB.DefSize, obtaDexChkB.CheckSize);
                ReportItem2.UpdateFlags(ref this.Changes.HeightDefault, e, this.CheckBox.Binding);
            }
        }

        internal void OnShapeChanged(object sender, PropertyChangeArgs e)
        {
            // Position goes to FillDefault, as it does for every kind that tracks it.
            if (e.PropertyType == ChangeSource.Position)
            {
                ReportItem2.UpdateFlags(ref this.Changes.FillDefault, e, this.Shape.Bounds);
            }
            else if (e.PropertyType == ChangeSource.Shape)
            {
                // Shape settings go to WidthDefault through the ShapeFlags overload.
                ReportItem2.UpdateFlags(ref this.Changes.WidthDefault, e, this.Shape.Style);
            }
        }

        internal void OnGenericChanged(object sender, PropertyChangeArgs e)
        {
            // Only CrossSection changes are tracked. They go into ExtraDefault through the border
            // overload, compared with the generic section's Style.
            if (e.PropertyType == ChangeSource.CrossSection)
            {
                ReportItem2.UpdateFlags(ref this.Changes.ExtraDefault, e, this.GenericControl.Style);
            }
        }

        internal void OnRichTextChanged(object sender, PropertyChangeArgs e)
        {
            if (e.PropertyType == ChangeSource.Position)
            {
                // Rich text tracks only position and colours, using the same fields as text boxes
                // and labels.
                ReportItem2.UpdateFlags(ref this.Changes.FillDefault, e, this.RichText.Bounds);
            }
            else if (e.PropertyType == ChangeSource.Style)
            {
                ReportItem2.UpdateFlags(ref this.Changes.StrokeDefault, e, this.RichText.Colors);
            }
        }

        /// <summary>
        /// Empty body: sub-report changes set no flags.
        /// </summary>
        internal void OnSubReportChanged(object sender, PropertyChangeArgs e)
        {
        }

        /// <summary>
        /// Each barcode change type routes to its own flag group, so flags from one group never
        /// affect another. The groups are the ones obtaDexBarcode sends: Appearance (colours),
        /// Bar (symbol settings), General (layout), Caption, CodeText, Supplement and Margin.
        /// </summary>
        internal void OnBarcodeChanged(object sender, PropertyChangeArgs e)
        {
            if (e.PropertyType == ChangeSource.Position)
            {
                // Position goes to FillDefault, as for every other kind. The six settings groups
                // below follow it.
                ReportItem2.UpdateFlags(ref this.Changes.FillDefault, e, this.Barcode.Bounds);
            }
            else if (e.PropertyType == ChangeSource.Appearance)
            {
                ReportItem2.UpdateFlags(ref this.Changes.StrokeDefault, e, this.Barcode.Colors);
            }
            else if (e.PropertyType == ChangeSource.Bar)
            {
                ReportItem2.UpdateFlags(ref this.Changes.GradientDefault, e, this.Barcode.Layout);
            }
            else if (e.PropertyType == ChangeSource.General)
            {
                // General changes are compared against Barcode.Barcode, a LayoutSettings value,
                // and recorded in DashDefault.
                ReportItem2.UpdateFlags(ref this.Changes.DashDefault, e, this.Barcode.Barcode);
            }
            else if (e.PropertyType == ChangeSource.Caption)
            {
                // Caption changes are compared against CaptionFormat and recorded in
                // CornerDefault.
                ReportItem2.UpdateFlags(ref this.Changes.CornerDefault, e, this.Barcode.CaptionFormat);
            }
            else if (e.PropertyType == ChangeSource.CodeText)
            {
                // Code-text changes are compared against CodeTextFormat and recorded in
                // StyleDefault.
                ReportItem2.UpdateFlags(ref this.Changes.StyleDefault, e, this.Barcode.CodeTextFormat);
            }
            else if (e.PropertyType == ChangeSource.Supplement)
            {
                // Supplement changes are compared against DigitSet and recorded in AlignDefault.
                ReportItem2.UpdateFlags(ref this.Changes.AlignDefault, e, this.Barcode.DigitSet);
            }
            else if (e.PropertyType == ChangeSource.Margin)
            {
                // Margin changes are compared against Margins and recorded in VisibleDefault.
                ReportItem2.UpdateFlags(ref this.Changes.VisibleDefault, e, this.Barcode.Margins);
            }
        }

        internal void OnChartChanged(object sender, PropertyChangeArgs e)
        {
            if (e.PropertyType == ChangeSource.Position)
            {
                // Charts track only position changes.
                ReportItem2.UpdateFlags(ref this.Changes.FillDefault, e, this.Chart.Bounds);
            }
        }

        /// <summary>
        /// Marks which of Top, Left, Width and Height differ from current, chosen by
        /// args.ObjPropertyType. A bit is set when the incoming value differs and cleared when it
        /// matches again, so changing a value and then restoring it leaves no flag. Returns true
        /// when a width or height comparison differed during this call. Any other key leaves the
        /// flags untouched and returns false.
        /// </summary>
        private static bool UpdateFlags(ref GeometryFlags flags, PropertyChangeArgs args, Bounds2 current)
        {
            bool sizeChanged = false;
            // args.Val is unboxed with a cast. A value boxed as another type, such as a double for
            // a float key, throws InvalidCastException, here and in every overload below.
            if (args.ObjPropertyType == ControlPropertyKey.TopKey)
            {
                if (current.Top != (float)args.Val)
                {
                    flags |= GeometryFlags.Top;
                }
                else if ((flags & GeometryFlags.Top) == GeometryFlags.Top)
                {
                    // Subtraction clears the bit only because the check above guarantees the bit
                    // is set. Subtracting an unset bit would change other bits. Every overload
                    // below relies on the same guard.
                    flags -= GeometryFlags.Top;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.LeftKey)
            {
                if (current.Left != (float)args.Val)
                {
                    flags |= GeometryFlags.Left;
                }
                else if ((flags & GeometryFlags.Left) == GeometryFlags.Left)
                {
                    flags -= GeometryFlags.Left;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.WidthKey)
            {
                // Width is compared against current.Right, and Height against current.Bottom. With
                // Right 150, an incoming width of 150 clears the Width bit. An incoming 140 sets
                // it and makes the method return true.
                if (current.Right != (float)args.Val)
                {
                    flags |= GeometryFlags.Width;
                    sizeChanged = true;
                }
                else if ((flags & GeometryFlags.Width) == GeometryFlags.Width)
                {
                    flags -= GeometryFlags.Width;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.HeightKey)
            {
                if (current.Bottom != (float)args.Val)
                {
                    flags |= GeometryFlags.Height;
                    sizeChanged = true;
                }
                else if ((flags & GeometryFlags.Height) == GeometryFlags.Height)
                {
                    flags -= GeometryFlags.Height;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.LocationKey)
            {
                // A location carries both coordinates, so Left and Top are judged separately. With
                // Left 10, Top 20 and a location of (10, 25), the Left bit is cleared if set and
                // the Top bit is set.
                PointF location = (PointF)args.Val;
                if (current.Left != location.X)
                {
                    flags |= GeometryFlags.Left;
                }
                else if ((flags & GeometryFlags.Left) == GeometryFlags.Left)
                {
                    flags -= GeometryFlags.Left;
                }

                if (current.Top != location.Y)
                {
                    flags |= GeometryFlags.Top;
                }
                else if ((flags & GeometryFlags.Top) == GeometryFlags.Top)
                {
                    flags -= GeometryFlags.Top;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.SizeKey)
            {
                // If either dimension differs, the method returns true, even when the other
                // dimension matches.
                SizeF size = (SizeF)args.Val;
                if (current.Right != size.Width)
                {
                    flags |= GeometryFlags.Width;
                    sizeChanged = true;
                }
                else if ((flags & GeometryFlags.Width) == GeometryFlags.Width)
                {
                    flags -= GeometryFlags.Width;
                }

                if (current.Bottom != size.Height)
                {
                    flags |= GeometryFlags.Height;
                    sizeChanged = true;
                }
                else if ((flags & GeometryFlags.Height) == GeometryFlags.Height)
                {
                    flags -= GeometryFlags.Height;
                }
            }
            return sizeChanged;
        }

        /// <summary>
        /// Sets or clears one of the Font, Text, Alignment, WordWrap or RightToLeft bits for a text
        /// change. It always returns false; the text, label and other callers ignore the result.
        /// </summary>
        private static bool UpdateFlags(ref ShapeLineDefaultType flags, PropertyChangeArgs args, TextStyle current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.FontKey)
            {
                if (current.Font != (Font)args.Val)
                {
                    flags |= ShapeLineDefaultType.Font;
                }
                else if ((flags & ShapeLineDefaultType.Font) == ShapeLineDefaultType.Font)
                {
                    flags -= ShapeLineDefaultType.Font;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.TextKey)
            {
                // string inequality compares contents, so an equal string held in a different
                // instance clears the Text bit.
                if (current.Text != (string)args.Val)
                {
                    flags |= ShapeLineDefaultType.Text;
                }
                else if ((flags & ShapeLineDefaultType.Text) == ShapeLineDefaultType.Text)
                {
                    flags -= ShapeLineDefaultType.Text;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.AlignmentKey)
            {
                if (current.Alignment != (ContentAlignment)args.Val)
                {
                    flags |= ShapeLineDefaultType.Alignment;
                }
                else if ((flags & ShapeLineDefaultType.Alignment) == ShapeLineDefaultType.Alignment)
                {
                    flags -= ShapeLineDefaultType.Alignment;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.WordWrapKey)
            {
                if (current.WordWrap != (bool)args.Val)
                {
                    flags |= ShapeLineDefaultType.WordWrap;
                }
                else if ((flags & ShapeLineDefaultType.WordWrap) == ShapeLineDefaultType.WordWrap)
                {
                    flags -= ShapeLineDefaultType.WordWrap;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.RightToLeftKey)
            {
                if (current.RightToLeft != (bool)args.Val)
                {
                    flags |= ShapeLineDefaultType.RightToLeft;
                }
                else if ((flags & ShapeLineDefaultType.RightToLeft) == ShapeLineDefaultType.RightToLeft)
                {
                    flags -= ShapeLineDefaultType.RightToLeft;
                }
            }

            return false;
        }

        /// <summary>
        /// BackColorKey is checked against current.Foreground and recorded under the Foreground
        /// bit. ForeColorKey is checked against current.Background and recorded under the
        /// Background bit. Code that reads these bits must use the same pairing.
        /// </summary>
        private static void UpdateFlags(ref ColorFlags flags, PropertyChangeArgs args, ColorPair current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.BackColorKey)
            {
                if (current.Foreground != (Color)args.Val)
                {
                    flags |= ColorFlags.Foreground;
                }
                else if ((flags & ColorFlags.Foreground) == ColorFlags.Foreground)
                {
                    flags -= ColorFlags.Foreground;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.ForeColorKey)
            {
                if (current.Background != (Color)args.Val)
                {
                    flags |= ColorFlags.Background;
                }
                else if ((flags & ColorFlags.Background) == ColorFlags.Background)
                {
                    flags -= ColorFlags.Background;
                }
            }
        }

        /// <summary>
        /// Tracks a line's style, colour and weight, one bit each. The weight is unboxed as float.
        /// </summary>
        private static void UpdateFlags(ref LineStyleFlags flags, PropertyChangeArgs args, LineSettings current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.LineStyleKey)
            {
                if (current.Style != (LineStyle)args.Val)
                {
                    flags |= LineStyleFlags.Style;
                }
                else if ((flags & LineStyleFlags.Style) == LineStyleFlags.Style)
                {
                    flags -= LineStyleFlags.Style;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.LineColorKey)
            {
                if (current.Color != (Color)args.Val)
                {
                    flags |= LineStyleFlags.Color;
                }
                else if ((flags & LineStyleFlags.Color) == LineStyleFlags.Color)
                {
                    flags -= LineStyleFlags.Color;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.LineWeightKey)
            {
                if (current.Weight != (float)args.Val)
                {
                    flags |= LineStyleFlags.Weight;
                }
                else if ((flags & LineStyleFlags.Weight) == LineStyleFlags.Weight)
                {
                    flags -= LineStyleFlags.Weight;
                }
            }
        }

        /// <summary>
        /// Tracks each of the four endpoint coordinates separately. Moving only the second end sets
        /// just the X2 and Y2 bits that differ.
        /// </summary>
        private static void UpdateFlags(ref LineElementFlags flags, PropertyChangeArgs args, LineSegment2 current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.X1Key)
            {
                if (current.X1 != (float)args.Val)
                {
                    flags |= LineElementFlags.X1;
                }
                else if ((flags & LineElementFlags.X1) == LineElementFlags.X1)
                {
                    flags -= LineElementFlags.X1;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.Y1Key)
            {
                if (current.Y1 != (float)args.Val)
                {
                    flags |= LineElementFlags.Y1;
                }
                else if ((flags & LineElementFlags.Y1) == LineElementFlags.Y1)
                {
                    flags -= LineElementFlags.Y1;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.X2Key)
            {
                if (current.X2 != (float)args.Val)
                {
                    flags |= LineElementFlags.X2;
                }
                else if ((flags & LineElementFlags.X2) == LineElementFlags.X2)
                {
                    flags -= LineElementFlags.X2;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.Y2Key)
            {
                if (current.Y2 != (float)args.Val)
                {
                    flags |= LineElementFlags.Y2;
                }
                else if ((flags & LineElementFlags.Y2) == LineElementFlags.Y2)
                {
                    flags -= LineElementFlags.Y2;
                }
            }
        }

        /// <summary>
        /// For pictures, BackColorKey is compared with the picture's Color, alongside alignment and
        /// size mode.
        /// </summary>
        private static void UpdateFlags(ref PictureFlags flags, PropertyChangeArgs args, PictureStyle current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.BackColorKey)
            {
                if (current.Color != (Color)args.Val)
                {
                    flags |= PictureFlags.Color;
                }
                else if ((flags & PictureFlags.Color) == PictureFlags.Color)
                {
                    flags -= PictureFlags.Color;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.PictureAlignmentKey)
            {
                if (current.Alignment != (PictureAlignment)args.Val)
                {
                    flags |= PictureFlags.Alignment;
                }
                else if ((flags & PictureFlags.Alignment) == PictureFlags.Alignment)
                {
                    flags -= PictureFlags.Alignment;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.SizeModeKey)
            {
                if (current.SizeMode != (SizeMode)args.Val)
                {
                    flags |= PictureFlags.SizeMode;
                }
                else if ((flags & PictureFlags.SizeMode) == PictureFlags.SizeMode)
                {
                    flags -= PictureFlags.SizeMode;
                }
            }
        }

        /// <summary>
        /// Uses the same three line keys as the line overload, plus ShapeStyleKey, all recorded in
        /// one ShapeFlags set.
        /// </summary>
        private static void UpdateFlags(ref ShapeFlags flags, PropertyChangeArgs args, ShapeSettings current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.LineStyleKey)
            {
                if (current.LineStyle != (LineStyle)args.Val)
                {
                    flags |= ShapeFlags.LineStyle;
                }
                else if ((flags & ShapeFlags.LineStyle) == ShapeFlags.LineStyle)
                {
                    flags -= ShapeFlags.LineStyle;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.LineColorKey)
            {
                if (current.LineColor != (Color)args.Val)
                {
                    flags |= ShapeFlags.LineColor;
                }
                else if ((flags & ShapeFlags.LineColor) == ShapeFlags.LineColor)
                {
                    flags -= ShapeFlags.LineColor;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.LineWeightKey)
            {
                if (current.LineWeight != (float)args.Val)
                {
                    flags |= ShapeFlags.LineWeight;
                }
                else if ((flags & ShapeFlags.LineWeight) == ShapeFlags.LineWeight)
                {
                    flags -= ShapeFlags.LineWeight;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.ShapeStyleKey)
            {
                if (current.Style != (ShapeStyle)args.Val)
                {
                    flags |= ShapeFlags.Style;
                }
                else if ((flags & ShapeFlags.Style) == ShapeFlags.Style)
                {
                    flags -= ShapeFlags.Style;
                }
            }

        }

        /// <summary>
        /// Tracks only the border line's style, colour and weight of a generic cross-section
        /// control. Other keys leave the flags unchanged.
        /// </summary>
        private static void UpdateFlags(ref BorderFlags flags, PropertyChangeArgs args, CrossSectionStyle current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.LineStyleKey)
            {
                if (current.LineStyle != (LineStyle)args.Val)
                {
                    flags |= BorderFlags.LineStyle;
                }
                else if ((flags & BorderFlags.LineStyle) == BorderFlags.LineStyle)
                {
                    flags -= BorderFlags.LineStyle;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.LineColorKey)
            {
                if (current.LineColor != (Color)args.Val)
                {
                    flags |= BorderFlags.LineColor;
                }
                else if ((flags & BorderFlags.LineColor) == BorderFlags.LineColor)
                {
                    flags -= BorderFlags.LineColor;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.LineWeightKey)
            {
                if (current.LineWeight != (float)args.Val)
                {
                    flags |= BorderFlags.LineWeight;
                }
                else if ((flags & BorderFlags.LineWeight) == BorderFlags.LineWeight)
                {
                    flags -= BorderFlags.LineWeight;
                }
            }

        }

        /// <summary>
        /// Not keyed by a change: every call compares both rectangles and sets or clears the Box
        /// and TextBox bits. RectangleF inequality compares position and size, so a box that moved
        /// by any amount sets Box.
        /// </summary>
        private static void UpdateFlags(ref BoundsFlags flags, PositionedText current, RectangleF box, RectangleF textBox)
        {
            if (current.Box != box)
            {
                flags |= BoundsFlags.Box;
            }
            else if ((flags & BoundsFlags.Box) == BoundsFlags.Box)
            {
                flags -= BoundsFlags.Box;
            }

            if (current.TextBox != textBox)
            {
                flags |= BoundsFlags.TextBox;
            }
            else if ((flags & BoundsFlags.TextBox) == BoundsFlags.TextBox)
            {
                flags -= BoundsFlags.TextBox;
            }
        }

        /// <summary>
        /// Only SourceFileKey is handled here. Its value is compared with current.Text as a string.
        /// </summary>
        private static void UpdateFlags(ref BoundsFlags flags, PropertyChangeArgs args, PositionedText current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.SourceFileKey)
            {
                if (current.Text != (string)args.Val)
                {
                    flags |= BoundsFlags.Text;
                }
                else if ((flags & BoundsFlags.Text) == BoundsFlags.Text)
                {
                    flags -= BoundsFlags.Text;
                }
            }
        }

        /// <summary>
        /// Covers auto-size, barcode type, orientation, graphics unit and both DPI values. DpiX and
        /// DpiY have separate bits, so changing one leaves the other's bit as it was.
        /// </summary>
        private static void UpdateFlags(ref BarcodeFlags flags, PropertyChangeArgs args, LayoutSettings current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.AutoSizeKey)
            {
                if (current.AutoSize != (bool)args.Val)
                {
                    flags |= BarcodeFlags.AutoSize;
                }
                else if ((flags & BarcodeFlags.AutoSize) == BarcodeFlags.AutoSize)
                {
                    flags -= BarcodeFlags.AutoSize;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.BarcodeTypeKey)
            {
                if (current.BarcodeType != (solroRio.DataReports.Barcodes.BarCodeType)args.Val)
                {
                    flags |= BarcodeFlags.BarcodeType;
                }
                else if ((flags & BarcodeFlags.BarcodeType) == BarcodeFlags.BarcodeType)
                {
                    flags -= BarcodeFlags.BarcodeType;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.OrientationKey)
            {
                if (current.Orientation != (solroRio.DataReports.Barcodes.Orientation)args.Val)
                {
                    flags |= BarcodeFlags.Orientation;
                }
                else if ((flags & BarcodeFlags.Orientation) == BarcodeFlags.Orientation)
                {
                    flags -= BarcodeFlags.Orientation;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.GraphicsUnitKey)
            {
                if (current.Unit != (GraphicsUnit)args.Val)
                {
                    flags |= BarcodeFlags.Unit;
                }
                else if ((flags & BarcodeFlags.Unit) == BarcodeFlags.Unit)
                {
                    flags -= BarcodeFlags.Unit;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.DpiXKey)
            {
                if (current.DpiX != (float)args.Val)
                {
                    flags |= BarcodeFlags.DpiX;
                }
                else if ((flags & BarcodeFlags.DpiX) == BarcodeFlags.DpiX)
                {
                    flags -= BarcodeFlags.DpiX;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.DpiYKey)
            {
                if (current.DpiY != (float)args.Val)
                {
                    flags |= BarcodeFlags.DpiY;
                }
                else if ((flags & BarcodeFlags.DpiY) == BarcodeFlags.DpiY)
                {
                    flags -= BarcodeFlags.DpiY;
                }
            }
        }

        /// <summary>
        /// Caption alignment, font, spacing and type each have their own bit. The spacing is
        /// unboxed as float.
        /// </summary>
        private static void UpdateFlags(ref BarcodeTextFlags flags, PropertyChangeArgs args, CaptionSettings current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.CaptionAlignmentKey)
            {
                if (current.CaptionAlignment != (solroRio.DataReports.Barcodes.TextAlignment)args.Val)
                {
                    flags |= BarcodeTextFlags.Alignment;
                }
                else if ((flags & BarcodeTextFlags.Alignment) == BarcodeTextFlags.Alignment)
                {
                    flags -= BarcodeTextFlags.Alignment;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.CaptionFontKey)
            {
                if (current.CaptionFont != (Font)args.Val)
                {
                    flags |= BarcodeTextFlags.Font;
                }
                else if ((flags & BarcodeTextFlags.Font) == BarcodeTextFlags.Font)
                {
                    flags -= BarcodeTextFlags.Font;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.CaptionSpaceKey)
            {
                if (current.CaptionSpace != (float)args.Val)
                {
                    flags |= BarcodeTextFlags.Space;
                }
                else if ((flags & BarcodeTextFlags.Space) == BarcodeTextFlags.Space)
                {
                    flags -= BarcodeTextFlags.Space;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.CaptionTypeKey)
            {
                if (current.CaptionType != (solroRio.DataReports.Barcodes.CaptionType)args.Val)
                {
                    flags |= BarcodeTextFlags.Type;
                }
                else if ((flags & BarcodeTextFlags.Type) == BarcodeTextFlags.Type)
                {
                    flags -= BarcodeTextFlags.Type;
                }
            }     
        }

        /// <summary>
        /// Bar-symbol settings each have their own bit in this set: bar height, the two checksum
        /// choices, the checksum switch, the FNC1 substitute, module, start/stop pair and
        /// wide/narrow ratio.
        /// </summary>
        private static void UpdateFlags(ref ShapeGradientDefaultType flags, PropertyChangeArgs args, BarcodeSettings current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.BarHeightKey)
            {
                if (current.BarHeight != (float)args.Val)
                {
                    flags |= ShapeGradientDefaultType.BarHeight;
                }
                else if ((flags & ShapeGradientDefaultType.BarHeight) == ShapeGradientDefaultType.BarHeight)
                {
                    flags -= ShapeGradientDefaultType.BarHeight;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.Code11CheckSumKey)
            {
                if (current.Code11CheckSum != (solroRio.DataReports.Barcodes.Code11CheckSum)args.Val)
                {
                    flags |= ShapeGradientDefaultType.Code11CheckSum;
                }
                else if ((flags & ShapeGradientDefaultType.Code11CheckSum) == ShapeGradientDefaultType.Code11CheckSum)
                {
                    flags -= ShapeGradientDefaultType.Code11CheckSum;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.EnableCheckSumKey)
            {
                if (current.EnableCheckSum != (bool)args.Val)
                {
                    flags |= ShapeGradientDefaultType.EnableCheckSum;
                }
                else if ((flags & ShapeGradientDefaultType.EnableCheckSum) == ShapeGradientDefaultType.EnableCheckSum)
                {
                    flags -= ShapeGradientDefaultType.EnableCheckSum;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.Fnc1SubstituteKey)
            {
                // The FNC1 substitute is compared as string contents, so an equal string restored
                // later clears the bit.
                if (current.Fnc1Substitute != (string)args.Val)
                {
                    flags |= ShapeGradientDefaultType.Fnc1Substitute;
                }
                else if ((flags & ShapeGradientDefaultType.Fnc1Substitute) == ShapeGradientDefaultType.Fnc1Substitute)
                {
                    flags -= ShapeGradientDefaultType.Fnc1Substitute;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.ModuleKey)
            {
                if (current.Module != (float)args.Val)
                {
                    flags |= ShapeGradientDefaultType.Module;
                }
                else if ((flags & ShapeGradientDefaultType.Module) == ShapeGradientDefaultType.Module)
                {
                    flags -= ShapeGradientDefaultType.Module;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.MsiCheckSumKey)
            {
                if (current.MsiCheckSum != (solroRio.DataReports.Barcodes.MSICheckSum)args.Val)
                {
                    flags |= ShapeGradientDefaultType.MsiCheckSum;
                }
                else if ((flags & ShapeGradientDefaultType.MsiCheckSum) == ShapeGradientDefaultType.MsiCheckSum)
                {
                    flags -= ShapeGradientDefaultType.MsiCheckSum;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.StartStopPairKey)
            {
                if (current.StartStopPair != (solroRio.DataReports.Barcodes.CodaBarStartStopPair)args.Val)
                {
                    flags |= ShapeGradientDefaultType.StartStopPair;
                }
                else if ((flags & ShapeGradientDefaultType.StartStopPair) == ShapeGradientDefaultType.StartStopPair)
                {
                    flags -= ShapeGradientDefaultType.StartStopPair;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.WideNarrowRatioKey)
            {
                if (current.WideNarrowRatio != (float)args.Val)
                {
                    flags |= ShapeGradientDefaultType.WideNarrowRatio;
                }
                else if ((flags & ShapeGradientDefaultType.WideNarrowRatio) == ShapeGradientDefaultType.WideNarrowRatio)
                {
                    flags -= ShapeGradientDefaultType.WideNarrowRatio;
                }
            }
        }

        /// <summary>
        /// Code-text alignment, symbol mode, font, spacing and visibility each have their own bit
        /// in CaptionFlags.
        /// </summary>
        private static void UpdateFlags(ref CaptionFlags flags, PropertyChangeArgs args, CodeTextSettings current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.CodeTextAlignmentKey)
            {
                if (current.CodeTextAlignment != (solroRio.DataReports.Barcodes.TextAlignment)args.Val)
                {
                    flags |= CaptionFlags.Alignment;
                }
                else if ((flags & CaptionFlags.Alignment) == CaptionFlags.Alignment)
                {
                    flags -= CaptionFlags.Alignment;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.CodeTextAsSymbolKey)
            {
                if (current.CodeTextAsSymbol != (bool)args.Val)
                {
                    flags |= CaptionFlags.AsSymbol;
                }
                else if ((flags & CaptionFlags.AsSymbol) == CaptionFlags.AsSymbol)
                {
                    flags -= CaptionFlags.AsSymbol;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.CodeTextFontKey)
            {
                if (current.CodeTextFont != (Font)args.Val)
                {
                    flags |= CaptionFlags.Font;
                }
                else if ((flags & CaptionFlags.Font) == CaptionFlags.Font)
                {
                    flags -= CaptionFlags.Font;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.CodeTextSpaceKey)
            {
                if (current.CodeTextSpace != (float)args.Val)
                {
                    flags |= CaptionFlags.Space;
                }
                else if ((flags & CaptionFlags.Space) == CaptionFlags.Space)
                {
                    flags -= CaptionFlags.Space;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.CodeTextVisibleKey)
            {
                if (current.CodeTextVisible != (bool)args.Val)
                {
                    flags |= CaptionFlags.Visible;
                }
                else if ((flags & CaptionFlags.Visible) == CaptionFlags.Visible)
                {
                    flags -= CaptionFlags.Visible;
                }
            }
        }

        /// <summary>
        /// The supplement kind, its text and its left padding are tracked with separate bits.
        /// </summary>
        private static void UpdateFlags(ref ShapeAlignDefaultType flags, PropertyChangeArgs args, SupplementSettings current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.UpcSupplementKey)
            {
                if (current.Supplement != (solroRio.DataReports.Barcodes.UPCSupplement)args.Val)
                {
                    flags |= ShapeAlignDefaultType.Supplement;
                }
                else if ((flags & ShapeAlignDefaultType.Supplement) == ShapeAlignDefaultType.Supplement)
                {
                    flags -= ShapeAlignDefaultType.Supplement;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.SupplementTextKey)
            {
                if (current.SupplementText != (string)args.Val)
                {
                    flags |= ShapeAlignDefaultType.SupplementText;
                }
                else if ((flags & ShapeAlignDefaultType.SupplementText) == ShapeAlignDefaultType.SupplementText)
                {
                    flags -= ShapeAlignDefaultType.SupplementText;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.SupplementLeftPadKey)
            {
                if (current.SupplementLeftPad != (float)args.Val)
                {
                    flags |= ShapeAlignDefaultType.LeftPad;
                }
                else if ((flags & ShapeAlignDefaultType.LeftPad) == ShapeAlignDefaultType.LeftPad)
                {
                    flags -= ShapeAlignDefaultType.LeftPad;
                }
            }
        }

        /// <summary>
        /// Margin keys map one-to-one by side onto ImageFlags bits. A left margin of 5 against an
        /// incoming 5 clears Left if it was set.
        /// </summary>
        private static void UpdateFlags(ref ImageFlags flags, PropertyChangeArgs args, EdgeInsets current)
        {
            if (args.ObjPropertyType == ControlPropertyKey.LeftMarginKey)
            {
                if (current.Left != (float)args.Val)
                {
                    flags |= ImageFlags.Left;
                }
                else if ((flags & ImageFlags.Left) == ImageFlags.Left)
                {
                    flags -= ImageFlags.Left;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.TopMarginKey)
            {
                if (current.Top != (float)args.Val)
                {
                    flags |= ImageFlags.Top;
                }
                else if ((flags & ImageFlags.Top) == ImageFlags.Top)
                {
                    flags -= ImageFlags.Top;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.RightMarginKey)
            {
                if (current.Right != (float)args.Val)
                {
                    flags |= ImageFlags.Right;
                }
                else if ((flags & ImageFlags.Right) == ImageFlags.Right)
                {
                    flags -= ImageFlags.Right;
                }
            }
            else if (args.ObjPropertyType == ControlPropertyKey.BottomMarginKey)
            {
                if (current.Bottom != (float)args.Val)
                {
                    flags |= ImageFlags.Bottom;
                }
                else if ((flags & ImageFlags.Bottom) == ImageFlags.Bottom)
                {
                    flags -= ImageFlags.Bottom;
                }
            }

        }

        #endregion

    }

    /// <summary>
    /// Holds the items of one report section with its layout context, and expands them into columns
    /// for multi-column detail sections. Elements and TextBoxes start at the control count passed
    /// to the constructor. Afterwards they can only shrink, because Array.Copy cannot read past the
    /// old length.
    /// </summary>
    internal class ReportSection
    {
        #region "Declaration Part"

        /// <summary>
        /// Layout data for the section. The constructor and Resize create its Record list anew, and
        /// ApplyColumns resizes it.
        /// </summary>
        internal SectionLayout Context;
        internal ReportItem2[] Elements;
        internal TextBoxSection[] TextBoxes;
        /// <summary>
        /// False after construction. Nothing in this class sets it to true.
        /// </summary>
        internal bool IsLaidOut;
        internal ControlState[] Items;
        /// <summary>
        /// Stays -1 until ApplyColumns finds a multi-column detail section. After that it holds the
        /// configured column count.
        /// </summary>
        internal int ColumnCount;
        internal ReportItem2[] Controls;

        #endregion

        #region "Constructors"

        internal ReportSection(ref Section section, int count)
        {
            // Record starts with capacity count, matching Elements and TextBoxes.
            Context = new SectionLayout(ref section);
            Context.Record = new ControlList(count);
            Elements = new ReportItem2[count];
            TextBoxes = new TextBoxSection[count];
            IsLaidOut = false;
            this.ColumnCount = -1;
        }
        #endregion

        #region "Subroutine"

        /// <summary>
        /// Recreates Record at the new size rather than resizing it, then trims Elements. count
        /// must not exceed the current length of Elements, or Array.Copy throws ArgumentException.
        /// </summary>
        internal void Resize(int count)
        {
            Context.Record = new ControlList(count);
            this.ResizeElements(count);
        }

        /// <summary>
        /// Keeps the first count text boxes. A count of zero returns an empty array directly. A
        /// count larger than the current array makes Array.Copy throw ArgumentException.
        /// </summary>
        internal void ResizeTextBoxes(int count)
        {
            if (count == 0)
            {
                TextBoxes = new TextBoxSection[] { };
                return;
            }

            TextBoxSection[] temTextBoxes = TextBoxes;
            TextBoxes = new TextBoxSection[count];

            Array.Copy(temTextBoxes, TextBoxes, count);

        }

        /// <summary>
        /// Only a detail section with more than one column and at least one element is expanded. In
        /// every other case nothing changes and ColumnCount keeps its value.
        /// </summary>
        internal void ApplyColumns(float width)
        {
            SectionInfo info = Context.Info;
            int _c = Elements.Length;
            if (info.SectionType == SectionType.Detail && info.DetailSection.MultiColumn.ColumnCount > 1 && _c > 0)
            {
                this.ColumnCount = info.DetailSection.MultiColumn.ColumnCount;
                // The column stride is the column width plus the spacing. Width 200 and spacing 10
                // give offsets 0, 210 and 420 for three columns.
                width += info.DetailSection.MultiColumn.ColumnSpacing;
                for (int j = 0; j < _c; ++j)
                {
                    // Every slot of Elements must hold an item, because each one is dereferenced
                    // here.
                    Elements[j].BuildElements(this.ColumnCount, width);
                }
                // Record grows to one entry per element per column. Four elements and three
                // columns give 4 + 4 * 2 = 12.
                Context.Record.Resize(_c + (_c * (this.ColumnCount - 1)));
            }
        }

        private void ResizeElements(int count)
        {
            // Copies the first count items into a new array. count must be at most the current
            // length.
            ReportItem2[] AsRprts = Elements;
            Elements = new ReportItem2[count];
            Array.Copy(AsRprts, Elements, count);
        }

        #endregion
    }

    /// <summary>
    /// A fixed-capacity list of sections. Add fills slots in order, and Compact trims the array to
    /// the number of sections added.
    /// </summary>
    internal class ReportSectionCollection : System.Collections.IEnumerable
    {
        #region "Declaration Part"

        private ReportSection[] RC;
        private int count;
        #endregion

        #region "Property"

        internal ReportSection this[int i]
        {
            get
            {
                // Indexes the backing array rather than the added range. Before Compact, an index
                // from Count up to the capacity returns null instead of throwing.
                return RC[i];
            }
        }

        internal int Count
        {
            get
            {
                return count;
            }
        }
        #endregion

        #region "Constructors"

        internal ReportSectionCollection(int size)
        {
            RC = new ReportSection[size];
            count = 0;
        }
        #endregion

        #region "Methods"

        internal void Add(ReportSection ObjRC)
        {
            // There is no capacity check: an Add past the size given to the constructor throws
            // IndexOutOfRangeException. After Compact the capacity equals Count, so any further
            // Add throws.
            RC[count] = ObjRC;
            count++;
        }

        internal void Compact()
        {
            // Shrinks the backing array to exactly Count entries, so indexing and enumeration then
            // cover only added sections.
            ReportSection[] temRptCol = RC;
            RC = new ReportSection[count];
            Array.Copy(temRptCol, RC, count);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            // Walks the whole backing array, so before Compact the unused slots come back as null
            // entries.
            return RC.GetEnumerator();
        }
        #endregion
    }
}
