namespace SvgEngine.Dom.Views {
    /// <summary>
    /// Each view reaches the other, so the two are used as a pair.
    /// </summary>
    public interface IViewA {
        // Methods
        IViewB GetViewB();
    } // IViewA
} // Namespace
