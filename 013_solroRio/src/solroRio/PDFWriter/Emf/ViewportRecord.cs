/*
 * Reads a point, a 32-bit count and two floats into Origin, Count, Width and Height. Apply is
 * empty, so none of them change the context.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class ViewportRecord : ObjectElement
	{
		internal Point Origin;
		
		internal int Count;
		
		internal float Width;
		
		internal float Height;
		
		internal ViewportRecord() : base(EmfRecordType.cm)
		{
		}
		
		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Origin = reader.ReadPoint();
				Count = reader.ReadUInt32AsInt();
				Width = reader.ReadSingle();
				Height = reader.ReadSingle();
				success = true;
			}
			catch
			{
				// Any read error yields false.
				success = false;
			}
			return success;
		}
		
		internal override void Apply(ref EmfRenderContext context)
		{
		}
	}
}
