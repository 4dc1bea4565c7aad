/*
 * Node interface with x, y and length as IUnitPair, over the shared node, test, style, transform,
 * document-node and event interfaces.
 */
using SvgEngine.Dom.Events;

namespace SvgEngine.Dom.Svg {
    public interface ITextNode : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, ISvgTests, IAttributeSet, IStyleAttribute, ISvgStylable, ISvgTransformable, IDocumentNodes, IEventTarget {
        // Methods
        IUnitPair GetTextX();
        IUnitPair GetTextY();
        IUnitPair GetTextLength();
    } // ITextNode
} // Namespace
