/*
 * Start and end, each an IMatrixOps list of ITransformNode items.
 */
namespace SvgEngine.Dom.Svg {
    public interface IPointPair {
        // Methods
        IMatrixOps GetPointStart();
        IMatrixOps GetPointEnd();
    } // IPointPair
} // Namespace
