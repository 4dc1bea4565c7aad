/*
 * Two string attributes, A and B, each with a getter and setter; many node interfaces here inherit
 * it.
 */
namespace SvgEngine.Dom.Svg {
    public interface IAttributeSet {
        // Methods
        string GetAttrA();
        void SetAttrA(string value);
        string GetAttrB();
        void SetAttrB(string value);
    } // IAttributeSet
} // Namespace
