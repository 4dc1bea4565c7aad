namespace SvgEngine.Dom.Svg {
    /// <summary>
    /// Zero means unset; real flags start at 1.
    /// </summary>
    public enum ArcFlag {
        Unknown = 0,
        Small = 1,
        Large = 2
    } // enum ArcFlag
} // Namespace
