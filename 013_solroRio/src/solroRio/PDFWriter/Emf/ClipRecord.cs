/*
 * Reads a rectangle. On Apply it ends the capture that SaveStateRecord started and replays the
 * captured records through EmfToPdfRenderer.PlayRecords.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class ClipRecord : ObjectElement
	{
		internal Rectangle Bounds;

		internal ClipRecord() : base(EmfRecordType.c7)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Bounds = reader.ReadRectangle();
				success = true;
			}
			catch
			{
				success = false;
			}
			return success;
		}

		internal override void Apply(ref EmfRenderContext context)
		{
			RecordCollection records = context.ActiveObject();
			if (records == null)
			{
				return;
			}
			// The active collection is cleared first; otherwise each replayed shape would see it
			// and append itself again instead of drawing.
			context.ActiveObject(null);
			GraphicsMode mode = GraphicsOperators.WithRenderFlag(context.StrokeCap(), GraphicsMode.Fill);
			EmfToPdfRenderer.PlayRecords(ref context, records, mode, context.IsObjectSelected());
		}
	}
}
