/*
 * Builds, copies and draws report items for cross-section controls. The constructor captures the
 * control's colors and line settings in a CrossSectionStyle and creates the binding. CreateForPage
 * makes a page copy that keeps the template's bounds and binding. Clone copies a page item and
 * marks it as cloned, and DrawCrossSection draws the item through ReportDrawing.DrawBorder.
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
    internal class CrossSectionItem : ReportItem
    {
        internal CrossSectionStyle Style;
        internal CrossSectionBinding Binding;
        internal CrossSectionItem()
        {
        }
        internal CrossSectionItem(ref obtaDexControl control) : base(ref control)
        {
            // The as cast yields null for any other control type, and the CrossSectionStyle
            // constructor then throws when it reads the control's colors.
            var oth = control as CrossSectionControl;
            Style = new CrossSectionStyle(ref oth);
            Binding = new CrossSectionBinding(ref oth);
            Binding.Item = this;
        }

        internal static CrossSectionItem CreateForPage(ref ReportItem2 owner)
        {
            CrossSectionItem oldCross = owner.GenericControl;
            DefaultStyles bindProps = owner.Changes;
            CrossSectionControl Cross = oldCross.Binding.Control;
            var newState = new CrossSectionItem();
            newState.Control = oldCross.Control;
            newState.Visible = Cross.Visible;
            // Unlike other items there is no control index here, so the bounds always come from
            // the template.
            newState.Bounds = oldCross.Bounds;

            newState.Binding = oldCross.Binding;


            // A nonzero ExtraDefault re-reads the colors and line settings from the live control;
            // otherwise the template's style is reused.
            if ((int)bindProps.ExtraDefault != 0) {
                newState.Style = new CrossSectionStyle(ref Cross);
            }
            else {
                newState.Style = oldCross.Style;
            }

            return newState;

        }


        internal static CrossSectionItem Clone(ref CrossSectionItem toClone)
        {
            var NewOne = new CrossSectionItem();

            NewOne.Control = toClone.Control;
            NewOne.Bounds = Bounds2.Clone(ref toClone.Bounds);
            NewOne.Style = toClone.Style;

            NewOne.Visible = toClone.Control.Visible;
            NewOne.Border = toClone.Control.Border;

            NewOne.Binding = toClone.Binding;
            NewOne.State = toClone.State;
            NewOne.IsCloned = true;

            return NewOne;


        }


        internal static void DrawCrossSection(Graphics g, CrossSectionItem state, RectangleF layout)
        {
            var drawProps = state.Style;
            // The item's control type and the binding's BorderSide go to DrawBorder along with the
            // style's colors, line style and weight.
            ReportDrawing.DrawBorder(ref g, state.Type(), layout, drawProps.BackColor, drawProps.LineColor, drawProps.LineStyle, drawProps.LineWeight, state.Binding.Style);
        }
    }
}
