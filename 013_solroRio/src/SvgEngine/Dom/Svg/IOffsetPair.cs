/*
 * A path item with settable Dx and Dy; ISvgDocument.CreateTextSpan returns it.
 */
namespace SvgEngine.Dom.Svg {
    public interface IOffsetPair : IElementNamed {
        // Methods
        double GetDx();
        void SetDx(double value);
        double GetDy();
        void SetDy(double value);
    } // IOffsetPair
} // Namespace
