namespace SvgEngine.Dom.Svg {
    /// <summary>
    /// Zero means unset; real directions start at 1.
    /// </summary>
    public enum SweepFlag {
        Unknown = 0,
        Negative = 1,
        Positive = 2
    } // enum SweepFlag
} // Namespace
