/*
 * Holds the renderer's current pen, brush, font, transforms, clip and path. Reset restores the
 * defaults: no objects, identity matrices, pixel units and no base transform. Clone and CopyTo
 * copy references, not objects, so the copy shares its matrices and paths with the source.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using solroRio.PDFWriter.ToolKit;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.ToolKit
{
	/// <summary>
	/// Graphics State.
	/// </summary>
	internal class GraphicsState
	{


		internal PenObject2 Pen;
		internal BrushObject2 Brush;
		internal FontObject Font;

		internal Matrix Transform;
		internal Matrix InverseTransform;

		internal PathElement ClipPath;
		internal PathElement CurrentPath;

		internal UnitType Units;
		internal Matrix BaseTransform;

		internal GraphicsState () {
			this.Reset ();
		}

		internal void Reset () {
			Pen = null;
			Brush = null;
			Font = null;

			Transform = new Matrix ();
			InverseTransform = new Matrix ();

			ClipPath = null;
			CurrentPath = null;

			Units = UnitType.Pixel;
			BaseTransform = null;
		}

		internal GraphicsState Clone () {
			return CopyTo (new GraphicsState ());
		}

		/// <summary>
		/// Only the reference fields are copied, so mutating a shared Matrix changes both states;
		/// Units and BaseTransform are left as they are in the target.
		/// </summary>
		internal GraphicsState CopyTo (GraphicsState gs) {
			gs.Pen = this.Pen;
			gs.Brush = this.Brush;
			gs.Font = this.Font;
			gs.Transform = this.Transform;
			gs.InverseTransform = this.InverseTransform;
			gs.ClipPath = this.ClipPath;
			gs.CurrentPath = this.CurrentPath;
			return gs;
		}

	}
	// EOC
}
