namespace solroRio.PDFWriter.ToolKit
{
	public class InvertingPageTemplate : PageTemplateElement
	{
		public InvertingPageTemplate(IPageTemplate pageTemplate)
			: base(pageTemplate)
		{
		}

		public override float NegateCoordinate(float b)
		{
			return -1f * b;
		}
	}
}
