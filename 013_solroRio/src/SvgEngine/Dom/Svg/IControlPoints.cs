/*
 * A path item holding a settable X and Y pair of doubles; ISvgDocument.CreateHLineTo returns this
 * type.
 */
namespace SvgEngine.Dom.Svg {
    public interface IControlPoints : IElementNamed {
        // Methods
        double GetControlX();
        void SetControlX(double value);
        double GetControlY();
        void SetControlY(double value);
    } // IControlPoints
} // Namespace
