/*
 * Recognizes a semicolon-terminated at-rule at the very start of a CSS string and wraps it as a
 * rule. On a match, the matched text is removed from the caller's string through the ref
 * parameter. Without a match, it returns null and leaves the string unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SvgEngine.Dom.Css
{
    /// <summary>
    /// Represents an @ rule that ends with a semicolon, such as @import.
    /// </summary>
    public sealed class AtRule : CssRule, ICssRuleBase
    {
        internal static CssRule Parse(ref string css, object parent, bool readOnly, System.Collections.Generic.IList<string> importedUris, CssUnitKind unitKind)
        {
            Match match = pattern.Match(css);
            if (match.Success)
            {
                AtRule rule = new AtRule(parent, readOnly, importedUris, unitKind);
                // Dropping the match, for example "@import url(a.css);" from the front, leaves css
                // starting just after the semicolon for the next parser.
                css = css.Substring(match.Length);
                return rule;
            }
            return null;
        }


        /// <summary>
        /// Creates a new AtRule.
        /// </summary>
        internal AtRule(Object parent, bool readOnly,
            System.Collections.Generic.IList<string> importedUris, CssUnitKind unitKind):
            base(parent, readOnly, importedUris, unitKind)
        { }

        public override CssDisplayKind GetRuleKind(){ return CssDisplayKind.Import; }

        /// <summary>
        /// The ^ anchor keeps matches at the string start, and [^;]+ needs at least one character
        /// before the semicolon, so "@;" does not match.
        /// </summary>
        private static Regex pattern = new Regex("^@[^;]+;");
    }
}
