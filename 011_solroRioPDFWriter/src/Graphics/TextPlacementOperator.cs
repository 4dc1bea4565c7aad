namespace solroRio.PDFWriter.Graphics
{
	internal class TextPlacementOperator : ContentOperator
	{
		private string text;
		private PDFFont font;
		/// <summary>
		/// Coordinates are formatted through PdfNumberFormat.Format before writing, the same call used for the font
		/// size in SetFontOperator.
		/// </summary>
		private float x;
		private float y;
		

		internal TextPlacementOperator(string text, float x, float y, PDFFont font)
		{
			this.text = text;
			this.font = font;
			this.x = x;
			this.y = y;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool RequiresState()
		{
			return true;
		}

		/// <summary>
		/// Resolves the font through the writer first; when it resolves to null nothing is written,
		/// so the text silently disappears from the output.
		/// </summary>
		internal override void Write(ref à88 writer, ref à14 output)
		{
			this.font = writer.à90(this.font);
			if (this.font != null)
			{
				this.font.AddText(this.text);
				// Writes x, y and the encoded text followed by the PDF " operator.
				output.WriteLine(string.Format("{0} {1} {2} \"", new object[]
				{
					PdfNumberFormat.Format(this.x, false),
					PdfNumberFormat.Format(this.y, false),
					this.font.ConvertString(this.text)
				}));
			}
		}
	}
}
