/*
 * Reads a bounds rectangle. On Apply it either defers into the active collection or draws with
 * GraphicsOperators.DrawArcBetween in style da.b, using the Stroke and Fill flags earned from the
 * brush and color steps when no clip is set.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class PaintRectRecord : ObjectElement
	{

		/// <summary>
		///Bounds of the rectangle.
		///</summary>
		internal Rectangle Bounds;

		internal PaintRectRecord() : base(EmfRecordType.cn)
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
			// There is no start or end point, so Point.Empty is passed for both, and unlike
			// ArcRecord there is no empty-point early return.
			GraphicsOperators.DrawArcBetween(ref context.graphics, Bounds, Point.Empty, Point.Empty, da.b);
			if (!context.hasClip)
			{
				EmfRenderContext.SetGraphicsMode(ref context, mode, false);
			}
		}
	}
}
