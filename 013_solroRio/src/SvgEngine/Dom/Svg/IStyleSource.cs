/*
 * A style sheet as an IMatrixTransform list plus a settable name string.
 */
namespace SvgEngine.Dom.Svg {
    public interface IStyleSource {
        // Methods
        IMatrixTransform GetStyleSheet();
        string GetStyleName();
        void SetStyleName(string value);
    } // IStyleSource
} // Namespace
