namespace SvgEngine.Dom.Views {
    /// <summary>
    /// Returns the paired view.
    /// </summary>
    public interface IViewB {
        // Methods
        IViewA GetViewA();
    } // IViewB
} // Namespace
