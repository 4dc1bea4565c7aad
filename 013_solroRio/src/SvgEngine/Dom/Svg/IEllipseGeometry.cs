/*
 * A path item with two points, X1/Y1 and X2/Y2, each coordinate read and written separately;
 * ISvgDocument.CreateSmoothQuadTo returns it.
 */
namespace SvgEngine.Dom.Svg {
    public interface IEllipseGeometry : IElementNamed {
        // Methods
        double GetX1();
        void SetX1(double value);
        double GetY1();
        void SetY1(double value);
        double GetX2();
        void SetX2(double value);
        double GetY2();
        void SetY2(double value);
    } // IEllipseGeometry
} // Namespace
