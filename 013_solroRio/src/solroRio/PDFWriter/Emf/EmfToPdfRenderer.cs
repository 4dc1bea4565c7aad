/*
 * Plays a System.Drawing metafile into a PDF content stream. RenderMetafile sets up the reader,
 * content stream and y-mapping writer, then has GDI+ enumerate records into EnumerateRecord.
 * EnumerateRecord maps each EMF record type to an ObjectElement, lets it read its bytes from the
 * shared UnmanagedByteReader, and applies it to this context. Records can also be gathered:
 * ActiveObject starts a collection, EndFrame merges the selected collection into it, and
 * PlayRecords replays one with stroke or fill mode. ValidateMetafile is a lighter pass that reads
 * the first font record to set the scale.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using solroRio.PDFWriter.Graphics;
namespace solroRio.PDFWriter.Emf
{
	internal class EmfToPdfRenderer : EmfRenderContext
	{

		/// <summary>
		/// True once MoveTo has written its point for the current active collection. It is cleared
		/// whenever ActiveObject is replaced.
		/// </summary>
		private bool hasMoved;

		private RecordCollection activeObject;

		/// <summary>
		/// Set by BeginFrame while a collection is active and cleared when a new active collection
		/// is set. frameEnded, set by EndFrame, is cleared only by ResetState.
		/// </summary>
		private bool frameStarted;

		private RecordCollection selectedObject;

		private bool frameEnded;

		private bool succeeded;

		/// <summary>
		/// Fragments joined in a fixed index order at the end of RenderMetafile and written as one
		/// content-stream string.
		/// </summary>
		private static string[] trialMarkParts;

		static EmfToPdfRenderer()
		{
			string[] parts = new string[] { " 1 1 1", " 84 -16 ", "j ET", "T 3 -14 T", "94F4E> T", " 1 0 ", "564552534", "d <5452", "0 rg B", " rg 0 -2", "49414C20", "re f" };
			EmfToPdfRenderer.trialMarkParts = parts;
		}

		internal EmfToPdfRenderer(EmfGraphics graphics) : base(graphics)
		{
			// Scale starts at 1 and isFlagged at false, so RenderMetafile derives scale and page
			// size from the header unless isFlagged is set first.
			base.scaleX = 1f;
			base.scaleY = 1f;
			base.isFlagged = false;
			this.ResetState();
		}

		protected override void ResetState()
		{
			// Clears per-render flags and collections on top of the base reset. Both
			// RenderMetafile and ValidateMetafile call it first, so one instance can be reused.
			base.ResetState();
			base.textRenderMode = 0;
			this.hasMoved = false;
			this.activeObject = null;
			this.frameStarted = false;
			this.selectedObject = null;
			this.frameEnded = false;
			this.succeeded = false;
		}

		internal override RecordCollection ActiveObject()
		{
			return this.activeObject;
		}

		internal override void ActiveObject(RecordCollection records)
		{
			// Replacing the active collection restarts its path start, frame flag and text render
			// mode, so the next MoveTo writes a fresh point.
			this.activeObject = records;
			this.hasMoved = false;
			this.frameStarted = false;
			base.textRenderMode = 0;
		}

		internal override RecordCollection SelectedObject()
		{
			return this.selectedObject;
		}

		internal override void SelectedObject(RecordCollection records)
		{
			this.selectedObject = records;
		}

		internal override bool IsObjectSelected()
		{
			if (this.frameStarted || this.frameEnded)
			{
				return true;
			}
			return false;
		}

		internal override bool RenderMetafile(System.Drawing.Imaging.Metafile metafile)
		{
			// Writes the whole metafile into a new content stream and returns true on completion.
			// Any exception ends rendering and returns false, leaving whatever was already written
			// in base.contentStream. The 1x1 bitmap only supplies a GDI+ Graphics to enumerate
			// records on.
			this.ResetState();
			try
			{
				using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
				{
					using (System.Drawing.Graphics canvas = System.Drawing.Graphics.FromImage(bitmap))
					{
						base.byteBuffer = new UnmanagedByteReader();
						base.contentStream = new solroRio.PDFWriter.Graphics.à14();
						base.graphics.à15 = base.contentStream;
						base.contentStream.à57(solroRio.PDFWriter.Graphics.GraphicsState.ab);
						// The writer's elements (rounded rectangle, text background) turn y as the records
						// do: negated under the "1 0 0 1 0 height cm" below.
						base.pageWriter = new InvertYMapper(base.graphics);
						base.graphics.à88 = base.pageWriter;
						if (!base.isFlagged)
						{
							System.Drawing.Imaging.MetafileHeader header = metafile.GetMetafileHeader();
							// Scaling applies only when both resolutions exceed 72 dpi. For
							// example, 96 dpi gives 72/96 = 0.75 on that axis; otherwise the scale
							// stays at 1.
							if (header.DpiX > 72f && header.DpiY > 72f)
							{
								base.scaleX = 72f / header.DpiX;
								base.scaleY = 72f / header.DpiY;
							}
							System.Drawing.Rectangle bounds = header.Bounds;
							// Page size comes from the header bounds only when both sides are
							// positive; otherwise the current page size is kept.
							if (bounds.Width > 0 && bounds.Height > 0)
							{
								this.PageWidth((float) bounds.Width);
								this.PageHeight((float) bounds.Height);
							}
						}
						// All output is wrapped as one marked-content sequence closed by EMC
						// below. The cm translates the origin by the page height in y before any
						// record is drawn.
						base.contentStream.à123("/Artifact BMC");
						base.contentStream.à123(string.Format("1 0 0 1 0 {0} cm ", solroRio.PDFWriter.à7.à8(this.PageHeight(), false)));
						// Enumeration is synchronous: every record passes through EnumerateRecord
						// before the next line runs, and a false return from it stops enumeration
						// early.
						canvas.EnumerateMetafile(metafile, new System.Drawing.PointF(0f, 0f), new System.Drawing.Graphics.EnumerateMetafileProc(this.EnumerateRecord));
						solroRio.PDFWriter.Graphics.GraphicsElement.à92(base.graphics.Document.à346(), 10f, ref base.pageWriter, ref base.contentStream);
						base.contentStream.à123(solroRio.PDFWriter.Graphics.GraphicsState.ab + EmfToPdfRenderer.trialMarkParts[0] + EmfToPdfRenderer.trialMarkParts[9] + EmfToPdfRenderer.trialMarkParts[1] + EmfToPdfRenderer.trialMarkParts[11] + EmfToPdfRenderer.trialMarkParts[5] + EmfToPdfRenderer.trialMarkParts[8] + EmfToPdfRenderer.trialMarkParts[3] + EmfToPdfRenderer.trialMarkParts[7] + EmfToPdfRenderer.trialMarkParts[10] + EmfToPdfRenderer.trialMarkParts[6] + EmfToPdfRenderer.trialMarkParts[4] + EmfToPdfRenderer.trialMarkParts[2]);
						// A save left open by the records is closed with Q here so the sequence
						// ends balanced before EMC.
						if (base.isActive)
						{
							base.isActive = false;
							base.contentStream.à123("Q ");
						}
						base.contentStream.à123("EMC");
					}
				}
				this.succeeded = true;
			}
			catch
			{
				this.succeeded = false;
			}
			return this.succeeded;
		}

		internal bool ValidateMetafile(System.Drawing.Imaging.Metafile metafile)
		{
			// Runs only the font pass. No content stream is created, so this sets TextFormat and
			// scale and reports whether enumeration finished without an exception.
			this.ResetState();
			try
			{
				using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
				{
					using (System.Drawing.Graphics canvas = System.Drawing.Graphics.FromImage(bitmap))
					{
						base.byteBuffer = new UnmanagedByteReader();
						canvas.EnumerateMetafile(metafile, new System.Drawing.PointF(0f, 0f), new System.Drawing.Graphics.EnumerateMetafileProc(this.EnumerateFontRecord));
					}
				}
				this.succeeded = true;
			}
			catch
			{
				this.succeeded = false;
			}
			return this.succeeded;
		}

		internal static void PlayRecords(ref EmfRenderContext context, RecordCollection records, GraphicsMode mode, bool finishPath)
		{
			// Replays a gathered collection. Mode bit 2 applies the brush, bit 4 applies the
			// color, and both together first set Stroke text rendering. Records are applied in
			// order, then SetGraphicsMode finishes the path for that mode. Exceptions are
			// swallowed, and the finally block resets textRenderMode and hasClip even after the
			// early return for a null or empty collection.
			try
			{
				if (records == null || records.GetCount() == 0)
				{
					return;
				}
				context.hasClip = true;
				bool strokes = ((int) mode & 2) == 2;
				bool fills = ((int) mode & 4) == 4;
				if (strokes && fills)
				{
					context.textRenderMode = solroRio.PDFWriter.Graphics.TextRenderMode.Stroke;
				}
				if (strokes)
				{
					EmfRenderContext.TryApplyBrush(ref context);
				}
				if (fills)
				{
					EmfRenderContext.TryApplyColor(ref context);
				}
				int index = 0;
				while (index < records.GetCount())
				{
					records.b(index).Apply(ref context);
					index++;
				}
				EmfRenderContext.SetGraphicsMode(ref context, mode, finishPath);
				return;
			}
			catch
			{
				return;
			}
			finally
			{
				context.textRenderMode = 0;
				context.hasClip = false;
			}
		}

		internal void MoveTo(int x, int y)
		{
			// Only one point is written per active collection, and only while one exists. Later
			// calls are ignored until ActiveObject is set again.
			if (this.ActiveObject() != null && !this.hasMoved)
			{
				solroRio.PDFWriter.Graphics.GraphicsElement.à17(base.contentStream, (float) x, (float) y);
				this.hasMoved = true;
			}
		}

		internal override void BeginFrame()
		{
			if (this.activeObject != null)
			{
				this.frameStarted = true;
			}
		}

		internal override void EndFrame()
		{
			// Merges the pending selected collection into the active one once, then drops it. With
			// nothing selected, frameEnded is left unchanged.
			if (this.selectedObject == null)
			{
				return;
			}
			this.frameEnded = true;
			this.TryHandleObject(this.selectedObject);
			this.selectedObject = null;
		}

		internal override bool TryHandleObject(RecordCollection records)
		{
			// Appends the records of records to the active collection. It returns false and adds
			// nothing when there is no active collection or records is null or empty.
			if (this.activeObject != null && records != null && records.GetCount() > 0)
			{
				this.activeObject.AddRange(records.GetRecords(), records.GetCount());
				return true;
			}
			return false;
		}

		private bool AddRecord(ObjectElement record)
		{
			if (this.activeObject != null)
			{
				this.activeObject.Add(record);
				return true;
			}
			return false;
		}

		private unsafe bool EnumerateRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, System.IntPtr data, System.Drawing.Imaging.PlayRecordCallback callbackData)
		{
			// This is the GDI+ callback for each record. The switch picks the ObjectElement
			// subclass for the record type. Types not listed, including the header, create no
			// record and return true, so enumeration continues.
			ObjectElement record = null;
			bool handled = true;
			bool canRead = true;
			bool applies = true;
			switch (recordType)
			{
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier:
				{
					record = new PolyBezierToRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon:
				{
					record = new PolylineRecord2();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline:
				{
					record = new PolylineRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo:
				{
					record = new PolyBezierRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyLineTo:
				{
					record = new PolyPointsRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline:
				{
					record = new PolyPolylineRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon:
				{
					record = new PolyPolygonRecord2();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowExtEx:
				{
					record = new SetExtentRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWindowOrgEx:
				{
					record = new MoveToRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportExtEx:
				{
					record = new SetWindowExtentRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetViewportOrgEx:
				{
					record = new SetWindowOriginRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMapMode:
				{
					record = new StateRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkMode:
				{
					record = new SetTextCharExtraRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetPolyFillMode:
				{
					record = new RasterOpRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetROP2:
				{
					record = new PolyFillModeRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextAlign:
				{
					record = new SetMapModeRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetTextColor:
				{
					record = new SetColorRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetBkColor:
				{
					record = new SetTextColorRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfMoveToEx:
				{
					record = new MoveToRecord2();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSaveDC:
				{
					record = new CloseFigureRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfRestoreDC:
				{
					record = new ContextStateRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetWorldTransform:
				{
					record = new WorldTransformRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfModifyWorldTransform:
				{
					record = new WorldTransformRecord2();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectObject:
				{
					record = new ObjectSelectRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfCreatePen:
				{
					record = new ObjectRecord();
					// Object-creation records, such as this pen and the brush, font and pattern
					// brush below, are read but not applied here.
					applies = false;
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateBrushIndirect:
				{
					record = new BrushRecord();
					applies = false;
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfDeleteObject:
				{
					record = new SelectClipRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfEllipse:
				{
					record = new PaintRectRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfRectangle:
				{
					record = new EllipseRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfRoundRect:
				{
					record = new RoundRectRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfChord:
				{
					record = new PieRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPie:
				{
					record = new ArcRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfLineTo:
				{
					record = new LineToRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfArcTo:
				{
					record = new ChordRecordVariant();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetArcDirection:
				{
					record = new SetMiterLimitRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSetMiterLimit:
				{
					record = new StretchModeRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfBeginPath:
				{
					record = new SaveStateRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfEndPath:
				{
					record = new ResetStateRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfCloseFigure:
				{
					record = new RestoreStateRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfFillPath:
				{
					record = new ClipRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokeAndFillPath:
				{
					record = new ClipRectRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfStrokePath:
				{
					record = new ClipRegionRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfSelectClipPath:
				{
					record = new DeleteObjectRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfBitBlt:
				{
					record = new AlphaBlendRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfStretchDIBits:
				{
					record = new BitBltRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreateFontIndirect:
				{
					record = new ObjectReferenceRecord();
					applies = false;
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutA:
				{
					record = new ExtTextOutRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfExtTextOutW:
				{
					record = new TextOutRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezier16:
				{
					record = new PolyBezierToDataRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolygon16:
				{
					record = new PolyBezierRecord2();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyline16:
				{
					record = new PolylineToRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyBezierTo16:
				{
					record = new PolylineDataRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolylineTo16:
				{
					record = new PolyPolygonRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolyline16:
				{
					record = new PolyPolygonData();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfPolyPolygon16:
				{
					record = new PolyPolygonCopyData();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				{
					record = new PatternBrushRecord();
					applies = false;
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreatePen:
				{
					record = new ObjectHeaderRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfAlphaBlend:
				{
					record = new StretchBltRecord();
					break;
				}
				case System.Drawing.Imaging.EmfPlusRecordType.EmfHeader:
				{
					break;
				}
			}
			if (record != null & canRead)
			{
				// A local variable holding this is needed because a class's this cannot be passed
				// by ref.
				EmfRenderContext context = this;
				// With a zero data pointer nothing is loaded or read, handled stays true, and the
				// record is still applied without reading.
				if (!data.Equals(IntPtr.Zero))
				{
					context.byteBuffer.Load((byte*) data.ToPointer(), dataSize);
					handled = record.TryRead((int) recordType, dataSize, ref context);
				}
				// A failed read skips Apply and makes this callback return false, so GDI+ stops
				// enumerating the rest of the metafile.
				if (handled & applies)
				{
					record.Apply(ref context);
				}
			}
			return handled;
		}

		private unsafe bool EnumerateFontRecord(System.Drawing.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, System.IntPtr data, System.Drawing.Imaging.PlayRecordCallback callbackData)
		{
			bool handled = true;
			// Only font-creation records are examined. Every other record type returns true and is
			// passed over.
			if (recordType == System.Drawing.Imaging.EmfPlusRecordType.EmfExtCreateFontIndirect)
			{
				ObjectReferenceRecord fontRecord = new ObjectReferenceRecord();
				if (!data.Equals(IntPtr.Zero))
				{
					EmfRenderContext context = this;
					context.byteBuffer.Load((byte*) data.ToPointer(), dataSize);
					handled = fontRecord.TryRead((int) recordType, dataSize, ref context);
					if (handled && fontRecord.ObjectData != null)
					{
						this.TextFormat((LogFont) fontRecord.ObjectData.a);
						if (this.TextFormat() != null)
						{
							LogFont font = this.TextFormat();
							// Scale is the font height divided by 8, so height 16 gives 2 on both
							// axes. Zero or negative heights leave the scale unchanged.
							float scale = font.Height / 8f;
							if (scale > 0f)
							{
								this.scaleX = scale;
								this.scaleY = scale;
							}
						}
						// Returning false after the first font read stops enumeration, so only
						// that font sets TextFormat and scale.
						handled = false;
					}
				}
			}
			return handled;
		}
	}
}
