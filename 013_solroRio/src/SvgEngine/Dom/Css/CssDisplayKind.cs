/*
 * Rule type codes, 0 to 6, reported by ICssRuleBase.RuleType.
 */
using SvgEngine.Dom.Stylesheets;

namespace SvgEngine.Dom.Css
{
	public enum CssDisplayKind
	{
		Unknown = 0,
		Style = 1,
		Charset = 2,
		Import = 3,
		Media = 4,
		FontFace = 5,
		Page = 6,
	}
}
