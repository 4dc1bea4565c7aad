namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// Fill colour setter. Writing is delegated to GraphicsElement.à87 with the same writer and
	/// output.
	/// </summary>
	internal class FillColorOperator : ContentOperator
	{
		private PDFColor color;
		

		internal FillColorOperator(PDFColor color)
		{
			this.color = color;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool RequiresState()
		{
			return true;
		}

		internal override void Write(ref à88 writer, ref à14 output)
		{
			GraphicsElement.à87(this.color, ref writer, ref output);
		}
	}
}
