// Stand-in for the SVG engine's document class. It is System.Xml's DOM, with the engine's element classes; on loading
// it hands the same tree to the Svg package (Svg.SvgDocument.Open), which applies CSS and presentation attributes and
// knows units, transforms and geometry, and pairs each element with the package's element for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SvgEngine.Dom.Svg
{
    /// <summary>An SVG document shown in a window.</summary>
    public class SvgDocument : XmlDocument, IDocumentModel
    {
        internal const string SvgNamespace = "http://www.w3.org/2000/svg";
        private const string FeaturePrefix = "http://www.w3.org/TR/SVG11/feature#";

        // SVG 1.1 features the drawing code (SvgGraphics and its renderers) handles: static structure, shapes, text,
        // images, markers, gradients, style and conditional processing; not animation, scripting, filters or events.
        private static readonly HashSet<string> Features = new HashSet<string>
        {
            "SVG-static", "CoreAttribute", "Structure", "BasicStructure", "ContainerAttribute", "ConditionalProcessing",
            "Image", "Style", "ViewportAttribute", "Shape", "Text", "BasicText", "PaintAttribute", "BasicPaintAttribute",
            "OpacityAttribute", "GraphicsAttribute", "BasicGraphicsAttribute", "Marker", "Gradient", "XlinkAttribute",
        };

        private bool ignoreAttributes;
        private bool packageTreeStale = true;

        public SvgDocument(SvgWindow window)
        {
            Window = window;
            // DOCTYPEs name the W3C DTD: it is not fetched.
            XmlResolver = null;
            NodeInserted += OnTreeChanged;
            NodeRemoved += OnTreeChanged;
            NodeChanged += OnTreeChanged;
        }

        /// <summary>The window the document is shown in: its size is the outermost viewport.</summary>
        internal SvgWindow Window { get; }

        public override void Load(XmlReader reader)
        {
            base.Load(reader);
            EnsurePackageTree();
        }

        /// <summary>The document's outermost element.</summary>
        public XmlElement GetRootElement()
        {
            return DocumentElement;
        }

        /// <summary>The URI the document was loaded from; empty for a stream.</summary>
        public string AbsoluteUri()
        {
            return BaseURI;
        }

        /// <summary>
        /// Whether a feature string (requiredFeatures) is supported: SVG 1.1 feature URIs for what is drawn, and what
        /// System.Xml's DOM supports. Extensions (requiredExtensions) are not.
        /// </summary>
        public override bool Supports(string feature, string version)
        {
            if (feature != null && feature.StartsWith(FeaturePrefix, StringComparison.Ordinal))
                return Features.Contains(feature.Substring(FeaturePrefix.Length));
            return base.Supports(feature, version);
        }

        /// <summary>
        /// While set, changes to the tree and its attributes (such as a use element borrowing the element it refers
        /// to) are not taken as edits: the Svg package's view of the document stays as loaded. Otherwise an edit makes
        /// the package read the tree again on the next use.
        /// </summary>
        public void SetIgnoreAttributes(bool value)
        {
            ignoreAttributes = value;
        }

        /// <summary>The node a reference ("#id", "file.svg#id", an absolute URI) points to; null when there is none.</summary>
        public object t(string reference)
        {
            XmlElement local = FindLocalElement(reference, BaseURI);
            if (local != null)
                return local;
            Uri uri;
            if (!Uri.TryCreate(reference, UriKind.Absolute, out uri) || string.IsNullOrEmpty(uri.Fragment))
                return null;
            SvgDocument other = new SvgDocument(Window);
            other.Load(uri.GetLeftPart(UriPartial.Query));
            return other.GetElementById(uri.Fragment.Substring(1));
        }

        /// <summary>The element with the given id attribute.</summary>
        public override XmlElement GetElementById(string elementId)
        {
            return Find(DocumentElement, elementId);
        }

        public override XmlElement CreateElement(string prefix, string localName, string namespaceURI)
        {
            if (namespaceURI != SvgNamespace)
                return base.CreateElement(prefix, localName, namespaceURI);
            switch (localName)
            {
                case "svg": return new SvgSvgElement(prefix, localName, namespaceURI, this);
                case "defs": return new SvgDefsElement(prefix, localName, namespaceURI, this);
                case "use": return new SvgUseElement(prefix, localName, namespaceURI, this);
                case "image": return new SvgImageElement(prefix, localName, namespaceURI, this);
                case "marker": return new SvgMarkerNode(prefix, localName, namespaceURI, this);
                case "path":
                case "line":
                case "polyline":
                case "polygon": return new SvgPolylineElement(prefix, localName, namespaceURI, this);
                case "rect":
                case "circle":
                case "ellipse":
                case "text": return new SvgGraphicElement(prefix, localName, namespaceURI, this);
                case "g":
                case "switch":
                case "a":
                case "tspan":
                case "tref":
                case "textPath":
                case "altGlyph":
                case "foreignObject":
                case "clipPath":
                case "mask":
                case "pattern":
                case "animate":
                case "animateColor":
                case "animateMotion":
                case "animateTransform":
                case "set": return new SvgTestsElement(prefix, localName, namespaceURI, this);
                default: return new SvgElement(prefix, localName, namespaceURI, this);
            }
        }

        /// <summary>The element a reference points to when it is in this document ("#id", or this document's URI#id).</summary>
        internal XmlElement FindLocalElement(string reference, string baseUri)
        {
            if (string.IsNullOrEmpty(reference))
                return null;
            if (reference.StartsWith("#", StringComparison.Ordinal))
                return GetElementById(reference.Substring(1));
            int hash = reference.IndexOf('#');
            if (hash < 0 || string.IsNullOrEmpty(BaseURI))
                return null;
            Uri target;
            Uri start = string.IsNullOrEmpty(baseUri) ? null : new Uri(baseUri);
            if (start == null ? !Uri.TryCreate(reference, UriKind.Absolute, out target) : !Uri.TryCreate(start, reference, out target))
                return null;
            if (target.GetLeftPart(UriPartial.Query) != new Uri(BaseURI).GetLeftPart(UriPartial.Query))
                return null;
            return GetElementById(target.Fragment.Substring(1));
        }

        /// <summary>Hands the tree to the Svg package if it has not read it since the last edit, and pairs the elements.</summary>
        internal void EnsurePackageTree()
        {
            if (!packageTreeStale || DocumentElement == null)
                return;
            packageTreeStale = false;
            global::Svg.SvgDocument package = global::Svg.SvgDocument.Open(this);
            if (!string.IsNullOrEmpty(BaseURI))
                package.BaseUri = new Uri(BaseURI);
            Pair(DocumentElement, package);
        }

        // The package keeps every element (unknown and foreign ones too) in document order, so children pair by
        // position; a level whose counts differ is left unpaired.
        private static void Pair(XmlElement node, global::Svg.SvgElement package)
        {
            if (node is SvgElement element)
                element.element = package;
            List<XmlElement> children = new List<XmlElement>();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlElement childElement)
                    children.Add(childElement);
            }
            if (children.Count != package.Children.Count)
                return;
            for (int index = 0; index < children.Count; index++)
                Pair(children[index], package.Children[index]);
        }

        private static XmlElement Find(XmlElement node, string id)
        {
            if (node == null)
                return null;
            if (node.GetAttribute("id") == id)
                return node;
            foreach (XmlNode child in node.ChildNodes)
            {
                XmlElement found = child is XmlElement element ? Find(element, id) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        private void OnTreeChanged(object sender, XmlNodeChangedEventArgs e)
        {
            if (!ignoreAttributes)
                packageTreeStale = true;
        }
    }
}
