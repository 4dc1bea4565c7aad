/*
 * Reads one point. While a record collection is active, Apply starts a new figure collection;
 * otherwise it writes the point through GraphicsElement.à17 with Y negated.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class MoveToRecord2 : ObjectElement
	{

		/// <summary>
		/// The current position of the path.
		/// </summary>
		internal Point Position;

		internal MoveToRecord2() : base(EmfRecordType.b8)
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
			if (context.ActiveObject() != null)
			{
				// A figure still selected from an earlier move goes to TryHandleObject before a
				// new collection replaces it.
				if (context.SelectedObject() != null)
				{
					context.TryHandleObject(context.SelectedObject());
				}
				// The new figure begins with this move, so later LineToRecord entries append after
				// it.
				context.SelectedObject(new RecordCollection());
				context.SelectedObject().Add(this);
				return;
			}
			GraphicsElement.à17((à588)context.contentStream, (float)Position.X, context.Negate((float)Position.Y));
		}
	}
}
