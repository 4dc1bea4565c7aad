/*
 * Two ITransformNode items, A and B, returned by many node getters here.
 */
namespace SvgEngine.Dom.Svg {
    public interface IUnitPair {
        // Methods
        ITransformNode GetUnitA();
        ITransformNode GetUnitB();
    } // IUnitPair
} // Namespace
