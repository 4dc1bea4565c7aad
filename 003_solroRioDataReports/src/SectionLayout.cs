/*
 * Places one section instance on the page, with its top, height, index, kind, the controls in
 * Record and a link to the SectionInfo. The clone methods copy a layout to a new top or index, and
 * every clone shares the same Info. CloneAtTop shares Record with the original, while the other
 * clone methods give the copy a new ControlList. EnsureLayoutState creates LayoutState on demand,
 * and when it is released it supplies the layout's Height.
 */
using System;
using System.Drawing;
namespace solroRio.DataReports
{
    internal class SectionLayout
    {
        internal float Top;
        internal float Height;
        internal int Depth;
        internal int Index;
        internal SectionType Kind;
        internal ControlList Record;
        internal SectionInfo Info;
        internal Color BackColor;
        internal bool Visible;
        internal ControlList NextRecord;
        internal SectionRef LayoutState;
        internal SectionLayout(int capacity)
        {
            Record = new ControlList(capacity);
        }
        /// <summary>
        /// Leaves Record null; only the capacity constructor creates one.
        /// </summary>
        internal SectionLayout(ref Section section)
        {
            BackColor = section.BackColor;
            Height = section.Height;
            Kind = section.Type;
            Info = new SectionInfo(ref section);
        }
        /// <summary>
        /// The clone shares this layout's Record, so control changes made through either layout are
        /// seen by both.
        /// </summary>
        internal SectionLayout CloneAtTop(float top)
        {
            SectionLayout layout = CloneAt(top, true);
            layout.Record = Record;
            return layout;
        }
        /// <summary>
        /// With keepState, the copy keeps this layout's Visible and BackColor. Without it, they
        /// reset to the source section's values.
        /// </summary>
        internal SectionLayout CloneAt(float top, bool keepState)
        {
            SectionLayout layout = new SectionLayout(Record.d())
            {
                Index = this.Index,
                Top = top,
                Height = this.Height,
                Kind = this.Kind,
                Info = this.Info
            };
            if (keepState)
            {
                layout.Visible = Visible;
                layout.BackColor = BackColor;
            }
            else
            {
                layout.Visible = Info.SourceSection.Visible;
                layout.BackColor = Info.SourceSection.BackColor;
            }
            return layout;
        }
        /// <summary>
        /// Always resets visibility and color from the section, and sets a new index and top.
        /// </summary>
        internal SectionLayout CloneAtIndex(int index, float top)
        {
            return new SectionLayout(Record.d())
            {
                Index = index,
                Top = top,
                Height = this.Height,
                Kind = this.Kind,
                Info = this.Info,
                Visible = this.Info.SourceSection.Visible,
                BackColor = this.Info.SourceSection.BackColor
            };
        }
        /// <summary>
        /// Keeps Top but takes a new index, and resets visibility and color from the section.
        /// </summary>
        internal SectionLayout CloneWithIndex(int index)
        {
            return new SectionLayout(Record.d())
            {
                Index = index,
                Top = this.Top,
                Height = this.Height,
                Kind = this.Kind,
                Info = this.Info,
                Visible = this.Info.SourceSection.Visible,
                BackColor = this.Info.SourceSection.BackColor
            };
        }
        /// <summary>
        /// The section name followed by the index; for example, "Detail" and 3 give "Detail3".
        /// </summary>
        internal string Key
        {
            get
            {
                return string.Format("{0}{1}", Info.SectionName, Index);
            }
        }
        internal bool HasLayoutState()
        {
            return LayoutState != null;
        }
        /// <summary>
        /// Creates LayoutState once and reloads it from the layout on every call.
        /// </summary>
        internal static void EnsureLayoutState(ref SectionLayout layout)
        {
            if (layout.LayoutState == null)
            {
                layout.LayoutState = new SectionRef();
            }
            layout.LayoutState.Load(ref layout);
        }
        /// <summary>
        /// Copies the state's Top into Height before dropping the state. With no state, only the
        /// null assignment happens.
        /// </summary>
        internal static void ReleaseLayoutState(ref SectionLayout layout)
        {
            if (layout.LayoutState != null)
            {
                layout.Height = layout.LayoutState.Top;
            }
            layout.LayoutState = null;
        }
    }
}
