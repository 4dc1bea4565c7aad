/*
 * A settable double together with a separate read-only double limit.
 */
namespace SvgEngine.Dom.Svg {
    public interface IDoubleValue {
        // Methods
        double GetDoubleValue();
        void SetDoubleValue(double value);
        double GetDoubleLimit();
    } // IDoubleValue
} // Namespace
