/*
 * GetRgbColorValue returns this: Red, Green and Blue are ICssStyleDeclaration values, while Alpha
 * is a plain float.
 */
using SvgEngine.Dom.Stylesheets;

namespace SvgEngine.Dom.Css
{
	public interface ICssRuleContainer
	{
		[System.Runtime.CompilerServices.SpecialName]
		ICssStyleDeclaration Red();
		[System.Runtime.CompilerServices.SpecialName]
		ICssStyleDeclaration Green();
		[System.Runtime.CompilerServices.SpecialName]
		ICssStyleDeclaration Blue();
		[System.Runtime.CompilerServices.SpecialName]
		float Alpha();
	}
}
