/*
 * A path item with settable ScaleX and ScaleY; ISvgDocument.CreateTextPath returns this type.
 */
namespace SvgEngine.Dom.Svg {
    public interface IScaleOffset : IElementNamed {
        // Methods
        double GetScaleX();
        void SetScaleX(double value);
        double GetScaleY();
        void SetScaleY(double value);
    } // IScaleOffset
} // Namespace
