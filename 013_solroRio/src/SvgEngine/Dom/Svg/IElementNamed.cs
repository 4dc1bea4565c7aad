/*
 * Base for path items: reports a ColorChannel kind and a node name string.
 */
namespace SvgEngine.Dom.Svg {
    public interface IElementNamed {
        // Methods
        ColorChannel GetNodeKind();
        string GetNodeName();
    } // IElementNamed
} // Namespace
