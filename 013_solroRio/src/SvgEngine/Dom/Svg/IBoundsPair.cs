/*
 * Pairs a minimum and a maximum ISvgRect; IPathSource.GetPathSegments returns this type.
 */
namespace SvgEngine.Dom.Svg {
    public interface IBoundsPair {
        // Methods
        ISvgRect GetBoundsMin();
        ISvgRect GetBoundsMax();
    } // IBoundsPair
} // Namespace
