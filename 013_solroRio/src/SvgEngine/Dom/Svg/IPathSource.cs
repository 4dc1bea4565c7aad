/*
 * An IBoundsPair of segments and an ISvgAnimatedPreserveAspectRatio of bounds; IDocumentElement
 * inherits it.
 */
namespace SvgEngine.Dom.Svg {
    public interface IPathSource {
        // Methods
        IBoundsPair GetPathSegments();
        ISvgAnimatedPreserveAspectRatio GetPathBounds();
    } // IPathSource
} // Namespace
