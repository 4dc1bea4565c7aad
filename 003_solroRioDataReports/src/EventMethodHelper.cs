using System;

namespace solroRio.DataReports
{
    internal class ForwardedEventArgs : EventArgs
    {
        // Fields
        internal ControlPropertyKey Sender;
        internal ChangeSource Context;
        internal object Payload;
        internal object State;

        // Methods
        internal ForwardedEventArgs(ControlPropertyKey sender, ChangeSource context, object payload, object state)
        {
            this.Sender = sender;
            this.Context = context;
            this.Payload = payload;
            this.State = state;
        }
    }

    /// <summary>
    /// Holds one pending notice in static fields shared by all callers. Each SetPending overwrites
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
        internal static void SetPending(ControlPropertyKey sender, ChangeSource context, object payload, object state)
        {
            _pendingSender = sender;
            _pendingContext = context;
            _pendingPayload = payload;
            _pendingState = state;
        }

        /// <summary>
        /// Sends the last stored values, or defaults if SetPending was never called. Nothing is
        /// cleared, so repeated calls resend the same notice. A null handler does nothing.
        /// </summary>
        internal static void Invoke(object sender, DispatchHandler handler)
        {
            if (handler != null)
            {
                handler(sender, new ForwardedEventArgs(_pendingSender, _pendingContext, _pendingPayload, _pendingState));
            }
        }

        public ChangeTracker()
        {
        }
    }
}
