namespace solroRio.PDFWriter.Graphics
{
	using Element;

	public class EndLayer : GraphicsElement
	{
		public EndLayer()
		{
		}

		internal override void Draw(ref PDFPage page, ref PdfContentStream sw)
		{
			PdfAValidator aValidator = page.Document.PdfAValidator;
			// Archival rules that forbid layers never opened one, so writing EMC would leave it
			// unbalanced.
			if (aValidator != null && !aValidator.AllowLayers)
				return;

			sw.Write("EMC");
		}
	}
}
