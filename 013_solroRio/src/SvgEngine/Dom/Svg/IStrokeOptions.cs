/*
 * A path item grouping five settable doubles, miter, dash, gap, start and end, and two settable
 * booleans, visible and enabled. ISvgDocument.CreateArcTo returns this type.
 */
namespace SvgEngine.Dom.Svg {
    public interface IStrokeOptions : IElementNamed {
        // Methods
        double GetStrokeMiter();
        void SetStrokeMiter(double value);
        double GetStrokeDash();
        void SetStrokeDash(double value);
        double GetStrokeGap();
        void SetStrokeGap(double value);
        double GetStrokeStart();
        void SetStrokeStart(double value);
        double GetStrokeEnd();
        void SetStrokeEnd(double value);
        bool GetStrokeVisible();
        void SetStrokeVisible(bool value);
        bool GetStrokeEnabled();
        void SetStrokeEnabled(bool value);
    } // IStrokeOptions
} // Namespace
