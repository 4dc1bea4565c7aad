/*
 * A path item with settable Rx, Ry, Cx and Cy doubles; ISvgDocument.CreateQuadTo returns this
 * type.
 */
namespace SvgEngine.Dom.Svg {
    public interface IPositionedRectAlt : IElementNamed {
        // Methods
        double GetRx();
        void SetRx(double value);
        double GetRy();
        void SetRy(double value);
        double GetCx();
        void SetCx(double value);
        double GetCy();
        void SetCy(double value);
    } // IPositionedRectAlt
} // Namespace
