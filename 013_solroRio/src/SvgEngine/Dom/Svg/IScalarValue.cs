/*
 * One settable double; IMatrixTransform lists hold items of this type.
 */
namespace SvgEngine.Dom.Svg {
    public interface IScalarValue {
        // Methods
        double GetScalar();
        void SetScalar(double value);
    } // IScalarValue
} // Namespace
