/*
 * Host window: exposes a default style sheet, the document model, inner size, a settable source
 * string, the renderer and a working directory, and parses XML fragments, prints nodes and shows
 * alerts.
 */
using System.IO;
using System.Xml;

namespace SvgEngine.Dom.Svg {
    public interface IWindow {
        // Properties
        SvgEngine.Dom.Stylesheets.IStyleSheet DefaultStyleSheet { get; }
        IDocumentModel Document { get; }
        long InnerHeight { get; }
        long InnerWidth { get; }
        string Source { get; set; }
        IRenderer Renderer { get; }
        DirectoryInfo WorkingDir { get; }

        // Methods
        XmlDocumentFragment ParseXML(string source, XmlDocument document);
        string PrintNode(XmlNode node);
        void Alert(string message);
    } // IWindow
} // Namespace
