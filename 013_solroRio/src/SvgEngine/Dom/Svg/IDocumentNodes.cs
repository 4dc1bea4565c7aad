/*
 * First and last node, a bounding box, and three matrices: current, screen, and one mapping to a
 * given node.
 */
namespace SvgEngine.Dom.Svg {
    public interface IDocumentNodes {
        // Methods
        INode GetFirstNode();
        INode GetLastNode();
        ISvgRect GetBoundingBox();
        ISvgMatrix GetCurrentMatrix();
        ISvgMatrix GetScreenMatrix();
        ISvgMatrix GetTransformToNode(INode element);
    } // IDocumentNodes
} // Namespace
