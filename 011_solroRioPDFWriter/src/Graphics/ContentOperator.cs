/*
 * Base content operator whose defaults return no text, need no state and write nothing; subclasses
 * override what applies.
 */
namespace solroRio.PDFWriter.Graphics
{
	internal class ContentOperator
	{
		[System.Runtime.CompilerServices.SpecialName]
		internal virtual string GetText()
		{
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal virtual bool RequiresState()
		{
			return false;
		}

		internal virtual void Write(ref à88 writer, ref à14 output)
		{
		}
	}
}
