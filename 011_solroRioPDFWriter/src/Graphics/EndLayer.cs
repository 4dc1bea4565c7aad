/*
 * Emits the PDF EMC operator that ends a marked-content layer, unless an attached PDF/A validator
 * disallows layers.
 */
namespace solroRio.PDFWriter.Graphics
{
	using Element;

	public class EndLayer : GraphicsElement
	{
		public EndLayer()
		{
		}

		internal override void à55(ref à88 page, ref à14 sw)
		{
			PdfAValidator aValidator = page.à596.PdfAValidator;
			if (aValidator != null && !aValidator.AllowLayers)
				return;

			sw.WriteLine("EMC");
		}
	}
}
