/*
 * Declares how style sheets reach their rules and properties. ICssDocument hands out an
 * ICssRuleCollection whose Item yields ICssRuleBase entries. Rules such as ICssSelector expose an
 * ICssSelectorList of properties, and its GetPropertyCssValue returns ICssSimpleSelector values.
 * ICssSelectorCollection is itself an ICssSimpleSelector that holds further values, so values can
 * nest. Resolver and factory interfaces produce a list for an XmlElement or a new ICssDocument,
 * and every count and index is ulong, so none can be negative.
 */
using SvgEngine.Dom.Stylesheets;

namespace SvgEngine.Dom.Css
{
	/// <summary>
	/// DefaultMember marks Item as the default member, so languages that honor it can index the
	/// collection directly by a ulong.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	public interface ICssRuleCollection
	{
		[System.Runtime.CompilerServices.SpecialName]
		ulong Length();
		[System.Runtime.CompilerServices.SpecialName]
		ICssRuleBase Item(ulong index);
	}

	/// <summary>
	/// Item returns a plain string; GetPropertyCssValue is the way to get an ICssSimpleSelector
	/// object for a property.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	public interface ICssSelectorList
	{
		void SetProperty(string propertyName, string value, string priority);
		string GetPropertyValue(string propertyName);
		string RemoveProperty(string propertyName);
		ICssSimpleSelector GetPropertyCssValue(string propertyName);
		string GetPropertyPriority(string propertyName);
		[System.Runtime.CompilerServices.SpecialName]
		ICssRuleBase ParentRule();
		[System.Runtime.CompilerServices.SpecialName]
		ulong Length();
		[System.Runtime.CompilerServices.SpecialName]
		string CssText();
		[System.Runtime.CompilerServices.SpecialName]
		void SetCssText(string value);
		[System.Runtime.CompilerServices.SpecialName]
		string Item(ulong index);
	}

	public interface ICssSelector : ICssRuleBase
	{
		[System.Runtime.CompilerServices.SpecialName]
		string SelectorText();
		[System.Runtime.CompilerServices.SpecialName]
		void SetSelectorText(string value);
		[System.Runtime.CompilerServices.SpecialName]
		ICssSelectorList Style();
	}

	public interface ICssDocument : SvgEngine.Dom.Stylesheets.d
	{
		void DeleteRule(ulong index);
		ulong InsertRule(string rule, ulong index);
		[System.Runtime.CompilerServices.SpecialName]
		ICssRuleCollection CssRules();
		[System.Runtime.CompilerServices.SpecialName]
		void SetCssRules(ICssRuleCollection value);
		[System.Runtime.CompilerServices.SpecialName]
		ICssRuleBase OwnerRule();
	}

	/// <summary>
	/// Because it is an ICssSimpleSelector itself, a collection can appear wherever a single value
	/// can.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	public interface ICssSelectorCollection : ICssSimpleSelector
	{
		[System.Runtime.CompilerServices.SpecialName]
		ulong Length();
		[System.Runtime.CompilerServices.SpecialName]
		ICssSimpleSelector Item(ulong index);
	}

	public interface ICssSelectorResolver
	{
		ICssSelectorList GetComputedStyle(System.Xml.XmlElement element, string pseudoElement);
	}

	public interface ICssAttributeResolver : SvgEngine.Dom.Stylesheets.a
	{
		ICssSelectorList GetOverrideStyle(System.Xml.XmlElement element, string pseudoElement);
	}

	public interface ICssValueFactory
	{
		ICssDocument CreateCssStyleSheet(string title, string media);
	}

	public interface ICssMediaRule
	{
		[System.Runtime.CompilerServices.SpecialName]
		ICssSelectorList Style();
	}
}
