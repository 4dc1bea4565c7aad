/*
 * Node interface with six IUnitPair getters for X1, Y1, X2, Y2, Cx and Cy, over the shared node,
 * test, style, transform, document-node and event interfaces.
 */
using SvgEngine.Dom.Events;

namespace SvgEngine.Dom.Svg {
    public interface IGradientNode : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, ISvgTests, IAttributeSet, IStyleAttribute, ISvgStylable, ISvgTransformable, IDocumentNodes, IEventTarget {
        // Methods
        IUnitPair GetGradientX1();
        IUnitPair GetGradientY1();
        IUnitPair GetGradientX2();
        IUnitPair GetGradientY2();
        IUnitPair GetGradientCx();
        IUnitPair GetGradientCy();
    } // IGradientNode
} // Namespace
