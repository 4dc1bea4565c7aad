namespace SvgEngine.Dom.Svg {
    /// <summary>
    /// Zero means unset; only Pad and Reflect are listed.
    /// </summary>
    public enum SpreadMethod {
        Unknown = 0,
        Pad = 1,
        Reflect = 2
    } // enum SpreadMethod
} // Namespace
