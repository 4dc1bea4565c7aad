/*
 * Wraps an IPageTemplate and overrides à489 to negate its input, so 3.5 returns -3.5.
 */
namespace solroRio.PDFWriter.ToolKit
{
	public class InvertingPageTemplate : à88
	{
		public InvertingPageTemplate(IPageTemplate pageTemplate)
			: base(pageTemplate)
		{
		}

		public override float à489(float b)
		{
			return -1f * b;
		}
	}
}
