/*
 * Holds a fixed string returned by GetText and inherits the default Write, which emits nothing.
 */
namespace solroRio.PDFWriter.Graphics
{
	internal class RawContentOperator : ContentOperator
	{
		private string text;
		

		internal RawContentOperator(string text)
		{
			this.text = text;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string GetText()
		{
			return this.text;
		}
	}
}
