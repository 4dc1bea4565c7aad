/*
 * Base element that stores the ElementKind given at construction and returns it from GetDocument;
 * data, name and name setting are no-op defaults that subclasses may override.
 */
namespace solroRio.PDFWriter.Graphics
{
	internal class ElementBase
	{
		private solroRio.PDFWriter.ElementKind context;
		

		internal ElementBase(solroRio.PDFWriter.ElementKind context)
		{
			this.context = context;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal solroRio.PDFWriter.ElementKind GetDocument()
		{
			return this.context;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal virtual object GetData()
		{
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal virtual string GetName()
		{
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal virtual void SetName(string name)
		{
		}
	}
}
