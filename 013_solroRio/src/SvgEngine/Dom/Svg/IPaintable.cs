/*
 * Node interface with one getter returning the paint as an IStringValue, over the node base
 * interfaces.
 */
namespace SvgEngine.Dom.Svg {
    public interface IPaintable : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode {
        // Methods
        IStringValue GetPaint();
    } // IPaintable
} // Namespace
