namespace SvgEngine.Dom.Svg {
    /// <summary>
    /// Adds value text, a child list and the owning document to the base node contracts.
    /// </summary>
    public interface INode : SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode {
        // Methods
        string GetNodeValue();
        void SetNodeValue(string value);
        ISvgNodeList GetNodeList();
        INode GetViewportNode();
        /// <summary>
        /// Whether the element is drawn where it stands: not for elements that only hold definitions or data.
        /// </summary>
        bool GetHasChildren();
        /// <summary>
        /// The owner is returned as the svg element type.
        /// </summary>
        ISvgSvgElement GetOwnerDocument();
    } // INode
} // Namespace
