namespace SvgEngine.Dom.Svg {
    /// <summary>
    /// Zero is reserved for an unset kind.
    /// </summary>
    public enum PaintKind {
        Unknown = 0,
        Solid = 1,
        Gradient = 2
    } // enum PaintKind
} // Namespace
