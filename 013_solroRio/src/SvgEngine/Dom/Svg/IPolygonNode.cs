/*
 * Extends IViewportNode with four IPointPair getters, A to D, and an IEndpointPair point list; its
 * other listed interfaces are already inherited through IViewportNode.
 */
using SvgEngine.Dom.Events;

namespace SvgEngine.Dom.Svg {
    public interface IPolygonNode : IViewportNode, INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, ISvgTests, IAttributeSet, IStyleAttribute, ISvgStylable, IEventTarget {
        IPointPair GetPointA();
        IPointPair GetPointB();
        IPointPair GetPointC();
        IPointPair GetPointD();
        IEndpointPair GetPointList();
    } // IPolygonNode
} // Namespace
