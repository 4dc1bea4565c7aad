/*
 * Parses an arc as a bounding rectangle and two points. On Apply it either defers the record into
 * the context's active record collection or draws it with GraphicsOperators.DrawArcBetween in
 * style da.c. When no clip is set, the brush and color steps decide which Stroke and Fill flags
 * SetGraphicsMode receives afterwards.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	/// <summary>
	/// Draws an elliptical arc.
	/// </summary>
	internal class ArcRecord : ObjectElement
	{
		internal Rectangle Bounds;
		
		internal Point Start;
		
		internal Point End;
		
		internal ArcRecord() : base(EmfRecordType.cs)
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
				// Any exception while reading becomes a false return, and fields read before the
				// failure keep their new values.
				success = false;
			}
			return success;
		}

		internal override void Apply(ref EmfRenderContext context)
		{
			// Point.IsEmpty means (0,0), so two origin points skip the record before any deferral.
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
			GraphicsOperators.DrawArcBetween(ref context.graphics, Bounds, Start, End, da.c);
			if (!context.hasClip)
			{
				EmfRenderContext.SetGraphicsMode(ref context, mode, false);
			}
		}
	}
}
