/*
 * Makes check box items for report pages and draws them. The constructor builds a template item
 * from a check box control: colors, a text style, positioned text and a new CheckBoxBinding that
 * points back to the item. CreateForPage derives a per-page item from that template, taking each
 * group of properties either fresh from the control or from the template, according to
 * DefaultStyles flags. Clone copies a page item, and DrawCheckBox hands everything to
 * ReportDrawing.DrawFieldCell.
 */
#region Imports

using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

#endregion
#region << USINGS >>
using solroRio.DataReports;
#endregion
namespace solroRio.DataReports
{
    internal class CheckBoxItem : ReportItem
    {
        internal ColorPair Colors;
        internal TextStyle Layout;
        internal PositionedText Binding;
        internal CheckBoxBinding Item;

        internal bool IsChecked;
        internal CheckBoxItem()
        {
        }
        internal CheckBoxItem(ref obtaDexControl control) : base(ref control)
        {
            var oth = (obtaDexCheckBox)control;
            Colors = new ColorPair(oth.ForeColor, oth.BackColor);
            // Check boxes always lay out with Angle0 rotation, and the third argument is fixed at
            // true both here and in CreateForPage.
            Layout = new TextStyle(oth.TextFont, oth.CheckAlignment, true, oth.RightToLeft, Angle.Angle0);
            Binding = new PositionedText(oth.a250, oth.a251, oth.Text);
            Item = new CheckBoxBinding(ref oth);
            Item.Item = this;

        }
        internal static CheckBoxItem CreateForPage(ref ReportItem2 owner, int controlIndex)
        {
            CheckBoxItem stateControl = owner.CheckBox;
            DefaultStyles bindProps = owner.Changes;
            obtaDexCheckBox chk = stateControl.Item.CheckBox;

            var newState = new CheckBoxItem();
            newState.Index = controlIndex;
            newState.Control = stateControl.Control;
            newState.Item = stateControl.Item;

            newState.Visible = chk.Visible;
            newState.Border = chk.Border;

            // The checked state is read from the control on each call, never from the template.
            newState.IsChecked = chk.Checked;

            if ((int)bindProps.FillDefault != 0) {
                newState.Bounds = new Bounds2(chk.Left, chk.Top, chk.Width, chk.Height, true);
            }
            else if (controlIndex > 0 && owner.Elements != null) {
                newState.Bounds = owner.Elements[controlIndex];
            }
            else {
                newState.Bounds = stateControl.Bounds;
            }

            // Each flag chooses on its own: a nonzero StrokeDefault re-reads the colors,
            // LineDefault the text style, and HeightDefault the text and its positions. A zero
            // flag takes the template's value instead.
            if ((int)bindProps.StrokeDefault != 0) {
                newState.Colors = new ColorPair(chk.ForeColor, chk.BackColor);
            }
            else {
                newState.Colors = stateControl.Colors;
            }

            if ((int)bindProps.LineDefault != 0) {
                newState.Layout = new TextStyle(chk.TextFont, chk.CheckAlignment, true, chk.RightToLeft, Angle.Angle0);
            }
            else {
                newState.Layout = stateControl.Layout;
            }

            if ((int)bindProps.HeightDefault != 0) {
                newState.Binding = new PositionedText(chk.a250, chk.a251, chk.Text);
            }
            else {
                newState.Binding = stateControl.Binding;
            }
            return newState;
        }



        internal static CheckBoxItem Clone(ref CheckBoxItem toClone)
        {
            var NewOne = new CheckBoxItem();

            NewOne.Index = toClone.Index;
            NewOne.Control = toClone.Control;
            NewOne.Bounds = Bounds2.Clone(ref toClone.Bounds);
            NewOne.Colors = toClone.Colors;
            NewOne.Layout = toClone.Layout;
            NewOne.Binding = toClone.Binding;
            // Unlike ChartSection.Clone, visibility and border come from the control rather than
            // from the item being cloned. IsCloned is left false, so ReportItem.Detach treats this
            // copy like an original and restores its top.
            NewOne.Visible = toClone.Control.Visible;
            NewOne.Border = toClone.Control.Border;

            NewOne.IsChecked = toClone.IsChecked;
            NewOne.Item = toClone.Item;
            NewOne.State = toClone.State;

            return NewOne;

        }


        internal static void DrawCheckBox(Graphics g, CheckBoxItem state, RectangleF layout)
        {
            // The TextStyle supplies both the font, passed by reference, and the StringFormat from
            // Format(). IsChecked is passed along with the text and its two positioned boxes.
            var txt = state.Layout;
            ReportDrawing.DrawFieldCell(ref g, layout, ref txt.Font, txt.Format(), state.Colors.Foreground, state.Colors.Background, state.Binding.Text, state.IsChecked, state.Binding.TextBox, state.Binding.Box, ref state.Border, false);
        }
    }
}
