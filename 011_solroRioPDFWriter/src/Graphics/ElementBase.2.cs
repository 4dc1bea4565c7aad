/*
 * Base for layout elements: the constructor fixes an ElementKind readable through Source. Payload
 * and Label return null, and setting Label does nothing unless a subclass overrides it.
 */
namespace solroRio.PDFWriter.Graphics
{
    internal class ElementBase
    {
        ElementKind source;

        internal ElementBase(ElementKind type)
        {
            source = type;
        }

        internal ElementKind Source
        {
            get
            {
                return source;
            }
        }

        internal virtual object Payload
        {
            get
            {
                return null;
            }
        }

        internal virtual string Label
        {
            get
            {
                return null;
            }

            set
            {
            }
        }
    }
}
