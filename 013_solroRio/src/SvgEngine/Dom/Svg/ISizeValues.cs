/*
 * A path item with settable doubles A and B; ISvgDocument.CreateLineTo returns this type.
 */
namespace SvgEngine.Dom.Svg {
    public interface ISizeValues : IElementNamed {
        // Methods
        double GetSizeA();
        void SetSizeA(double value);
        double GetSizeB();
        void SetSizeB(double value);
    } // ISizeValues
} // Namespace
