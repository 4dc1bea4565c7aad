/*
 * Renderer bound to an IWindow: keeps an invalid rectangle and a RenderHandler callback, renders a
 * node or a whole document model, and reports rendered bounds with a float margin.
 */
namespace SvgEngine.Dom.Svg {
    public interface IRenderer {
        // Properties
        IWindow Window { get; set; }
        SvgRectF InvalidRect { get; set; }
        RenderHandler OnRender { get; set; }

        // Methods
        void Render(INode node);
        void Render(IDocumentModel node);
        void InvalidateRect(SvgRectF rect);
        ISvgRect GetRenderedBounds(INode element, float margin);
    } // IRenderer
} // Namespace
