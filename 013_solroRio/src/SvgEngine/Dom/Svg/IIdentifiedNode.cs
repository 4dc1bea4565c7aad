/*
 * Node interface with a readable and writable string id, plus URI-reference and style-attribute
 * members.
 */
namespace SvgEngine.Dom.Svg {
    public interface IIdentifiedNode : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, ISvgURIReference, IStyleAttribute {
        // Methods
        string GetId();
        void SetId(string value);
    } // IIdentifiedNode
} // Namespace
