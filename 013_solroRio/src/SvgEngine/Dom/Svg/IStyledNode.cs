/*
 * Extends ISvgStylable with five IUnitPair getters, A to E; many element interfaces here inherit
 * it.
 */
namespace SvgEngine.Dom.Svg {
        public interface IStyledNode : ISvgStylable {
            // Methods
            IUnitPair GetStyleA();
            IUnitPair GetStyleB();
            IUnitPair GetStyleC();
            IUnitPair GetStyleD();
            IUnitPair GetStyleE();
    } // IStyledNode

} // Namespace
