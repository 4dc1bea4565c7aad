/*
 * Marker node exposing paint as IStringValue and width and height as IDoubleValue, with
 * styled-node and stylable members.
 */
namespace SvgEngine.Dom.Svg {
    public interface IMarkerElement : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, IStyledNode, ISvgStylable {
        // Methods
        IStringValue GetMarkerPaint();
        IDoubleValue GetMarkerWidth();
        IDoubleValue GetMarkerHeight();
    } // IMarkerElement
} // Namespace
