/*
 * Reads WMF records and plays them back into the PDF writer's metafile renderer. Each handler
 * class is tied to one record type through its base constructor. TryRead pulls the record's
 * parameters from the reader that the renderer holds, stores them in fields, and returns false if
 * any read throws. Apply later turns those fields into renderer state or PDF path output. Pen,
 * font and brush records add themselves to the renderer's object table while being read; a
 * select-object record looks them up by index and calls Prepare to make them current, and a
 * delete-object record passes the handle on for removal. Drawing records first try the current pen
 * and brush, then pass the combined stroke and fill mode to SetGraphicsMode to paint what they
 * emitted.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;

using solroRio.PDFWriter;
using solroRio.PDFWriter.Graphics;


namespace solroRio.PDFWriter.ToolKit
{
	//set text color
	internal class SetTextColorRecord : MetaRecordHandler
	{
		/// <summary>
		/// Filled by TryRead from one ReadColorRef value, then handed to the renderer by Apply.
		/// </summary>
		internal Color TextColor;

		internal SetTextColorRecord():
			base(MetaRecordType.META_SETTEXTCOLOR)
		{
		}
	
		/// <summary>
		/// Reads a single color; if the reader throws, the assignment never happens, TextColor
		/// keeps its old value, and the result is false.
		/// </summary>
		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				TextColor = r.ReadColorRef();
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			// The renderer holds one FillColor, so this assignment replaces whatever fill color an
			// earlier record set.
			gi.FillColor = new RGBColor(TextColor);
		}
	
	}

	//set window org
	internal class SetWindowOrgRecord : MetaRecordHandler
	{
		internal Point WindowOrigin;

		internal SetWindowOrgRecord():
			base(MetaRecordType.META_SETWINDOWORG)
		{
		}

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// The record stores y before x, so the words are read in that order; e.g. words 40
				// then 15 give the origin (15, 40).
				int y = (int)r.ReadInt16();
				int x = (int)r.ReadInt16();

				WindowOrigin = new Point (x,y);
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			// The window origin read from the record is stored as the renderer's viewport origin
			// point.
			gi.ViewportOriginPoint = WindowOrigin;
		}
	}

	//set window ext
	internal class SetWindowExtRecord : MetaRecordHandler
	{
		internal Size WindowExtent;

		internal SetWindowExtRecord():
			base(MetaRecordType.META_SETWINDOWEXT)
		{
		}

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// Same y-then-x order as the origin record; e.g. words 300 then 400 give an extent
				// 400 wide and 300 high.
				int y = (int)r.ReadInt16();
				int x = (int)r.ReadInt16();

				WindowExtent = new Size(x,y);
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			// Unlike the origin, the extent goes through a renderer method rather than a direct
			// field assignment.
			gi.SetWindowExtent(WindowExtent);
		}
	
	}

	//line to 
	internal class LineToRecord : MetaRecordHandler
	{
		internal Point LineEndPoint;

		internal LineToRecord():
			base(MetaRecordType.META_LINETO)
		{
		}

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				int y = (int)r.ReadInt16();
				int x = (int)r.ReadInt16();

				LineEndPoint = new Point (x,y);
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			// The old current position is kept as the line's start, and the position moves to the
			// end point before the pen check. A pen-less line still moves it, so the next line
			// record continues from here.
			Point p = LineEndPoint;
			PointF start = gi.CurrentPoint;
			gi.CurrentPoint = p;

			// The pen is applied before the path is built, and the graphics mode call afterwards
			// paints the path, so these steps stay in this order. A null pen draws nothing.
			if (!EmfRendererBase.TryStrokeWithPen(ref gi))
				return;
			// The line starts at the current position, which the move record set.
			GraphicsElement.à17((PdfStreamWriter)gi.ht, start.X, gi.InvertY(start.Y));
			// The end point's y passes through gi.InvertY, just as the start point's y does.
			GraphicsElement.à18((PdfStreamWriter)gi.ht, (float)p.X, gi.InvertY(p.Y));
			EmfRendererBase.SetGraphicsMode(ref gi, GraphicsMode.stroke, false);
		}
	
	}

	//move to 
	internal class MoveToRecord : MetaRecordHandler
	{
		internal Point MovePoint;

		internal MoveToRecord():
			base(MetaRecordType.META_MOVETO)
		{
		}

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				int y = (int)r.ReadInt16();
				int x = (int)r.ReadInt16();

				MovePoint = new Point (x,y);
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			// Only the current position moves: the line record starts its path there, after its pen.
			gi.CurrentPoint = MovePoint;
		}
	
	}

	internal class ArcRecord : MetaRecordHandler
	{
		/// <summary>
		/// Bounds, start and end are all filled by TryRead and read back only by Apply.
		/// </summary>
		internal Rectangle ArcBounds;
		internal Point ArcStart;
		internal Point ArcEnd;

		internal ArcRecord():
			base(MetaRecordType.META_ARC)
		{
		}
	
		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// Parameters arrive in reverse order: end point, start point, then bottom, right,
				// top and left of the bounding box, each pair y first.
				int y = (int)r.ReadInt16();
				int x = (int)r.ReadInt16();
				ArcEnd = new Point (x,y);

				y = (int)r.ReadInt16();
				x = (int)r.ReadInt16();
				ArcStart = new Point (x,y);

				int yEnd = (int)r.ReadInt16();
				int xEnd = (int)r.ReadInt16();
				y = (int)r.ReadInt16();
				x = (int)r.ReadInt16();
			
				// Width and height come from the edges; e.g. left 10, top 20, right 110 and bottom
				// 70 give Rectangle(10, 20, 100, 50).
				ArcBounds = new Rectangle (x,y, xEnd-x, yEnd-y);
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			Rectangle recBound = ArcBounds;

			// Point.IsEmpty holds only at (0, 0), so an arc whose start and end are both that
			// point is skipped entirely.
			if (ArcStart.IsEmpty && ArcEnd.IsEmpty)
				return;

			// An arc is an open curve and is never filled, so without a usable pen it draws
			// nothing.
			if (!EmfRendererBase.TryStrokeWithPen(ref gi))
				return;
			GraphicsHelper.DrawArcByPoints(ref gi.Target, (RectangleF)recBound, ArcStart, ArcEnd, AnchorPosition.Arc);  // draw the open curve
			EmfRendererBase.SetGraphicsMode(ref gi, GraphicsMode.stroke, false);
		}
	}

	internal class EllipseRecord : MetaRecordHandler
	{
		internal Rectangle EllipseBounds;

		internal EllipseRecord():
			base(MetaRecordType.META_ELLIPSE)
		{
		}

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// Four words give bottom, right, top and left, in that order, so the rectangle is
				// built from the last two plus the differences.
				int yE = (int)r.ReadInt16();
				int xE = (int)r.ReadInt16();
				int y = (int)r.ReadInt16();
				int x = (int)r.ReadInt16();
			
				EllipseBounds = new Rectangle (x,y, xE-x, yE-y);
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			Rectangle recBound = EllipseBounds;

			// Stroke is added to the mode only when a pen could be applied. Fill is always
			// requested after TryFillWithBrush has set up the brush.
			GraphicsMode mode = EmfRendererBase.TryStrokeWithPen(ref gi) ? GraphicsMode.stroke : GraphicsMode.None;
			EmfRendererBase.TryFillWithBrush(ref gi);
			// A full ellipse needs no start or end points, so empty points are passed and the
			// Ellipse anchor selects the shape.
			GraphicsHelper.DrawArcByPoints(ref gi.Target, (RectangleF)recBound, Point.Empty, Point.Empty, AnchorPosition.Ellipse);
			EmfRendererBase.SetGraphicsMode(ref gi, mode | GraphicsMode.fill, false);
		}

	}

	internal class PieRecord : MetaRecordHandler
	{
		internal Rectangle PieBounds;
		internal Point PieStart;
		internal Point PieEnd;

		internal PieRecord():
			base(MetaRecordType.META_PIE)
		{
		}
	
		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// Same layout as the arc record: end point, start point, then the bounding box
				// edges bottom, right, top and left.
				int y = (int)r.ReadInt16();
				int x = (int)r.ReadInt16();
				PieEnd = new Point (x,y);

				y = (int)r.ReadInt16();
				x = (int)r.ReadInt16();
				PieStart = new Point (x,y);

				int yEnd = (int)r.ReadInt16();
				int xEnd = (int)r.ReadInt16();
				y = (int)r.ReadInt16();
				x = (int)r.ReadInt16();
			
				PieBounds = new Rectangle (x,y, xEnd-x, yEnd-y);
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			Rectangle recBound = PieBounds;

			// As with the arc, start and end both at (0, 0) make the pie draw nothing.
			if (PieStart.IsEmpty && PieEnd.IsEmpty)
				return;

			// The pie is a closed shape, so unlike the arc it is still filled when no pen is
			// available.
			GraphicsMode mode = EmfRendererBase.TryStrokeWithPen(ref gi) ? GraphicsMode.stroke : GraphicsMode.None;
			EmfRendererBase.TryFillWithBrush(ref gi);
			GraphicsHelper.DrawArcByPoints(ref gi.Target, (RectangleF)recBound, PieStart, PieEnd, AnchorPosition.Pie);
			EmfRendererBase.SetGraphicsMode(ref gi, mode | GraphicsMode.fill, false);
		}

	}


	internal class RectangleRecord : MetaRecordHandler
	{
		internal Rectangle RectBounds;

		internal RectangleRecord():
			base(MetaRecordType.META_RECTANGLE)
		{
		}
	
		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// Edges are read bottom, right, top and left; e.g. 50, 110, 20 and 10 give
				// Rectangle(10, 20, 100, 30).
				int yEnd = (int)r.ReadInt16();
				int xEnd = (int)r.ReadInt16();
				int y = (int)r.ReadInt16();
				int x = (int)r.ReadInt16();
			
				RectBounds = new Rectangle (x,y, xEnd-x, yEnd-y);
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			Rectangle rect = RectBounds;

			GraphicsMode mode = EmfRendererBase.TryStrokeWithPen(ref gi) ? GraphicsMode.stroke : GraphicsMode.None;
			EmfRendererBase.TryFillWithBrush(ref gi);
			// Only the rectangle's y passes through gi.InvertY; width and height are passed
			// unchanged.
			GraphicsElement.à273((PdfStreamWriter)gi.ht, (float)rect.X, gi.InvertY(rect.Y), (float)rect.Width, (float)rect.Height);
			EmfRendererBase.SetGraphicsMode(ref gi, mode | GraphicsMode.fill, true);
		}
	}

	internal class RoundRectRecord : MetaRecordHandler
	{
		internal Rectangle RoundRectBounds;
		internal Size RoundRectCorner;

		internal RoundRectRecord():
			base(MetaRecordType.META_ROUNDRECT)
		{
		}

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// The corner size comes first, then the bounds in the same bottom, right, top,
				// left order as the other shapes.
				int y = (int)r.ReadInt16();
				int x = (int)r.ReadInt16();
				RoundRectCorner = new Size (x,y);

				int yEnd = (int)r.ReadInt16();
				int xEnd = (int)r.ReadInt16();
				int yStart = (int)r.ReadInt16();
				int xStart = (int)r.ReadInt16();
			
				RoundRectBounds = new Rectangle (xStart,yStart, xEnd-xStart, yEnd-yStart);
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}

		internal override void Apply(ref EmfRendererBase gi)
		{
			Rectangle recBound = RoundRectBounds;
			Size roundness = RoundRectCorner;

			GraphicsMode mode = EmfRendererBase.TryStrokeWithPen(ref gi) ? GraphicsMode.stroke : GraphicsMode.None;
			EmfRendererBase.TryFillWithBrush(ref gi);

			// The record gives the size of the corner ellipse; the path takes its radii.
			RoundRectanglePath rr = new RoundRectanglePath((float)recBound.X, (float)recBound.Y, (float)recBound.Width, (float)recBound.Height, roundness.Width / 2f, roundness.Height / 2f, null);
			rr.à55(ref gi.hr, ref gi.ht);

			EmfRendererBase.SetGraphicsMode(ref gi, mode | GraphicsMode.fill, true);
		}

	}

	internal class SaveDcRecord : MetaRecordHandler
	{
		internal SaveDcRecord():
			base(MetaRecordType.META_SAVEDC)
		{
		}

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{		
			// The record carries no parameters, so reading cannot fail.
			return true;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			// Pairs with the gi.Restore call made by RestoreDcRecord.
			gi.Save();
		}
	}

	internal class SetPixelRecord : MetaRecordHandler
	{
		internal Color PixelColor;
		internal int PixelX;
		internal int PixelY;

		internal SetPixelRecord():
			base(MetaRecordType.META_SETPIXEL)
		{
		}

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// The color comes first, then y and x, each as a 16-bit value.
				PixelColor = r.ReadColorRef();
				PixelY = (int)r.ReadInt16();
				PixelX = (int)r.ReadInt16();
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;

		}

		internal override void Apply(ref EmfRendererBase gi)
		{
			Color color = PixelColor;
			// The pixel is drawn between the PDF q and Q operators, so the color and graphics
			// state set here do not carry over to later records.
			à14 p = gi.ht;
			((PdfStreamWriter)p).WriteLine("q ");
			((Graphics.PDFColor)new RGBColor(color))._toPdfString(ref p, false);
			EmfRendererBase.TryFillWithBrush(ref gi);
			// The pixel becomes a filled square 0.2 units wide at its position, with the y passed
			// through gi.InvertY.
			GraphicsElement.à273((PdfStreamWriter)p, (float)PixelX, gi.InvertY(PixelY), (float)0.2, (float)0.2);
			EmfRendererBase.SetGraphicsMode(ref gi, GraphicsMode.fill, true);
			((PdfStreamWriter)p).WriteLine("Q ");
		}
	}

	//text out
	internal class TextOutRecord : MetaRecordHandler
	{
		internal TextRun Text;

		internal TextOutRecord():
			base(MetaRecordType.META_TEXTOUT)
		{
		}

		internal override bool TryRead(int tagID, int len, ref EmfRendererBase gi)
		{
			EmfReader reader = gi.Reader;
			bool result = false;

			try
			{
				Text = new TextRun();

				//retrieve the string that is to be rendered: a 16-bit length, then 8-bit characters
				int count = reader.ReadUInt16();
				byte[] chars = reader.ReadBytes (count);
			
				//a WMF string is not unicode: convert it raw
				Text.Text = Helper.à134(chars);

			
				// The string is padded to a whole 16-bit word. An odd length such as 5 leaves one
				// pad byte to skip before the position; a length of 4 leaves none.
				int myWord = count % 2;
				if (myWord > 0)
					reader.Skip(myWord);

				//get the starting position
				int yStart = (int)reader.ReadInt16();
				int xStart = (int)reader.ReadInt16();

				Text.Origin = new Point (xStart, yStart);

				result = true;
			}
			catch
			{
				// Clearing Text on any failed read makes Apply skip the record instead of drawing
				// part of it.
				Text = null;
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			if (Text == null)
				return;
			Text.Draw(ref gi);
		}
	}

	//polygon
	internal class PolygonRecord : MetaRecordHandler
	{
		internal int PolygonCount;
		internal Point[] PolygonPoints;

		internal PolygonRecord():
			base(MetaRecordType.META_POLYGON)
		{
		}

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// A point count word, then that many points read by ReadPointSArray.
				PolygonCount = r.ReadWord();
				PolygonPoints = r.ReadPointSArray (PolygonCount);
			
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;

		}

		internal override void Apply(ref EmfRendererBase gi)
		{
			int i;
			Point point;

			// Nothing is drawn for a missing array, a count below 1, or a count larger than the
			// array holds.
			if ((PolygonPoints == null) || (PolygonCount < 1) || (PolygonCount > PolygonPoints.Length))
				return;

			à14 p = gi.ht;

			GraphicsMode mode = EmfRendererBase.TryStrokeWithPen(ref gi) ? GraphicsMode.stroke : GraphicsMode.None;
			EmfRendererBase.TryFillWithBrush(ref gi);

		
			// The first point starts the path and each later point adds a segment to it; all y
			// values pass through gi.InvertY.
			point = PolygonPoints[0];
		 
			GraphicsElement.à17((PdfStreamWriter)p, (float)point.X, gi.InvertY(point.Y));
			for (i=1; i<PolygonCount; ++i)
			{
				point = PolygonPoints[i];
				GraphicsElement.à18((PdfStreamWriter)p, (float)point.X, gi.InvertY(point.Y));
			}
		
			// A polygon is closed, so it is filled even without a pen; stroke joins the fill only
			// when a pen was applied.
			EmfRendererBase.SetGraphicsMode(ref gi, mode | GraphicsMode.fill, true);
		}
	}

	//polyline
	internal class PolylineRecord : MetaRecordHandler
	{
		internal int PolylineCount;
		internal Point[] PolylinePoints;

		internal PolylineRecord():
			base(MetaRecordType.META_POLYLINE)
		{
		}

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// Same layout as the polygon: a count word followed by that many points.
				PolylineCount = r.ReadWord();
				PolylinePoints = r.ReadPointSArray (PolylineCount);

				result = true;
			}
			catch
			{
				result = false;
			}

			return result;
		}

		internal override void Apply(ref EmfRendererBase gi)
		{
			int i;
			Point point;

			if ((PolylinePoints == null) || (PolylineCount < 1) || (PolylineCount > PolylinePoints.Length))
				return;

			à14 p = gi.ht;

			// A polyline is only stroked, so without a pen nothing is emitted.
			if (!EmfRendererBase.TryStrokeWithPen(ref gi))
				return;

			point = PolylinePoints[0];

			GraphicsElement.à17((PdfStreamWriter)p, (float)point.X, gi.InvertY(point.Y));
			for (i=1; i<PolylineCount; ++i)
			{
				point = PolylinePoints[i];
				GraphicsElement.à18((PdfStreamWriter)p, (float)point.X, gi.InvertY(point.Y));
			}

			EmfRendererBase.SetGraphicsMode(ref gi, GraphicsMode.stroke, false);
		}
	}

	// restore dc
	internal class RestoreDcRecord : MetaRecordHandler
	{
		internal RestoreDcRecord():
			base(MetaRecordType.META_RESTOREDC)
		{
			// SavedDcIndex stays -1 until a successful TryRead replaces it.
			SavedDcIndex = -1;
		}
		internal int SavedDcIndex;

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// The saved state index is read as an unsigned value converted to int.
				SavedDcIndex = r.ReadUIntAsInt();
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			gi.Restore();
		}
	
	}

	// select object
	internal class SelectObjectRecord : MetaRecordHandler
	{
		internal SelectObjectRecord():
			base(MetaRecordType.META_SELECTOBJECT)
		{
		}

		internal int ObjectIndex;

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// The index refers to the object table that the create records fill through
				// gi.AddObject.
				ObjectIndex = r.ReadWord();
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			// A null result from GetObject is ignored, and the select does nothing.
			MetaRecordHandler mr = gi.GetObject(ObjectIndex);
			if (mr == null)
				return;

			// Prepare is what makes a created pen, font or brush current; their Apply bodies are
			// empty.
			mr.Prepare(ref gi);
		}
	}

	//set text alignment
	internal class SetTextAlignRecord : MetaRecordHandler
	{
		internal int TextAlignMode;

		internal SetTextAlignRecord():
			base(MetaRecordType.META_SETTEXTALIGN)
		{
		}
	
		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// The alignment value is read as one word.
				TextAlignMode = r.ReadWord();
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			// The alignment word is stored as-is in gi.PendingCount.
			gi.PendingCount = TextAlignMode;
		}
	
	}

	//chord
	internal class ChordRecord : MetaRecordHandler
	{
		internal Rectangle ChordBounds;
		internal Point ChordStart;
		internal Point ChordEnd;

		internal ChordRecord():
			base(MetaRecordType.META_CHORD)
		{
		}
	
		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// Same layout as the arc and pie: end point, start point, then bottom, right, top
				// and left of the bounds.
				int y = (int)r.ReadInt16();
				int x = (int)r.ReadInt16();
				ChordEnd = new Point (x,y);

				y = (int)r.ReadInt16();
				x = (int)r.ReadInt16();
				ChordStart = new Point (x,y);

				int yEnd = (int)r.ReadInt16();
				int xEnd = (int)r.ReadInt16();
				y = (int)r.ReadInt16();
				x = (int)r.ReadInt16();
			
				ChordBounds = new Rectangle (x,y, xEnd-x, yEnd-y);
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			Rectangle recBound = ChordBounds;

			// Start and end both at (0, 0) make the chord draw nothing, as with the arc and pie.
			if (ChordStart.IsEmpty && ChordEnd.IsEmpty)
				return;

			GraphicsMode mode = EmfRendererBase.TryStrokeWithPen(ref gi) ? GraphicsMode.stroke : GraphicsMode.None;
			EmfRendererBase.TryFillWithBrush(ref gi);
			GraphicsHelper.DrawArcByPoints(ref gi.Target, (RectangleF)recBound, ChordStart, ChordEnd, AnchorPosition.Chord);
			EmfRendererBase.SetGraphicsMode(ref gi, mode | GraphicsMode.fill, false);
		}
	}

	// ext textout
	internal class ExtTextOutRecord : MetaRecordHandler
	{
		internal TextRun ExtText;

		internal ExtTextOutRecord():
			base(MetaRecordType.META_EXTTEXTOUT)
		{
		}

		internal override bool TryRead (int tagID, int len, ref EmfRendererBase gi)
		{			
			EmfReader reader = gi.Reader;
			bool result = false;

			try
			{
				ExtText = new TextRun();
				//get the starting position
				int yStart = (int)reader.ReadInt16();
				int xStart = (int)reader.ReadInt16();

				ExtText.Origin = new Point (xStart, yStart);

				//retrieve the string that is to be rendered: 16-bit length and options
				int count = reader.ReadUInt16();
				ExtText.Options2 = reader.ReadUInt16();

				// When option bit 0x04 or 0x02 is set, four more words for a rectangle come before
				// the string; otherwise the string follows at once.
				if ((((ExtText.Options2 & (((int) 0x04))) > 0) ||
					 ((ExtText.Options2 & (((int) 0x02))) > 0)))
				{
					int left = (int)reader.ReadInt16();
					int top = (int)reader.ReadInt16();
					// Width and height are the right and bottom edges minus left and top;
					// e.g. left 10 and a right edge of 110 give width 100.
					int width = ((int)reader.ReadInt16()) - left;
					int height = ((int)reader.ReadInt16()) - top;

					ExtText.ClipBounds = new Rectangle(left, top, width, height);
				}

				// The string bytes are read only after the optional rectangle, using the length
				// read earlier.
				byte[] chars = reader.ReadBytes (count);
			
				//a WMF string is not unicode: convert it raw
				ExtText.Text = Helper.à134(chars);

				result = true;
			}
			catch
			{
				// A failed read clears ExtText so Apply draws nothing.
				ExtText = null;
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			if (ExtText == null)
				return;
			ExtText.Draw(ref gi);
		}
	}

	//poly polygon
	internal class PolyPolygonRecord : MetaRecordHandler
	{
		internal int[] PolyPointCounts;
		internal Point[][] PolyPoints;

		internal PolyPolygonRecord():
			base(MetaRecordType.META_POLYPOLYGON)
		{
		}

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// The first word is the number of sub-polygons.
				int pCount = r.ReadWord();

				PolyPointCounts = new int[pCount];
				PolyPoints = new Point [pCount][];
			
				int i;
				// Every per-polygon count comes before any points, so counts are read in one pass
				// and points in a second; e.g. counts 4 and 3 are followed by 7 points in total.
				for (i=0; i<pCount; ++i)
				{
					PolyPointCounts[i] = r.ReadWord();
					PolyPoints[i] = new Point[PolyPointCounts[i]];
				}
				for(i=0; i<pCount; ++i)
				{
					PolyPoints[i] = r.ReadPointSArray (PolyPointCounts[i]);
				}

				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			à14 p = gi.ht;
			// Nothing is drawn when either array is missing, there are no sub-polygons, or there
			// are more counts than point arrays.
			if ((PolyPoints == null) || 
				(PolyPointCounts == null) ||
				(PolyPointCounts.Length < 1) ||
				(PolyPointCounts.Length > PolyPoints.Length))
			{
				return;
			}

			GraphicsMode mode = EmfRendererBase.TryStrokeWithPen(ref gi) ? GraphicsMode.stroke : GraphicsMode.None;
			EmfRendererBase.TryFillWithBrush(ref gi);

			int i;
			int j;
			int pCount = PolyPointCounts.Length;
			int points;
			Point point;
			for (j=0; j<pCount; ++j)
			{
				points = PolyPointCounts[j];
				// A sub-polygon with no points, or whose point array length differs from its
				// count, is skipped while the rest are still drawn.
				if ((points<1) || (points!=(PolyPoints[j].Length)))
					continue;
				point = PolyPoints[j] [0];
			
				GraphicsElement.à17((PdfStreamWriter)p, (float)point.X, gi.InvertY(point.Y));
				for (i=1; i<points; ++i)
				{
					point = PolyPoints[j] [i];
					GraphicsElement.à18((PdfStreamWriter)p, (float)point.X, gi.InvertY(point.Y));
				}

				// Each sub-polygon is closed, and all are painted together after the last one, so that
				// inner polygons (the counters of glyphs) cut holes into outer ones.
				((PdfStreamWriter)p).WriteLine("h");
			}
			EmfRendererBase.SetGraphicsMode(ref gi, mode | GraphicsMode.fill, false);
		}
	}	

	//deleteobject
	internal class DeleteObjectRecord : MetaRecordHandler
	{
		internal DeleteObjectRecord():
			base(MetaRecordType.META_DELETEOBJECT)
		{
		}

		internal int ObjectHandle;

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// The handle is read as one word.
				ObjectHandle = r.ReadWord();
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
			// The handle is passed to gi.RemoveObject, which drops it from the object table.
			gi.RemoveObject(ObjectHandle);
		}
	}

	// createpenindirect
	internal class CreatePenRecord : MetaRecordHandler
	{
		internal PenObject Pen;

		internal CreatePenRecord():
			base(MetaRecordType.META_CREATEPENINDIRECT)
		{
		}

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// PenObject reads its own fields from the reader. The record is added to the
				// object table only after that read succeeds, so a failed read registers nothing.
				Pen = new PenObject (r);
				gi.AddObject(this);
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}

		/// <summary>
		/// Called when a select record names this object; a null Pen leaves the current pen
		/// unchanged.
		/// </summary>
		internal override void Prepare (ref EmfRendererBase gi)
		{
			if (Pen != null)
				gi.Pen = Pen;
		}

		/// <summary>
		/// Creating a pen draws nothing; the pen takes effect only through Prepare.
		/// </summary>
		internal override void Apply(ref EmfRendererBase gi)
		{
		}
	}

	//create font
	internal class CreateFontRecord : MetaRecordHandler
	{
		internal CreateFontRecord():
			base(MetaRecordType.META_CREATEFONTINDIRECT)
		{
		}

		internal LogFont Font;
		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
		
			bool result = false;

			try
			{
				// LogFont reads itself from the reader, and the record is added to the object
				// table only after that read succeeds.
				Font = new LogFont(gi.Reader);
				gi.AddObject(this);
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}

		internal override void Prepare (ref EmfRendererBase gi)
		{
			if (Font == null)
				return;
			// The created font replaces the renderer's current LogFont when this record is
			// selected.
			gi.LogFont = Font;
		}

		internal override void Apply(ref EmfRendererBase gi)
		{
		}

	}

	//create brush indirect
	internal class CreateBrushRecord : MetaRecordHandler
	{
		internal CreateBrushRecord():
			base(MetaRecordType.META_CREATEBRUSHINDIRECT)
		{
		}

		internal BrushObject Brush;

		internal override bool TryRead(int tagID,int len, ref EmfRendererBase gi)
		{
			EmfReader r = gi.Reader;
			bool result = false;

			try
			{
				// BrushObject reads itself from the reader, and the record is registered only when
				// that read succeeds.
				Brush = new BrushObject (r);
				gi.AddObject(this);
				result = true;
			}
			catch
			{
				result = false;
			}
		
			return result;
		}

		internal override void Prepare (ref EmfRendererBase gi)
		{
			// Selecting a brush always clears gi.Region, even when Brush is null; only a non-null
			// Brush replaces the current one.
			gi.Region = null;
			if (Brush != null)
				gi.Brush = Brush;
		}


		internal override void Apply(ref EmfRendererBase gi)
		{
		}
	}
}
