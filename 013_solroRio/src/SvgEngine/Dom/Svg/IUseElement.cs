/*
 * Node with one target string as IStringValue, plus styled-node and stylable members.
 */
namespace SvgEngine.Dom.Svg {
    public interface IUseElement : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, IStyledNode, ISvgStylable {
        // Methods
        IStringValue GetUseTarget();
    } // IUseElement
} // Namespace
