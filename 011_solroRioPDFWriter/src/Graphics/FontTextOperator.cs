/*
 * Writes text in a given font, followed by a caller-supplied suffix, as one content line.
 */
namespace solroRio.PDFWriter.Graphics
{
	internal class FontTextOperator : ContentOperator
	{
		private string text;
		private PDFFont font;
		private string suffix;
		

		internal FontTextOperator(string text, PDFFont font, string suffix)
		{
			this.text = text;
			this.font = font;
			this.suffix = suffix;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override bool RequiresState()
		{
			return true;
		}

		internal override void Write(ref à88 writer, ref à14 output)
		{
			// The field keeps whatever à90 returns; if that is null, nothing is recorded or
			// written.
			this.font = writer.à90(this.font);
			if (this.font != null)
			{
				this.font.AddText(this.text);
				// With suffix Tj, the line is the converted text, a space, then Tj.
				output.WriteLine(string.Format("{0} {1}", this.font.ConvertString(this.text), this.suffix));
			}
		}
	}
}
