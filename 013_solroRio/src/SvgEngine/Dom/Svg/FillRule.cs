namespace SvgEngine.Dom.Svg {
    /// <summary>
    /// Zero means unset; 1 and 2 pick the nonzero or even-odd rule.
    /// </summary>
    public enum FillRule {
        Unknown = 0,
        NonZero = 1,
        EvenOdd = 2
    } // enum FillRule
} // Namespace
