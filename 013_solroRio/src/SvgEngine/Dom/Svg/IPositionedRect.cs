/*
 * A path item with settable X, Y, Width and Height doubles; ISvgDocument.CreatePolylinePath
 * returns this type.
 */
namespace SvgEngine.Dom.Svg {
    public interface IPositionedRect : IElementNamed {
        // Methods
        double GetX();
        void SetX(double value);
        double GetY();
        void SetY(double value);
        double GetWidth();
        void SetWidth(double value);
        double GetHeight();
        void SetHeight(double value);
    } // IPositionedRect
} // Namespace
