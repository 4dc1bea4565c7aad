/*
 * A path item holding one double angle that can be read and written.
 */
namespace SvgEngine.Dom.Svg {
    public interface IAngleValue : IElementNamed {
        // Methods
        double GetAngle();
        void SetAngle(double value);
    } // IAngleValue
} // Namespace
