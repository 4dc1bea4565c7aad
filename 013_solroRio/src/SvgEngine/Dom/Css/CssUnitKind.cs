/*
 * Groups value units into families, with None as the zero default.
 */
using SvgEngine.Dom.Stylesheets;

namespace SvgEngine.Dom.Css
{
	public enum CssUnitKind
	{
		None = 0,
		Number = 1,
		Length = 2,
		Percentage = 3,
		Angle = 4,
		Time = 5,
		Frequency = 6,
	}
}
