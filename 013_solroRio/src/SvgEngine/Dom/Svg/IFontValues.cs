/*
 * A path item with two settable doubles, A and B; ISvgDocument.CreateMoveTo returns this type.
 */
namespace SvgEngine.Dom.Svg {
    public interface IFontValues : IElementNamed {
        // Methods
        double GetFontA();
        void SetFontA(double value);
        double GetFontB();
        void SetFontB(double value);
    } // IFontValues
} // Namespace
