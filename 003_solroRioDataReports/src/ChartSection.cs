/*
 * Builds, copies and draws chart items for report pages. The constructor turns a chart control
 * into a template item that holds the chart's image and a new ChartBinding pointing back to it.
 * CreateForPage makes a per-page item from that template, rendering the chart first if it has no
 * image yet. Clone copies a page item, and DrawChart paints the image and then the border. The
 * template, its page items and their clones all share the one ChartBinding object.
 */
using System;
using System.Drawing;

using solroRio.DataReports;

namespace solroRio.DataReports
{
    internal class ChartSection : ReportItem
    {
        internal ChartBinding Binding;
        internal Image Image;

        internal ChartSection()
        {
        }
        internal ChartSection(ref obtaDexControl control) : base(ref control)
        {
            var chart = (obtaDexChart)control;
            Image = chart.ChartImage;
            Binding = new ChartBinding(ref chart);
            Binding.Section = this;
        }

        internal static ChartSection CreateForPage(ref ReportItem2 owner, int controlIndex)
        {
            ChartSection stateControl = owner.Chart;
            DefaultStyles bindProps = owner.Changes;
            obtaDexChart chart = stateControl.Binding.Chart;
            // The flag lives on the shared binding, so the chart is asked to render only on the
            // first page item, and only when it has no image; later page items reuse ChartImage as
            // it is.
            if (!stateControl.Binding.IsInitialized) {
                stateControl.Binding.IsInitialized = true;
                if (chart.ChartImage == null) {
                    chart.UpdateChart();
                }
            }

            var newState = new ChartSection();
            newState.Index = controlIndex;
            newState.Control = stateControl.Control;
            newState.Visible = chart.Visible;
            newState.Border = chart.Border;
            newState.Image = chart.ChartImage;

            newState.Binding = stateControl.Binding;

            // Bounds choice: a nonzero FillDefault takes the live chart's position and size.
            // Otherwise an index above zero with an Elements array takes that element's bounds,
            // e.g. controlIndex 2 uses owner.Elements[2]. Index 0 falls back to the template's
            // bounds.
            if ((int)bindProps.FillDefault != 0) {
                newState.Bounds = new Bounds2(chart.Left, chart.Top, chart.Width, chart.Height, true);
            }
            else if (controlIndex > 0 && owner.Elements != null) {
                newState.Bounds = owner.Elements[controlIndex];
            }
            else {
                newState.Bounds = stateControl.Bounds;
            }

            return newState;

        }


        internal static ChartSection Clone(ref ChartSection toClone)
        {
            var NewOne = new ChartSection();
            NewOne.Index = toClone.Index;
            NewOne.Control = toClone.Control;
            NewOne.Bounds = Bounds2.Clone(ref toClone.Bounds);
            NewOne.Visible = toClone.Visible;
            NewOne.Border = toClone.Border;
            // The clone is marked so that ReportItem.Detach restores the original's height rather
            // than its top.
            NewOne.IsCloned = true;
            NewOne.Binding = toClone.Binding;

            NewOne.Image = toClone.Image;
            NewOne.State = toClone.State;

            return NewOne;

        }


        internal static void DrawChart(Graphics g, ChartSection state, RectangleF layout)
        {
            if (state.Image != null) {
                // The clip is narrowed to the layout so an image larger than the cell is cut off,
                // and the saved clip is put back so later drawing on the same Graphics is not
                // clipped.
                var existingClip = g.Clip;
                g.IntersectClip(layout);
                g.DrawImage(state.Image, layout.X, layout.Y);
                g.Clip = existingClip;
            }
            // The border is drawn after the image, so it lies on top; it is drawn even when there
            // is no image.
            if (state.Border != null) {
                state.Border.Render(g, layout);
            }
        }
    }
}
