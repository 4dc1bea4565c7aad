/*
 * Serves as the base for report page items, holding bounds, visibility, border, control, page
 * index and a saved-state slot. The control constructor copies position, size, border and
 * visibility from the control. Attach records an item's top and height in a ReportItemState.
 * Detach later restores one of them onto the recorded item and clears the state from both items.
 * Subclasses override the virtual span and value members, which do nothing here.
 */
#region Imports

using System;
using System.Drawing.Printing;
using System.Windows.Forms;

#endregion
#region << USINGS >>

using solroRio.DataReports;

#endregion
namespace solroRio.DataReports
{
    internal class ReportItem
    {

        internal Bounds2 Bounds;
        internal bool IsCloned;
        internal obtaDexControl Control;
        internal bool Visible;
        internal Border Border;
        internal ReportItemState State;

        internal int Index;


        internal ReportItem()
        {

        }
        internal ReportItem(ref obtaDexControl control)
        {
            Control = control;
            Bounds = new Bounds2(control.Left, control.Top, control.Width, control.Height, false);
            Border = control.Border;
            Visible = control.Visible;
        }


        /// <summary>
        /// The index is appended only when it is above zero: a control named Total gives Total at
        /// index 0 and Total3 at index 3.
        /// </summary>
        internal string DisplayName {
            get { return Control.Name + (Index > 0 ? Index.ToString() : string.Empty); }
        }

        internal ControlType Type()
        {
            return Control.Type;
        }

        internal virtual float Left()
        {
            return Bounds.Left;
        }

        internal virtual float Top()
        {
            return Bounds.Top;
        }

        internal virtual void SetTop(float value)
        {
            Bounds2.SetTop(ref Bounds, value);
        }

        /// <summary>
        /// Bounds.Right is returned as the width, because Bounds2 is built from left, top, width
        /// and height; Height likewise returns Bounds.Bottom.
        /// </summary>
        internal virtual float Width()
        {
            return Bounds.Right;
        }

        internal virtual float Height()
        {
            return Bounds.Bottom;
        }

        internal virtual void SetHeight(float value)
        {
            Bounds2.SetBottom(ref Bounds, value);
        }

        internal virtual LayoutSpan[] Spans()
        {
            return null;
        }

        internal virtual void SetSpans(LayoutSpan[] value)
        {
        }

        internal virtual object Value()
        {
            return null;
        }

        internal virtual void SetValue(object value)
        {
        }


        /// <summary>
        /// An existing state object is reused and captured again. The state remembers the item
        /// itself, and clones share it because the Clone methods copy State.
        /// </summary>
        internal static void Attach(ref ReportItem item)
        {
            if (item.State == null) {
                item.State = new ReportItemState();
            }
            item.State.Capture(ref item);
        }

        internal static void Detach(ref ReportItem item)
        {
            ReportItemState state = item.State;
            // current is the item captured at Attach time; for a clone it is the original, since
            // Clone copies the State reference.
            if (state != null && state.Item != null) {

                ReportItem current = state.Item;
                // A clone hands state back to the original: TextBox and Label spans are cleared, a
                // rich text original takes the clone's EndIndex, and every type except Line gets
                // its captured height back. A non-clone only gets its captured top back.
                if (item.IsCloned) {
                    if (item.Type() == ControlType.TextBox) {
                        ((TextBoxSection)current).SetSpans(null);
                    }
                    else if (item.Type() == ControlType.Label) {
                        ((LabelSection)current).SetSpans(null);
                    }
                    else if (item.Type() == ControlType.RichTextField) {
                        ((RichTextSection)current).EndIndex = ((RichTextSection)item).EndIndex;
                    }

                    if (current.Type() != ControlType.Line) {
                        current.SetHeight(state.Height);
                    }
                }
                else {

                    current.SetTop(state.Top);
                }
                // Both references are cleared, so a second Detach does nothing and Attach can
                // create the state again.
                item.State = null;
                current.State = null;


            }
        }
    }

}
