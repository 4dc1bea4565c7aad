using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;

using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.ToolKit
{
	/// <summary>
	/// Plays the EMF+ records of a metafile (EmfPlusOnly or EmfPlusDual) into a form's content stream and resources. The
	/// records are read through the record walker (MetafileEnumerator); the GDI records of a dual file repeat the drawing and
	/// are skipped. Objects (brushes, pens, paths, regions, images, fonts, string formats) go into a table of 64 slots, an
	/// object spread over several records is joined first. Every drawing record is written inside "q ... Q" under the
	/// current world and page transform ("cm") and the current clip, with the y axis flipped through InvertY like the GDI
	/// renderers do.
	/// </summary>
	internal class EmfPlusParser
	{
		private const int ObjectTableSize = 64;
		private const int FlagCompressed = 0x4000;
		private const int FlagRelative = 0x0800;
		private const int FlagColor = 0x8000;
		private const int FlagContinued = 0x8000;
		private const int FlagPostMultiply = 0x2000;
		private const int FlagClosed = 0x2000;
		private const int FlagWinding = 0x2000;

		internal EmfGraphics Target;
		/// <summary>Reader over the data of the record being played.</summary>
		internal EmfReader Reader;
		/// <summary>The form's content stream.</summary>
		internal à14 cb;
		/// <summary>The form's resources.</summary>
		internal à88 currentResource;
		/// <summary>Current pen, brush and font (the last ones written) and the world transform.</summary>
		internal GraphicsState graphicsState;
		/// <summary>Factor for values in pixels (pen widths, font sizes): drawing happens in device pixels.</summary>
		internal float pageScale;
		/// <summary>How a region's outlines are painted (filled for FillRegion).</summary>
		internal GraphicsMode CombineMode;
		/// <summary>
		/// Every drawing is wrapped in "q ... Q", so graphics-state changes a brush makes (opacity) end with it.
		/// </summary>
		internal bool wrapStateSaves = true;
		/// <summary>Hatch tiles already made, by style and colours, so one drawing shares them.</summary>
		internal Dictionary<string, PDFTilingPattern> tilingPatterns;

		private EmfPlusRecord[] objects;
		private Stack<SavedState> savedStates;
		private EmfPlusRecordType recordType;
		private int recordFlags;
		private byte[] recordData;
		private int recordSize;

		// An object spread over several records.
		private byte[] pendingObject;
		private int pendingFilled;
		private int pendingFlags;

		private UnitType pageUnit;
		private float pageUnitScale;
		internal float dpiX;
		private float dpiY;
		private float boundsX;
		private float boundsY;
		/// <summary>The clip in device points (y down), or null for none.</summary>
		private PointF[][] clip;
		private bool succeeded;

		private class SavedState
		{
			internal uint Index;
			internal Matrix Transform;
			internal UnitType PageUnit;
			internal float PageUnitScale;
			internal PointF[][] Clip;
		}

		internal EmfPlusParser(EmfGraphics graphics)
		{
			Target = graphics;
			pageScale = 1f;
			CombineMode = GraphicsMode.fill;
			InitializeDefaults();
		}

		private void InitializeDefaults()
		{
			objects = new EmfPlusRecord[ObjectTableSize];
			savedStates = new Stack<SavedState>();
			graphicsState = new GraphicsState();
			tilingPatterns = new Dictionary<string, PDFTilingPattern>();
			pendingObject = null;
			pendingFilled = 0;
			pageUnit = UnitType.Pixel;
			pageUnitScale = 1f;
			clip = null;
			succeeded = false;
		}

		internal float InvertY(float y)
		{
			return -1f * y;
		}

		/// <summary>
		/// Plays the whole metafile onto a fresh content stream. Returns false when anything throws; the form then keeps its
		/// previous content.
		/// </summary>
		internal bool Parse(Metafile metafile)
		{
			InitializeDefaults();
			try
			{
				MetafileHeader header = metafile.GetMetafileHeader();
				dpiX = header.DpiX > 0 ? header.DpiX : 96f;
				dpiY = header.DpiY > 0 ? header.DpiY : 96f;
				Rectangle bounds = header.Bounds;
				boundsX = bounds.X;
				boundsY = bounds.Y;
				// The form is measured in points: its box is the metafile's bounds at the metafile's resolution.
				if (bounds.Width > 0 && bounds.Height > 0)
				{
					Target.width = bounds.Width * 72f / dpiX;
					Target.height = bounds.Height * 72f / dpiY;
				}

				Reader = new PointerMetafileReader();
				cb = new à14();
				currentResource = new à88((IPageTemplate)Target);
				// Moves the origin up by the drawing height: the records' y values are inverted (InvertY).
				cb.WriteLine(string.Format("1 0 0 1 0 {0} cm", PdfNumberFormat.Format(Target.height, false)));

				succeeded = MetafileEnumerator.EnumerateMetafile(Target.metafileData, PlayRecord);
				// The overlay follows the drawing, as the GDI renderers write it.
				GraphicsElement.à92(Target.Document.GetDefaultFont(), 10.0f, ref currentResource, ref cb);
				cb.WriteLine(EmfParser.OverlaySnippet());
			}
			catch
			{
				succeeded = false;
			}
			return succeeded;
		}

		/// <summary>
		/// The captured data of the record being played (the brushes and paths keep it).
		/// </summary>
		internal EmfPlusRawData ReadRawData()
		{
			return new EmfPlusRawData(recordType, recordFlags, recordSize, recordData);
		}

		private bool PlayRecord(EmfPlusRecordType type, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
		{
			// GDI records (of a dual file, or the EMF frame) carry no EMF+ drawing.
			if ((int)type < (int)EmfPlusRecordType.EmfPlusRecordBase || (int)type > (int)EmfPlusRecordType.EmfPlusRecordBase + 0xFF)
				return true;
			if (type == EmfPlusRecordType.EndOfFile)
				return false;

			byte[] bytes = new byte[Math.Max(dataSize, 0)];
			if (dataSize > 0 && data != IntPtr.Zero)
				Marshal.Copy(data, bytes, 0, dataSize);

			if (type == EmfPlusRecordType.Object)
			{
				bytes = JoinObjectParts(flags, bytes);
				if (bytes == null)
					return true;
				flags = pendingFlags;
			}

			try
			{
				Play(type, flags, bytes);
			}
			catch
			{
				// A record that cannot be read is skipped, as GDI+ skips it.
			}
			return true;
		}

		/// <summary>
		/// Objects larger than one record come in parts: each part with the continue bit starts with the object's total size.
		/// Returns the whole object's data once it is complete, else null.
		/// </summary>
		private byte[] JoinObjectParts(int flags, byte[] bytes)
		{
			bool continued = (flags & FlagContinued) != 0;
			if (pendingObject == null)
			{
				pendingFlags = flags & ~FlagContinued;
				if (!continued)
					return bytes;
				int total = BitConverter.ToInt32(bytes, 0);
				if (total <= 0)
					return null;
				pendingObject = new byte[total];
				pendingFilled = 0;
			}

			int offset = continued ? 4 : 0;
			int count = Math.Min(bytes.Length - offset, pendingObject.Length - pendingFilled);
			if (count > 0)
			{
				Buffer.BlockCopy(bytes, offset, pendingObject, pendingFilled, count);
				pendingFilled += count;
			}
			if (continued && pendingFilled < pendingObject.Length)
				return null;

			byte[] whole = pendingObject;
			pendingObject = null;
			return whole;
		}

		private unsafe void Play(EmfPlusRecordType type, int flags, byte[] bytes)
		{
			recordType = type;
			recordFlags = flags;
			recordData = bytes;
			recordSize = bytes.Length;

			fixed (byte* p = bytes.Length > 0 ? bytes : new byte[1])
			{
				Reader.WriteUnsafe(p, bytes.Length);
				switch (type)
				{
					case EmfPlusRecordType.Object:
						ReadObject(flags, bytes.Length);
						break;
					case EmfPlusRecordType.Clear:
						FillPath(FlagColor, Reader.ReadUInt32(), RectanglePath(new RectangleF(0, 0, Target.width * dpiX / 72f, Target.height * dpiY / 72f)), true);
						break;
					case EmfPlusRecordType.FillRects:
						{
							uint brush = Reader.ReadUInt32();
							GraphicsPath path = new GraphicsPath();
							foreach (RectangleF rect in ReadRects(flags, Reader.ReadInt32()))
								path.AddRectangle(rect);
							FillPath(flags, brush, path, false);
						}
						break;
					case EmfPlusRecordType.DrawRects:
						{
							GraphicsPath path = new GraphicsPath();
							foreach (RectangleF rect in ReadRects(flags, Reader.ReadInt32()))
								path.AddRectangle(rect);
							DrawPath(flags, path);
						}
						break;
					case EmfPlusRecordType.FillPolygon:
						{
							uint brush = Reader.ReadUInt32();
							GraphicsPath path = new GraphicsPath();
							path.AddPolygon(ReadPoints(flags, Reader.ReadInt32()));
							FillPath(flags, brush, path, false);
						}
						break;
					case EmfPlusRecordType.DrawLines:
						{
							GraphicsPath path = new GraphicsPath();
							path.AddLines(ReadPoints(flags, Reader.ReadInt32()));
							if ((flags & FlagClosed) != 0)
								path.CloseFigure();
							DrawPath(flags, path);
						}
						break;
					case EmfPlusRecordType.FillEllipse:
						{
							uint brush = Reader.ReadUInt32();
							GraphicsPath path = new GraphicsPath();
							path.AddEllipse(ReadRect(flags));
							FillPath(flags, brush, path, false);
						}
						break;
					case EmfPlusRecordType.DrawEllipse:
						{
							GraphicsPath path = new GraphicsPath();
							path.AddEllipse(ReadRect(flags));
							DrawPath(flags, path);
						}
						break;
					case EmfPlusRecordType.FillPie:
						{
							uint brush = Reader.ReadUInt32();
							float start = Reader.ReadFloat();
							float sweep = Reader.ReadFloat();
							GraphicsPath path = new GraphicsPath();
							RectangleF rect = ReadRect(flags);
							path.AddPie(rect.X, rect.Y, rect.Width, rect.Height, start, sweep);
							FillPath(flags, brush, path, false);
						}
						break;
					case EmfPlusRecordType.DrawPie:
					case EmfPlusRecordType.DrawArc:
						{
							float start = Reader.ReadFloat();
							float sweep = Reader.ReadFloat();
							GraphicsPath path = new GraphicsPath();
							RectangleF rect = ReadRect(flags);
							if (type == EmfPlusRecordType.DrawPie)
								path.AddPie(rect.X, rect.Y, rect.Width, rect.Height, start, sweep);
							else
								path.AddArc(rect, start, sweep);
							DrawPath(flags, path);
						}
						break;
					case EmfPlusRecordType.FillRegion:
						FillRegion(flags, Reader.ReadUInt32());
						break;
					case EmfPlusRecordType.FillPath:
						{
							EmfPlusPathRecord pathObject = objects[flags & 0xFF] as EmfPlusPathRecord;
							if (pathObject != null)
								FillPath(flags, Reader.ReadUInt32(), ToGraphicsPath(pathObject), false);
						}
						break;
					case EmfPlusRecordType.DrawPath:
						{
							EmfPlusPathRecord pathObject = objects[flags & 0xFF] as EmfPlusPathRecord;
							uint pen = Reader.ReadUInt32();
							if (pathObject != null)
								DrawPath((int)(pen & 0xFF), ToGraphicsPath(pathObject));
						}
						break;
					case EmfPlusRecordType.FillClosedCurve:
						{
							uint brush = Reader.ReadUInt32();
							float tension = Reader.ReadFloat();
							GraphicsPath path = new GraphicsPath((flags & FlagWinding) != 0 ? FillMode.Winding : FillMode.Alternate);
							path.AddClosedCurve(ReadPoints(flags, Reader.ReadInt32()), tension);
							FillPath(flags, brush, path, false);
						}
						break;
					case EmfPlusRecordType.DrawClosedCurve:
						{
							float tension = Reader.ReadFloat();
							GraphicsPath path = new GraphicsPath();
							path.AddClosedCurve(ReadPoints(flags, Reader.ReadInt32()), tension);
							DrawPath(flags, path);
						}
						break;
					case EmfPlusRecordType.DrawCurve:
						{
							float tension = Reader.ReadFloat();
							int offset = Reader.ReadInt32();
							int segments = Reader.ReadInt32();
							PointF[] points = ReadPoints(flags, Reader.ReadInt32());
							GraphicsPath path = new GraphicsPath();
							path.AddCurve(points, offset, segments, tension);
							DrawPath(flags, path);
						}
						break;
					case EmfPlusRecordType.DrawBeziers:
						{
							GraphicsPath path = new GraphicsPath();
							path.AddBeziers(ReadPoints(flags, Reader.ReadInt32()));
							DrawPath(flags, path);
						}
						break;
					case EmfPlusRecordType.DrawImage:
						{
							Reader.ReadUInt32(); // image attributes
							Reader.ReadInt32(); // source unit
							Reader.ReadRectangleF(); // source rectangle: the whole image is drawn
							RectangleF dest = ReadRect(flags);
							DrawImage(flags, new PointF[] { dest.Location, new PointF(dest.Right, dest.Top), new PointF(dest.Left, dest.Bottom) });
						}
						break;
					case EmfPlusRecordType.DrawImagePoints:
						{
							Reader.ReadUInt32();
							Reader.ReadInt32();
							Reader.ReadRectangleF();
							DrawImage(flags, ReadPoints(flags, Reader.ReadInt32()));
						}
						break;
					case EmfPlusRecordType.DrawString:
						DrawString(flags);
						break;
					case EmfPlusRecordType.DrawDriverString:
						DrawDriverString(flags);
						break;
					case EmfPlusRecordType.Save:
					case EmfPlusRecordType.BeginContainerNoParams:
						SaveState(Reader.ReadUInt32());
						break;
					case EmfPlusRecordType.BeginContainer:
						{
							RectangleF dest = Reader.ReadRectangleF();
							RectangleF source = Reader.ReadRectangleF();
							SaveState(Reader.ReadUInt32());
							// The container maps its source rectangle onto the destination rectangle.
							if (source.Width != 0 && source.Height != 0)
							{
								Matrix map = new Matrix();
								map.Translate(dest.X, dest.Y);
								map.Scale(dest.Width / source.Width, dest.Height / source.Height);
								map.Translate(-source.X, -source.Y);
								graphicsState.Transform.Multiply(map, MatrixOrder.Prepend);
							}
						}
						break;
					case EmfPlusRecordType.Restore:
					case EmfPlusRecordType.EndContainer:
						RestoreState(Reader.ReadUInt32());
						break;
					case EmfPlusRecordType.SetWorldTransform:
						graphicsState.Transform = Reader.ReadTransform();
						break;
					case EmfPlusRecordType.ResetWorldTransform:
						graphicsState.Transform = new Matrix();
						break;
					case EmfPlusRecordType.MultiplyWorldTransform:
						graphicsState.Transform.Multiply(Reader.ReadTransform(), Order(flags));
						break;
					case EmfPlusRecordType.TranslateWorldTransform:
						graphicsState.Transform.Translate(Reader.ReadFloat(), Reader.ReadFloat(), Order(flags));
						break;
					case EmfPlusRecordType.ScaleWorldTransform:
						graphicsState.Transform.Scale(Reader.ReadFloat(), Reader.ReadFloat(), Order(flags));
						break;
					case EmfPlusRecordType.RotateWorldTransform:
						graphicsState.Transform.Rotate(Reader.ReadFloat(), Order(flags));
						break;
					case EmfPlusRecordType.SetPageTransform:
						pageUnit = (UnitType)(flags & 0xFF);
						pageUnitScale = Reader.ReadFloat();
						break;
					case EmfPlusRecordType.ResetClip:
						clip = null;
						break;
					case EmfPlusRecordType.SetClipRect:
						SetClip(flags, RectanglePath(ReadRect(0)));
						break;
					case EmfPlusRecordType.SetClipPath:
						{
							EmfPlusPathRecord pathObject = objects[flags & 0xFF] as EmfPlusPathRecord;
							if (pathObject != null)
								SetClip(flags, ToGraphicsPath(pathObject));
						}
						break;
					case EmfPlusRecordType.SetClipRegion:
						{
							EmfPlusRegionRecord region = objects[flags & 0xFF] as EmfPlusRegionRecord;
							if (region != null)
								SetClip(flags, ToGraphicsPath(RegionPolygons(region)));
						}
						break;
					case EmfPlusRecordType.OffsetClip:
						OffsetClip(Reader.ReadFloat(), Reader.ReadFloat());
						break;
				}
			}
		}

		private static MatrixOrder Order(int flags)
		{
			return (flags & FlagPostMultiply) != 0 ? MatrixOrder.Append : MatrixOrder.Prepend;
		}

		// ---- objects ----

		private void ReadObject(int flags, int size)
		{
			byte id = (byte)(flags & 0xFF);
			if (id >= ObjectTableSize)
				return;
			EmfPlusParser self = this;
			EmfPlusRecord item = null;
			switch ((flags >> 8) & 0x7F)
			{
				case 1:
					item = BrushObject2.ReadBrush(id, ref self);
					break;
				case 2:
					item = PenObject2.ReadPen(id, ref self);
					break;
				case 3:
					item = EmfPlusPathRecord.ReadPath(id, size, ref self, false);
					break;
				case 4:
					item = EmfPlusRegionRecord.ReadRegion(id, ref self);
					break;
				case 5:
					item = ImageObject.ReadImage(id, ref self);
					break;
				case 6:
					item = FontObject.ReadFont(id, ref self);
					break;
				case 7:
					item = EmfPlusStringFormatRecord.ReadStringFormat(id, ref self);
					break;
			}
			objects[id] = item;
		}

		// ---- record data ----

		private RectangleF ReadRect(int flags)
		{
			if ((flags & FlagCompressed) != 0)
				return new RectangleF(Reader.ReadInt16(), Reader.ReadInt16(), Reader.ReadInt16(), Reader.ReadInt16());
			return new RectangleF(Reader.ReadFloat(), Reader.ReadFloat(), Reader.ReadFloat(), Reader.ReadFloat());
		}

		private RectangleF[] ReadRects(int flags, int count)
		{
			RectangleF[] rects = new RectangleF[Math.Max(count, 0)];
			for (int i = 0; i < rects.Length; i++)
				rects[i] = ReadRect(flags);
			return rects;
		}

		private PointF[] ReadPoints(int flags, int count)
		{
			count = Math.Max(count, 0);
			PointF[] points = new PointF[count];
			if ((flags & FlagRelative) != 0)
			{
				EmfReader reader = Reader;
				if (!PdfHelpers.ReadPoints(ref reader, count, out points))
					throw new FormatException("EMF+ relative points");
				return points;
			}
			for (int i = 0; i < count; i++)
			{
				points[i] = (flags & FlagCompressed) != 0
					? new PointF(Reader.ReadInt16(), Reader.ReadInt16())
					: new PointF(Reader.ReadFloat(), Reader.ReadFloat());
			}
			return points;
		}

		// ---- geometry ----

		private static GraphicsPath RectanglePath(RectangleF rect)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(rect);
			return path;
		}

		private static GraphicsPath ToGraphicsPath(EmfPlusPathRecord pathObject)
		{
			GraphicsPath path = new GraphicsPath();
			if (pathObject.Subpaths == null)
				return path;
			foreach (Subpath subpath in pathObject.Subpaths)
			{
				if (subpath == null || subpath.Points == null || subpath.Points.Length < 2)
					continue;
				path.StartFigure();
				path.AddLines(subpath.Points);
				if (subpath.IsClosed)
					path.CloseFigure();
			}
			return path;
		}

		private static GraphicsPath ToGraphicsPath(PointF[][] polygons)
		{
			GraphicsPath path = new GraphicsPath();
			if (polygons == null)
				return path;
			foreach (PointF[] polygon in polygons)
			{
				if (polygon != null && polygon.Length >= 2)
					path.AddPolygon(polygon);
			}
			return path;
		}

		private static PointF[][] RegionPolygons(EmfPlusRegionRecord region)
		{
			List<PointF[]> polygons = new List<PointF[]>();
			if (region.Nodes != null)
			{
				foreach (RegionNode node in region.Nodes)
				{
					if (node != null && node.BoundPoints != null)
						polygons.AddRange(node.BoundPoints);
				}
			}
			return polygons.ToArray();
		}

		/// <summary>
		/// World units to device points (y down): the world transform, the page unit and scale, then the metafile's
		/// origin and resolution.
		/// </summary>
		private Matrix DeviceMatrix()
		{
			Matrix m = graphicsState.Transform.Clone();
			float unit = PageUnitToPixels();
			m.Scale(unit * pageUnitScale, unit * pageUnitScale, MatrixOrder.Append);
			m.Translate(-boundsX, -boundsY, MatrixOrder.Append);
			m.Scale(72f / dpiX, 72f / dpiY, MatrixOrder.Append);
			return m;
		}

		private float PageUnitToPixels()
		{
			switch (pageUnit)
			{
				case UnitType.Point:
					return dpiX / 72f;
				case UnitType.Inch:
					return dpiX;
				case UnitType.Document:
					return dpiX / 300f;
				case UnitType.Millimeter:
					return dpiX / 25.4f;
				default:
					return 1f;
			}
		}

		/// <summary>
		/// Starts a drawing: "q", the clip, then the transform. The y flip of InvertY is taken into the matrix (F M F).
		/// </summary>
		private void BeginDrawing()
		{
			cb.WriteLine("q");
			currentResource.à284();
			if (clip != null)
			{
				WritePolygons(clip);
				cb.WriteLine("W n");
			}
			float[] e = DeviceMatrix().Elements;
			cb.WriteLine(string.Format("{0} {1} {2} {3} {4} {5} cm",
				PdfNumberFormat.Format(e[0], false), PdfNumberFormat.Format(-e[1], false),
				PdfNumberFormat.Format(-e[2], false), PdfNumberFormat.Format(e[3], false),
				PdfNumberFormat.Format(e[4], false), PdfNumberFormat.Format(-e[5], false)));
		}

		/// <summary>
		/// Ends a drawing: "Q" gives back the colours, widths and font, so the next drawing writes its own again.
		/// </summary>
		private void EndDrawing()
		{
			cb.WriteLine("Q");
			currentResource.à278();
			graphicsState.Pen = null;
			graphicsState.Brush = null;
			graphicsState.Font = null;
		}

		private void WritePolygons(PointF[][] polygons)
		{
			foreach (PointF[] polygon in polygons)
			{
				if (polygon == null || polygon.Length < 2)
					continue;
				GraphicsElement.à17(cb, polygon[0].X, InvertY(polygon[0].Y));
				for (int i = 1; i < polygon.Length; i++)
					GraphicsElement.à18(cb, polygon[i].X, InvertY(polygon[i].Y));
				cb.WriteLine("h");
			}
		}

		/// <summary>
		/// Writes the path's figures: lines, Bezier curves (kept as curves) and closing points.
		/// </summary>
		private void WritePath(GraphicsPath path)
		{
			if (path.PointCount == 0)
				return;
			PointF[] points = path.PathPoints;
			byte[] types = path.PathTypes;
			for (int i = 0; i < points.Length; i++)
			{
				int kind = types[i] & 0x07;
				if (kind == 0)
				{
					GraphicsElement.à17(cb, points[i].X, InvertY(points[i].Y));
				}
				else if (kind == 3 && i + 2 < points.Length)
				{
					GraphicsElement.à19(cb, points[i].X, InvertY(points[i].Y), points[i + 1].X, InvertY(points[i + 1].Y), points[i + 2].X, InvertY(points[i + 2].Y));
					i += 2;
				}
				else
				{
					GraphicsElement.à18(cb, points[i].X, InvertY(points[i].Y));
				}
				if ((types[i] & 0x80) != 0)
					cb.WriteLine("h");
			}
		}

		// ---- painting ----

		/// <summary>
		/// Sets the fill colour: the record's own ARGB colour when its flag says so, else the brush object. Returns false
		/// for a transparent colour or a missing brush.
		/// </summary>
		private bool SelectBrush(int flags, uint brush, RectangleF bounds)
		{
			if ((flags & FlagColor) != 0)
			{
				Color color = Color.FromArgb((int)brush);
				if (color.A == 0)
					return false;
				GraphicsElement.à87(new RGBColor(color), ref currentResource, ref cb);
				return true;
			}
			BrushObject2 brushObject = brush < ObjectTableSize ? objects[brush] as BrushObject2 : null;
			if (brushObject == null || (!brushObject.IsTextured && brushObject.FillColor.A == 0))
				return false;
			brushObject.SetBounds(bounds);
			EmfPlusParser self = this;
			brushObject.Render(ref self);
			graphicsState.Brush = brushObject;
			return true;
		}

		private bool SelectPen(int penId)
		{
			PenObject2 pen = objects[penId & 0xFF] as PenObject2;
			if (pen == null)
				return false;
			EmfPlusParser self = this;
			pen.Render(ref self);
			return graphicsState.Pen == pen;
		}

		private void FillPath(int flags, uint brush, GraphicsPath path, bool colorOnly)
		{
			BeginDrawing();
			if (SelectBrush(colorOnly ? FlagColor : flags, brush, path.GetBounds()))
			{
				WritePath(path);
				GraphicsElement.à393(cb, path.FillMode == FillMode.Alternate ? GraphicsMode.fill | GraphicsMode.evenodd : GraphicsMode.fill, false);
			}
			EndDrawing();
		}

		private void DrawPath(int flags, GraphicsPath path)
		{
			BeginDrawing();
			if (SelectPen(flags))
			{
				WritePath(path);
				GraphicsElement.à393(cb, GraphicsMode.stroke, false);
			}
			EndDrawing();
		}

		private void FillRegion(int flags, uint brush)
		{
			EmfPlusRegionRecord region = objects[flags & 0xFF] as EmfPlusRegionRecord;
			if (region == null || region.Nodes == null)
				return;
			BeginDrawing();
			if (SelectBrush(flags, brush, ToGraphicsPath(RegionPolygons(region)).GetBounds()))
			{
				CombineMode = GraphicsMode.fill;
				EmfPlusParser self = this;
				region.Render(ref self);
			}
			EndDrawing();
		}

		private void DrawImage(int flags, PointF[] corners)
		{
			ImageObject image = objects[flags & 0xFF] as ImageObject;
			if (image == null || image.Picture == null || corners == null || corners.Length < 3)
				return;
			PDFImage pdfImage = currentResource.à163(image.Picture, image.Picture.GetHashCode(), ColorSpace.RGB, false, null, 0);
			if (pdfImage == null)
				return;
			// Upper-left, upper-right and lower-left corners; the image's unit square is placed with its lower-left corner.
			PointF q0 = new PointF(corners[0].X, InvertY(corners[0].Y));
			PointF q1 = new PointF(corners[1].X, InvertY(corners[1].Y));
			PointF q2 = new PointF(corners[2].X, InvertY(corners[2].Y));
			BeginDrawing();
			cb.WriteLine(string.Format("{0} {1} {2} {3} {4} {5} cm /{6} Do",
				PdfNumberFormat.Format(q1.X - q0.X, false), PdfNumberFormat.Format(q1.Y - q0.Y, false),
				PdfNumberFormat.Format(q0.X - q2.X, false), PdfNumberFormat.Format(q0.Y - q2.Y, false),
				PdfNumberFormat.Format(q2.X, false), PdfNumberFormat.Format(q2.Y, false), pdfImage.r));
			EndDrawing();
		}

		/// <summary>
		/// DrawString: brush, string format, length, layout rectangle, then the UTF-16 text. The text starts at the layout
		/// rectangle's top (its first baseline one ascent below), aligned by the string format.
		/// </summary>
		private void DrawString(int flags)
		{
			uint brush = Reader.ReadUInt32();
			uint formatId = Reader.ReadUInt32();
			int length = Reader.ReadInt32();
			RectangleF layout = Reader.ReadRectangleF();
			string text = ReadUnicode(length);
			FontObject font = objects[flags & 0xFF] as FontObject;
			if (font == null || string.IsNullOrEmpty(text))
				return;
			EmfPlusStringFormatRecord format = formatId < ObjectTableSize ? objects[formatId] as EmfPlusStringFormatRecord : null;
			DrawText(flags, brush, font, text, layout, format);
		}

		/// <summary>
		/// DrawDriverString: brush, options, matrix flag, glyph count, glyphs, positions. With the character-map option (1)
		/// the glyphs are characters; the text is written from the first position.
		/// </summary>
		private void DrawDriverString(int flags)
		{
			uint brush = Reader.ReadUInt32();
			uint options = Reader.ReadUInt32();
			Reader.ReadUInt32();
			int count = Reader.ReadInt32();
			StringBuilder sb = new StringBuilder(Math.Max(count, 0));
			for (int i = 0; i < count; i++)
				sb.Append((char)Reader.ReadUInt16());
			PointF origin = count > 0 ? new PointF(Reader.ReadFloat(), Reader.ReadFloat()) : PointF.Empty;
			FontObject font = objects[flags & 0xFF] as FontObject;
			if (font == null || count == 0 || (options & 1) == 0)
				return;
			DrawText(flags, brush, font, sb.ToString(), new RectangleF(origin.X, origin.Y, 0, 0), null, true);
		}

		private void DrawText(int flags, uint brush, FontObject font, string text, RectangleF layout, EmfPlusStringFormatRecord format, bool atBaseline = false)
		{
			BeginDrawing();
			EmfPlusParser self = this;
			font.Render(ref self);
			graphicsState.Font = font;
			if (font.Font != null && SelectBrush(flags, brush, layout))
			{
				PDFFont pdfFont = font.Font;
				float size = font.PointSize;
				float width = pdfFont.GetTextWidth(text, size);
				float x = layout.X;
				if (format != null && layout.Width > 0)
				{
					if (format.Alignment == StringAlignment.Center)
						x += (layout.Width - width) / 2f;
					else if (format.Alignment == StringAlignment.Far)
						x += layout.Width - width;
				}
				float y = atBaseline ? layout.Y : layout.Y + pdfFont.GetAscent(size);
				pdfFont.AddText(text);
				cb.WriteLine("BT");
				cb.WriteLine(string.Format("{0} {1} Td", PdfNumberFormat.Format(x, false), PdfNumberFormat.Format(InvertY(y), false)));
				cb.WriteLine(string.Format("{0} Tj", pdfFont.ConvertString(text)));
				cb.WriteLine("ET");
			}
			EndDrawing();
		}

		private string ReadUnicode(int length)
		{
			StringBuilder sb = new StringBuilder(Math.Max(length, 0));
			for (int i = 0; i < length; i++)
				sb.Append((char)Reader.ReadUInt16());
			return sb.ToString();
		}

		// ---- state and clip ----

		private void SaveState(uint index)
		{
			savedStates.Push(new SavedState
			{
				Index = index,
				Transform = graphicsState.Transform.Clone(),
				PageUnit = pageUnit,
				PageUnitScale = pageUnitScale,
				Clip = clip
			});
		}

		/// <summary>
		/// Goes back to the state saved under the index; the states saved after it are dropped. An unknown index changes
		/// nothing.
		/// </summary>
		private void RestoreState(uint index)
		{
			foreach (SavedState state in savedStates)
			{
				if (state.Index != index)
					continue;
				SavedState popped;
				do
				{
					popped = savedStates.Pop();
				}
				while (popped.Index != index);
				graphicsState.Transform = popped.Transform;
				pageUnit = popped.PageUnit;
				pageUnitScale = popped.PageUnitScale;
				clip = popped.Clip;
				return;
			}
		}

		/// <summary>
		/// Combines the clip with the path (in world units) by the record's combine mode (flags bits 8-11): replace,
		/// intersect, union, xor, exclude, complement.
		/// </summary>
		private void SetClip(int flags, GraphicsPath path)
		{
			path.Transform(DeviceMatrix());
			path.Flatten();
			PointF[][] polygons = ToPolygons(path);
			int mode = (flags >> 8) & 0x0F;
			if (mode == 0 || clip == null && mode == 1)
			{
				clip = polygons;
				return;
			}
			if (clip == null)
			{
				// No clip is everything: a union stays everything, the rest combine with the whole drawing.
				if (mode == 2)
					return;
				clip = new PointF[][] { PdfHelpers.ToCornerPoints(new RectangleF(-1e5f, -1e5f, 2e5f, 2e5f)) };
			}
			RegionNodeDataType operation;
			switch (mode)
			{
				case 1:
					operation = RegionNodeDataType.And;
					break;
				case 2:
					operation = RegionNodeDataType.Or;
					break;
				case 3:
					operation = RegionNodeDataType.Xor;
					break;
				case 4:
					operation = RegionNodeDataType.Exclude;
					break;
				default:
					operation = RegionNodeDataType.Complement;
					break;
			}
			bool swap;
			ClipType clipType = PdfHelpers.ToClipType(operation, out swap);
			PointF[][] combined = PdfHelpers.ClipNodes(PdfHelpers.ToIntPolygons(clip), PdfHelpers.ToIntPolygons(polygons), clipType, swap);
			clip = combined ?? new PointF[0][];
		}

		private void OffsetClip(float dx, float dy)
		{
			if (clip == null)
				return;
			PointF[] vector = { new PointF(dx, dy) };
			DeviceMatrix().TransformVectors(vector);
			foreach (PointF[] polygon in clip)
			{
				for (int i = 0; polygon != null && i < polygon.Length; i++)
					polygon[i] = new PointF(polygon[i].X + vector[0].X, polygon[i].Y + vector[0].Y);
			}
		}

		private static PointF[][] ToPolygons(GraphicsPath path)
		{
			List<PointF[]> polygons = new List<PointF[]>();
			if (path.PointCount == 0)
				return polygons.ToArray();
			PointF[] points = path.PathPoints;
			byte[] types = path.PathTypes;
			List<PointF> current = new List<PointF>();
			for (int i = 0; i < points.Length; i++)
			{
				if ((types[i] & 0x07) == 0 && current.Count > 0)
				{
					polygons.Add(current.ToArray());
					current.Clear();
				}
				current.Add(points[i]);
			}
			if (current.Count > 0)
				polygons.Add(current.ToArray());
			return polygons.ToArray();
		}
	}
}
