// Stand-in for the SVG engine's own declarations that 013's SvgEngine interface files name but whose files are absent.
// Members are given only where a caller in SvgGraphics, PdfSvgWindow or Pdf/a.cs uses them; the others are declared
// bare so that the interface files build. The classes behind them are in the other files of this folder.
using System.Collections.Generic;
using System.Xml;

namespace SvgEngine.Dom
{
    // Base contracts of the engine's DOM interfaces (IAttr.cs, Svg/INode.cs list them as bases or types).
    public interface INodeBase { }
    public interface IElementBase { }
    public interface l { }
    public interface g { }
    public interface i { }
    public interface j { }
    public interface f { }
    public interface o { }
    public interface d { }
    public interface b { }
    public interface n { }
    public interface k { }
}

namespace SvgEngine.Dom.Events
{
    // The key location type of IUiEvent.
    public enum p { }
}

namespace SvgEngine.Dom.Stylesheets
{
    public interface IStyleSheet { }
    public interface a { }
    public interface c { }
    public interface d { }
}

namespace SvgEngine.Net
{
    public interface IResource { }
}

namespace SvgEngine.Dom.Svg
{
    /// <summary>The document a window shows (IWindow.Document, IRenderer.Render); SvgDocument implements it.</summary>
    public interface IDocumentModel
    {
        /// <summary>The document's outermost element.</summary>
        XmlElement GetRootElement();
    }

    /// <summary>Conditional processing attributes (requiredFeatures, requiredExtensions, systemLanguage).</summary>
    public interface ISvgTests
    {
        SvgStringList GetRequiredFeatures();
        SvgStringList GetRequiredExtensions();
        SvgStringList GetSystemLanguage();
    }

    /// <summary>An element with a CSS style.</summary>
    public interface ISvgStylable
    {
        /// <summary>The computed value of a CSS property: cascaded, inherited where the property inherits.</summary>
        string GetCalculatedStyle(string propertyName);
    }

    /// <summary>The preserveAspectRatio attribute of an element that fits a viewBox into a viewport.</summary>
    public interface ISvgAnimatedPreserveAspectRatio
    {
        /// <summary>The attribute's value.</summary>
        ViewportTransform dw();
    }

    /// <summary>A rectangle in user units.</summary>
    public interface ISvgRect
    {
        double X { get; }
        double Y { get; }
        double Width { get; }
        double Height { get; }
    }

    /// <summary>An outermost or nested svg element (INode.GetOwnerDocument gives the nearest one).</summary>
    public interface ISvgSvgElement { }

    /// <summary>The child list of an element (INode.GetNodeList).</summary>
    public interface ISvgNodeList : IEnumerable<XmlNode> { }

    public interface ISvgURIReference { }
    public interface ISvgTransformable { }
    public interface ISvgPoint { }
    public interface ISvgMatrix { }
    public interface ISvgPointList { }
    public interface ISvgAngle { }
    public interface ISvgAnimatedAngle { }
    public interface ISvgPathSegClosePath { }
    public interface ISvgPathSegCurvetoCubicAbs { }
    public interface ISvgPathSegCurvetoCubicRel { }
    public interface ISvgPathSegCurvetoCubicSmoothAbs { }
    public interface ISvgPathSegArcRel { }
    public enum SvgColorType { }
    public enum SvgLengthType { }
}
