/*
 * Base node with do-nothing defaults: Tag is null, IsEmpty is false and Render ignores both the
 * context and the transform unless overridden.
 */
namespace solroRio.PDFWriter.Graphics
{
    internal class GraphicsNode
    {
        internal virtual string Tag
        {
            get
            {
                return null;
            }
        }

        internal virtual bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        internal virtual void Render(ref DrawContext context, ref Transform transform)
        {
        }

        public GraphicsNode()
        {
        }
    }
}
