/*
 * Pattern node: paint as IStringValue, and width, height and opacity as IDoubleValue, with
 * styled-node and stylable members.
 */
namespace SvgEngine.Dom.Svg {
    public interface IPatternElement : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, IStyledNode, ISvgStylable {
        // Methods
        IStringValue GetPatternPaint();
        IDoubleValue GetPatternWidth();
        IDoubleValue GetPatternHeight();
        IDoubleValue GetPatternOpacity();
    } // IPatternElement
} // Namespace
