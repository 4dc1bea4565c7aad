/*
 * Two booleans, A and B; only A has a setter here, B is read-only.
 */
namespace SvgEngine.Dom.Svg {
    public interface IFlagSet {
        // Methods
        bool GetFlagA();
        void SetFlagA(bool value);
        bool GetFlagB();
    } // IFlagSet
} // Namespace
