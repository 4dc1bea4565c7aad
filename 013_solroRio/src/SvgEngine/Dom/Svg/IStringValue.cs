/*
 * A settable string together with a separate read-only string limit.
 */
namespace SvgEngine.Dom.Svg {
    public interface IStringValue {
        // Methods
        string GetStringValue();
        void SetStringValue(string value);
        string GetStringLimit();
    } // IStringValue
} // Namespace
