/*
 * Models a page's vector path as a chain of operations and reduces path, inline-image and text
 * items to integer hashes and point lists. PageContentBuilder.AppendOperation builds the path in
 * drawing order: it links each operation to the one before, tracks the path's start point, folds
 * painting operators into OperatorHash and gives each segment a hash that mixes in the previous
 * operation's end point. GetPoints later walks the same list to produce a flat x,y array of the
 * path's vertices. PageInlineImageInfo and PageTextInfo compute their hashes once, in their
 * constructors, from the image dictionary, the text and the vertices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter {
	/// <summary>
	/// Sorts ascending by Index alone; Owner takes no part in the comparison.
	/// </summary>
	internal class OrderedItem:IComparable<OrderedItem> {
		internal int Index;
		internal PageContentBuilder Owner;

		internal OrderedItem(PageContentBuilder owner, int index) {
			Owner = owner;
			Index = index;
		}
		int IComparable<OrderedItem>.CompareTo(OrderedItem other) {
			// A negative result puts this item first: Index 2 against Index 5 gives -3.
			return Index - other.Index;
		}
	}

	/// <summary>
	/// Every query returns a neutral default (0, None2 or false), so callers can ask any operation
	/// anything and each subclass overrides only what applies to it. Previous is set by
	/// AppendOperation and stays null for a builder's first operation.
	/// </summary>
	internal abstract class GraphicsOperation {
		internal GraphicsOperation Previous;

		[SpecialName]
		internal virtual float PointX() {
			return 0;
		}

		[SpecialName]
		internal virtual float PointY() {
			return 0;
		}

		[SpecialName]
		internal virtual SegmentShape Shape() {
			return SegmentShape.None2;
		}
		[SpecialName]
		internal virtual PaintOperator Operator() {
			return PaintOperator.None2;
		}

		[SpecialName]
		internal virtual ClipRule ColorSpace() {
			return ClipRule.None2;
		}

		[SpecialName]
		internal virtual int Hash() {
			return 0;
		}

		[SpecialName]
		internal virtual bool IsMoveTo() {
			return false;
		}

		[SpecialName]
		internal virtual bool HasTwoPoints() {
			return false;
		}

		[SpecialName]
		internal virtual bool IsCurve() {
			return false;
		}

		[SpecialName]
		internal virtual bool IsRectangle() {
			return false;
		}

		[SpecialName]
		internal virtual bool IsContext() {
			return false;
		}

		[SpecialName]
		internal virtual bool IsDrawable() {
			return false;
		}

		[SpecialName]
		internal virtual bool IsOperator() {
			return false;
		}

		[SpecialName]
		internal virtual bool SetsColor() {
			return false;
		}

		[SpecialName]
		internal virtual bool IsEndMarker() {
			return false;
		}

		[SpecialName]
		internal virtual bool IsStateChange() {
			return false;
		}
	}

	/// <summary>
	/// A move-to has no Hash override, so its Hash() stays 0; AppendOperation uses it only to
	/// update the start point.
	/// </summary>
	internal class MoveToOperation:GraphicsOperation {
		internal float X;
		internal float Y;

		internal MoveToOperation(float x, float y) {
			X = x;
			Y = y;
		}

		[SpecialName]
		internal override float PointX() {
			return X;
		}

		[SpecialName]
		internal override float PointY() {
			return Y;
		}

		[SpecialName]
		internal override SegmentShape Shape() {
			return SegmentShape.Move;
		}

		[SpecialName]
		internal override bool IsMoveTo() {
			return true;
		}

		[SpecialName]
		internal override bool IsDrawable() {
			return true;
		}
	}

	/// <summary>
	/// Among the shown operations only this class answers true to HasTwoPoints, which GetPoints
	/// relies on when it casts to LineToOperation.
	/// </summary>
	internal class LineToOperation:GraphicsOperation {
		internal float X;
		internal float Y;
		private int hash;

		internal LineToOperation(float x, float y) {
			X = x;
			Y = y;
		}

		[SpecialName]
		internal override float PointX() {
			return X;
		}

		[SpecialName]
		internal override float PointY() {
			return Y;
		}
		[SpecialName]
		internal override SegmentShape Shape() {
			return SegmentShape.Line2;
		}
		[SpecialName]
		internal override bool HasTwoPoints() {
			return true;
		}
		[SpecialName]
		internal override bool IsDrawable() {
			return true;
		}
		[SpecialName]
		internal override int Hash() {
			return hash;
		}

		/// <summary>
		/// Must run after Previous is assigned, because the previous operation's end point is
		/// folded in; AppendOperation links before hashing. The same line therefore hashes
		/// differently depending on where the pen came from, and a line with no predecessor hashes
		/// only its operator code and X, Y.
		/// </summary>
		internal static void ComputeHash(LineToOperation operation) {
			int value = 27;
			value = value * 13 + PageContentBuilder.LineToOp;
			value = value * 13 + operation.X.GetHashCode();
			value = value * 13 + operation.Y.GetHashCode();
			if (operation.Previous != null) {
				value = value * 13 + operation.Previous.PointX().GetHashCode();
				value = value * 13 + operation.Previous.PointY().GetHashCode();
			}
			operation.hash = value;
		}
	}

	/// <summary>
	/// X, Y is one corner and Width, Height the extents; GetPoints expands it into four corners.
	/// </summary>
	internal class RectangleOperation:GraphicsOperation {
		internal float X;
		internal float Y;
		internal float Width;
		internal float Height;
		private int hash;

		internal RectangleOperation(float x, float y, float width, float height) {
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		/// <summary>
		/// Reports the X, Y corner, so the hash of a following segment mixes in that corner.
		/// </summary>
		[SpecialName]
		internal override float PointX() {
			return X;
		}
		[SpecialName]
		internal override float PointY() {
			return Y;
		}
		[SpecialName]
		internal override SegmentShape Shape() {
			return SegmentShape.Rectangle2;
		}
		[SpecialName]
		internal override bool IsRectangle() {
			return true;
		}
		[SpecialName]
		internal override bool IsDrawable() {
			return true;
		}
		[SpecialName]
		internal override int Hash() {
			return hash;
		}

		internal static void ComputeHash(RectangleOperation operation) {
			int value = 27;
			value = value * 13 + PageContentBuilder.RectangleOp;
			value = value * 13 + operation.X.GetHashCode();
			value = value * 13 + operation.Y.GetHashCode();
			value = value * 13 + operation.Width.GetHashCode();
			value = value * 13 + operation.Height.GetHashCode();
			if (operation.Previous != null) {
				value = value * 13 + operation.Previous.PointX().GetHashCode();
				value = value * 13 + operation.Previous.PointY().GetHashCode();
			}
			operation.hash = value;
		}
	}

	/// <summary>
	/// X3, Y3 is the curve's end point; X1 to Y2 are control points, which enter the hash but are
	/// never reported as the operation's point.
	/// </summary>
	internal class CurveToOperation:GraphicsOperation {
		internal float X1;
		internal float Y1;
		internal float X2;
		internal float Y2;
		internal float X3;
		internal float Y3;
		private int hash;

		internal CurveToOperation(float x1, float y1, float x2, float y2, float x3, float y3) {
			X1 = x1;
			Y1 = y1;
			X2 = x2;
			Y2 = y2;
			X3 = x3;
			Y3 = y3;
		}

		/// <summary>
		/// Returning the end point lets the next segment's hash and GetPoints use where the curve
		/// finishes.
		/// </summary>
		[SpecialName]
		internal override float PointX() {
			return X3;
		}
		[SpecialName]
		internal override float PointY() {
			return Y3;
		}
		[SpecialName]
		internal override SegmentShape Shape() {
			return SegmentShape.Curve;
		}
		[SpecialName]
		internal override bool IsCurve() {
			return true;
		}
		[SpecialName]
		internal override bool IsDrawable() {
			return true;
		}
		[SpecialName]
		internal override int Hash() {
			return hash;
		}

		internal static void ComputeHash(CurveToOperation operation) {
			int value = 27;
			value = value * 13 + PageContentBuilder.CurveToOp;
			value = value * 13 + operation.X1.GetHashCode();
			value = value * 13 + operation.Y1.GetHashCode();
			value = value * 13 + operation.X2.GetHashCode();
			value = value * 13 + operation.Y2.GetHashCode();
			value = value * 13 + operation.X3.GetHashCode();
			value = value * 13 + operation.Y3.GetHashCode();
			if (operation.Previous != null) {
				value = value * 13 + operation.Previous.PointX().GetHashCode();
				value = value * 13 + operation.Previous.PointY().GetHashCode();
			}
			operation.hash = value;
		}
	}

	/// <summary>
	/// Two-point curve whose PointX and PointY report X2, Y2 as its end point.
	/// </summary>
	internal class CurveVOperation:GraphicsOperation {
		internal float X1;
		internal float Y1;
		internal float X2;
		internal float Y2;
		private int hash;

		internal CurveVOperation(float x1, float y1, float x2, float y2) {
			X1 = x1;
			Y1 = y1;
			X2 = x2;
			Y2 = y2;
		}

		[SpecialName]
		internal override float PointX() {
			return X2;
		}
		[SpecialName]
		internal override float PointY() {
			return Y2;
		}
		[SpecialName]
		internal override SegmentShape Shape() {
			return SegmentShape.CurveV;
		}
		[SpecialName]
		internal override bool IsCurve() {
			return true;
		}
		[SpecialName]
		internal override bool IsDrawable() {
			return true;
		}
		[SpecialName]
		internal override int Hash() {
			return hash;
		}

		internal static void ComputeHash(CurveVOperation operation) {
			int value = 27;
			value = value * 13 + PageContentBuilder.CurveVOp;
			value = value * 13 + operation.X1.GetHashCode();
			value = value * 13 + operation.Y1.GetHashCode();
			value = value * 13 + operation.X2.GetHashCode();
			value = value * 13 + operation.Y2.GetHashCode();
			if (operation.Previous != null) {
				value = value * 13 + operation.Previous.PointX().GetHashCode();
				value = value * 13 + operation.Previous.PointY().GetHashCode();
			}
			operation.hash = value;
		}
	}

	/// <summary>
	/// Same layout as CurveVOperation but a distinct shape and operator code.
	/// </summary>
	internal class CurveYOperation:GraphicsOperation {
		internal float X1;
		internal float Y1;
		internal float X2;
		internal float Y2;
		private int hash;

		internal CurveYOperation(float x1, float y1, float x2, float y2) {
			X1 = x1;
			Y1 = y1;
			X2 = x2;
			Y2 = y2;
		}

		[SpecialName]
		internal override float PointX() {
			return X2;
		}
		[SpecialName]
		internal override float PointY() {
			return Y2;
		}
		[SpecialName]
		internal override SegmentShape Shape() {
			return SegmentShape.CurveY;
		}
		[SpecialName]
		internal override bool IsCurve() {
			return true;
		}
		[SpecialName]
		internal override bool IsDrawable() {
			return true;
		}
		[SpecialName]
		internal override int Hash() {
			return hash;
		}

		/// <summary>
		/// Mirrors CurveVOperation.ComputeHash but is seeded with CurveYOp, so identical
		/// coordinates still hash differently across the two kinds.
		/// </summary>
		internal static void ComputeHash(CurveYOperation operation) {
			int value = 27;
			value = value * 13 + PageContentBuilder.CurveYOp;
			value = value * 13 + operation.X1.GetHashCode();
			value = value * 13 + operation.Y1.GetHashCode();
			value = value * 13 + operation.X2.GetHashCode();
			value = value * 13 + operation.Y2.GetHashCode();
			if (operation.Previous != null) {
				value = value * 13 + operation.Previous.PointX().GetHashCode();
				value = value * 13 + operation.Previous.PointY().GetHashCode();
			}
			operation.hash = value;
		}
	}

	/// <summary>
	/// Has no coordinates of its own: its point is the owning builder's StartX, StartY, read at
	/// each call, so it follows later changes to the start point. Owner is assigned only by
	/// AppendOperation, and PointX and PointY dereference it, so the operation must be appended
	/// before they are used.
	/// </summary>
	internal class ContextOperation:GraphicsOperation {
		internal PageContentBuilder Owner;

		internal ContextOperation() {
		}

		[SpecialName]
		internal override float PointX() {
			return Owner.StartX;
		}
		[SpecialName]
		internal override float PointY() {
			return Owner.StartY;
		}
		[SpecialName]
		internal override SegmentShape Shape() {
			return SegmentShape.Context;
		}
		[SpecialName]
		internal override bool IsContext() {
			return true;
		}
		[SpecialName]
		internal override bool IsDrawable() {
			return true;
		}
	}

	/// <summary>
	/// Painting and color operations both count as end markers, which stop the walk in GetPoints;
	/// only the EndPath operator also counts as a state change.
	/// </summary>
	internal class PaintOperation:GraphicsOperation {
		private bool endsPath;
		private PaintOperator op;

		internal PaintOperation(PaintOperator paintOperator) {
			op = paintOperator;
			// Fixed at construction, so IsStateChange is true only for an EndPath operation.
			endsPath = paintOperator == PaintOperator.EndPath;
		}

		[SpecialName]
		internal override PaintOperator Operator() {
			return op;
		}
		[SpecialName]
		internal override bool IsOperator() {
			return true;
		}
		[SpecialName]
		internal override bool IsEndMarker() {
			return true;
		}
		[SpecialName]
		internal override bool IsStateChange() {
			return endsPath;
		}
	}

	/// <summary>
	/// Carries the ClipRule value that ColorSpace() returns; appending it sets IsStateChanged and
	/// it ends the walk in GetPoints.
	/// </summary>
	internal class ColorOperation:GraphicsOperation {
		private ClipRule colorSpace;

		internal ColorOperation(ClipRule space) {
			colorSpace = space;
		}

		[SpecialName]
		internal override ClipRule ColorSpace() {
			return colorSpace;
		}
		[SpecialName]
		internal override bool SetsColor() {
			return true;
		}
		[SpecialName]
		internal override bool IsEndMarker() {
			return true;
		}
	}

	/// <summary>
	/// Holds a path's operations in append order together with the running start point and hashes.
	/// Kind is always Path, and FormatHash simply stores PathHash, which nothing in this class
	/// computes.
	/// </summary>
	internal class PageContentBuilder:PageGraphicsInfo {
		/// <summary>
		/// Per-operator codes taken from the hash of each operator token; they only serve to tell
		/// operators apart inside the combined hashes.
		/// </summary>
		internal static int MoveToOp = "m".GetHashCode();
		internal static int LineToOp = "l".GetHashCode();
		internal static int CurveToOp = "c".GetHashCode();
		internal static int CurveVOp = "v".GetHashCode();
		internal static int CurveYOp = "y".GetHashCode();
		internal static int ClosePathOp = "h".GetHashCode();
		internal static int RectangleOp = "re".GetHashCode();
		internal static int StrokeOp = "S".GetHashCode();
		internal static int CloseStrokeOp = "s".GetHashCode();
		internal static int FillOp = "f".GetHashCode();
		internal static int FillLegacyOp = "F".GetHashCode();
		internal static int EvenOddFillOp = "f*".GetHashCode();
		internal static int FillStrokeOp = "B".GetHashCode();
		internal static int EvenOddFillStrokeOp = "B*".GetHashCode();
		internal static int CloseFillStrokeOp = "b".GetHashCode();
		internal static int CloseEvenOddFillStrokeOp = "b*".GetHashCode();
		internal static int EndPathOp = "n".GetHashCode();
		/// <summary>
		/// Start point of the path, set by the last move-to in the leading run of moves;
		/// ContextOperation reports it as its point and GetPoints may emit it first.
		/// </summary>
		internal float StartX;
		internal float StartY;
		internal List<GraphicsOperation> Operations;
		/// <summary>
		/// Reflects only the most recently appended operation, not the path as a whole.
		/// </summary>
		internal bool IsStateChanged;
		/// <summary>
		/// 0 means no painting operator has been combined yet; CombineOperatorHash replaces 0 with
		/// the seed 27 on first use.
		/// </summary>
		internal int OperatorHash;
		internal int PathHash;

		internal PageContentBuilder(GraphicsState state)
			: base(state) {
			OperatorHash = 0;
			IsStateChanged = false;
			Operations = new List<GraphicsOperation>();
		}

		internal override GraphicsKind Kind {
			get {
				return GraphicsKind.Path;
			}
		}

		internal override PointF[] Vertices {
			get {
				// A path reports no vertex array; GetPoints derives its points from the operations
				// instead.
				return null;
			}
		}

		internal override int FormatHash {
			get {
				return PathHash;
			}
			set {
				PathHash = value;
			}
		}

		/// <summary>
		/// Folds one painting operator into a running hash. Operators outside the ten listed cases,
		/// such as None2, return the hash unchanged. Example: hash 0 with Stroke2 gives 27 * 13 +
		/// StrokeOp = 351 + StrokeOp; a following Fill2 multiplies that by 13 and adds FillOp, so
		/// the order of operators changes the result.
		/// </summary>
		internal static int CombineOperatorHash(int hash, PaintOperator paintOperator) {
			bool known = true;
			int code = 0;
			switch (paintOperator) {
			case PaintOperator.Stroke2:
				code = StrokeOp;
				break;
			case PaintOperator.CloseStroke:
				code = CloseStrokeOp;
				break;
			case PaintOperator.Fill2:
				code = FillOp;
				break;
			case PaintOperator.FillLegacy:
				code = FillLegacyOp;
				break;
			case PaintOperator.EvenOddFill:
				code = EvenOddFillOp;
				break;
			case PaintOperator.FillStroke:
				code = FillStrokeOp;
				break;
			case PaintOperator.EvenOddFillStroke:
				code = EvenOddFillStrokeOp;
				break;
			case PaintOperator.CloseFillStroke:
				code = CloseFillStrokeOp;
				break;
			case PaintOperator.CloseEvenOddFillStroke:
				code = CloseEvenOddFillStrokeOp;
				break;
			case PaintOperator.EndPath:
				code = EndPathOp;
				break;
			default:
				known = false;
				break;
			}
			if (!known) {
				return hash;
			}
			// A running hash that happens to be 0 is reseeded to 27, the same as an empty one.
			hash = ((hash != 0) ? hash : 27);
			hash = hash * 13 + code;
			return hash;
		}

		/// <summary>
		/// Call in drawing order. Linking and hashing happen before the final Add because each
		/// segment hash reads the previous operation's point. The branches are exclusive and their
		/// order matters: contexts and moves also report IsDrawable true, so testing them first
		/// keeps them out of the hashing switch.
		/// </summary>
		internal void AppendOperation(GraphicsOperation operation) {
			int count = Operations.Count;
			if (count > 0) {
				operation.Previous = Operations[count - 1];
			}
			if (operation.IsContext()) {
				((ContextOperation)operation).Owner = this;
			}
			else if (operation.IsMoveTo()) {
				MoveToOperation move = (MoveToOperation)operation;
				// Example: move(5,5), move(8,9), line(20,9), move(30,30) leaves the start at 8,9;
				// the last move follows a line and is ignored.
				if (count == 0) {
					StartX = move.X;
					StartY = move.Y;
				}
				else {
					bool onlyMoves = true;
					// Scans backward for any non-move; one is enough to leave the start point as
					// it was.
					for (int i = count - 1; i >= 0; i--) {
						if (!Operations[i].IsMoveTo()) {
							onlyMoves = false;
							break;
						}
					}
					if (onlyMoves) {
						StartX = move.X;
						StartY = move.Y;
					}
				}
			}
			else if (operation.IsOperator()) {
				OperatorHash = CombineOperatorHash(OperatorHash, operation.Operator());
			}
			else if (operation.IsDrawable()) {
				// Only the five segment shapes get a hash; any other drawable shape falls through
				// without one.
				switch (operation.Shape()) {
				case SegmentShape.Line2:
					LineToOperation.ComputeHash((LineToOperation)operation);
					break;
				case SegmentShape.Rectangle2:
					RectangleOperation.ComputeHash((RectangleOperation)operation);
					break;
				case SegmentShape.Curve:
					CurveToOperation.ComputeHash((CurveToOperation)operation);
					break;
				case SegmentShape.CurveV:
					CurveVOperation.ComputeHash((CurveVOperation)operation);
					break;
				case SegmentShape.CurveY:
					CurveYOperation.ComputeHash((CurveYOperation)operation);
					break;
				}
			}
			// Overwritten on every append, so a line appended after a color operation clears the
			// flag again.
			IsStateChanged = operation.SetsColor() || operation.IsStateChange();
			Operations.Add(operation);
		}

		/// <summary>
		/// Flattens the path into x,y pairs up to the first painting or color operation. The start
		/// point is included only when both coordinates are strictly positive, so a path starting
		/// on either axis omits it. Returns null for a null builder or when nothing was collected,
		/// never an empty array; the ref parameter is only read.
		/// </summary>
		internal static float[] GetPoints(ref PageContentBuilder builder) {
			float[] result = null;
			if (builder == null) {
				return null;
			}
			List<float> list = new List<float>();
			List<GraphicsOperation> operations = builder.Operations;
			int count = operations.Count;
			GraphicsOperation operation = null;
			if (builder.StartX > 0f && builder.StartY > 0f) {
				list.Add(builder.StartX);
				list.Add(builder.StartY);
			}
			for (int i = 0; i < count; i++) {
				operation = operations[i];
				if (operation.IsEndMarker()) {
					break;
				}
				// Moves add nothing, and a context operation matches none of the branches below,
				// so it adds nothing either. Curves contribute only their end point.
				if (!operation.IsMoveTo()) {
					if (operation.HasTwoPoints()) {
						LineToOperation line = (LineToOperation)operation;
						list.Add(line.X);
						list.Add(line.Y);
					}
					else if (operation.IsRectangle()) {
						// Example: x 10, y 20, width 30, height 40 adds 10,20 then 40,20 then
						// 40,60 then 10,60, the corners in order.
						RectangleOperation rectangle = (RectangleOperation)operation;
						list.Add(rectangle.X);
						list.Add(rectangle.Y);
						list.Add(rectangle.X + rectangle.Width);
						list.Add(rectangle.Y);
						list.Add(rectangle.X + rectangle.Width);
						list.Add(rectangle.Y + rectangle.Height);
						list.Add(rectangle.X);
						list.Add(rectangle.Y + rectangle.Height);
					}
					else if (operation.Shape() == SegmentShape.Curve) {
						CurveToOperation curve = (CurveToOperation)operation;
						list.Add(curve.X3);
						list.Add(curve.Y3);
					}
					else if (operation.Shape() == SegmentShape.CurveV) {
						CurveVOperation curveV = (CurveVOperation)operation;
						list.Add(curveV.X2);
						list.Add(curveV.Y2);
					}
					else if (operation.Shape() == SegmentShape.CurveY) {
						CurveYOperation curveY = (CurveYOperation)operation;
						list.Add(curveY.X2);
						list.Add(curveY.Y2);
					}
				}
			}
			if (list.Count > 0) {
				result = list.ToArray();
			}
			return result;
		}
	}

	/// <summary>
	/// Both hashes are computed once in the constructor; later changes to InlineImage do not update
	/// them. ContentHash here holds the vertex hash and MatchKey the image-attribute hash.
	/// </summary>
	public class PageInlineImageInfo:PageGraphicsInfo {
		private int verticesHash;
		private int contentHash;
		private PointF[] vertices;
		internal PdfInlineImage InlineImage;

		public PageInlineImageInfo(PdfInlineImage inlineImage, GraphicsState gstate, PointF[] vertex)
			: base(gstate) {
			InlineImage = inlineImage;
			vertices = vertex;
			ComputeHash(this);
		}

		internal override GraphicsKind Kind {
			get {
				return GraphicsKind.InlineImage;
			}
		}

		internal override PointF[] Vertices {
			get {
				return vertices;
			}
		}

		internal override int ContentHash {
			get {
				return verticesHash;
			}
			set {
				verticesHash = value;
			}
		}

		internal override int MatchKey {
			get {
				return contentHash;
			}
			set {
				contentHash = value;
			}
		}

		/// <summary>
		/// Builds MatchKey from the image dictionary and data size, then ContentHash from the
		/// vertices. It returns early, leaving both hashes untouched, when the image, its
		/// dictionary, W or H is missing; past that point, missing optional keys are skipped. For
		/// CS and D arrays only the item count is hashed, so two arrays of equal length hash alike.
		/// </summary>
		internal static void ComputeHash(PageInlineImageInfo info) {
			int hash = 27;
			PdfInlineImage image = info.InlineImage;
			if (image == null) {
				return;
			}
			PdfDictionary dictionary = image.dictionary;
			if (dictionary == null) {
				return;
			}
			PdfData width = dictionary["W"];
			if (width == null || width.RawData == null) {
				return;
			}
			hash = hash * 13 + width.RawData.GetHashCode();
			PdfData height = dictionary["H"];
			if (height == null || height.RawData == null) {
				return;
			}
			hash = hash * 13 + height.RawData.GetHashCode();
			PdfData colorSpace = dictionary["CS"];
			if (colorSpace != null) {
				if (colorSpace.DataType == PdfDataType.Name) {
					if (colorSpace.RawData != null) {
						hash = hash * 13 + colorSpace.RawData.GetHashCode();
					}
				}
				else if (colorSpace.DataType == PdfDataType.Array) {
					PdfArray colorSpaceArray = (PdfArray)colorSpace;
					if (colorSpaceArray.Items != null) {
						hash = hash * 13 + colorSpaceArray.Items.Count.GetHashCode();
					}
				}
			}
			PdfData bitsPerComponent = dictionary["BPC"];
			if (bitsPerComponent != null && bitsPerComponent.RawData != null) {
				hash = hash * 13 + bitsPerComponent.RawData.GetHashCode();
			}
			PdfData intent = dictionary["Intent"];
			if (intent != null && intent.DataType == PdfDataType.Name) {
				hash = hash * 13 + intent.RawData.GetHashCode();
			}
			PdfData imageMask = dictionary["IM"];
			if (imageMask != null && imageMask.DataType == PdfDataType.Bool) {
				hash = hash * 13 + imageMask.RawData.GetHashCode();
			}
			PdfData decode = dictionary["D"];
			if (decode != null && decode.DataType == PdfDataType.Array) {
				PdfArray decodeArray = (PdfArray)decode;
				if (decodeArray.Items != null) {
					hash = hash * 13 + decodeArray.Items.Count.GetHashCode();
				}
			}
			PdfData filter = dictionary["F"];
			if (filter != null) {
				if (filter.DataType == PdfDataType.Name) {
					if (filter.RawData != null) {
						hash = hash * 13 + filter.RawData.GetHashCode();
					}
				}
				else {
					// Non-name filters go through the image's AsArray; only name entries with data
					// contribute, in array order.
					PdfArray filters = image.AsArray(filter);
					if (filters != null && filters.Items.Count > 0) {
						List<PdfData> items = filters.Items;
						int count = items.Count;
						for (int i = 0; i < count; i++) {
							PdfData item = items[i];
							if (item.DataType == PdfDataType.Name && item.RawData != null) {
								hash = hash * 13 + item.RawData.GetHashCode();
							}
						}
					}
				}
			}
			// Only the length of the image data is hashed, not its contents.
			if (image.ImageData != null) {
				hash = hash * 13 + image.ImageData.Length.GetHashCode();
			}
			info.MatchKey = hash;
			if (info.Vertices == null) {
				return;
			}
			// Reseeded so the vertex hash does not depend on the image attributes.
			hash = 27;
			int length = info.Vertices.Length;
			for (int j = 0; j < length; j++) {
				hash = hash * 13 + info.Vertices[j].GetHashCode();
			}
			info.ContentHash = hash;
		}
	}

	/// <summary>
	/// Both hashes are computed in the constructor: ContentHash from the vertices and MatchKey from
	/// the text. FormatHash is a plain stored value that nothing here sets.
	/// </summary>
	public class PageTextInfo:PageGraphicsInfo {
		private int verticesHash;
		private int contentHash;
		private int pathHash;
		private PointF[] vertices;
		internal float Width;
		internal string Content;

		public PageTextInfo(string text, PointF[] vertex, float txtWidth, GraphicsState gState)
			: base(gState) {
			Content = text;
			Width = txtWidth;
			vertices = vertex;
			ComputeHash(this);
		}

		internal override GraphicsKind Kind {
			get {
				return GraphicsKind.Text2;
			}
		}

		internal override PointF[] Vertices {
			get {
				return vertices;
			}
		}

		internal override int ContentHash {
			get {
				return verticesHash;
			}
			set {
				verticesHash = value;
			}
		}

		internal override int MatchKey {
			get {
				return contentHash;
			}
			set {
				contentHash = value;
			}
		}

		internal override int FormatHash {
			get {
				return pathHash;
			}
			set {
				pathHash = value;
			}
		}
		/// <summary>
		/// With exactly four vertices the baseline runs from vertex 3 to vertex 2; any other count
		/// makes both ends PointF.Empty.
		/// </summary>
		public PointF BaselineStart {
			get {
				if (Vertices == null || Vertices.Length != 4) {
					return PointF.Empty;
				}
				return Vertices[3];
			}
		}

		public PointF BaselineEnd {
			get {
				if (Vertices == null || Vertices.Length != 4) {
					return PointF.Empty;
				}
				return Vertices[2];
			}
		}

		public float TextWidth {
			get {
				return Width;
			}
		}

		public string Text {
			get {
				return Content;
			}
		}

		/// <summary>
		/// With null vertices ContentHash is left unchanged. For non-empty text MatchKey is 27 * 13
		/// plus the string's hash, that is 351 plus that hash.
		/// </summary>
		internal static void ComputeHash(PageTextInfo info) {
			if (info.Vertices != null) {
				int hash = 27;
				int length = info.Vertices.Length;
				for (int i = 0; i < length; i++) {
					hash = hash * 13 + info.Vertices[i].GetHashCode();
				}
				info.ContentHash = hash;
			}
			// The content hash is set only when the text is not empty (Helper.IsNullOrEmpty); otherwise
			// it keeps its previous value.
			if (!Helper.IsNullOrEmpty(info.Content)) {
				int seed = 27;
				info.MatchKey = seed * 13 + info.Content.GetHashCode();
			}
		}

		/// <summary>
		/// Checks whether the second item's baseline start lies near the infinite line through the
		/// first item's baseline; the second item's end point and direction are ignored, so
		/// swapping the arguments can change the answer. With the usual cross product the quotient
		/// is a squared perpendicular distance, so tolerance acts as a squared distance: a point 2
		/// units off the line gives 4 and fails the default tolerance of 1. The ref parameters are
		/// only read.
		/// </summary>
		public static bool IsSameLine(ref PageTextInfo textInfo1, ref PageTextInfo textInfo2, float tolerance = 1f) {
			if (textInfo1 == null || textInfo2 == null) {
				return false;
			}
			Vector start = new Vector(textInfo1.BaselineStart.X, textInfo1.BaselineStart.Y, 1f);
			Vector end = new Vector(textInfo1.BaselineEnd.X, textInfo1.BaselineEnd.Y, 1f);
			Vector other = new Vector(textInfo2.BaselineStart.X, textInfo2.BaselineStart.Y, 1f);
			float lengthSquared = end.Subtract(start).Cross(start.Subtract(other)).LengthSquared;
			// A zero-length first baseline, as when it lacks four vertices, makes this a division
			// by zero.
			float distance = lengthSquared / end.Subtract(start).LengthSquared;
			// A negative tolerance is clamped to 0, which then accepts only points exactly on the
			// line.
			if (tolerance < 0f) {
				tolerance = 0f;
			}
			// Written as distance <= tolerance so that a distance equal to the tolerance still
			// counts as the same line, while an undefined (NaN) distance does not.
			return distance <= tolerance;
		}
	}

	/// <summary>
	/// Orders rectangles by Y. The difference is truncated toward zero, so Y values less than 1
	/// apart compare equal: 10.7 against 10.2 gives (int)0.5 = 0.
	/// </summary>
	internal class RectangleYComparer:IComparer<RectangleF> {
		public int Compare(RectangleF x, RectangleF y) {
			return (int)(x.Y - y.Y);
		}
	}
}
