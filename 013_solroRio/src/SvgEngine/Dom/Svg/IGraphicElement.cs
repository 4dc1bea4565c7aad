/*
 * Node interface adding one getter, GetTransform, returning an ISvgAnimatedPreserveAspectRatio,
 * over URI-reference, attribute and style interfaces.
 */
namespace SvgEngine.Dom.Svg {
    public interface IGraphicElement : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, ISvgURIReference, IAttributeSet, IStyleAttribute, IStyledNode, ISvgStylable {
        // Methods
        ISvgAnimatedPreserveAspectRatio GetTransform();
    } // IGraphicElement
} // Namespace
