using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	/// <summary>
	/// Draws a pie-shaped wedge bounded by an ellipse.
	/// </summary>
	internal class PieRecord : ObjectElement
	{
		
		/// <summary>
		/// Bounding rectangle of the ellipse from which the pie is drawn.
		/// </summary>
		internal Rectangle Bounds;
		
		/// <summary>
		/// Initial point of the pie.
		/// </summary>
		internal Point Start;
		
		/// <summary>
		/// Endpoint of the pie.
		/// </summary>
		internal Point End;

		internal PieRecord() : base(EmfRecordType.cr)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Bounds = reader.ReadRectangle();
				Start = reader.ReadPoint();
				End = reader.ReadPoint();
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
			// When both points are at the origin, nothing is drawn.
			if (Start.IsEmpty && End.IsEmpty)
			{
				return;
			}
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
			// da.d gives the wedge shape, and it is stroked and filled like the other closed
			// shapes.
			GraphicsOperators.DrawArcBetween(ref context.graphics, Bounds, Start, End, da.d);
			if (!context.hasClip)
			{
				EmfRenderContext.SetGraphicsMode(ref context, mode, true);
			}
		}
	}
}
