/*
 * Values expose their text, which SetCssText can replace, and a CssStyleKind: inherit, primitive,
 * list or custom.
 */
using System;

using SvgEngine.Dom.Stylesheets;

namespace SvgEngine.Dom.Css
{
	public interface ICssSimpleSelector
	{
		[System.Runtime.CompilerServices.SpecialName]
		string CssText();
		[System.Runtime.CompilerServices.SpecialName]
		void SetCssText(string value);
		[System.Runtime.CompilerServices.SpecialName]
		CssStyleKind ValueType();
	}

	public enum CssStyleKind
	{
		Inherit = 0,
		PrimitiveValue = 1,
		ValueList = 2,
		Custom = 3,
	}
}
