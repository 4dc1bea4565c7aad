using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	/// <summary>
	///Draws an arc along an ellipse.
	///</summary>
	internal class ChordRecordVariant : ChordRecord
	{
		/// <summary>
		/// This is the same as ChordRecord except for its record type.
		/// </summary>
		internal ChordRecordVariant() : base(EmfRecordType.c)
		{
		}

	}
}
