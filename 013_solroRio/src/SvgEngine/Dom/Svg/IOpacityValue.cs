/*
 * A path item with one settable double; ISvgDocument.CreateCirclePath returns it.
 */
namespace SvgEngine.Dom.Svg {
    public interface IOpacityValue : IElementNamed {
        // Methods
        double GetOpacityValue();
        void SetOpacityValue(double value);
    } // IOpacityValue
} // Namespace
