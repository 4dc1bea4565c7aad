/*
 * Says whether lengths use user space or the object's bounding box; Unknown is zero.
 */
namespace SvgEngine.Dom.Svg {
    public enum LengthUnit {
        Unknown = 0,
        UserSpaceOnUse = 1,
        ObjectBoundingBox = 2
    } // enum LengthUnit
} // Namespace
