/*
 * Four ITimingSequence lists, one per red, green, blue and alpha getter; ISvgDocument inherits
 * this interface.
 */
namespace SvgEngine.Dom.Svg {
    public interface IColorStops {
        // Methods
        ITimingSequence GetColorRed();
        ITimingSequence GetColorGreen();
        ITimingSequence GetColorBlue();
        ITimingSequence GetColorAlpha();
    } // IColorStops
} // Namespace
