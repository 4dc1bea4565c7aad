namespace SvgEngine.Dom.Svg {
    /// <summary>
    /// Returns the flag set holding this node's style state.
    /// </summary>
    public interface IStyleAttribute {
        // Methods
        IFlagSet GetStyleAttribute();
    } // IStyleAttribute
} // Namespace
