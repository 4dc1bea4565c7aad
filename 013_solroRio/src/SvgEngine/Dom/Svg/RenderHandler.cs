/*
 * Callback type receiving an SvgRectF area; IRenderer.OnRender stores one.
 */
namespace SvgEngine.Dom.Svg {
    public delegate void RenderHandler(SvgRectF rect);
} // Namespace
