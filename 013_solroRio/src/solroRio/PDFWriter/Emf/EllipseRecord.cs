/*
 * Reads an ellipse's bounding rectangle. On Apply it either appends the record to the active
 * collection or writes it through GraphicsElement.à273, then paints with the Stroke and Fill flags
 * earned from the brush and color steps when no clip is set.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	/// <summary>
	/// Draws an ellipse.
	/// </summary>
	internal class EllipseRecord : ObjectElement
	{

		/// <summary>
		/// Bounding rectangle of the ellipse.
		/// </summary>
		internal Rectangle Bounds;

		internal EllipseRecord() : base(EmfRecordType.co)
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
			if (context.ActiveObject() != null)
			{
				context.ActiveObject().Add(this);
				return;
			}
			GraphicsMode mode = 0;
			if (!context.hasClip)
			{
				if (EmfRenderContext.TryApplyBrush(ref context))
				{
					mode |= GraphicsMode.Stroke;
				}
				if (EmfRenderContext.TryApplyColor(ref context))
				{
					mode |= GraphicsMode.Fill;
				}
			}
			// Only the Y coordinate passes through context.Negate; width and height are written
			// unchanged as floats.
			GraphicsElement.à273((à588)context.contentStream, (float)Bounds.X, context.Negate((float)Bounds.Y), (float)Bounds.Width, (float)Bounds.Height);
			if (!context.hasClip)
			{
				EmfRenderContext.SetGraphicsMode(ref context, mode, true);
			}
		}
	}
}
