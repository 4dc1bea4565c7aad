/*
 * Shared base of rule interfaces such as ICssSelector and ICssRule: links a rule to its
 * ICssDocument and parent rule, reports a CssDisplayKind, and reads or replaces its text.
 */
namespace SvgEngine.Dom.Css
{
	public interface ICssRuleBase
	{
		[System.Runtime.CompilerServices.SpecialName]
		ICssDocument ParentStyleSheet();
		[System.Runtime.CompilerServices.SpecialName]
		ICssRuleBase ParentRule();
		[System.Runtime.CompilerServices.SpecialName]
		CssDisplayKind RuleType();
		[System.Runtime.CompilerServices.SpecialName]
		string CssText();
		[System.Runtime.CompilerServices.SpecialName]
		void SetCssText(string value);
	}
}
