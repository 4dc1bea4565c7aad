/*
 * Four rule interfaces extend ICssRuleBase, so each also carries a parent sheet, a parent rule, a
 * type code and text. ICssRuleList and ICssRule return an ICssSelectorList of properties, and
 * ICssRule adds a selector string. ICssStylesheetOwner points to a nested ICssDocument with an
 * Href. ICssStyleSheet edits its own rules by ulong index.
 */
using SvgEngine.Dom.Stylesheets;

namespace SvgEngine.Dom.Css
{
	public interface ICssRuleList : ICssRuleBase
	{
		[System.Runtime.CompilerServices.SpecialName]
		ICssSelectorList Style();
	}

	public interface ICssStylesheetOwner : ICssRuleBase
	{
		[System.Runtime.CompilerServices.SpecialName]
		ICssDocument StyleSheet();
		[System.Runtime.CompilerServices.SpecialName]
		SvgEngine.Dom.Stylesheets.c Media();
		[System.Runtime.CompilerServices.SpecialName]
		string Href();
	}

	public interface ICssStyleSheet : ICssRuleBase
	{
		void DeleteRule(ulong index);
		ulong InsertRule(string rule, ulong index);
		[System.Runtime.CompilerServices.SpecialName]
		ICssRuleCollection CssRules();
		[System.Runtime.CompilerServices.SpecialName]
		SvgEngine.Dom.Stylesheets.c Media();
	}

	public interface ICssRule : ICssRuleBase
	{
		[System.Runtime.CompilerServices.SpecialName]
		ICssSelectorList Style();
		[System.Runtime.CompilerServices.SpecialName]
		string SelectorText();
		[System.Runtime.CompilerServices.SpecialName]
		void SetSelectorText(string value);
	}
}
