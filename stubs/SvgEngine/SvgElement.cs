// Stand-in for the SVG engine's element classes. The DOM is System.Xml's (SvgDocument creates these elements while
// loading); what an element means for drawing (its CSS, lengths, geometry) is read from the Svg package's element that
// stands for it (SvgDocument keeps the two trees side by side).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Xml;

namespace SvgEngine.Dom.Svg
{
    /// <summary>An element of an SVG document.</summary>
    public class SvgElement : XmlElement, INode, ISvgStylable
    {
        internal const string XLinkNamespace = "http://www.w3.org/1999/xlink";

        // Properties that take their parent's value when the element gives none (SVG 1.1, property index).
        private static readonly HashSet<string> InheritedProperties = new HashSet<string>
        {
            "clip-rule", "color", "color-interpolation", "color-interpolation-filters", "color-profile", "color-rendering",
            "cursor", "direction", "fill", "fill-opacity", "fill-rule", "font", "font-family", "font-size",
            "font-size-adjust", "font-stretch", "font-style", "font-variant", "font-weight", "glyph-orientation-horizontal",
            "glyph-orientation-vertical", "image-rendering", "kerning", "letter-spacing", "marker", "marker-start",
            "marker-mid", "marker-end", "pointer-events", "shape-rendering", "stroke", "stroke-dasharray",
            "stroke-dashoffset", "stroke-linecap", "stroke-linejoin", "stroke-miterlimit", "stroke-opacity",
            "stroke-width", "text-anchor", "text-rendering", "visibility", "word-spacing", "writing-mode",
        };

        // Elements that only hold definitions or data and draw nothing where they stand.
        private static readonly HashSet<string> NotRendered = new HashSet<string>
        {
            "defs", "marker", "symbol", "clipPath", "mask", "pattern", "linearGradient", "radialGradient", "stop",
            "filter", "style", "script", "title", "desc", "metadata", "font", "font-face", "glyph", "missing-glyph",
            "cursor", "view", "animate", "animateColor", "animateMotion", "animateTransform", "set", "foreignObject",
        };

        private static readonly HashSet<string> Shapes = new HashSet<string>
        {
            "rect", "circle", "ellipse", "line", "polyline", "polygon", "path", "text",
        };

        private static readonly HashSet<string> Groups = new HashSet<string> { "g", "switch", "use", "a" };

        internal global::Svg.SvgElement element;

        public SvgElement(string prefix, string localName, string namespaceURI, SvgDocument document)
            : base(prefix, localName, namespaceURI, document)
        {
        }

        /// <summary>
        /// The Svg package's element that stands for this one (its CSS, units, transforms, geometry and paint);
        /// null for an element added after loading.
        /// </summary>
        public global::Svg.SvgElement Element
        {
            get
            {
                GetOwnerSvgDocument().EnsurePackageTree();
                return element;
            }
        }

        /// <summary>The document the element belongs to.</summary>
        public SvgDocument GetOwnerSvgDocument()
        {
            return (SvgDocument)OwnerDocument;
        }

        /// <summary>The document the element belongs to (as GetOwnerSvgDocument).</summary>
        public SvgDocument ht()
        {
            return GetOwnerSvgDocument();
        }

        /// <summary>How the element takes part in drawing: shape (b), group (c) or neither (a).</summary>
        public NodeKind GetOwnerDocument()
        {
            if (Shapes.Contains(LocalName))
                return NodeKind.b;
            if (Groups.Contains(LocalName))
                return NodeKind.c;
            return NodeKind.a;
        }

        /// <summary>The nearest svg element around this one.</summary>
        ISvgSvgElement INode.GetOwnerDocument()
        {
            for (XmlNode node = ParentNode; node != null; node = node.ParentNode)
            {
                if (node is SvgSvgElement svg)
                    return svg;
            }
            return null;
        }

        /// <summary>
        /// Whether the element is drawn where it stands: false for elements that only hold definitions or data
        /// (defs, marker, gradients, clip paths, style …) and for a symbol that no use element instantiates.
        /// </summary>
        public bool GetHasChildren()
        {
            if (LocalName == "symbol")
                return ParentNode is SvgUseElement;
            return !NotRendered.Contains(LocalName);
        }

