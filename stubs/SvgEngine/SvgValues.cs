// Stand-in for the SVG engine's value classes (lengths, angles, enumerations, strings, rectangles, points, aspect
// ratios, resource locators) that SvgGraphics and Pdf/a.cs read from the DOM. Parsing, units and the viewBox fit are
// handed to the NuGet package Svg.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Xml;

namespace SvgEngine.Dom.Svg
{
    /// <summary>How an element takes part in drawing (SvgElement.GetOwnerDocument()).</summary>
    public enum NodeKind
    {
        /// <summary>Nothing of its own to draw as a shape or group (svg, image, marker, text content …).</summary>
        a = 0,
        /// <summary>A shape with an outline: rect, circle, ellipse, line, polyline, polygon, path, text.</summary>
        b = 1,
        /// <summary>A group that draws its children: g, switch, use, a.</summary>
        c = 2,
    }

    /// <summary>A point in user units.</summary>
    public struct SvgPointF
    {
        public float X;
        public float Y;

        public SvgPointF(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>A rectangle in float user units (bounds, areas to redraw).</summary>
    public struct SvgRectF
    {
        public static readonly SvgRectF Empty = new SvgRectF();

        public float X;
        public float Y;
        public float Width;
        public float Height;

        public SvgRectF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    /// <summary>A rectangle in double user units (viewBox, viewport).</summary>
    public class DoubleRect : ISvgRect
    {
        public DoubleRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; }
        public double Y { get; }
        public double Width { get; }
        public double Height { get; }
    }

    /// <summary>The empty rectangle that IRenderer.GetRenderedBounds gives when nothing is drawn.</summary>
    public static class SvgRect
    {
        public static readonly ISvgRect Empty = new DoubleRect(0, 0, 0, 0);
    }

    /// <summary>Numbers in attribute and style values.</summary>
    public static class SvgNumberParser
    {
        /// <summary>Parses a number ("0.5", "50%" = 0.5) through the Svg package's unit parser.</summary>
        public static double a(string value)
        {
            global::Svg.SvgUnit unit = SvgLength.ParseUnit(value);
            return unit.Type == global::Svg.SvgUnitType.Percentage ? unit.Value / 100.0 : unit.Value;
        }
    }

    /// <summary>A list of strings from a conditional processing attribute.</summary>
    public class SvgStringList : IEnumerable<string>
    {
        private readonly List<string> items = new List<string>();

        /// <summary>Splits the attribute value at the given separators, dropping empty entries.</summary>
        public SvgStringList(string value, params char[] separators)
        {
            if (value == null)
                return;
            foreach (string item in value.Split(separators, StringSplitOptions.RemoveEmptyEntries))
            {
                if (item.Trim().Length > 0)
                    items.Add(item.Trim());
            }
        }

        public int GetNumberOfItems()
        {
            return items.Count;
        }

        public IEnumerator<string> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    /// <summary>
    /// A length of an element: an attribute or style property, measured along one direction, in user units.
    /// </summary>
    public class SvgLength
    {
        // The values of the source and direction arguments, as the engine numbers them.
        public const SweepFlag FromStyle = (SweepFlag)0;
        public const SweepFlag FromAttribute = (SweepFlag)1;
        public const ArcFlag Horizontal = (ArcFlag)0;
        public const ArcFlag Vertical = (ArcFlag)1;
        public const ArcFlag Other = (ArcFlag)2;

        private readonly SvgElement owner;
        private readonly string propertyName;
        private readonly SweepFlag source;
        private readonly ArcFlag direction;
        private readonly string defaultValue;

        /// <summary>
        /// source: its first member (0) reads the property through the style cascade (GetCalculatedStyle), the others
        /// read the element's attribute. direction: 0 horizontal (x, width), 1 vertical (y, height), 2 other
        /// (percentages of the viewport's normalised diagonal, as for stroke-width). defaultValue stands when the
        /// element gives none.
        /// </summary>
        public SvgLength(SvgElement owner, string propertyName, SweepFlag source, ArcFlag direction, string defaultValue)
        {
            this.owner = owner;
            this.propertyName = propertyName;
            this.source = source;
            this.direction = direction;
            this.defaultValue = defaultValue;
        }

        /// <summary>The length as written ("10%", "3cm"), or the default.</summary>
        internal string GetValueAsString()
        {
            string text = source == FromStyle ? owner.GetCalculatedStyle(propertyName) : owner.GetAttribute(propertyName);
            return string.IsNullOrEmpty(text) ? defaultValue : text;
        }

        /// <summary>The value in user units: units, em/ex and percentages of the viewport resolved by the Svg package.</summary>
        public double d5()
        {
            global::Svg.SvgUnit unit = ParseUnit(GetValueAsString());
            global::Svg.UnitRenderingType type = direction == Horizontal ? global::Svg.UnitRenderingType.Horizontal
                : direction == Vertical ? global::Svg.UnitRenderingType.Vertical : global::Svg.UnitRenderingType.Other;
            using (global::Svg.ISvgRenderer renderer = global::Svg.SvgRenderer.FromNull())
            {
                renderer.SetBoundable(new Viewport(owner.GetViewportSize()));
                return unit.ToDeviceValue(renderer, type, owner.GetPackageElementOrAncestor());
            }
        }

        internal static global::Svg.SvgUnit ParseUnit(string text)
        {
            return (global::Svg.SvgUnit)new global::Svg.SvgUnitConverter().ConvertFrom(null, CultureInfo.InvariantCulture, text.Trim());
        }

        /// <summary>The viewport that percentages refer to.</summary>
        private sealed class Viewport : global::Svg.ISvgBoundable
        {
            internal Viewport(SizeF size)
            {
                Size = size;
            }

            public PointF Location => PointF.Empty;
            public SizeF Size { get; }
            public RectangleF Bounds => new RectangleF(Location, Size);
        }
    }

    /// <summary>A length attribute; its base value (dm) is the value in use, as nothing animates.</summary>
    public class SvgAnimatedLength
    {
        private readonly SvgLength baseValue;

        public SvgAnimatedLength(SvgElement owner, string attributeName, ArcFlag direction, string defaultValue)
        {
            baseValue = new SvgLength(owner, attributeName, SvgLength.FromAttribute, direction, defaultValue);
        }

        /// <summary>The base value.</summary>
        public SvgLength dm()
        {
            return baseValue;
        }
    }

    /// <summary>A string attribute (such as href).</summary>
    public class SvgAnimatedString
    {
        private readonly Func<string> read;

        public SvgAnimatedString(Func<string> read)
        {
            this.read = read;
        }

        /// <summary>The value; empty when the attribute is absent.</summary>
        public string d1()
        {
            return read() ?? string.Empty;
        }
    }

    /// <summary>An enumerated attribute, as the SVG DOM numbers its values (marker orient type, marker units).</summary>
    public class SvgAnimatedEnumeration
    {
        private readonly Func<ushort> read;

        public SvgAnimatedEnumeration(Func<ushort> read)
        {
            this.read = read;
        }

        /// <summary>The value.</summary>
        public ushort dk()
        {
            return read();
        }
    }

    /// <summary>An angle attribute (marker orient).</summary>
    public class SvgAnimatedAngle
    {
        private readonly SvgAngle angle;

        public SvgAnimatedAngle(SvgAngle angle)
        {
            this.angle = angle;
        }

        /// <summary>The base value.</summary>
        public SvgAngle de()
        {
            return angle;
        }
    }

    /// <summary>An angle.</summary>
    public class SvgAngle
    {
        private readonly Func<double> read;

        public SvgAngle(Func<double> read)
        {
            this.read = read;
        }

        /// <summary>The angle in degrees.</summary>
        public double c7()
        {
            return read();
        }
    }

    /// <summary>The viewBox attribute of an element that fits its content into a viewport.</summary>
    public class SvgAnimatedRect : IBoundsPair
    {
        private readonly SvgElement owner;

        public SvgAnimatedRect(SvgElement owner)
        {
            this.owner = owner;
        }

        /// <summary>The viewBox; a zero rectangle when the element has none.</summary>
        public DoubleRect dy()
        {
            string text = owner.GetAttribute("viewBox");
            if (string.IsNullOrWhiteSpace(text))
                return new DoubleRect(0, 0, 0, 0);
            global::Svg.SvgViewBox box = (global::Svg.SvgViewBox)TypeDescriptor.GetConverter(typeof(global::Svg.SvgViewBox)).ConvertFrom(null, CultureInfo.InvariantCulture, text);
            return new DoubleRect(box.MinX, box.MinY, box.Width, box.Height);
        }

        ISvgRect IBoundsPair.GetBoundsMin()
        {
            return dy();
        }

        ISvgRect IBoundsPair.GetBoundsMax()
        {
            return dy();
        }
    }

    /// <summary>The preserveAspectRatio attribute; "xMidYMid meet" when absent.</summary>
    public class SvgAnimatedPreserveAspectRatio : ISvgAnimatedPreserveAspectRatio
    {
        private readonly SvgElement owner;

        public SvgAnimatedPreserveAspectRatio(SvgElement owner)
        {
            this.owner = owner;
        }

        public ViewportTransform dw()
        {
            string text = owner.GetAttribute("preserveAspectRatio");
            return new ViewportTransform(string.IsNullOrWhiteSpace(text) ? "xMidYMid meet" : text, owner);
        }
    }

    /// <summary>A preserveAspectRatio value: how a viewBox is fitted into a viewport.</summary>
    public class ViewportTransform
    {
        private readonly global::Svg.SvgAspectRatio aspectRatio;
        private readonly SvgElement owner;

        /// <summary>value as written in the attribute ("none", "xMinYMax slice" …), parsed by the Svg package.</summary>
        public ViewportTransform(string value, SvgElement owner)
        {
            this.owner = owner;
            aspectRatio = (global::Svg.SvgAspectRatio)TypeDescriptor.GetConverter(typeof(global::Svg.SvgAspectRatio)).ConvertFrom(null, CultureInfo.InvariantCulture, value);
        }

        /// <summary>
        /// Fits viewBox into viewport: { translate x, translate y, scale x, scale y }. A zero viewBox gives the
        /// viewport's position and scale 1. The Svg package computes the fit.
        /// </summary>
        public double[] d(DoubleRect viewBox, DoubleRect viewport)
        {
            global::Svg.SvgViewBox box = viewBox.Width > 0 && viewBox.Height > 0
                ? new global::Svg.SvgViewBox((float)viewBox.X, (float)viewBox.Y, (float)viewBox.Width, (float)viewBox.Height)
                : global::Svg.SvgViewBox.Empty;
            global::Svg.SvgFragment area = new global::Svg.SvgFragment
            {
                X = (float)viewport.X,
                Y = (float)viewport.Y,
                Width = (float)viewport.Width,
                Height = (float)viewport.Height,
            };
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (global::Svg.ISvgRenderer renderer = global::Svg.SvgRenderer.FromImage(bitmap))
            {
                box.AddViewBoxTransform(aspectRatio, renderer, area);
                float[] m = renderer.Transform.Elements;
                return new double[] { m[4], m[5], m[0], m[3] };
            }
        }
    }

    /// <summary>A reference from an element to a resource (an image's href) resolved against the element's base URI.</summary>
    public class ResourceLocator
    {
        private readonly SvgElement owner;
        private readonly string reference;

        public ResourceLocator(SvgElement owner, string reference)
        {
            this.owner = owner;
            this.reference = reference;
        }

        /// <summary>The absolute URI; a document read from a stream resolves against the working directory.</summary>
        public string i()
        {
            string baseUri = owner.BaseURI;
            Uri start = string.IsNullOrEmpty(baseUri)
                ? new Uri(Environment.CurrentDirectory.TrimEnd('/', '\\') + "/")
                : new Uri(baseUri);
            return new Uri(start, reference).AbsoluteUri;
        }

        /// <summary>Fetches the resource; null when it cannot be had.</summary>
        public WebResponse g()
        {
            try
            {
                return WebRequest.Create(new Uri(i())).GetResponse();
            }
            catch (WebException)
            {
                return null;
            }
        }
    }
}
