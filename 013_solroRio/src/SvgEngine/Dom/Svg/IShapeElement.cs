/*
 * Shape node: fill paint, stroke width and opacity getters, plus SetSize taking float width and
 * height, with styled-node and stylable members.
 */
namespace SvgEngine.Dom.Svg {
    public interface IShapeElement : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, IStyledNode, ISvgStylable {
        // Methods
        IStringValue GetFillPaint();
        IDoubleValue GetStrokeWidth();
        IDoubleValue GetOpacity();
        void SetSize(float width, float height);
    } // IShapeElement
} // Namespace