        /// <summary>The element that establishes this element's viewport: the nearest svg element around it.</summary>
        public INode GetViewportNode()
        {
            for (XmlNode node = ParentNode; node != null; node = node.ParentNode)
            {
                if (node is SvgSvgElement svg)
                    return svg;
            }
            return null;
        }

        public string GetNodeValue()
        {
            return Value;
        }

        public void SetNodeValue(string value)
        {
            Value = value;
        }

        public ISvgNodeList GetNodeList()
        {
            return new SvgNodeList(ChildNodes);
        }

        /// <summary>The computed value of a style property (l(name) = GetCalculatedStyle(name)).</summary>
        public string l(string propertyName)
        {
            return GetCalculatedStyle(propertyName);
        }

        /// <summary>The computed value of a property, or of the shorthand that sets it (marker-start from marker).</summary>
        public string l(string propertyName, string shorthandName)
        {
            string value = GetCalculatedStyle(propertyName);
            return string.IsNullOrEmpty(value) ? GetCalculatedStyle(shorthandName) : value;
        }

        /// <summary>
        /// The computed value of a CSS property: the element's own value after the cascade (style sheets, style
        /// attribute, presentation attribute, as the Svg package applied them), else, for a property that inherits, its
        /// parent's in the current tree; empty when none is given.
        /// </summary>
        public string GetCalculatedStyle(string propertyName)
        {
            for (XmlNode node = this; node is SvgElement current; node = node.ParentNode)
            {
                string value = current.GetSpecifiedStyle(propertyName);
                bool inherit = value == "inherit";
                if (!string.IsNullOrEmpty(value) && !inherit)
                    return value;
                if (!inherit && !InheritedProperties.Contains(propertyName))
                    break;
            }
            return string.Empty;
        }

        private string GetSpecifiedStyle(string propertyName)
        {
            global::Svg.SvgElement package = Element;
            if (package != null)
                return package.TryGetAttribute(propertyName, out string value) ? UnquoteUrl(value) : null;
            // Added after loading: the style attribute, then the presentation attribute.
            foreach (string declaration in GetAttribute("style").Split(';'))
            {
                int colon = declaration.IndexOf(':');
                if (colon > 0 && declaration.Substring(0, colon).Trim() == propertyName)
                    return declaration.Substring(colon + 1).Trim();
            }
            return HasAttribute(propertyName) ? GetAttribute(propertyName) : null;
        }

        // The package writes a url() it read from a style as url("#m"): the reference goes back to url(#m).
        private static string UnquoteUrl(string value)
        {
            Match url = QuotedUrl.Match(value);
            return url.Success ? "url(" + url.Groups[1].Value + ")" : value;
        }

        private static readonly Regex QuotedUrl = new Regex("^url\\(\\s*[\"'](.*)[\"']\\s*\\)$");

        /// <summary>The href of the element (xlink:href, or href as SVG 2 writes it).</summary>
        internal string GetHref()
        {
            string href = GetAttribute("href", XLinkNamespace);
            return string.IsNullOrEmpty(href) ? GetAttribute("href") : href;
        }

        /// <summary>The size of the viewport that percentages of this element refer to.</summary>
        public SizeF GetViewportSize()
        {
            SvgSvgElement svg = GetViewportNode() as SvgSvgElement;
            if (svg == null)
            {
                SvgWindow window = GetOwnerSvgDocument().Window;
                return new SizeF(window.InnerWidth, window.InnerHeight);
            }
            DoubleRect box = svg.GetPathSegments().dy();
            if (box.Width > 0 && box.Height > 0)
                return new SizeF((float)box.Width, (float)box.Height);
            return new SizeF((float)svg.GetWidth().dm().d5(), (float)svg.GetHeight().dm().d5());
        }

        /// <summary>The package element of this element or of the nearest one around it (owner of em units).</summary>
        internal global::Svg.SvgElement GetPackageElementOrAncestor()
        {
            for (XmlNode node = this; node is SvgElement current; node = node.ParentNode)
            {
                if (current.Element != null)
                    return current.Element;
            }
            return null;
        }

