/*
 * Two IMatrixTransform lists, A and B; IPolygonNode.GetPointList returns this type.
 */
namespace SvgEngine.Dom.Svg {
    public interface IEndpointPair {
        // Methods
        IMatrixTransform GetEndpointA();
        IMatrixTransform GetEndpointB();
    } // IEndpointPair
} // Namespace
