/*
 * Declares ColorSpace2, a set of paint kinds, and IStyleDeclaration, which extends ICssRule with a
 * ColorSpace2 type, a text value and a setter taking kind, URI, RGB and ICC strings.
 */
using System;
using SvgEngine.Dom.Css;

namespace SvgEngine.Dom.Svg {
    public enum ColorSpace2 {
        Unknown = 0,
        Rgbcolor = 1,
        RgbcolorIccColor = 2,
        None = 3,
        CurrentColor = 4,
        Uri = 5,
        /// <summary>
        /// Values 6 to 9 combine Uri with the forms numbered 3, 4, 1 and 2 in that order.
        /// </summary>
        UriNone = 6,
        UriCurrentColor = 7,
        UriRgbcolor = 8,
        UriRgbcolorIccColor = 9
    } // enum ColorSpace2

    public interface IStyleDeclaration : ICssRule, ICssSimpleSelector {
        // Methods
        ColorSpace2 GetStyleType();
        string GetStyleText();
        void SetStyleText(string uri);
        void SetStyleProperty(ColorSpace2 paintType, string uri, string rgbColor, string iccColor);
    } // IStyleDeclaration
} // Namespace