        private sealed class SvgNodeList : ISvgNodeList
        {
            private readonly XmlNodeList nodes;

            internal SvgNodeList(XmlNodeList nodes)
            {
                this.nodes = nodes;
            }

            public IEnumerator<XmlNode> GetEnumerator()
            {
                foreach (XmlNode node in nodes)
                    yield return node;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }

    /// <summary>
    /// An element that takes the conditional processing attributes (SVG 1.1: graphics and container elements, text
    /// content, use, image, animation); a switch picks among these.
    /// </summary>
    public class SvgTestsElement : SvgElement, ISvgTests
    {
        public SvgTestsElement(string prefix, string localName, string namespaceURI, SvgDocument document)
            : base(prefix, localName, namespaceURI, document)
        {
        }

        public SvgStringList GetRequiredFeatures()
        {
            return new SvgStringList(GetAttribute("requiredFeatures"), ' ', '\t', '\r', '\n');
        }

        public SvgStringList GetRequiredExtensions()
        {
            return new SvgStringList(GetAttribute("requiredExtensions"), ' ', '\t', '\r', '\n');
        }

        public SvgStringList GetSystemLanguage()
        {
            return new SvgStringList(GetAttribute("systemLanguage"), ',');
        }
    }

    /// <summary>An svg element: a viewport with an optional viewBox.</summary>
    public class SvgSvgElement : SvgTestsElement, ISvgSvgElement, IPathSource
    {
        public SvgSvgElement(string prefix, string localName, string namespaceURI, SvgDocument document)
            : base(prefix, localName, namespaceURI, document)
        {
        }

        public SvgAnimatedLength GetWidth()
        {
            return new SvgAnimatedLength(this, "width", SvgLength.Horizontal, "100%");
        }

        public SvgAnimatedLength GetHeight()
        {
            return new SvgAnimatedLength(this, "height", SvgLength.Vertical, "100%");
        }

        /// <summary>The viewBox.</summary>
        public SvgAnimatedRect GetPathSegments()
        {
            return new SvgAnimatedRect(this);
        }

        /// <summary>The preserveAspectRatio.</summary>
        public SvgAnimatedPreserveAspectRatio GetPathBounds()
        {
            return new SvgAnimatedPreserveAspectRatio(this);
        }

        IBoundsPair IPathSource.GetPathSegments()
        {
            return GetPathSegments();
        }

        ISvgAnimatedPreserveAspectRatio IPathSource.GetPathBounds()
        {
            return GetPathBounds();
        }
    }

    /// <summary>A defs element.</summary>
    public class SvgDefsElement : SvgTestsElement
    {
        public SvgDefsElement(string prefix, string localName, string namespaceURI, SvgDocument document)
            : base(prefix, localName, namespaceURI, document)
        {
        }
    }

    /// <summary>A shape: rect, circle, ellipse, text, and the marker-taking shapes (SvgPolylineElement).</summary>
    public class SvgGraphicElement : SvgTestsElement
    {
        public SvgGraphicElement(string prefix, string localName, string namespaceURI, SvgDocument document)
            : base(prefix, localName, namespaceURI, document)
        {
        }
    }

    /// <summary>A shape that takes markers at its vertices: path, line, polyline, polygon.</summary>
    public class SvgPolylineElement : SvgGraphicElement
    {
        public SvgPolylineElement(string prefix, string localName, string namespaceURI, SvgDocument document)
            : base(prefix, localName, namespaceURI, document)
        {
        }

