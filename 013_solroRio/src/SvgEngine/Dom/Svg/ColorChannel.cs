/*
 * Numbers the kinds of path segment, from ClosePath to smooth quadratic curves;
 * IElementNamed.GetNodeKind reports one of these values for each path item.
 */
namespace SvgEngine.Dom.Svg {
    public enum ColorChannel {
        Unknown = 0,
        ClosePath = 1,
        /// <summary>
        /// From here every absolute command is even and its relative twin is the next odd number,
        /// e.g. ArcAbs 10 and ArcRel 11.
        /// </summary>
        MoveToAbs = 2,
        MoveToRel = 3,
        LineToAbs = 4,
        LineToRel = 5,
        CurveToCubicAbs = 6,
        CurveToCubicRel = 7,
        CurveToQuadraticAbs = 8,
        CurveToQuadraticRel = 9,
        ArcAbs = 10,
        ArcRel = 11,
        LineToHorizontalAbs = 12,
        LineToHorizontalRel = 13,
        LineToVerticalAbs = 14,
        LineToVerticalRel = 15,
        CurveToCubicSmoothAbs = 16,
        CurveToCubicSmoothRel = 17,
        /// <summary>
        /// Smooth quadratic members; 19 is the highest value.
        /// </summary>
        CurveToQuadraticSmoothAbs = 18,
        CurveToQuadraticSmoothRel = 19
    } // enum ColorChannel
} // Namespace
