namespace solroRio.PDFWriter.Graphics
{
	internal class SetFontOperator : ContentOperator
	{
		private PDFFont font;
		private float size;
		

		internal SetFontOperator(PDFFont font, float size)
		{
			this.font = font;
			this.size = size;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool RequiresState()
		{
			return true;
		}

		/// <summary>
		/// Emits "/name size Tf" only when the font resolves and the size is positive. A zero or
		/// negative size writes nothing.
		/// </summary>
		internal override void Write(ref à88 writer, ref à14 output)
		{
			PDFFont resolvedFont = writer.à90(this.font);
			if (resolvedFont != null && this.size > 0f)
			{
				output.à123(string.Format("/{0} {1} Tf ", resolvedFont.à167, PdfNumberFormat.Format(this.size, false)));
			}
		}
	}
}
