/*
 * Represents an indirect reference written as number, generation and R. The numbers are either
 * fixed at construction, as when parsed, or read from a bound PdfObject at write time.
 */
namespace solroRio.PDFWriter
{
	using solroRio.PDFWriter.Element;

	internal class PdfObjectReference : PdfData
	{
		private int objectNumber;

		private int generationNumber;

		internal PdfObject target;

		internal PdfObjectReference(PdfObject target) : base(PdfDataType.ObjRef)
		{
			this.target = target;
			// -1 marks the bound mode, in which ObjectNumber and GenerationNumber ask the target.
			this.objectNumber = -1;
			this.generationNumber = 0;
		}

		internal PdfObjectReference(int objectNumber, int generationNumber) : base(PdfDataType.ObjRef)
		{
			this.objectNumber = objectNumber;
			this.generationNumber = generationNumber;
		}

		internal int ObjectNumber()
		{
			if (this.objectNumber == -1 && this.target != null)
			{
				return this.target.ObjectNumber;
			}
			return this.objectNumber;
		}

		internal int GenerationNumber()
		{
			if (this.objectNumber == -1 && this.target != null)
			{
				return this.target.generation;
			}
			return this.generationNumber;
		}

		internal override void Write(ref PdfStreamWriter writer, ref PdfEncryption encryption)
		{
			// Nothing is written while the number is zero or below, e.g. a bound reference whose
			// target number is 0.
			if (this.ObjectNumber() > 0)
			{
				writer.Write(string.Format("{0} {1} R", this.ObjectNumber(), this.GenerationNumber()));
			}
		}

		internal void SetReference(int objectNumber, int generationNumber)
		{
			// Setting any number other than -1 stops the lookup through target.
			this.objectNumber = objectNumber;
			this.generationNumber = generationNumber;
		}

		internal override PdfData Clone()
		{
			return new PdfObjectReference(this.objectNumber, this.generationNumber)
			{
				target = this.target
			};
		}
	}
}
