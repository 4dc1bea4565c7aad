/*
 * Names a line's dash pattern; Unknown, at zero, is the default value of an unset field.
 */
namespace SvgEngine.Dom.Svg {
    public enum DashStyle2 {
        Unknown = 0,
        Solid = 1,
        Dash = 2,
        Dot = 3
    } // enum DashStyle2
} // Namespace
