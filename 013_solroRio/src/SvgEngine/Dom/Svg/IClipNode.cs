/*
 * Node interface giving x, y, width and height as IUnitPair values, on top of the shared node,
 * test, style, transform, document-node and event interfaces.
 */
using SvgEngine.Dom.Events;

namespace SvgEngine.Dom.Svg {
    public interface IClipNode : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, ISvgTests, IAttributeSet, IStyleAttribute, ISvgStylable, ISvgTransformable, IDocumentNodes, IEventTarget {
        // Methods
        IUnitPair GetClipX();
        IUnitPair GetClipY();
        IUnitPair GetClipWidth();
        IUnitPair GetClipHeight();
    } // IClipNode
} // Namespace
