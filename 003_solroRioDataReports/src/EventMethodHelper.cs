using System;

namespace solroRio.DataReports
{
    /// <summary>
    /// One property change of a control: the property, its group, the old value and the new value (Val).
    /// </summary>
    public class PropertyChangeArgs : EventArgs
    {
        // Fields
        internal ControlPropertyKey ObjPropertyType;
        internal ChangeSource PropertyType;
        internal object Payload;
        internal object Val;

        // Methods
        internal PropertyChangeArgs(ControlPropertyKey sender, ChangeSource context, object payload, object state)
        {
            this.ObjPropertyType = sender;
            this.PropertyType = context;
            this.Payload = payload;
            this.Val = state;
        }
    }

    /// <summary>
    /// Holds one pending notice in static fields shared by all callers. Each RecordChange overwrites
    /// the previous one.
    /// </summary>
    internal class ChangeTracker
    {
        // Fields
        private static ControlPropertyKey _pendingSender;
        private static ChangeSource _pendingContext;
        private static object _pendingPayload;
        private static object _pendingState;

        // Methods
        internal static void RecordChange(ControlPropertyKey sender, ChangeSource context, object payload, object state)
        {
            _pendingSender = sender;
            _pendingContext = context;
            _pendingPayload = payload;
            _pendingState = state;
        }

        /// <summary>
        /// Sends the last stored values, or defaults if RecordChange was never called. Nothing is
        /// cleared, so repeated calls resend the same notice. A null handler does nothing.
        /// </summary>
        internal static void Invoke(object sender, PropertyChangedHandler handler)
        {
            if (handler != null)
            {
                handler(sender, new PropertyChangeArgs(_pendingSender, _pendingContext, _pendingPayload, _pendingState));
            }
        }

        public ChangeTracker()
        {
        }
    }
}
