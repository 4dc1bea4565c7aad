namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// Paint with a shading: selected as a shading pattern (/Pattern cs /Ps.. scn) of the page or
	/// form that uses it.
	/// </summary>
	public class ShadingColor : PDFColor
	{
		private PDFShading shading;

		public ShadingColor(PDFShading shading)
		{
			this.shading = shading;
		}

		public PDFShading Shading { get { return this.shading; } }

		public override ColorSpaceKind Kind
		{
			get { return ColorSpaceKind.Pattern; }
		}

		internal override string ToColorComponents()
		{
			return string.Empty;
		}
	}
}
