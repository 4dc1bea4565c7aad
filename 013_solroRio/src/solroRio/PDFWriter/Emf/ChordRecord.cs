using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	/// <summary>
	/// Draws an arc along an ellipse.
	///</summary>
	internal class ChordRecord : ObjectElement
	{
		
		/// <summary>
		///Bounding rectangle of the ellipse from which the arc is drawn.
		///</summary>
		internal Rectangle Bounds;
		
		/// <summary>
		///Initial point of the arc.
		///</summary>
		internal Point Start;
		
		/// <summary>
		///Endpoint of the arc.
		///</summary>
		internal Point End;

		internal ChordRecord() : base(EmfRecordType.cq)
		{
		}

		internal ChordRecord(EmfRecordType recordType) : base(recordType)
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
			// Only the brush is applied, so this shape is stroked and never filled.
			if (!context.hasClip && EmfRenderContext.TryApplyBrush(ref context))
			{
				mode |= GraphicsMode.Stroke;
			}
			GraphicsOperators.DrawArcBetween(ref context.graphics, Bounds, Start, End, da.a);
			if (!context.hasClip)
			{
				EmfRenderContext.SetGraphicsMode(ref context, mode, false);
			}
		}
	}
}
