// Stand-in for the SVG engine's window class: the viewport a document is shown in (its inner size is the outermost
// viewport that percentages of the root svg element refer to) and the renderer that draws it. The host (PdfSvgWindow)
// says how a source is loaded, where files are and how messages are shown.
using System.IO;
using System.Xml;

namespace SvgEngine.Dom.Svg
{
    /// <summary>A window that shows an SVG document.</summary>
    public abstract class SvgWindow : IWindow
    {
        private long innerWidth;
        private long innerHeight;

        protected SvgWindow(long innerWidth, long innerHeight, IRenderer renderer)
        {
            this.innerWidth = innerWidth;
            this.innerHeight = innerHeight;
            Renderer = renderer;
        }

        /// <summary>A window owned by another: it draws with the parent's renderer.</summary>
        protected SvgWindow(SvgWindow parentWindow, long innerWidth, long innerHeight)
            : this(innerWidth, innerHeight, parentWindow.Renderer)
        {
        }

        public IRenderer Renderer { get; }

        /// <summary>The document shown.</summary>
        public IDocumentModel Document { get; set; }

        public virtual long InnerWidth
        {
            get { return innerWidth; }
            set { innerWidth = value; }
        }

        public virtual long InnerHeight
        {
            get { return innerHeight; }
            set { innerHeight = value; }
        }

        /// <summary>The URI of the document shown; setting it loads that document.</summary>
        public abstract string Source { get; set; }

        public abstract DirectoryInfo WorkingDir { get; }

        public abstract void Alert(string message);

        public abstract SvgWindow CreateOwnedWindow(long innerWidth, long innerHeight);

        /// <summary>
        /// The engine's user-agent style sheet. The Svg package applies its own defaults while loading, so the window
        /// holds none.
        /// </summary>
        SvgEngine.Dom.Stylesheets.IStyleSheet IWindow.DefaultStyleSheet
        {
            get { return null; }
        }

        /// <summary>Parses markup into a fragment of the given document.</summary>
        public XmlDocumentFragment ParseXML(string source, XmlDocument document)
        {
            XmlDocumentFragment fragment = document.CreateDocumentFragment();
            fragment.InnerXml = source;
            return fragment;
        }

        /// <summary>The markup of a node.</summary>
        public string PrintNode(XmlNode node)
        {
            return node.OuterXml;
        }
    }
}
