using System;

namespace SvgEngine.Dom.Css
{
    /// <summary>
    /// Sets the state flag of a rule for the lifetime of the scope and restores the previous value when disposed.
    /// </summary>
    public sealed class StateScope : IDisposable
    {
        private bool previousState;
        private CssUnknownRule owner;

        /// <summary>
        /// The prior state is captured before being set true, so nested scopes, when disposed
        /// innermost first, each restore what they found.
        /// </summary>
        private StateScope(CssUnknownRule owner)
        {
            this.owner = owner;
            previousState = owner.GetState();
            owner.SetState(true);
        }

        public void Dispose()
        {
            // This restores the captured value rather than false. A second Dispose writes it
            // again.
            this.owner.SetState(previousState);
        }

        public static IDisposable Begin(CssUnknownRule owner)
        {
            return new StateScope(owner);
        }
    }
}
