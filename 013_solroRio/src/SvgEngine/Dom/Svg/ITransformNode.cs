/*
 * One item with a SvgLengthType kind, settable angle, scale and name, plus ApplyTransform taking a
 * unit type and value and ResetTransform taking a unit type; IMatrixOps and IUnitPair hand these
 * out.
 */
namespace SvgEngine.Dom.Svg {
    public interface ITransformNode {
        // Methods
        SvgLengthType GetTransformKind();
        double GetTransformAngle();
        void SetTransformAngle(double value);
        double GetTransformScale();
        void SetTransformScale(double value);
        string GetTransformName();
        void SetTransformName(string value);
        void ApplyTransform(SvgLengthType unitType, double value);
        void ResetTransform(SvgLengthType unitType);
    } // ITransformNode
} // Namespace
