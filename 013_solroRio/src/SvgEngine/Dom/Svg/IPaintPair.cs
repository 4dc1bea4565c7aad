/*
 * Fill and stroke getters, each returning an ISvgPointList.
 */
namespace SvgEngine.Dom.Svg {
    public interface IPaintPair {
        // Methods
        ISvgPointList GetFillColor();
        ISvgPointList GetStrokeColor();
    } // IPaintPair
} // Namespace
