/*
 * A path item with one settable width; ISvgDocument.CreateEllipsePath returns it.
 */
namespace SvgEngine.Dom.Svg {
    public interface IWidthValue : IElementNamed {
        // Methods
        double GetWidthValue();
        void SetWidthValue(double value);
    } // IWidthValue
} // Namespace
