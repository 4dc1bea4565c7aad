/*
 * Numbers style sources 0 to 3: UserAgent, User, Author, Inline.
 */
namespace SvgEngine.Dom.Css
{
	internal enum CssOrigin
	{
		UserAgent = 0,
		User = 1,
		Author = 2,
		Inline = 3,
	}
}
