/*
 * Holds one snapshot of drawing state for metafile playback: the selected pen, brush, font and
 * pattern-brush records, the world and page transforms, fill, join, miter, arc and text settings,
 * and the current path positions. ResetState sets the defaults. Clone or CopyTo copy the fields
 * into another instance so a state can be kept and later restored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
namespace solroRio.PDFWriter.Emf
{

	internal class EmfDeviceContext
	{

		internal LogPen brush;

		internal LogBrush pen;

		internal LogFont font;

		internal PatternBrushRecord dibBrush;

		internal Matrix worldTransform;

		internal Matrix pageTransform;

		internal int polyFillMode;

		internal int lineJoin;

		internal int miterLimit;

		internal bool arcClockwise;

		internal int textAlign;

		internal solroRio.PDFWriter.Graphics.PathElement currentElement;

		internal solroRio.PDFWriter.Graphics.PathElement pathStartElement;

		static EmfDeviceContext()
		{
		}

		internal EmfDeviceContext()
		{
			this.ResetState();
		}

		/// <summary>
		/// Clears the selected objects and the path positions, and gives each transform a new
		/// identity Matrix, so after a reset this context shares no transform with any earlier
		/// copy.
		/// </summary>
		internal virtual void ResetState()
		{
			this.brush = null;
			this.pen = null;
			this.font = null;
			this.dibBrush = null;
			this.worldTransform = new Matrix();
			this.pageTransform = new Matrix();
			this.polyFillMode = 2;
			this.lineJoin = 1;
			this.miterLimit = 10;
			this.arcClockwise = true;
			this.currentElement = null;
			this.pathStartElement = null;
		}

		internal EmfDeviceContext Clone()
		{
			return this.CopyTo(new EmfDeviceContext());
		}

		/// <summary>
		/// Copies field by field. The reference fields, including both Matrix transforms and the
		/// path elements, are shared with target rather than duplicated, so changing a Matrix in
		/// place on either context also changes the other. Returns target so Clone can pass a fresh
		/// instance straight through.
		/// </summary>
		internal EmfDeviceContext CopyTo(EmfDeviceContext target)
		{
			target.brush = this.brush;
			target.pen = this.pen;
			target.font = this.font;
			target.dibBrush = this.dibBrush;
			target.worldTransform = this.worldTransform;
			target.pageTransform = this.pageTransform;
			target.polyFillMode = this.polyFillMode;
			target.lineJoin = this.lineJoin;
			target.miterLimit = this.miterLimit;
			target.arcClockwise = this.arcClockwise;
			target.textAlign = this.textAlign;
			target.currentElement = this.currentElement;
			target.pathStartElement = this.pathStartElement;
			return target;
		}
	}
}
