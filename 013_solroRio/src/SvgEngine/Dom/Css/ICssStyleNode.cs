/*
 * A rule that adds a readable and settable Encoding string to ICssRuleBase.
 */
using SvgEngine.Dom.Stylesheets;

namespace SvgEngine.Dom.Css
{
	public interface ICssStyleNode : ICssRuleBase
	{
		[System.Runtime.CompilerServices.SpecialName]
		string Encoding();
		[System.Runtime.CompilerServices.SpecialName]
		void SetEncoding(string value);
	}
}