        /// <summary>
        /// The vertices where markers go, in user units: each subpath's start, the end of each segment, and the start
        /// again where a subpath closes. The Svg package gives the geometry (the points of a polyline or polygon, the
        /// outline of a line or path, where an arc comes as several curves).
        /// </summary>
        public SvgPointF[] jj()
        {
            global::Svg.SvgVisualElement shape = Element as global::Svg.SvgVisualElement;
            List<SvgPointF> points = new List<SvgPointF>();
            if (shape == null)
                return points.ToArray();
            if (shape is global::Svg.SvgPolygon polygon)
            {
                // polyline and polygon: their points (numbers in user units); a polygon closes at its first point.
                for (int index = 0; index + 1 < polygon.Points.Count; index += 2)
                    points.Add(new SvgPointF(polygon.Points[index].Value, polygon.Points[index + 1].Value));
                if (LocalName == "polygon" && points.Count > 0)
                    points.Add(points[0]);
                return points.ToArray();
            }
            using (global::Svg.ISvgRenderer renderer = global::Svg.SvgRenderer.FromNull())
            using (GraphicsPath path = (GraphicsPath)shape.Path(renderer).Clone())
            {
                if (path.PointCount == 0)
                    return points.ToArray();
                PointF[] pathPoints = path.PathPoints;
                byte[] types = path.PathTypes;
                PointF start = PointF.Empty;
                int bezier = 0;
                for (int index = 0; index < pathPoints.Length; index++)
                {
                    PathPointType type = (PathPointType)(types[index] & (byte)PathPointType.PathTypeMask);
                    if (type == PathPointType.Start)
                    {
                        start = pathPoints[index];
                        bezier = 0;
                        points.Add(new SvgPointF(start.X, start.Y));
                    }
                    else if (type == PathPointType.Line || (type == PathPointType.Bezier && ++bezier % 3 == 0))
                    {
                        points.Add(new SvgPointF(pathPoints[index].X, pathPoints[index].Y));
                    }
                    if ((types[index] & (byte)PathPointType.CloseSubpath) != 0)
                        points.Add(new SvgPointF(start.X, start.Y));
                }
            }
            return points.ToArray();
        }
    }

    /// <summary>An image element.</summary>
    public class SvgImageElement : SvgTestsElement
    {
        public SvgImageElement(string prefix, string localName, string namespaceURI, SvgDocument document)
            : base(prefix, localName, namespaceURI, document)
        {
        }

        /// <summary>width</summary>
        public SvgAnimatedLength gu()
        {
            return new SvgAnimatedLength(this, "width", SvgLength.Horizontal, "0");
        }

        /// <summary>height</summary>
        public SvgAnimatedLength gv()
        {
            return new SvgAnimatedLength(this, "height", SvgLength.Vertical, "0");
        }

        /// <summary>x</summary>
        public SvgAnimatedLength gw()
        {
            return new SvgAnimatedLength(this, "x", SvgLength.Horizontal, "0");
        }

        /// <summary>y</summary>
        public SvgAnimatedLength gx()
        {
            return new SvgAnimatedLength(this, "y", SvgLength.Vertical, "0");
        }

        /// <summary>preserveAspectRatio</summary>
        public SvgAnimatedPreserveAspectRatio gz()
        {
            return new SvgAnimatedPreserveAspectRatio(this);
        }

        /// <summary>href</summary>
        public SvgAnimatedString hv()
        {
            return new SvgAnimatedString(GetHref);
        }

        /// <summary>The picture the href refers to.</summary>
        public ResourceLocator hu()
        {
            return new ResourceLocator(this, GetHref());
        }

