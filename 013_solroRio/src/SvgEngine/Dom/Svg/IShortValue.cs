/*
 * A settable ushort together with a separate read-only ushort limit.
 */
namespace SvgEngine.Dom.Svg {
    public interface IShortValue {
        // Methods
        ushort GetShortValue();
        void SetShortValue(ushort value);
        ushort GetShortLimit();
    } // IShortValue
} // Namespace
