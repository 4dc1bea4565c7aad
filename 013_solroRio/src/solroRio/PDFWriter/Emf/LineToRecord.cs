/*
 * Reads one point. On Apply it either appends itself to the figure collection that MoveToRecord2
 * opened, or writes the point through GraphicsElement.à18 with Y negated.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class LineToRecord : ObjectElement
	{
		internal Point Position;

		internal LineToRecord() : base(EmfRecordType.cz)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Position = reader.ReadPoint();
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
			// This checks the selected collection, not the active one, so a line joins the figure
			// its preceding move started.
			if (context.SelectedObject() != null)
			{
				context.SelectedObject().Add(this);
				return;
			}
			GraphicsElement.à18((à588)context.contentStream, (float)Position.X, context.Negate((float)Position.Y));
		}
	}
}
