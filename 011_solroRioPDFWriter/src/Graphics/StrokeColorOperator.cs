namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// Stroke colour setter. Writing is delegated to GraphicsElement.à93 with the same writer and
	/// output.
	/// </summary>
	internal class StrokeColorOperator : ContentOperator
	{
		private PDFColor color;
		

		internal StrokeColorOperator(PDFColor color)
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
			GraphicsElement.à93(this.color, ref writer, ref output);
		}
	}
}