        /// <summary>Whether the href refers to an SVG picture rather than a bitmap (data:image/svg+xml, *.svg, *.svgz).</summary>
        public bool hx()
        {
            string href = GetHref().Trim();
            if (href.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
                return href.StartsWith("data:image/svg+xml", StringComparison.OrdinalIgnoreCase);
            string path = href.Split('?', '#')[0];
            return path.EndsWith(".svg", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".svgz", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>A marker element.</summary>
    public class SvgMarkerNode : SvgElement, IPathSource
    {
        public SvgMarkerNode(string prefix, string localName, string namespaceURI, SvgDocument document)
            : base(prefix, localName, namespaceURI, document)
        {
        }

        /// <summary>refX</summary>
        public SvgAnimatedLength i8()
        {
            return new SvgAnimatedLength(this, "refX", SvgLength.Horizontal, "0");
        }

        /// <summary>refY</summary>
        public SvgAnimatedLength i9()
        {
            return new SvgAnimatedLength(this, "refY", SvgLength.Vertical, "0");
        }

        /// <summary>markerUnits: 1 userSpaceOnUse, 2 strokeWidth (the default).</summary>
        public SvgAnimatedEnumeration ja()
        {
            return new SvgAnimatedEnumeration(() => GetAttribute("markerUnits").Trim() == "userSpaceOnUse" ? (ushort)1 : (ushort)2);
        }

        /// <summary>markerWidth</summary>
        public SvgAnimatedLength jb()
        {
            return new SvgAnimatedLength(this, "markerWidth", SvgLength.Horizontal, "3");
        }

        /// <summary>markerHeight</summary>
        public SvgAnimatedLength jc()
        {
            return new SvgAnimatedLength(this, "markerHeight", SvgLength.Vertical, "3");
        }

        /// <summary>The orient type: 1 auto (auto, auto-start-reverse), 2 an angle (also when absent: 0).</summary>
        public SvgAnimatedEnumeration jd()
        {
            return new SvgAnimatedEnumeration(() => GetOrient().IsAuto ? (ushort)1 : (ushort)2);
        }

        /// <summary>The orient angle.</summary>
        public SvgAnimatedAngle je()
        {
            return new SvgAnimatedAngle(new SvgAngle(() => GetOrient().IsAuto ? 0 : GetOrient().Angle));
        }

        /// <summary>The viewBox.</summary>
        public SvgAnimatedRect GetPathSegments()
        {
            return new SvgAnimatedRect(this);
        }

        /// <summary>The preserveAspectRatio.</summary>
        public SvgAnimatedPreserveAspectRatio GetPathBounds()
        {
            return new SvgAnimatedPreserveAspectRatio(this);
        }

        IBoundsPair IPathSource.GetPathSegments()
        {
            return GetPathSegments();
        }

        ISvgAnimatedPreserveAspectRatio IPathSource.GetPathBounds()
        {
            return GetPathBounds();
        }

        private global::Svg.SvgOrient GetOrient()
        {
            global::Svg.SvgMarker marker = Element as global::Svg.SvgMarker;
            return marker != null ? marker.Orient : new global::Svg.SvgOrient(0f);
        }
    }

    /// <summary>A use element: it draws the element its href refers to.</summary>
    public class SvgUseElement : SvgTestsElement
    {
        private string savedWidth;
        private string savedHeight;

        public SvgUseElement(string prefix, string localName, string namespaceURI, SvgDocument document)
            : base(prefix, localName, namespaceURI, document)
        {
        }

        /// <summary>The element the href refers to in this document; null when it is in another or absent.</summary>
        public XmlElement GetReferencedElement()
        {
            return GetOwnerSvgDocument().FindLocalElement(GetHref(), BaseURI);
        }

        /// <summary>
        /// Before the referenced element is drawn in place of the use: an svg or symbol takes the use's width and
        /// height where the use gives them (SVG 1.1, 5.6); its own values are kept for PutReferencedElement.
        /// </summary>
        public void DetachReferencedElement(XmlElement referencedElement)
        {
            savedWidth = referencedElement.HasAttribute("width") ? referencedElement.GetAttribute("width") : null;
            savedHeight = referencedElement.HasAttribute("height") ? referencedElement.GetAttribute("height") : null;
            if (referencedElement.LocalName != "svg" && referencedElement.LocalName != "symbol")
                return;
            if (HasAttribute("width"))
                referencedElement.SetAttribute("width", GetAttribute("width"));
            if (HasAttribute("height"))
                referencedElement.SetAttribute("height", GetAttribute("height"));
        }

        /// <summary>Gives the referenced element back its own width and height.</summary>
        public void PutReferencedElement(XmlElement referencedElement)
        {
            Restore(referencedElement, "width", savedWidth);
            Restore(referencedElement, "height", savedHeight);
        }

        private static void Restore(XmlElement element, string name, string value)
        {
            if (value == null)
                element.RemoveAttribute(name);
            else
                element.SetAttribute(name, value);
        }
    }
}
