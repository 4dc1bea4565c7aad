/*
 * Extends ICssSimpleSelector with a rule type, a style container and a selector source, and three
 * ways to add a rule from an RGB string, optionally with an ICC string and a type.
 */
using SvgEngine.Dom.Css;

namespace SvgEngine.Dom.Svg {
    public interface ICssRule : ICssSimpleSelector {
        // Methods
        SvgColorType GetRuleType();
        ICssRuleContainer GetRuleStyle();
        IStyleSource GetRuleSelector();
        void AddRule(string rgbColor);
        void AddRuleWithValue(string rgbColor, string iccColor);
        void InsertRule(SvgColorType colorType, string rgbColor, string iccColor);
    } // ICssRule
} // Namespace
