/*
 * A settable long together with a separate read-only long limit.
 */
namespace SvgEngine.Dom.Svg {
    public interface ILongValue {
        // Methods
        long GetLongValue();
        void SetLongValue(long value);
        long GetLongLimit();
    } // ILongValue
} // Namespace
