/*
 * A path item with settable doubles A and B; ISvgDocument.CreateVLineTo returns this type.
 */
namespace SvgEngine.Dom.Svg {
    public interface IMatrixValues : IElementNamed {
        // Methods
        double GetMatrixA();
        void SetMatrixA(double value);
        double GetMatrixB();
        void SetMatrixB(double value);
    } // IMatrixValues
} // Namespace
