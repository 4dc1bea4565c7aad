namespace solroRio.DataReports
{
    using System;

    /// <summary>
    /// Records the size and position of a report control
    /// so that its layout can be restored.
    /// </summary>
    internal class ControlElement
    {
        #region State
        internal bool IsDetached;
        internal obtaDexControl Control;
        internal bool WasVisible;
        #endregion

        #region Variables

        // Bounds object to represent the initial size and position 
        // of the report engine control
        internal Bounds Bounds;

        // Border object to represent the initial border of the engine control
        internal Border Border;

        // Index appended to the name of the control
        internal int Index;

        // Snapshot object used to restore the layout of the engine control
        internal Snapshot Snapshot;

        #endregion

        #region Constructor

        internal ControlElement()
        {
        }

        /// <summary>
        /// Bounds, border and visibility are taken as they are now. Index stays 0.
        /// </summary>
        internal ControlElement(ref obtaDexControl ctrl)
        {
            Control         = ctrl;
            Bounds          = new Bounds(ctrl.Left, ctrl.Top, ctrl.Width, ctrl.Height,false);
            Border          = ctrl.Border;
            WasVisible      = ctrl.Visible;
        }

        #endregion

        #region Properties

        internal string UniqueName
        {
            // Index 0 adds no suffix. For example, a control named "Text1" with Index 2 gives
            // "Text12".
            get { return Control.Name+(this.Index>0?this.Index.ToString():string.Empty); }
        }

        /// <summary>
        /// Identifies the type of control referenced
        /// </summary>
        internal ControlType ControlKind
        {
            get { return Control.Type; }
        }

        internal virtual float Left
        {
            get { return Bounds.left; }
        }

        // Vertical position of the top edge of the whole rectangle in which the control is drawn
        internal virtual float Top
        {
            get { return Bounds.top; }
            set { Bounds.SetTop(ref Bounds, value); }
        }

        internal virtual float Width
        {
            get { return Bounds.width; }
        }

        internal virtual float Height
        {
            get { return Bounds.height; }
            set { Bounds.SetHeight(ref Bounds, value); }
        }

        internal virtual Segment[] Points
        {
            // The base element has no points or tag: getters return null and setters ignore the
            // value.
            get { return null; }
            set { }
        }

        internal virtual object Tag
        {
            get { return null; }
            set { }
        }
        #endregion

        #region Snapshot

        internal static void SaveSnapshot(ref ControlElement element)
        {
            // An existing Snapshot is reused and captured again.
            if (element.Snapshot == null)
                element.Snapshot = new Snapshot();

            element.Snapshot.Capture(ref element);
        }
        internal static void RestoreSnapshot(ref ControlElement element)
        {
            Snapshot snapshot = element.Snapshot;
            if (snapshot != null && snapshot.Element != null)
            {
                // Restores the element the snapshot recorded, which need not be this one.
                ControlElement m = snapshot.Element;
                // A detached element gets its points cleared, or its rich-text reader copied back,
                // and its height restored. An attached one only gets its top back.
                if (element.IsDetached)
                {
                    if (element.ControlKind == ControlType.TextBox)
                        ((TextField)m).Points = null;
                    else if (element.ControlKind == ControlType.Barcode)
                        ((ImageField)m).Points = null;
                    else if (element.ControlKind == ControlType.RichTextField)
                        ((RichTextControl)m).reader = ((RichTextControl)element).reader;
                    // Lines keep their current height.
                    if (m.ControlKind != ControlType.Line)
                        m.Height = snapshot.Height;
                }
                else
                {
                    m.Top = snapshot.Top;
                }
                // Both references are cleared, so calling this again does nothing until
                // SaveSnapshot runs.
                element.Snapshot = null;
                m.Snapshot       = null;
            }
        }
        #endregion
    }
}
