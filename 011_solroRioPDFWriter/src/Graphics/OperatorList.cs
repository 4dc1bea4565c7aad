/*
 * List of content operators over an array that starts with 50 slots; Add, Insert and IndexOf
 * forward to the base methods à25, à620 and à621.
 */
namespace solroRio.PDFWriter.Graphics
{
	[System.Reflection.DefaultMember("Item")]
	internal class OperatorList : solroRio.PDFWriter.GenericList
	{
		private ContentOperator[] operators;
		

		internal OperatorList()
		{
			this.operators = new ContentOperator[50];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ContentOperator GetItem(int index)
		{
			return this.operators[index];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetItem(int index, ContentOperator value)
		{
			this.operators[index] = value;
		}

		protected override object[] à618
		{
			[System.Runtime.CompilerServices.SpecialName]
			get
			{
				// Array covariance hands the base the live backing array, not a copy.
				object[] items = this.operators;
				return items;
			}
		}

		protected override void à619()
		{
			// Grows only when à617 reaches capacity: 50 items in 50 slots doubles the array to 100
			// and copies the first 50.
			if (this.à617 < this.operators.Length)
			{
				return;
			}
			solroRio.PDFWriter.Graphics.ContentOperator[] grown = new solroRio.PDFWriter.Graphics.ContentOperator[2 * this.operators.Length];
			System.Array.Copy(this.operators, grown, this.à617);
			this.operators = grown;
		}

		internal void Add(ContentOperator item)
		{
			this.à25(item);
		}

		internal void Insert(int index, ContentOperator item)
		{
			this.à620(index, item);
		}

		internal int IndexOf(ContentOperator item)
		{
			return this.à621(item);
		}
	}
}
