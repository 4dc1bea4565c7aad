/*
 * Document node combining node, style, transform, event and IColorStops members with a root value,
 * a scale and factory methods that build path items from numbers. Each Create method takes the
 * numbers for one item and returns the interface for it; many of those interfaces extend
 * IElementNamed, so callers read the item's ColorChannel kind from GetNodeKind.
 */
using SvgEngine.Dom.Events;

namespace SvgEngine.Dom.Svg {
    public interface ISvgDocument : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, ISvgTests, IAttributeSet, IStyleAttribute, ISvgStylable, ISvgTransformable, IDocumentNodes, IColorStops, IEventTarget {
        // Methods
        IDoubleValue GetDocumentRoot();
        double GetDocumentScale();
        ISvgPoint CreateLength(double distance);
        int CountChildren(double distance);
        ISvgPathSegClosePath CreatePath();
        IFontValues CreateMoveTo(double x, double y);
        ISizeValues CreateLineTo(double x, double y);
        IControlPoints CreateHLineTo(double x, double y);
        IMatrixValues CreateVLineTo(double x, double y);
        /// <summary>
        /// The end point x, y comes first, then control points x1, y1 and x2, y2.
        /// </summary>
        ISvgPathSegCurvetoCubicAbs CreateCubicTo(double x, double y, double x1, double y1, double x2, double y2);
        ISvgPathSegCurvetoCubicRel CreateSmoothCubicTo(double x, double y, double x1, double y1, double x2, double y2);
        IPositionedRectAlt CreateQuadTo(double x, double y, double x1, double y1);
        IEllipseGeometry CreateSmoothQuadTo(double x, double y, double x1, double y1);
        /// <summary>
        /// In both arc creators the two bool flags come last, after both radii and the angle.
        /// </summary>
        IStrokeOptions CreateArcTo(double x, double y, double r1, double r2, double angle, bool largeArcFlag, bool sweepFlag);
        ISvgPathSegArcRel CreateRelativeArcTo(double x, double y, double r1, double r2, double angle, bool largeArcFlag, bool sweepFlag);
        /// <summary>
        /// CreateClosePath and CreateRectPath take one x; CreateCirclePath and CreateEllipsePath
        /// take one y.
        /// </summary>
        IAngleValue CreateClosePath(double x);
        IRadiusValue CreateRectPath(double x);
        IOpacityValue CreateCirclePath(double y);
        IWidthValue CreateEllipsePath(double y);
        ISvgPathSegCurvetoCubicSmoothAbs CreateLinePath(double x, double y, double x2, double y2);
        IPositionedRect CreatePolylinePath(double x, double y, double x2, double y2);
        IOffsetPair CreateTextSpan(double x, double y);
        IScaleOffset CreateTextPath(double x, double y);
    } // ISvgDocument
} // Namespace
