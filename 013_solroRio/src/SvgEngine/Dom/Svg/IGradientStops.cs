/*
 * Node interface with three IDoubleValue getters, offset, stop offset and stop opacity, over the
 * node base interfaces only.
 */
namespace SvgEngine.Dom.Svg {
    public interface IGradientStops : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode {
        // Methods
        IDoubleValue GetOffset();
        IDoubleValue GetStopOffset();
        IDoubleValue GetStopOpacity();
    } // IGradientStops
} // Namespace
