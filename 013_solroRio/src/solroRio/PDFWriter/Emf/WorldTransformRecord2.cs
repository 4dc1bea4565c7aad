using System.Drawing.Drawing2D;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	/// <summary>
	/// Specifies a transformation.
	/// </summary>
	internal class WorldTransformRecord2 : ObjectElement
	{
		
		/// <summary>
		/// The matrix is used to transform a point.
		/// </summary>
		internal Matrix Transform;
		
		internal int Mode;
		
		internal WorldTransformRecord2() : base(EmfRecordType.ch)
		{
		}
		
		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Transform = reader.ReadMatrix();
				Mode = reader.ReadUInt32AsInt();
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
			// The origin and scale are applied even when the record is then queued or has no
			// matrix.
			context.ApplyOriginAndScale();
			if (Transform == null)
			{
				return;
			}
			if (context.ActiveObject() != null)
			{
				context.ActiveObject().Add(this);
				return;
			}
			// Negating the shear and y-translation terms makes the matrix fit the flipped y axis.
			Matrix transform = new Matrix(Transform.Elements[0], -1f * Transform.Elements[1], -1f * Transform.Elements[2], Transform.Elements[3], Transform.Elements[4], -1f * Transform.Elements[5]);
			Matrix current = context.renderState.e.Clone();
			// Mode 1 resets to identity, mode 2 puts the current matrix before the new one, mode 3
			// puts the new matrix before the current one, and any other value replaces it.
			if (Mode == 1)
			{
				transform = new Matrix();
			}
			else if (Mode == 2)
			{
				Matrix combined = current.Clone();
				combined.Multiply(transform);
				transform = combined;
			}
			else if (Mode == 3)
			{
				Matrix previous = current.Clone();
				transform.Multiply(previous);
			}
			if (current != null && transform != null)
			{
				// The inverse of the old matrix is written first to undo it, since PDF matrices
				// accumulate.
				if (!current.IsIdentity && current.IsInvertible)
				{
					current.Invert();
					((à588)context.contentStream).à123(GraphicsOperators.FormatMatrix(current.Elements));
				}
				context.renderState.e = transform;
				((à588)context.contentStream).à123(GraphicsOperators.FormatMatrix(transform.Elements));
			}
		}
	}
}
