/*
 * Tracks which design-time properties of each report control have changed, and holds a few small
 * containers used during layout and rendering. Each Control_* factory wraps a source control in a
 * typed ControlBase_* snapshot, stores it in its typed field and in ControlBase, and subscribes
 * the matching handler to a BoundChanged event. Each handler picks the ControlBounds group for the
 * event's BoundType and calls a SetBoundChanged overload. That overload sets a bit when the
 * incoming value differs from the snapshot and clears it when the value matches again.
 * ControlBase_Label.Evaluate reads such flag groups to decide whether to rebuild a group from the
 * live label or reuse the snapshot. ControlArray is a fixed-capacity list of ControlBase with
 * index sorting; ControlSpecs and TextLine hold layout values.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using solroRio.DataReports.Barcodes;

namespace solroRio.DataReports
{
    /// <summary>
    /// Pairs one source control with its design-time snapshot and a set of change flags. Each
    /// factory fills exactly one typed ControlBase_* field and points ControlBase at that same
    /// object, so callers can work with the control without knowing its kind. The remaining typed
    /// fields stay null, which is why each handler reads only the typed field of its own kind.
    /// </summary>
    internal class Control
    {
        /// <summary>
        /// Tells which typed field the factory filled; code that reads a typed field should check
        /// this first, since every other typed field is null.
        /// </summary>
        internal ControlType ControlType;
        internal int DetailIndex;
        /// <summary>
        /// The same object as the filled typed field, held as the base type for code that only
        /// needs the common members.
        /// </summary>
        internal ControlBase ControlBase;
        internal ControlBase_TextBox ControlBaseTextBox;
        internal ControlBase_Label ControlBaseLabel;
        internal ControlBase_Line ControlBaseLine;
        internal ControlBase_CheckBox ControlBaseCheckBox;
        internal ControlBase_Picture ControlBasePicture;
        internal ControlBase_Shape ControlBaseShape;
        /// <summary>
        /// Page breaks carry only the common ControlBase data, so this field is typed as the base
        /// class rather than a subclass.
        /// </summary>
        internal ControlBase ControlBasePageBreak;
        internal ControlBase_RichTextField ControlBaseRichTextField;
        internal ControlBase_SubReport ControlBaseSubReport;
        internal ControlBase_Barcode ControlBaseBarcode;
        internal ControlBase_Chart ControlBaseChart;
        /// <summary>
        /// One flags value per property group (Bounds, Font, CharacterColors, Line and so on). Each
        /// handler updates only the group named by the event's BoundType, passing the field by ref
        /// so the bits are written in place; Evaluate treats a nonzero group as changed.
        /// </summary>
        internal ControlBounds ControlBounds;

        /// <summary>
        /// ControlBounds is created here so every factory-built Control has its flag groups ready
        /// before the first BoundChanged event arrives; none of the factories set it themselves.
        /// </summary>
        internal Control()
        {
            ControlBounds = new ControlBounds();
        }

        /// <summary>
        /// Replaces b with a new Control built around c. The snapshot reflects c at this moment, so
        /// later edits to c appear only as flag bits, never in the snapshot itself. The handler is
        /// subscribed last, after ControlBaseTextBox is assigned, because the handler reads that
        /// field. c's event list then holds a delegate to b, so b keeps receiving events for as
        /// long as c raises them; c itself is not reassigned.
        /// </summary>
        internal static void Control_TextBox(ref Control b, ref obtaDexControl c)
        {
            b = new Control();
            b.ControlBaseTextBox = new ControlBase_TextBox(ref c);
            b.ControlBase = b.ControlBaseTextBox;
            b.ControlType = ControlType.TextBox;
            c.BoundChanged += new BoundEventHandler(b.TextBoxBoundChanged);
        }

        /// <summary>
        /// Same pattern as Control_TextBox. The ControlBase_Label constructor casts c to
        /// obtaDexLabel, so another kind of control throws InvalidCastException, and by then b has
        /// already been replaced by an empty Control.
        /// </summary>
        internal static void Control_Label(ref Control b, ref obtaDexControl c)
        {
            b = new Control();
            b.ControlBaseLabel = new ControlBase_Label(ref c);
            b.ControlBase = b.ControlBaseLabel;
            b.ControlType = ControlType.Label;
            c.BoundChanged += new BoundEventHandler(b.LabelBoundChanged);
        }

        internal static void Control_Line(ref Control b, ref obtaDexControl c)
        {
            b = new Control();
            b.ControlBaseLine = new ControlBase_Line(ref c);
            b.ControlBase = b.ControlBaseLine;
            b.ControlType = ControlType.Line;
            // Line events are tracked in three groups: overall bounds, line styling, and the
            // endpoint coordinates.
            c.BoundChanged += new BoundEventHandler(b.LineBoundChanged);
        }

        internal static void Control_Picture(ref Control b, ref obtaDexControl c)
        {
            b = new Control();
            b.ControlBasePicture = new ControlBase_Picture(ref c);
            b.ControlBase = b.ControlBasePicture;
            b.ControlType = ControlType.Picture;
            // Picture events touch only the Bounds and PictureColor groups of ControlBounds.
            c.BoundChanged += new BoundEventHandler(b.PictureBoundChanged);
        }

        internal static void Control_CheckBox(ref Control b, ref obtaDexControl c)
        {
            b = new Control();
            b.ControlBaseCheckBox = new ControlBase_CheckBox(ref c);
            b.ControlBase = b.ControlBaseCheckBox;
            b.ControlType = ControlType.CheckBox;
            // The checkbox handler reads ControlBaseCheckBox.Source, so Source must be set by the
            // ControlBase_CheckBox constructor before any event fires.
            c.BoundChanged += new BoundEventHandler(b.CheckBoxBoundChanged);
        }

        internal static void Control_Shape(ref Control b, ref obtaDexControl c)
        {
            b = new Control();
            b.ControlBaseShape = new ControlBase_Shape(ref c);
            b.ControlBase = b.ControlBaseShape;
            b.ControlType = ControlType.Shape;
            // Shape events touch only the Bounds and ShapeWidth groups.
            c.BoundChanged += new BoundEventHandler(b.ShapeBoundChanged);
        }

        /// <summary>
        /// Unlike the other factories, this one subscribes to no event, so a page break's
        /// ControlBounds keeps the values its constructor gave it and is never updated from the
        /// source.
        /// </summary>
        internal static void Control_PageBreak(ref Control b, ref obtaDexControl c)
        {
            b = new Control();
            b.ControlBasePageBreak = new ControlBase(ref c);
            b.ControlBase = b.ControlBasePageBreak;
            b.ControlType = ControlType.PageBreak;
        }

        /// <summary>
        /// Takes an already built ControlBase_RichTextField instead of a source control, so b
        /// stores the caller's object rather than a fresh snapshot. The subscription goes through
        /// c.Details.BoundChanged, so c.Details must be non-null here; the ref on c is not used to
        /// replace it.
        /// </summary>
        internal static void Control_RichTextField(ref Control b, ref ControlBase_RichTextField c)
        {
            b = new Control();
            b.ControlBaseRichTextField = c;
            b.ControlBase = b.ControlBaseRichTextField;
            b.ControlType = ControlType.RichTextField;
            c.Details.BoundChanged += new BoundEventHandler(b.RichTextFieldBoundChanged);
        }

        /// <summary>
        /// Same sharing as Control_RichTextField: b.ControlBaseSubReport is the caller's object,
        /// and the subscription is made on c.Details.
        /// </summary>
        internal static void Control_SubReport(ref Control b, ref ControlBase_SubReport c)
        {
            b = new Control();
            b.ControlBaseSubReport = c;
            b.ControlBase = b.ControlBaseSubReport;
            b.ControlType = ControlType.SubReport;
            c.Details.BoundChanged += new BoundEventHandler(b.SubReportBoundChanged);
        }

        internal static void Control_Barcode(ref Control b, ref obtaDexControl c)
        {
            b = new Control();
            b.ControlBaseBarcode = new ControlBase_Barcode(ref c);
            b.ControlBase = b.ControlBaseBarcode;
            b.ControlType = ControlType.Barcode;
            // Barcode events can reach eight different flag groups; see BarcodeBoundChanged for
            // the routing.
            c.BoundChanged += new BoundEventHandler(b.BarcodeBoundChanged);
        }

        internal static void Control_Chart(ref Control b, ref obtaDexControl c)
        {
            b = new Control();
            b.ControlBaseChart = new ControlBase_Chart(ref c);
            b.ControlBase = b.ControlBaseChart;
            b.ControlType = ControlType.Chart;
            c.BoundChanged += new BoundEventHandler(b.ChartBoundChanged);
        }


        /// <summary>
        /// Routes each event to one flag group by BoundType: geometry against BoundData, font and
        /// text properties against TextData, colours against CharacterColorData; any other
        /// BoundType is ignored. Example: a Font event with Axis Text and a value that differs from
        /// TextData.Text sets TextDataBoundChanged.Text in ControlBounds.Font, and a later event
        /// restoring the original text clears it again.
        /// </summary>
        internal void TextBoxBoundChanged(object sender, BoundEventArgs e)
        {
            if (e.BoundType == BoundType.Bound)
            {
                SetBoundChanged(ref ControlBounds.Bounds, e, ControlBaseTextBox.BoundData);
            }
            else if (e.BoundType == BoundType.Font)
            {
                SetBoundChanged(ref ControlBounds.Font, e, ControlBaseTextBox.TextData);
            }
            else if (e.BoundType == BoundType.CharacterColors)
            {
                SetBoundChanged(ref ControlBounds.CharacterColors, e, ControlBaseTextBox.CharacterColorData);
            }
        }

        /// <summary>
        /// Same routing as TextBoxBoundChanged, checked against the label's snapshot.
        /// ControlBase_Label.Evaluate reads flag groups of this shape (Bounds, Font,
        /// CharacterColors) from its pc argument.
        /// </summary>
        internal void LabelBoundChanged(object sender, BoundEventArgs e)
        {
            if (e.BoundType == BoundType.Bound)
            {
                SetBoundChanged(ref ControlBounds.Bounds, e, ControlBaseLabel.BoundData);
            }
            else if (e.BoundType == BoundType.Font)
            {
                SetBoundChanged(ref ControlBounds.Font, e, ControlBaseLabel.TextData);
            }
            else if (e.BoundType == BoundType.CharacterColors)
            {
                SetBoundChanged(ref ControlBounds.CharacterColors, e, ControlBaseLabel.CharacterColorData);
            }

        }

        /// <summary>
        /// Three groups are used here: Bound for the box, Line for colour, style and width against
        /// LineData, and LinePoints for the two endpoints. An endpoint change arrives on its own
        /// axis (X1, Y1, X2 or Y2), so moving one end of a line sets only that coordinate's bit.
        /// </summary>
        internal void LineBoundChanged(object sender, BoundEventArgs e)
        {
            if (e.BoundType == BoundType.Bound)
            {
                SetBoundChanged(ref ControlBounds.Bounds, e, ControlBaseLine.BoundData);
            }
            else if (e.BoundType == BoundType.Line)
            {
                SetBoundChanged(ref ControlBounds.Line, e, ControlBaseLine.LineData);
            }
            else if (e.BoundType == BoundType.LinePoints)
            {
                SetBoundChanged(ref ControlBounds.LinePoints, e, ControlBaseLine.LinePoints);
            }
        }

        /// <summary>
        /// Besides geometry, the PictureColor group compares ForeColor, PictureAlignment and
        /// SizeMode against the ControlBasePicture.PictureColor snapshot.
        /// </summary>
        internal void PictureBoundChanged(object sender, BoundEventArgs e)
        {
            if (e.BoundType == BoundType.Bound)
            {
                SetBoundChanged(ref ControlBounds.Bounds, e, ControlBasePicture.BoundData);
            }
            else if (e.BoundType == BoundType.PictureColor)
            {
                SetBoundChanged(ref ControlBounds.PictureColor, e, ControlBasePicture.PictureColor);
            }
        }

        /// <summary>
        /// The ShapeWidth group covers line style, line width, line colour and shape style, all
        /// compared against the ControlBaseShape.ShapeWidth snapshot.
        /// </summary>
        internal void ShapeBoundChanged(object sender, BoundEventArgs e)
        {
            if (e.BoundType == BoundType.Bound)
            {
                SetBoundChanged(ref ControlBounds.Bounds, e, ControlBaseShape.BoundData);
            }
            else if (e.BoundType == BoundType.ShapeWidth)
            {
                SetBoundChanged(ref ControlBounds.ShapeWidth, e, ControlBaseShape.ShapeWidth);
            }
        }

        internal void CheckBoxBoundChanged(object sender, BoundEventArgs e)
        {
            // cbd supplies the checked and unchecked rectangles that are compared against the
            // CheckedBoundData snapshot in the Bound and BoxChecked branches below.
            obtaDexCheckBox cbd = ControlBaseCheckBox.Source.CheckBox;

            if (e.BoundType == BoundType.Bound)
            {
                // The box rectangles are rechecked only when SetBoundChanged reports a width or
                // height difference; a move on Left, Top or Point returns false and skips them.
                // Example: Width going from 100 to 120 sets the Width bit, returns true, and then
                // both rectangles are compared.
                if (SetBoundChanged(ref ControlBounds.Bounds, e, ControlBaseCheckBox.BoundData))
                    SetBoundChanged(ref ControlBounds.BoxChecked, ControlBaseCheckBox.CheckedBoundData, cbd.CheckedBounds, cbd.UncheckedBounds);
            }
            else if (e.BoundType == BoundType.CharacterColors)
            {
                SetBoundChanged(ref ControlBounds.CharacterColors, e, ControlBaseCheckBox.CharacterColorData);
            }
            else if (e.BoundType == BoundType.BoxChecked)
            {
                // A BoxChecked event updates the same flag group twice: first the rectangle
                // comparison, then the caption comparison for Axis Caption. Each call touches only
                // its own bits, so the two calls do not interfere with each other.
                SetBoundChanged(ref ControlBounds.BoxChecked, ControlBaseCheckBox.CheckedBoundData, cbd.CheckedBounds, cbd.UncheckedBounds);
                SetBoundChanged(ref ControlBounds.BoxChecked, e, ControlBaseCheckBox.CheckedBoundData);
            }
        }

        /// <summary>
        /// Compares against ControlBaseRichTextField, which is the object the caller handed to
        /// Control_RichTextField, so the comparisons use whatever that object currently holds.
        /// </summary>
        internal void RichTextFieldBoundChanged(object sender, BoundEventArgs e)
        {
            if (e.BoundType == BoundType.Bound)
            {
                SetBoundChanged(ref ControlBounds.Bounds, e, ControlBaseRichTextField.BoundData);
            }
            else if (e.BoundType == BoundType.CharacterColors)
            {
                SetBoundChanged(ref ControlBounds.CharacterColors, e, ControlBaseRichTextField.CharacterColorData);
            }
        }

        internal void SubReportBoundChanged(object sender, BoundEventArgs e)
        {

        }

        /// <summary>
        /// One branch per BoundType, each comparing against its own snapshot object inside
        /// ControlBaseBarcode. CharacterColors is checked against ColorData here, not against a
        /// CharacterColorData field.
        /// </summary>
        internal void BarcodeBoundChanged(object sender, BoundEventArgs e)
        {
            if (e.BoundType == BoundType.Bound)
            {
                SetBoundChanged(ref ControlBounds.Bounds, e, ControlBaseBarcode.BoundData);
            }
            else if (e.BoundType == BoundType.CharacterColors)
            {
                SetBoundChanged(ref ControlBounds.CharacterColors, e, ControlBaseBarcode.ColorData);
            }
            else if (e.BoundType == BoundType.BarcodeChecksum)
            {
                SetBoundChanged(ref ControlBounds.BarcodeChecksum, e, ControlBaseBarcode.ChecksumData);
            }
            else if (e.BoundType == BoundType.BarcodeLayout)
            {
                SetBoundChanged(ref ControlBounds.BarcodeLayout, e, ControlBaseBarcode.BarcodeData);
            }
            else if (e.BoundType == BoundType.BarcodeCaption)
            {
                SetBoundChanged(ref ControlBounds.BarcodeCaption, e, ControlBaseBarcode.CaptionData);
            }
            else if (e.BoundType == BoundType.BarcodeTitle)
            {
                SetBoundChanged(ref ControlBounds.BarcodeTitle, e, ControlBaseBarcode.TitleData);
            }
            else if (e.BoundType == BoundType.BarcodeSupplement)
            {
                SetBoundChanged(ref ControlBounds.BarcodeSupplement, e, ControlBaseBarcode.SupplementData);
            }
            else if (e.BoundType == BoundType.BarcodeMargins)
            {
                SetBoundChanged(ref ControlBounds.BarcodeMargins, e, ControlBaseBarcode.MarginsData);
            }
        }

        /// <summary>
        /// Charts track geometry only; events with any other BoundType leave ControlBounds
        /// untouched.
        /// </summary>
        internal void ChartBoundChanged(object sender, BoundEventArgs e)
        {
            if (e.BoundType == BoundType.Bound)
            {
                SetBoundChanged(ref ControlBounds.Bounds, e, ControlBaseChart.BoundData);
            }
        }

        /// <summary>
        /// Updates one bit per coordinate, setting it when the event value differs from the
        /// snapshot and clearing it when they match again. The Point and Size axes carry a PointF
        /// or SizeF and update two bits at once. It returns true only when Width or Height was
        /// found different, which CheckBoxBoundChanged uses to decide whether to recheck the box
        /// rectangles; moves and matching values return false. e.Value must box exactly the type
        /// cast here (float, PointF or SizeF), or unboxing throws InvalidCastException.
        /// </summary>
        private static bool SetBoundChanged(ref BoundChanged boundchanged, BoundEventArgs e, ControlBase_Bounds bounddata)
        {
            bool ret = false;

            if (e.Axis == BoundAxis.Left)
            {
                // The float comparison is exact, so 10.0f against 10.000001f counts as a change.
                if (bounddata.Left != (float)e.Value)
                {
                    boundchanged = boundchanged | DataReports.BoundChanged.Left;
                }
                else
                {
                    // XOR toggles a bit, so it is guarded by this test, which keeps an already
                    // clear bit clear. Example: with flags Left|Top and Left matching again, the
                    // result is Top; without the test, a clear Left would be switched on.
                    if ((boundchanged & DataReports.BoundChanged.Left) ==
                        DataReports.BoundChanged.Left)
                    {
                        boundchanged = boundchanged ^ DataReports.BoundChanged.Left;
                    }
                }
            }
            else if (e.Axis == BoundAxis.Top)
            {
                if (bounddata.Top != (float)e.Value)
                {
                    boundchanged = boundchanged | DataReports.BoundChanged.Top;
                }
                else
                {
                    if ((boundchanged & DataReports.BoundChanged.Top) ==
                        DataReports.BoundChanged.Top)
                    {
                        boundchanged = boundchanged ^ DataReports.BoundChanged.Top;
                    }
                }
            }
            else if (e.Axis == BoundAxis.Width)
            {
                if (bounddata.Width != (float)e.Value)
                {
                    boundchanged = boundchanged | DataReports.BoundChanged.Width;
                    ret = true;
                }
                else
                {
                    if ((boundchanged & DataReports.BoundChanged.Width) ==
                        DataReports.BoundChanged.Width)
                    {
                        boundchanged = boundchanged ^ DataReports.BoundChanged.Width;
                    }
                }
            }
            else if (e.Axis == BoundAxis.Height)
            {
                if (bounddata.Height != (float)e.Value)
                {
                    boundchanged = boundchanged | DataReports.BoundChanged.Height;
                    ret = true;
                }
                else
                {
                    if ((boundchanged & DataReports.BoundChanged.Height) ==
                        DataReports.BoundChanged.Height)
                    {
                        boundchanged = boundchanged ^ DataReports.BoundChanged.Height;
                    }
                }
            }
            else if (e.Axis == BoundAxis.Point)
            {
                // A Point event carries both coordinates, and each is compared separately: X
                // against Left, Y against Top. Example: snapshot (5, 8) with p = (5, 12) clears
                // Left and sets Top, and ret stays false.
                PointF p = (PointF)e.Value;
                if (bounddata.Left != p.X)
                {
                    boundchanged = boundchanged | DataReports.BoundChanged.Left;
                }
                else
                {
                    if ((boundchanged & DataReports.BoundChanged.Left) ==
                        DataReports.BoundChanged.Left)
                    {
                        boundchanged = boundchanged ^ DataReports.BoundChanged.Left;
                    }
                }
                if (bounddata.Top != p.Y)
                {
                    boundchanged = boundchanged | DataReports.BoundChanged.Top;
                }
                else
                {
                    if ((boundchanged & DataReports.BoundChanged.Top) ==
                        DataReports.BoundChanged.Top)
                    {
                        boundchanged = boundchanged ^ DataReports.BoundChanged.Top;
                    }
                }
            }
            else if (e.Axis == BoundAxis.Size)
            {
                // Either dimension differing makes ret true. Example: snapshot 100 by 40 with s =
                // 100 by 50 clears Width, sets Height and returns true.
                SizeF s = (SizeF)e.Value;
                if (bounddata.Width != s.Width)
                {
                    boundchanged = boundchanged | DataReports.BoundChanged.Width;
                    ret = true;
                }
                else
                {
                    if ((boundchanged & DataReports.BoundChanged.Width) ==
                        DataReports.BoundChanged.Width)
                    {
                        boundchanged = boundchanged ^ DataReports.BoundChanged.Width;
                    }
                }
                if (bounddata.Height != s.Height)
                {
                    boundchanged = boundchanged | DataReports.BoundChanged.Height;
                    ret = true;
                }
                else
                {
                    if ((boundchanged & DataReports.BoundChanged.Height) ==
                        DataReports.BoundChanged.Height)
                    {
                        boundchanged = boundchanged ^ DataReports.BoundChanged.Height;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Compares one text property per event, chosen by e.Axis: font, text, alignment, word wrap
        /// or reading direction. Any other axis changes nothing. It returns false in every case.
        /// </summary>
        private static bool SetBoundChanged(ref TextDataBoundChanged boundchanged, BoundEventArgs e, ControlBase_TextData bounddata)
        {
            if (e.Axis == BoundAxis.Font)
            {
                if (bounddata.Font != (Font)e.Value)
                {
                    boundchanged = boundchanged | TextDataBoundChanged.Font;
                }
                else
                {
                    if ((boundchanged & TextDataBoundChanged.Font) ==
                        TextDataBoundChanged.Font)
                    {
                        boundchanged = boundchanged ^ TextDataBoundChanged.Font;
                    }
                }
            }
            else if (e.Axis == BoundAxis.Text)
            {
                // String inequality compares contents, so a different string instance with the
                // same characters counts as unchanged, while a null snapshot against a non-null
                // value counts as changed.
                if (bounddata.Text != (String)e.Value)
                {
                    boundchanged = boundchanged | TextDataBoundChanged.Text;
                }
                else
                {
                    if ((boundchanged & TextDataBoundChanged.Text) ==
                        TextDataBoundChanged.Text)
                    {
                        boundchanged = boundchanged ^ TextDataBoundChanged.Text;
                    }
                }
            }
            else if (e.Axis == BoundAxis.TextAlign)
            {
                if (bounddata.TextAlign != (ContentAlignment)e.Value)
                {
                    boundchanged = boundchanged | TextDataBoundChanged.TextAlign;
                }
                else
                {
                    if ((boundchanged & TextDataBoundChanged.TextAlign) ==
                        TextDataBoundChanged.TextAlign)
                    {
                        boundchanged = boundchanged ^ TextDataBoundChanged.TextAlign;
                    }
                }
            }
            else if (e.Axis == BoundAxis.WordWrap)
            {
                if (bounddata.WordWrap != (bool)e.Value)
                {
                    boundchanged = boundchanged | TextDataBoundChanged.WordWrap;
                }
                else
                {
                    if ((boundchanged & TextDataBoundChanged.WordWrap) ==
                        TextDataBoundChanged.WordWrap)
                    {
                        boundchanged = boundchanged ^ TextDataBoundChanged.WordWrap;
                    }
                }
            }
            else if (e.Axis == BoundAxis.RightToLeft)
            {
                if (bounddata.RightToLeft != (bool)e.Value)
                {
                    boundchanged = boundchanged | TextDataBoundChanged.RightToLeft;
                }
                else
                {
                    if ((boundchanged & TextDataBoundChanged.RightToLeft) ==
                        TextDataBoundChanged.RightToLeft)
                    {
                        boundchanged = boundchanged ^ TextDataBoundChanged.RightToLeft;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Handles ForeColor and BackColor; each branch returns on its own, so only one colour is
        /// examined per event, and other axes fall through without changing anything.
        /// </summary>
        private static void SetBoundChanged(ref CharacterColorsBoundChanged boundchanged, BoundEventArgs e, ControlBase_CharacterColors bounddata)
        {
            if (e.Axis == BoundAxis.ForeColor)
            {
                // Color equality also considers whether a colour is a named or known colour, so
                // Color.Red compared with Color.FromArgb(255, 0, 0) counts as different and sets
                // the bit.
                if (bounddata.ForeColor != (Color)e.Value)
                {
                    boundchanged = boundchanged | CharacterColorsBoundChanged.ForeColor;
                }
                else
                {
                    if ((boundchanged & CharacterColorsBoundChanged.ForeColor) ==
                        CharacterColorsBoundChanged.ForeColor)
                    {
                        boundchanged = boundchanged ^ CharacterColorsBoundChanged.ForeColor;
                    }
                }
                return;
            }
            if (e.Axis == BoundAxis.BackColor)
            {
                if (bounddata.BackColor != (Color)e.Value)
                {
                    boundchanged = boundchanged | CharacterColorsBoundChanged.BackColor;
                }
                else
                {
                    if ((boundchanged & CharacterColorsBoundChanged.BackColor) ==
                        CharacterColorsBoundChanged.BackColor)
                    {
                        boundchanged = boundchanged ^ CharacterColorsBoundChanged.BackColor;
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Applies the same set-or-clear rule to LineColor, LineStyle and LineWidth against
        /// LineData. The early returns end the method once a branch has acted; when the value
        /// matches and the bit is already clear, control reaches the end with no change.
        /// </summary>
        private static void SetBoundChanged(ref LineBoundChanged boundchanged, BoundEventArgs e, ControlBase_LineData bounddata)
        {
            if (e.Axis == BoundAxis.LineColor)
            {
                if (bounddata.LineColor != (Color)e.Value)
                {
                    boundchanged = boundchanged | DataReports.LineBoundChanged.LineColor;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.LineBoundChanged.LineColor) ==
                        DataReports.LineBoundChanged.LineColor)
                    {
                        boundchanged = boundchanged ^ DataReports.LineBoundChanged.LineColor;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.LineStyle)
            {
                if (bounddata.LineStyle != (LineStyle)e.Value)
                {
                    boundchanged = boundchanged | DataReports.LineBoundChanged.LineStyle;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.LineBoundChanged.LineStyle) ==
                        DataReports.LineBoundChanged.LineStyle)
                    {
                        boundchanged = boundchanged ^ DataReports.LineBoundChanged.LineStyle;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.LineWidth)
            {
                if (bounddata.LineWidth != (float)e.Value)
                {
                    boundchanged = boundchanged | DataReports.LineBoundChanged.LineWidth;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.LineBoundChanged.LineWidth) ==
                        DataReports.LineBoundChanged.LineWidth)
                    {
                        boundchanged = boundchanged ^ DataReports.LineBoundChanged.LineWidth;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The four endpoint coordinates are tracked as independent X1, Y1, X2 and Y2 bits.
        /// Example: snapshot X1 = 0 with an event X1 = 15 sets X1; a later event X1 = 0 clears it
        /// and leaves the other endpoint bits as they were.
        /// </summary>
        private static void SetBoundChanged(ref LinePointsBoundChanged boundchanged, BoundEventArgs e, ControlBase_LinePoints bounddata)
        {
            if (e.Axis == BoundAxis.X1)
            {
                if (bounddata.X1 != (float)e.Value)
                {
                    boundchanged = boundchanged | LinePointsBoundChanged.X1;
                    return;
                }
                else
                {
                    if ((boundchanged & LinePointsBoundChanged.X1) ==
                        LinePointsBoundChanged.X1)
                    {
                        boundchanged = boundchanged ^ LinePointsBoundChanged.X1;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.Y1)
            {
                if (bounddata.Y1 != (float)e.Value)
                {
                    boundchanged = boundchanged | LinePointsBoundChanged.Y1;
                    return;
                }
                else
                {
                    if ((boundchanged & LinePointsBoundChanged.Y1) ==
                        LinePointsBoundChanged.Y1)
                    {
                        boundchanged = boundchanged ^ LinePointsBoundChanged.Y1;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.X2)
            {
                if (bounddata.X2 != (float)e.Value)
                {
                    boundchanged = boundchanged | LinePointsBoundChanged.X2;
                    return;
                }
                else
                {
                    if ((boundchanged & LinePointsBoundChanged.X2) ==
                        LinePointsBoundChanged.X2)
                    {
                        boundchanged = boundchanged ^ LinePointsBoundChanged.X2;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.Y2)
            {
                if (bounddata.Y2 != (float)e.Value)
                {
                    boundchanged = boundchanged | LinePointsBoundChanged.Y2;
                    return;
                }
                else
                {
                    if ((boundchanged & LinePointsBoundChanged.Y2) ==
                        LinePointsBoundChanged.Y2)
                    {
                        boundchanged = boundchanged ^ LinePointsBoundChanged.Y2;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The LineStyle, LineWidth and LineColor axes also appear in the Line overload, but here
        /// they write ShapeBoundChanged bits. The overload is chosen by the type of the flags field
        /// the caller passes, so a shape event can never reach the line flags.
        /// </summary>
        private static void SetBoundChanged(ref ShapeBoundChanged boundchanged, BoundEventArgs e, ControlBase_ShapeData bounddata)
        {
            if (e.Axis == BoundAxis.LineStyle)
            {
                if (bounddata.LineStyle != (LineStyle)e.Value)
                {
                    boundchanged = boundchanged | DataReports.ShapeBoundChanged.LineStyle;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.ShapeBoundChanged.LineStyle) ==
                        DataReports.ShapeBoundChanged.LineStyle)
                    {
                        boundchanged = boundchanged ^ DataReports.ShapeBoundChanged.LineStyle;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.LineWidth)
            {
                if (bounddata.LineWidth != (float)e.Value)
                {
                    boundchanged = boundchanged | DataReports.ShapeBoundChanged.LineWidth;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.ShapeBoundChanged.LineWidth) ==
                        DataReports.ShapeBoundChanged.LineWidth)
                    {
                        boundchanged = boundchanged ^ DataReports.ShapeBoundChanged.LineWidth;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.LineColor)
            {
                if (bounddata.LineColor != (Color)e.Value)
                {
                    boundchanged = boundchanged | DataReports.ShapeBoundChanged.LineColor;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.ShapeBoundChanged.LineColor) ==
                        DataReports.ShapeBoundChanged.LineColor)
                    {
                        boundchanged = boundchanged ^ DataReports.ShapeBoundChanged.LineColor;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.ShapeStyle)
            {
                if (bounddata.ShapeStyle != (ShapeStyle)e.Value)
                {
                    boundchanged = boundchanged | DataReports.ShapeBoundChanged.ShapeStyle;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.ShapeBoundChanged.ShapeStyle) ==
                        DataReports.ShapeBoundChanged.ShapeStyle)
                    {
                        boundchanged = boundchanged ^ DataReports.ShapeBoundChanged.ShapeStyle;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// ForeColor here writes a PictureBoundChanged bit, not a CharacterColorsBoundChanged bit.
        /// Which bits an axis reaches depends on the handler that routed the event and the overload
        /// its ref argument selects.
        /// </summary>
        private static void SetBoundChanged(ref PictureBoundChanged boundchanged, BoundEventArgs e, ControlBase_PictureData bounddata)
        {
            if (e.Axis == BoundAxis.ForeColor)
            {
                if (bounddata.ForeColor != (Color)e.Value)
                {
                    boundchanged = boundchanged | DataReports.PictureBoundChanged.ForeColor;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.PictureBoundChanged.ForeColor) ==
                        DataReports.PictureBoundChanged.ForeColor)
                    {
                        boundchanged = boundchanged ^ DataReports.PictureBoundChanged.ForeColor;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.PictureAlignment)
            {
                if (bounddata.PictureAlignment != (PictureAlignment)e.Value)
                {
                    boundchanged = boundchanged | DataReports.PictureBoundChanged.PictureAlignment;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.PictureBoundChanged.PictureAlignment) ==
                        DataReports.PictureBoundChanged.PictureAlignment)
                    {
                        boundchanged = boundchanged ^ DataReports.PictureBoundChanged.PictureAlignment;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.SizeMode)
            {
                if (bounddata.SizeMode != (SizeMode)e.Value)
                {
                    boundchanged = boundchanged | DataReports.PictureBoundChanged.SizeMode;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.PictureBoundChanged.SizeMode) ==
                        DataReports.PictureBoundChanged.SizeMode)
                    {
                        boundchanged = boundchanged ^ DataReports.PictureBoundChanged.SizeMode;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Covers auto-size, symbology type, orientation, graphics unit, module width and bar
        /// height. Each value is unboxed to its exact declared type, so a boxed int arriving for
        /// BarcodeModules, which is cast to float, throws InvalidCastException.
        /// </summary>
        private static void SetBoundChanged(ref BarcodeBoundChanged boundchanged, BoundEventArgs e, ControlBase_BarcodeLayout bounddata)
        {
            if (e.Axis == BoundAxis.BarcodeAutoSize)
            {
                if (bounddata.BarcodeAutoSize != (bool)e.Value)
                {
                    boundchanged = boundchanged | DataReports.BarcodeBoundChanged.BarcodeAutoSize;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.BarcodeBoundChanged.BarcodeAutoSize) ==
                        DataReports.BarcodeBoundChanged.BarcodeAutoSize)
                    {
                        boundchanged = boundchanged ^ DataReports.BarcodeBoundChanged.BarcodeAutoSize;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.BarcodeType)
            {
                if (bounddata.BarcodeType != (BarCodeType)e.Value)
                {
                    boundchanged = boundchanged | DataReports.BarcodeBoundChanged.BarcodeType;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.BarcodeBoundChanged.BarcodeType) ==
                        DataReports.BarcodeBoundChanged.BarcodeType)
                    {
                        boundchanged = boundchanged ^ DataReports.BarcodeBoundChanged.BarcodeType;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.BarcodeOrientation)
            {
                if (bounddata.BarcodeOrientation != (Orientation)e.Value)
                {
                    boundchanged = boundchanged | DataReports.BarcodeBoundChanged.BarcodeOrientation;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.BarcodeBoundChanged.BarcodeOrientation) ==
                        DataReports.BarcodeBoundChanged.BarcodeOrientation)
                    {
                        boundchanged = boundchanged ^ DataReports.BarcodeBoundChanged.BarcodeOrientation;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.BarcodeGraphicsUnit)
            {
                if (bounddata.BarcodeGraphicsUnit != (GraphicsUnit)e.Value)
                {
                    boundchanged = boundchanged | DataReports.BarcodeBoundChanged.BarcodeGraphicsUnit;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.BarcodeBoundChanged.BarcodeGraphicsUnit) ==
                        DataReports.BarcodeBoundChanged.BarcodeGraphicsUnit)
                    {
                        boundchanged = boundchanged ^ DataReports.BarcodeBoundChanged.BarcodeGraphicsUnit;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.BarcodeModules)
            {
                if (bounddata.BarcodeModules != (float)e.Value)
                {
                    boundchanged = boundchanged | DataReports.BarcodeBoundChanged.BarcodeModules;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.BarcodeBoundChanged.BarcodeModules) ==
                        DataReports.BarcodeBoundChanged.BarcodeModules)
                    {
                        boundchanged = boundchanged ^ DataReports.BarcodeBoundChanged.BarcodeModules;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.BarcodeBarHeight)
            {
                if (bounddata.BarcodeBarHeight != (float)e.Value)
                {
                    boundchanged = boundchanged | DataReports.BarcodeBoundChanged.BarcodeBarHeight;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.BarcodeBoundChanged.BarcodeBarHeight) ==
                        DataReports.BarcodeBoundChanged.BarcodeBarHeight)
                    {
                        boundchanged = boundchanged ^ DataReports.BarcodeBoundChanged.BarcodeBarHeight;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The CaptionAlignment, CaptionFont and CaptionLineWidth axes map to the caption
        /// snapshot's TextAlign, Font and LineWidth, and use their own axis values so they never
        /// collide with the label-style Font and TextAlign handling.
        /// </summary>
        private static void SetBoundChanged(ref CaptionBoundChanged boundchanged, BoundEventArgs e, ControlBase_Caption bounddata)
        {
            if (e.Axis == BoundAxis.CaptionAlignment)
            {
                if (bounddata.TextAlign != (TextAlignment)e.Value)
                {
                    boundchanged = boundchanged | CaptionBoundChanged.TextAlign;
                    return;
                }
                else
                {
                    if ((boundchanged & CaptionBoundChanged.TextAlign) ==
                        CaptionBoundChanged.TextAlign)
                    {
                        boundchanged = boundchanged ^ CaptionBoundChanged.TextAlign;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.CaptionFont)
            {
                if (bounddata.Font != (Font)e.Value)
                {
                    boundchanged = boundchanged | CaptionBoundChanged.Font;
                    return;
                }
                else
                {
                    if ((boundchanged & CaptionBoundChanged.Font) ==
                        CaptionBoundChanged.Font)
                    {
                        boundchanged = boundchanged ^ CaptionBoundChanged.Font;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.CaptionLineWidth)
            {
                if (bounddata.LineWidth != (float)e.Value)
                {
                    boundchanged = boundchanged | CaptionBoundChanged.LineWidth;
                    return;
                }
                else
                {
                    if ((boundchanged & CaptionBoundChanged.LineWidth) ==
                        CaptionBoundChanged.LineWidth)
                    {
                        boundchanged = boundchanged ^ CaptionBoundChanged.LineWidth;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.CaptionType)
            {
                if (bounddata.CaptionType != (CaptionType)e.Value)
                {
                    boundchanged = boundchanged | CaptionBoundChanged.CaptionType;
                    return;
                }
                else
                {
                    if ((boundchanged & CaptionBoundChanged.CaptionType) ==
                        CaptionBoundChanged.CaptionType)
                    {
                        boundchanged = boundchanged ^ CaptionBoundChanged.CaptionType;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Besides the checksum settings and the CodaBar start/stop pair, this group also tracks
        /// BarcodeBarWidth and both wide/narrow ratios. All eight of these axes land in the
        /// BarcodeChecksum flags.
        /// </summary>
        private static void SetBoundChanged(ref ChecksumBoundChanged boundchanged, BoundEventArgs e, ControlBase_BarcodeChecksum bounddata)
        {
            if (e.Axis == BoundAxis.BarcodeBarWidth)
            {
                if (bounddata.BarcodeBarWidth != (float)e.Value)
                {
                    boundchanged = boundchanged | ChecksumBoundChanged.BarcodeBarWidth;
                    return;
                }
                else
                {
                    if ((boundchanged & ChecksumBoundChanged.BarcodeBarWidth) ==
                        ChecksumBoundChanged.BarcodeBarWidth)
                    {
                        boundchanged = boundchanged ^ ChecksumBoundChanged.BarcodeBarWidth;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.BarcodeCode11CheckSum)
            {
                if (bounddata.BarcodeCode11CheckSum != (Code11CheckSum)e.Value)
                {
                    boundchanged = boundchanged | ChecksumBoundChanged.BarcodeCode11CheckSum;
                    return;
                }
                else
                {
                    if ((boundchanged & ChecksumBoundChanged.BarcodeCode11CheckSum) ==
                        ChecksumBoundChanged.BarcodeCode11CheckSum)
                    {
                        boundchanged = boundchanged ^ ChecksumBoundChanged.BarcodeCode11CheckSum;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.BarcodeComputeChecksum)
            {
                if (bounddata.BarcodeComputeChecksum != (bool)e.Value)
                {
                    boundchanged = boundchanged | ChecksumBoundChanged.BarcodeComputeChecksum;
                    return;
                }
                else
                {
                    if ((boundchanged & ChecksumBoundChanged.BarcodeComputeChecksum) ==
                        ChecksumBoundChanged.BarcodeComputeChecksum)
                    {
                        boundchanged = boundchanged ^ ChecksumBoundChanged.BarcodeComputeChecksum;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.BarcodeCheckSumAdd)
            {
                // The extra checksum text is a string and is compared by contents, as in the text
                // overload.
                if (bounddata.BarcodeCheckSumAdd != (string)e.Value)
                {
                    boundchanged = boundchanged | ChecksumBoundChanged.BarcodeCheckSumAdd;
                    return;
                }
                else
                {
                    if ((boundchanged & ChecksumBoundChanged.BarcodeCheckSumAdd) ==
                        ChecksumBoundChanged.BarcodeCheckSumAdd)
                    {
                        boundchanged = boundchanged ^ ChecksumBoundChanged.BarcodeCheckSumAdd;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.BarcodeWideNarrowRatio)
            {
                if (bounddata.BarcodeWideNarrowRatio != (float)e.Value)
                {
                    boundchanged = boundchanged | ChecksumBoundChanged.BarcodeWideNarrowRatio;
                    return;
                }
                else
                {
                    if ((boundchanged & ChecksumBoundChanged.BarcodeWideNarrowRatio) ==
                        ChecksumBoundChanged.BarcodeWideNarrowRatio)
                    {
                        boundchanged = boundchanged ^ ChecksumBoundChanged.BarcodeWideNarrowRatio;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.BarcodeMSICheckSum)
            {
                if (bounddata.BarcodeMSICheckSum != (MSICheckSum)e.Value)
                {
                    boundchanged = boundchanged | ChecksumBoundChanged.BarcodeMSICheckSum;
                    return;
                }
                else
                {
                    if ((boundchanged & ChecksumBoundChanged.BarcodeMSICheckSum) ==
                        ChecksumBoundChanged.BarcodeMSICheckSum)
                    {
                        boundchanged = boundchanged ^ ChecksumBoundChanged.BarcodeMSICheckSum;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.BarcodeCodaBarStartStopPair)
            {
                if (bounddata.BarcodeCodaBarStartStopPair != (CodaBarStartStopPair)e.Value)
                {
                    boundchanged = boundchanged | ChecksumBoundChanged.BarcodeCodaBarStartStopPair;
                    return;
                }
                else
                {
                    if ((boundchanged & ChecksumBoundChanged.BarcodeCodaBarStartStopPair) ==
                        ChecksumBoundChanged.BarcodeCodaBarStartStopPair)
                    {
                        boundchanged = boundchanged ^ ChecksumBoundChanged.BarcodeCodaBarStartStopPair;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.BarcodeCodaBarWideRatio)
            {
                if (bounddata.BarcodeCodaBarWideRatio != (float)e.Value)
                {
                    boundchanged = boundchanged | ChecksumBoundChanged.BarcodeCodaBarWideRatio;
                    return;
                }
                else
                {
                    if ((boundchanged & ChecksumBoundChanged.BarcodeCodaBarWideRatio) ==
                        ChecksumBoundChanged.BarcodeCodaBarWideRatio)
                    {
                        boundchanged = boundchanged ^ ChecksumBoundChanged.BarcodeCodaBarWideRatio;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Tracks five title settings in one value. ShowTitle and TitleOnTop are booleans, so
        /// toggling either twice returns its bit to clear.
        /// </summary>
        private static void SetBoundChanged(ref TitleBoundChanged boundchanged, BoundEventArgs e, ControlBase_BarcodeTitle bounddata)
        {
            if (e.Axis == BoundAxis.TitleAlignment)
            {
                if (bounddata.TitleAlignment != (TextAlignment)e.Value)
                {
                    boundchanged = boundchanged | TitleBoundChanged.TitleAlignment;
                    return;
                }
                else
                {
                    if ((boundchanged & TitleBoundChanged.TitleAlignment) ==
                        TitleBoundChanged.TitleAlignment)
                    {
                        boundchanged = boundchanged ^ TitleBoundChanged.TitleAlignment;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.ShowTitle)
            {
                if (bounddata.ShowTitle != (bool)e.Value)
                {
                    boundchanged = boundchanged | TitleBoundChanged.ShowTitle;
                    return;
                }
                else
                {
                    if ((boundchanged & TitleBoundChanged.ShowTitle) ==
                        TitleBoundChanged.ShowTitle)
                    {
                        boundchanged = boundchanged ^ TitleBoundChanged.ShowTitle;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.TitleFont)
            {
                if (bounddata.TitleFont != (Font)e.Value)
                {
                    boundchanged = boundchanged | TitleBoundChanged.TitleFont;
                    return;
                }
                else
                {
                    if ((boundchanged & TitleBoundChanged.TitleFont) ==
                        TitleBoundChanged.TitleFont)
                    {
                        boundchanged = boundchanged ^ TitleBoundChanged.TitleFont;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.TitleSpacing)
            {
                if (bounddata.TitleSpacing != (float)e.Value)
                {
                    boundchanged = boundchanged | TitleBoundChanged.TitleSpacing;
                    return;
                }
                else
                {
                    if ((boundchanged & TitleBoundChanged.TitleSpacing) ==
                        TitleBoundChanged.TitleSpacing)
                    {
                        boundchanged = boundchanged ^ TitleBoundChanged.TitleSpacing;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.TitleOnTop)
            {
                if (bounddata.TitleOnTop != (bool)e.Value)
                {
                    boundchanged = boundchanged | TitleBoundChanged.TitleOnTop;
                    return;
                }
                else
                {
                    if ((boundchanged & TitleBoundChanged.TitleOnTop) ==
                        TitleBoundChanged.TitleOnTop)
                    {
                        boundchanged = boundchanged ^ TitleBoundChanged.TitleOnTop;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Tracks the supplement type, its text (compared by string contents) and its spacing
        /// against the barcode's supplement snapshot.
        /// </summary>
        private static void SetBoundChanged(ref SupplementBoundChanged boundchanged, BoundEventArgs e, ControlBase_BarcodeSupplement bounddata)
        {
            if (e.Axis == BoundAxis.SupplementType)
            {
                if (bounddata.SupplementType != (UPCSupplement)e.Value)
                {
                    boundchanged = boundchanged | SupplementBoundChanged.SupplementType;
                    return;
                }
                else
                {
                    if ((boundchanged & SupplementBoundChanged.SupplementType) ==
                        SupplementBoundChanged.SupplementType)
                    {
                        boundchanged = boundchanged ^ SupplementBoundChanged.SupplementType;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.SupplementText)
            {
                if (bounddata.SupplementText != (string)e.Value)
                {
                    boundchanged = boundchanged | SupplementBoundChanged.SupplementText;
                    return;
                }
                else
                {
                    if ((boundchanged & SupplementBoundChanged.SupplementText) ==
                        SupplementBoundChanged.SupplementText)
                    {
                        boundchanged = boundchanged ^ SupplementBoundChanged.SupplementText;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.SupplementSpacing)
            {
                if (bounddata.SupplementSpacing != (float)e.Value)
                {
                    boundchanged = boundchanged | SupplementBoundChanged.SupplementSpacing;
                    return;
                }
                else
                {
                    if ((boundchanged & SupplementBoundChanged.SupplementSpacing) ==
                        SupplementBoundChanged.SupplementSpacing)
                    {
                        boundchanged = boundchanged ^ SupplementBoundChanged.SupplementSpacing;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Margins use the Top and Left axes that the Bounds overload also handles, but they arrive
        /// here only through the BarcodeMargins branch. A Top event there sets
        /// MarginsBoundChanged.Top and never the control's own Top bit.
        /// </summary>
        private static void SetBoundChanged(ref MarginsBoundChanged boundchanged, BoundEventArgs e, ControlBase_BarcodeMargins bounddata)
        {
            if (e.Axis == BoundAxis.Top)
            {
                if (bounddata.Top != (float)e.Value)
                {
                    boundchanged = boundchanged | MarginsBoundChanged.Top;
                    return;
                }
                else
                {
                    if ((boundchanged & MarginsBoundChanged.Top) ==
                        MarginsBoundChanged.Top)
                    {
                        boundchanged = boundchanged ^ MarginsBoundChanged.Top;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.Bottom)
            {
                if (bounddata.Bottom != (float)e.Value)
                {
                    boundchanged = boundchanged | MarginsBoundChanged.Bottom;
                    return;
                }
                else
                {
                    if ((boundchanged & MarginsBoundChanged.Bottom) ==
                        MarginsBoundChanged.Bottom)
                    {
                        boundchanged = boundchanged ^ MarginsBoundChanged.Bottom;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.Right)
            {
                if (bounddata.Right != (float)e.Value)
                {
                    boundchanged = boundchanged | MarginsBoundChanged.Right;
                    return;
                }
                else
                {
                    if ((boundchanged & MarginsBoundChanged.Right) ==
                        MarginsBoundChanged.Right)
                    {
                        boundchanged = boundchanged ^ MarginsBoundChanged.Right;
                        return;
                    }
                }
            }
            else if (e.Axis == BoundAxis.Left)
            {
                if (bounddata.Left != (float)e.Value)
                {
                    boundchanged = boundchanged | MarginsBoundChanged.Left;
                    return;
                }
                else
                {
                    if ((boundchanged & MarginsBoundChanged.Left) ==
                        MarginsBoundChanged.Left)
                    {
                        boundchanged = boundchanged ^ MarginsBoundChanged.Left;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Compares both rectangles on every call and updates the CheckedBounds and UncheckedBounds
        /// bits independently; RectangleF equality compares X, Y, Width and Height exactly.
        /// Example: if only the unchecked rectangle moved, CheckedBounds is cleared or stays clear
        /// and UncheckedBounds is set. It takes no event because it is driven by a size change or a
        /// BoxChecked event rather than by a single axis value.
        /// </summary>
        private static void SetBoundChanged(ref CheckBoxBoundChanged boundchanged, ControlBase_CheckData bounddata, RectangleF checkedbounds, RectangleF uncheckedbounds)
        {
            if (bounddata.CheckedBounds != checkedbounds)
            {
                boundchanged = boundchanged | DataReports.CheckBoxBoundChanged.CheckedBounds;
            }
            else
            {
                if ((boundchanged & DataReports.CheckBoxBoundChanged.CheckedBounds) ==
                DataReports.CheckBoxBoundChanged.CheckedBounds)
                {
                    boundchanged = boundchanged ^ DataReports.CheckBoxBoundChanged.CheckedBounds;
                }
            }

            if (bounddata.UncheckedBounds != uncheckedbounds)
            {
                boundchanged = boundchanged | DataReports.CheckBoxBoundChanged.UncheckedBounds;
                return;
            }
            else
            {
                if ((boundchanged & DataReports.CheckBoxBoundChanged.UncheckedBounds) ==
                DataReports.CheckBoxBoundChanged.UncheckedBounds)
                {
                    boundchanged = boundchanged ^ DataReports.CheckBoxBoundChanged.UncheckedBounds;
                }
            }
        }

        /// <summary>
        /// Handles only the Caption axis, compared against the snapshot Text; any other axis on a
        /// BoxChecked event changes nothing here.
        /// </summary>
        private static void SetBoundChanged(ref CheckBoxBoundChanged boundchanged, BoundEventArgs e, ControlBase_CheckData bounddata)
        {
            if (e.Axis == BoundAxis.Caption)
            {
                if (bounddata.Text != (String)e.Value)
                {
                    boundchanged = boundchanged | DataReports.CheckBoxBoundChanged.Text;
                    return;
                }
                else
                {
                    if ((boundchanged & DataReports.CheckBoxBoundChanged.Text) ==
                        DataReports.CheckBoxBoundChanged.Text)
                    {
                        boundchanged = boundchanged ^ DataReports.CheckBoxBoundChanged.Text;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A fixed-capacity array of ControlBase with a fill counter. Add appends in call order, while
    /// AddSort places each item at its own Details.Index; both raise count and both throw once
    /// count reaches Capacity. The array never grows, so the capacity passed in must cover every
    /// control that will be added.
    /// </summary>
    internal class ControlArray : System.Collections.IEnumerable
    {
        /// <summary>
        /// Slots that have not been filled stay null; FindControl scans every slot and so has to
        /// skip the nulls.
        /// </summary>
        private ControlBase[] _c;
        /// <summary>
        /// Counts successful Add and AddSort calls; for Add it is also the next free slot.
        /// </summary>
        private int _nextindex;

        internal ControlArray(int capacity)
        {
            _c = new ControlBase[capacity];
            _nextindex = 0;
        }

        /// <summary>
        /// The index is not checked against count: an index below Capacity but at or above count
        /// returns whatever the slot holds (null if unfilled), and one at or above Capacity throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal ControlBase this[int index]
        {
            get
            {
                return _c[index];
            }
        }

        /// <summary>
        /// Linear search over every slot that returns the first control whose Name matches, or null
        /// when none does. String.Compare here is case-sensitive and culture-aware, so "Label1" and
        /// "label1" are treated as different names.
        /// </summary>
        internal ControlBase FindControl(string controlname)
        {
            foreach (ControlBase c in _c)
            {
                if (c != null && System.String.Compare(controlname, c.Name) == 0)
                {
                    return c;
                }
            }

            return null;
        }

        /// <summary>
        /// The number of successful additions, not necessarily the number of non-null slots, since
        /// AddSort writes to a slot chosen by the item.
        /// </summary>
        internal int count
        {
            get
            {
                return _nextindex;
            }
        }

        internal int Capacity
        {
            get
            {
                return _c.Length;
            }
        }

        /// <summary>
        /// Example: with capacity 3, three Adds fill slots 0 to 2 and make count 3, and a fourth
        /// Add throws IndexOutOfRangeException.
        /// </summary>
        internal void Add(ControlBase value)
        {

            if (_nextindex < _c.Length)
            {
                _c.SetValue(value, _nextindex);
                _nextindex++;
            }
            else
            {
                throw new System.IndexOutOfRangeException("Exceeds Capacity of fixed sized Array");
            }
        }

        /// <summary>
        /// Uses value.Details.Index as the slot, so items land in index order without a later Sort,
        /// provided the indices are distinct and below Capacity. The capacity test uses count, not
        /// the target slot; an Index outside the array makes SetValue throw
        /// IndexOutOfRangeException.
        /// </summary>
        internal void AddSort(ControlBase value)
        {
            if (_nextindex < _c.Length)
            {
                _c.SetValue(value, value.Details.Index);
                _nextindex++;
            }
            else
            {
                throw new System.IndexOutOfRangeException("Exceeds Capacity of fixed sized Array");
            }
        }

        /// <summary>
        /// Sorts only the first count slots by Details.Index through ControlIndexSort. Every slot
        /// in that range must be non-null because the comparer reads Details from each element.
        /// Array.Sort is not stable, so controls with equal indices may end up in either order.
        /// </summary>
        internal void Sort()
        {
            System.Array.Sort(_c, 0, _nextindex, new ControlIndexSort());
        }

        /// <summary>
        /// Shrinks the backing array to exactly count slots, copying the first count entries.
        /// Example: capacity 10 with 4 items gives an array of length 4. Afterwards Capacity equals
        /// count, so any further Add or AddSort throws.
        /// </summary>
        internal void Trim()
        {
            ControlBase[] cb = _c;
            _c = new ControlBase[_nextindex];
            System.Array.Copy(cb, _c, _nextindex);
        }

        #region "IEnumerable Members"

        /// <summary>
        /// Orders by ascending Details.Index. Example: indices 7 and 3 give 1, so the control with
        /// index 3 sorts first; equal indices give 0.
        /// </summary>
        private class ControlIndexSort : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                int o1 = ((ControlBase)x).Details.Index;
                int o2 = ((ControlBase)y).Details.Index;
                int ret = 0;

                if (o1 > o2)
                {
                    ret = 1;
                }
                if (o1 < o2)
                {
                    ret = -1;
                }

                return ret;
            }
        }

        /// <summary>
        /// Hands the enumerator the backing array together with count, not Capacity.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return new ArrayEnumerator(_c, _nextindex);
        }

        #endregion
    }

    /// <summary>
    /// Holds a control together with its Top and Height copied when Assign is called. The two
    /// floats are copies, so later changes to the control's position or height are not reflected
    /// until Assign runs again.
    /// </summary>
    internal class ControlSpecs
    {

        internal float Top;
        internal float Height;
        internal ControlBase Control;

        internal ControlSpecs()
        {

        }

        /// <summary>
        /// Control is taken by ref but not reassigned; only the reference is stored, so Control
        /// here points to the same object the caller holds.
        /// </summary>
        internal void Assign(ref ControlBase Control)
        {
            this.Control = Control;
            this.Top = Control.Top;
            this.Height = Control.Height;
        }
    }

    /// <summary>
    /// One laid-out line of text. Text is stored as given, and Start and Length are offsets into
    /// it. Example: Text "Hello world" with Start 6 and Length 5 describes "world". Height holds
    /// that line's height.
    /// </summary>
    internal class TextLine
    {
        internal int Start;
        internal int Length;
        internal float Height;
        internal string Text;

        internal TextLine()
        {
        }

        internal TextLine(ref string text, int start, int length, float height)
        {
            Text = text;
            Start = start;
            Length = length;
            Height = height;
        }
    }

    /// <summary>
    /// Label snapshot holding the formatting and colours captured at construction, plus a
    /// per-render Value and optional pre-split Lines. Evaluate builds a render instance from a
    /// design snapshot, Clone copies one, and Draw paints it.
    /// </summary>
    internal class ControlBase_Label : ControlBase
    {
        internal ControlBase_TextData TextData;
        internal ControlBase_CharacterColors CharacterColorData;
        internal LabelSource Source;
        private object _value;
        /// <summary>
        /// Null until assigned; Draw uses these lines when there is at least one, and falls back to
        /// Value otherwise.
        /// </summary>
        private TextLine[] _lines;

        /// <summary>
        /// Leaves every field at its default; used by Evaluate and Clone, which then assign the
        /// members they need.
        /// </summary>
        internal ControlBase_Label()
        {
        }

        /// <summary>
        /// Builds the design-time formatting from the source label. The cast requires c to be a
        /// obtaDexLabel and throws InvalidCastException otherwise.
        /// </summary>
        internal ControlBase_Label(ref obtaDexControl c) : base(ref c)
        {
            obtaDexLabel label = (obtaDexLabel)c;
            TextData = new ControlBase_TextData(label.TextFont, label.TextAlign, label.WordWrap, label.RightToLeft);
            CharacterColorData = new ControlBase_CharacterColors(label.ForeColor, label.BackColor);
            // Evaluate later reads the label back through Source.Label and any bound field through
            // Source.Field.
            Source = new LabelSource(ref label);
        }

        internal override TextLine[] Lines
        {
            get
            {
                return _lines;
            }
            set
            {
                _lines = value;
            }
        }

        internal override object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Builds a fresh render instance from the snapshot b and the change flags pc. Visible,
        /// Border and Value always come from the live label or its bound field. Each of the three
        /// property groups is rebuilt from the live label only when its group in pc is nonzero;
        /// otherwise b's own object is assigned. Example: if only ForeColor changed,
        /// CharacterColorData is new while BoundData and TextData are b's.
        /// </summary>
        internal static ControlBase_Label Evaluate(ref ControlBase_Label b, ControlBounds pc)
        {
            obtaDexLabel label = b.Source.Label;
            ControlBase_Label result = new ControlBase_Label();
            result.Details = b.Details;
            result.Visible = label.Visible;
            result.Border = label.Border;
            result.Source = b.Source;

            // A bound field takes precedence over the label's static Text, even when the field's
            // Value is null.
            obtaDexField field = b.Source.Field;
            if (field != null)
            {
                result.Value = field.Value;
            }
            else
            {
                result.Value = label.Text;
            }

            // Any set bit in the group, such as Left alone, rebuilds all four coordinates from the
            // label's current values.
            if (pc.Bounds != 0)
            {
                result.BoundData = new ControlBase_Bounds(label.Left, label.Top, label.Width, label.Height, true);
            }
            else
            {
                result.BoundData = b.BoundData;
            }

            if (pc.Font != 0)
            {
                result.TextData = new ControlBase_TextData(label.TextFont, label.TextAlign, label.WordWrap, label.RightToLeft);
            }
            else
            {
                result.TextData = b.TextData;
            }

            if (pc.CharacterColors != 0)
            {
                result.CharacterColorData = new ControlBase_CharacterColors(label.ForeColor, label.BackColor);
            }
            else
            {
                result.CharacterColorData = b.CharacterColorData;
            }

            return result;
        }

        /// <summary>
        /// BoundData goes through ControlBase_Bounds.Clone, while the other members, including
        /// Owner and Source, are assigned directly, and IsClone marks the result. Lines is not
        /// copied, so the clone starts with null Lines and Draw will paint its Value.
        /// </summary>
        internal static ControlBase_Label Clone(ref ControlBase_Label b)
        {
            ControlBase_Label copy = new ControlBase_Label();
            copy.Details = b.Details;
            copy.BoundData = ControlBase_Bounds.Clone(ref b.BoundData);
            copy.TextData = b.TextData;
            copy.CharacterColorData = b.CharacterColorData;
            copy.Visible = b.Visible;
            copy.Border = b.Border;
            copy.IsClone = true;
            copy.Source = b.Source;
            copy.Value = b.Value;
            copy.Owner = b.Owner;
            return copy;
        }

        /// <summary>
        /// When Lines holds at least one entry, text is passed as null and the painter receives the
        /// lines; otherwise Value is converted to a string, and a null Value becomes an empty
        /// string through Convert.ToString. Colours come from CharacterColorData and font and
        /// format from TextData, so both must be set, as Evaluate and Clone do, before drawing.
        /// </summary>
        internal static void Draw(Graphics g, ControlBase_Label b, RectangleF bounds)
        {
            string text;
            TextLine[] lines = b.Lines;
            if (lines != null && lines.Length > 0)
            {
                text = null;
            }
            else
            {
                text = Convert.ToString(b.Value);
            }

            TextPainter.DrawText(ref g, bounds, b.CharacterColorData.ForeColor, text, lines, b.CharacterColorData.BackColor, ref b.TextData.Font, b.TextData.Format, ref b.Border);
        }
    }
}
