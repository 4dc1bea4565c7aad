using solroRio.PDFWriter;

namespace solroRio.PDFWriter.Svg
{
    /// <summary>
	/// Template output with an inverted vertical axis.
	/// </summary>
	public class PdfInvertedTemplate : à88{
		public PdfInvertedTemplate(IPageTemplate template):base(template){
		}

		/// <summary>
		/// This negates y, so 30 maps to -30 and 0 stays 0.
		/// </summary>
		public override float à489(float y){
			return (-1f * y);
		}
	}
}
