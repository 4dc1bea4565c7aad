/*
 * Wraps a TextArea that can be read back and replaced; data and name members are overridden to
 * return null or do nothing.
 */
namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// Element wrapping a TextArea. It is always built with ElementKind.TextArea rather than a
	/// caller-supplied context.
	/// </summary>
	internal class TextAreaElement : ElementBase
	{
		private TextArea area;

		internal TextAreaElement(TextArea textArea) : base(solroRio.PDFWriter.ElementKind.TextArea)
		{
			this.area = textArea;
		}


		[System.Runtime.CompilerServices.SpecialName]
		internal override object GetData()
		{
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override string GetName()
		{
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override void SetName(string name)
		{
		}

		/// <summary>
		/// This GetDocument hides the base one rather than overriding it, so callers typed as
		/// ElementBase get ElementKind.TextArea, not the wrapped area.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal TextArea GetDocument()
		{
			return this.area;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetArea(TextArea textArea)
		{
			this.area = textArea;
		}
	}
}
