/*
 * Node interface with eight IDoubleValue getters: position, size, two radii, scale and opacity. It
 * inherits only the node base interfaces, with no style or event ones.
 */
namespace SvgEngine.Dom.Svg {
    public interface IFilterPrimitive : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode {
        // Methods
        IDoubleValue GetFilterX();
        IDoubleValue GetFilterY();
        IDoubleValue GetFilterWidth();
        IDoubleValue GetFilterHeight();
        IDoubleValue GetFilterRx();
        IDoubleValue GetFilterRy();
        IDoubleValue GetFilterScale();
        IDoubleValue GetFilterOpacity();
    } // IFilterPrimitive
} // Namespace
