/*
 * A path item with one settable radius; ISvgDocument.CreateRectPath returns it.
 */
namespace SvgEngine.Dom.Svg {
    public interface IRadiusValue : IElementNamed {
        // Methods
        double GetRadius();
        void SetRadius(double value);
    } // IRadiusValue
} // Namespace
