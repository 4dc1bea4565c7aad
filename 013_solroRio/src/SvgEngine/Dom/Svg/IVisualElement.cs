/*
 * Node with two IUnitPair getters, A and B, plus URI, test and style-attribute members.
 */
namespace SvgEngine.Dom.Svg {
    public interface IVisualElement : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, ISvgURIReference, ISvgTests, IStyleAttribute {
        // Methods
        IUnitPair GetVisualA();
        IUnitPair GetVisualB();
    } // IVisualElement
} // Namespace
