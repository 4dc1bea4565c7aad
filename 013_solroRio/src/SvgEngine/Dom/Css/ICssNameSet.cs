/*
 * Returned by GetCounterValue; gives three strings: Identifier, ListStyle and Separator.
 */
namespace SvgEngine.Dom.Css
{
	public interface ICssNameSet
	{
		[System.Runtime.CompilerServices.SpecialName]
		string Identifier();
		[System.Runtime.CompilerServices.SpecialName]
		string ListStyle();
		[System.Runtime.CompilerServices.SpecialName]
		string Separator();
	}
}
