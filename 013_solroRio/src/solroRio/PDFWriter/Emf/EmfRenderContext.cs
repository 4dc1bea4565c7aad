/*
 * Keeps the drawing state that metafile record handlers share while they write PDF content. This
 * state covers the mapping values (window and viewport origin and extent, map mode, world
 * transform), the current colours, font and point, and a device context that holds the pen, brush,
 * font and transform. SaveState and RestoreState write "q " and "Q " to the content stream and
 * push or pop the device context, so the PDF graphics state and the tracked state move together.
 * Object handlers are kept by index in a dictionary, and AddRecordHandler reuses the lowest free
 * slot. A subclass supplies RenderMetafile and must set pageWriter, byteBuffer and contentStream
 * before any record touches them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using solroRio.PDFWriter.Graphics;
using System.Windows.Forms;

namespace solroRio.PDFWriter.Emf
{
	internal abstract class EmfRenderContext
	{
		/// <summary>
		/// Keyed by object index. A key can be missing after removal, or its value can be null, and
		/// AddRecordHandler fills either kind of gap first.
		/// </summary>
		internal Dictionary<int, ObjectElement> recordHandlers = new Dictionary<int, ObjectElement>();

		internal static double MillimetreScale = 0.1763888888888889;

		private bool isSizeFixed = false;

		private Matrix worldTransform = new Matrix();

		/// <summary>
		/// TryApplyColor tests MapMode against 1 and 16 only. The default 13 matches neither, so
		/// with no Clip set, that method falls through to PenStyle.
		/// </summary>
		private int mapMode = 13;

		private Point textOrigin = new Point(0, 0);

		private int polyFillMode = 1;

		private Matrix savedMatrix = null;

		private int saveDepth = 0;

		internal à88 pageWriter;

		internal EmfReader byteBuffer;

		internal à14 contentStream;

		internal TextRenderMode textRenderMode;

		internal EmfDeviceContext renderState = new EmfDeviceContext();

		/// <summary>
		/// Holds what SaveState pushed. Its count guards RestoreState, so a restore with nothing
		/// saved writes no "Q " and leaves renderState as it is.
		/// </summary>
		private Stack stateStack = new Stack();

		/// <summary>
		/// Both scales stay 1 here; MetafileRenderer lowers them to 72 divided by the metafile DPI.
		/// </summary>
		internal float scaleX = 1f;

		internal float scaleY = 1f;

		internal bool isFlagged = false;

		internal bool hasClip = false;

		internal bool isActive = false;

		internal StockObjects pathState;

		internal PointF currentPoint;

		internal EmfGraphics graphics;

		private Point windowOrigin = Point.Empty;

		private Point viewportOrigin = Point.Empty;

		private Size windowExtent = Size.Empty;

		private Size viewportExtent = Size.Empty;

		private PDFColor fillColor = PDFColor.Black;

		private Color backColor = Color.Transparent;

		private PDFFont font = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular);

		/// <summary>
		/// Set by ApplyOriginAndScale and not cleared by ResetState, so the origin and scale are
		/// written at most once for the life of the instance.
		/// </summary>
		private bool originApplied = false;

		internal abstract bool RenderMetafile(Metafile metafile);

		/// <summary>
		/// Flips the sign of a coordinate, for example 12.5 becomes -12.5.
		/// </summary>
		internal float Negate(float value)
		{
			return -1f * value;
		}

		public EmfRenderContext(EmfGraphics graphics)
		{
			this.currentPoint = PointF.Empty;
			this.scaleX = 1f;
			this.scaleY = 1f;
			this.pathState = new StockObjects();
			this.graphics = graphics;
			// ResetState is virtual, so a subclass override runs here, before the subclass
			// constructor body.
			this.ResetState();
		}

		/// <summary>
		/// Resets the mapping, colour, text, clip and stack state. It leaves recordHandlers,
		/// scaleX, scaleY, isFlagged, font and originApplied untouched, so those survive from one
		/// metafile to the next.
		/// </summary>
		protected virtual void ResetState()
		{
			this.windowOrigin = Point.Empty;
			this.viewportOrigin = Point.Empty;
			this.windowExtent = Size.Empty;
			this.viewportExtent = Size.Empty;
			this.isSizeFixed = false;
			this.worldTransform = new Matrix();
			this.mapMode = 13;
			this.textOrigin = new Point(0, 0);
			this.polyFillMode = 1;
			this.savedMatrix = null;
			this.saveDepth = 0;
			this.fillColor = PDFColor.Black;
			this.backColor = Color.Transparent;
			this.textRenderMode = default(TextRenderMode);
			// A new device context and an empty stack mean that nothing saved for an earlier
			// metafile can be popped into this one.
			this.renderState = new EmfDeviceContext();
			this.stateStack = new Stack();
			this.hasClip = false;
			this.isActive = false;
			this.currentPoint = PointF.Empty;
		}

		/// <summary>
		/// Reads and writes go straight to the shared graphics object, so setting the page size
		/// here changes it for every user of that object.
		/// </summary>
		internal float PageWidth
		{
			get
			{
				return this.graphics.à379;
			}
			set
			{
				this.graphics.à379 = value;
			}
		}

		internal float PageHeight
		{
			get
			{
				return this.graphics.à380;
			}
			set
			{
				this.graphics.à380 = value;
			}
		}

		internal bool ClipEnabled
		{
			get
			{
				return this.graphics.à381;
			}
		}

		/// <summary>
		/// This accessor and those after it through DashPhase each read and write the renderState
		/// field they return. Their values are therefore part of what SaveState pushes and
		/// RestoreState brings back.
		/// </summary>
		internal LogPen FillBrush
		{
			get
			{
				return this.renderState.brush;
			}
			set
			{
				this.renderState.brush = value;
			}
		}

		internal LogBrush PenStyle
		{
			get
			{
				return this.renderState.pen;
			}
			set
			{
				this.renderState.pen = value;
			}
		}

		internal LogFont TextFormat
		{
			get
			{
				return this.renderState.font;
			}
			set
			{
				this.renderState.font = value;
			}
		}

		internal PatternBrushRecord Clip
		{
			get
			{
				return this.renderState.dibBrush;
			}
			set
			{
				this.renderState.dibBrush = value;
			}
		}

		internal Matrix RenderTransform
		{
			get
			{
				return this.renderState.pageTransform;
			}
			set
			{
				this.renderState.pageTransform = value;
			}
		}

		internal int StrokeWidth
		{
			get
			{
				return this.renderState.polyFillMode;
			}
			set
			{
				this.renderState.polyFillMode = value;
			}
		}

		internal int StrokeCap
		{
			get
			{
				return this.renderState.lineJoin;
			}
			set
			{
				this.renderState.lineJoin = value;
			}
		}

		internal int StrokeJoin
		{
			get
			{
				return this.renderState.miterLimit;
			}
			set
			{
				this.renderState.miterLimit = value;
			}
		}

		internal bool ShowStroke
		{
			get
			{
				return this.renderState.arcClockwise;
			}
			set
			{
				this.renderState.arcClockwise = value;
			}
		}

		internal int DashPhase
		{
			get
			{
				return this.renderState.textAlign;
			}
			set
			{
				this.renderState.textAlign = value;
			}
		}

		/// <summary>
		/// In this class the getters return null or false and the setters ignore their value.
		/// </summary>
		internal virtual RecordCollection ActiveObject
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		internal virtual RecordCollection SelectedObject
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		internal virtual bool IsObjectSelected
		{
			get
			{
				return false;
			}
		}

		internal Point WindowOrigin
		{
			get
			{
				return this.windowOrigin;
			}
			set
			{
				this.windowOrigin = value;
			}
		}

		internal Point ViewportOrigin
		{
			get
			{
				return this.viewportOrigin;
			}
			set
			{
				this.viewportOrigin = value;
			}
		}

		internal Size WindowExtent
		{
			get
			{
				return this.windowExtent;
			}
			set
			{
				this.windowExtent = value;
			}
		}

		internal Size ViewportExtent
		{
			get
			{
				return this.viewportExtent;
			}
			set
			{
				this.viewportExtent = value;
			}
		}

		internal bool IsSizeFixed
		{
			get
			{
				return this.isSizeFixed;
			}
			set
			{
				this.isSizeFixed = value;
			}
		}

		internal Matrix WorldTransform
		{
			get
			{
				return this.worldTransform;
			}
			set
			{
				this.worldTransform = value;
			}
		}

		internal int MapMode
		{
			get
			{
				return this.mapMode;
			}
			set
			{
				this.mapMode = value;
			}
		}

		internal Point TextOrigin
		{
			get
			{
				return this.textOrigin;
			}
			set
			{
				this.textOrigin = value;
			}
		}

		internal int PolyFillMode
		{
			get
			{
				return this.polyFillMode;
			}
			set
			{
				this.polyFillMode = value;
			}
		}

		internal Matrix SavedMatrix
		{
			get
			{
				return this.savedMatrix;
			}
			set
			{
				this.savedMatrix = value;
			}
		}

		internal int SaveDepth
		{
			get
			{
				return this.saveDepth;
			}
			set
			{
				this.saveDepth = value;
			}
		}

		internal PDFColor FillColor
		{
			get
			{
				return this.fillColor;
			}
			set
			{
				// A null assignment falls back to black, so the getter never returns null.
				if (value != null)
				{
					this.fillColor = value;
					return;
				}
				this.fillColor = PDFColor.Black;
			}
		}

		internal Color BackColor
		{
			get
			{
				return this.backColor;
			}
			set
			{
				this.backColor = value;
			}
		}

		internal PDFFont Font
		{
			get
			{
				return this.font;
			}
			set
			{
				this.font = value;
			}
		}

		/// <summary>
		/// Writes "Q " and calls pageWriter.à278 before popping, which mirrors SaveState step for
		/// step.
		/// </summary>
		internal void RestoreState()
		{
			if (this.stateStack.Count > 0)
			{
				((à588)this.contentStream).à123("Q ");
				this.pageWriter.à278();
				this.renderState = (EmfDeviceContext)this.stateStack.Pop();
			}
		}

		internal void SaveState()
		{
			((à588)this.contentStream).à123("q ");
			this.pageWriter.à284();
			// What renderState.Clone returns is pushed, and renderState itself stays the live
			// object that later records change.
			this.stateStack.Push(this.renderState.Clone());
		}

		/// <summary>
		/// Calls the device context's own ResetState, not this class's, so mapping values and the
		/// save stack are kept.
		/// </summary>
		internal void EndPath()
		{
			if (this.renderState != null)
			{
				this.renderState.ResetState();
			}
		}

		/// <summary>
		/// When IsSizeFixed is set, the viewport height is made to follow the window's aspect ratio
		/// in integer arithmetic. For example, viewport width 200 and window 400x300 give
		/// 200*300/400 = 150, while window 300x100 with width 100 gives 33 after truncation.
		/// </summary>
		internal void UpdateAspectExtent()
		{
			if (this.IsSizeFixed)
			{
				if (this.WindowExtent.Width > 0)
				{
					if (!this.ViewportExtent.IsEmpty)
					{
						int width = this.ViewportExtent.Width;
						this.viewportExtent.Width = width;
						this.viewportExtent.Height = width * this.WindowExtent.Height / this.WindowExtent.Width;
					}
				}
			}
		}

		/// <summary>
		/// Translation comes first and scaling second, both on renderState.worldTransform and in
		/// the content stream, so the two stay in the same order.
		/// </summary>
		internal void ApplyOriginAndScale()
		{
			if (this.originApplied)
			{
				return;
			}
			this.originApplied = true;
			Point offset = Point.Empty;
			// Point.IsEmpty is true only when both coordinates are zero. The offset is the negated
			// sum of both origins: window (10,20) and viewport (5,0) give (-15,-20).
			if (!this.WindowOrigin.IsEmpty)
			{
				offset.X = -this.WindowOrigin.X;
				offset.Y = -this.WindowOrigin.Y;
			}
			if (!this.ViewportOrigin.IsEmpty)
			{
				offset.X += -this.ViewportOrigin.X;
				offset.Y += -this.ViewportOrigin.Y;
			}
			if (!offset.IsEmpty)
			{
				this.renderState.worldTransform.Translate((float)offset.X, (float)offset.Y);
				GraphicsElement.à391((float)offset.X, (float)offset.Y, ref this.contentStream);
			}
			// Scale is viewport extent over window extent per axis, for example 200x100 over
			// 400x400 gives 0.5 and 0.25. It is skipped when either window dimension is zero or
			// negative, which avoids division by zero.
			if (!this.ViewportExtent.IsEmpty)
			{
				if (this.WindowExtent.Width > 0)
				{
					if (this.WindowExtent.Height > 0)
					{
						float num = (float)this.ViewportExtent.Width / (float)this.WindowExtent.Width;
						float num2 = (float)this.ViewportExtent.Height / (float)this.WindowExtent.Height;
						this.renderState.worldTransform.Scale(num, num2);
						GraphicsElement.à392(num, num2, ref this.contentStream);
					}
				}
			}
		}

		/// <summary>
		/// Setting either extent re-derives the viewport height, so under a fixed size the last
		/// call decides the result.
		/// </summary>
		internal void SetViewportExtent(Size extent)
		{
			this.ViewportExtent = extent;
			this.UpdateAspectExtent();
		}

		internal void SetWindowExtent(Size extent)
		{
			this.WindowExtent = extent;
			this.UpdateAspectExtent();
		}

		/// <summary>
		/// Empty in this class; nothing in the code shown calls them.
		/// </summary>
		internal virtual void BeginFrame()
		{
		}

		internal virtual void EndFrame()
		{
		}

		/// <summary>
		/// In this class no object is handled, so callers always get false.
		/// </summary>
		internal virtual bool TryHandleObject(RecordCollection records)
		{
			return false;
		}

		/// <summary>
		/// The first missing or null slot below the current count receives the element. Otherwise
		/// it is added under the key equal to the current count.
		/// </summary>
		internal void AddRecordHandler(ObjectElement element)
		{
			// Examples: keys {0,2} give count 2, the loop finds 1 missing and stores there; keys
			// {0,1,2} all set give 3. When the loop finds no gap, the keys are exactly 0 to
			// count-1, so Add cannot meet a duplicate key.
			int count = this.recordHandlers.Count;
			for (int i = 0; i < count; i++)
			{
				ObjectElement existing;
				if (!this.recordHandlers.TryGetValue(i, out existing) || existing == null)
				{
					this.recordHandlers[i] = element;
					return;
				}
			}
			this.recordHandlers.Add(count, element);
		}

		/// <summary>
		/// Adds or overwrites at any index, even one far above the count, and such gaps are later
		/// filled by AddRecordHandler.
		/// </summary>
		internal void SetRecordHandler(int index, ObjectElement element)
		{
			if (this.recordHandlers.ContainsKey(index))
			{
				this.recordHandlers[index] = element;
				return;
			}
			this.recordHandlers.Add(index, element);
		}

		/// <summary>
		/// The key is removed rather than set to null. For example, removing 1 from {0,1,2} leaves
		/// {0,2}, and the next AddRecordHandler reuses 1.
		/// </summary>
		internal void RemoveRecordHandler(int index)
		{
			if (this.recordHandlers.ContainsKey(index))
			{
				this.recordHandlers.Remove(index);
			}
		}

		/// <summary>
		/// Unknown and null-valued indexes both return null.
		/// </summary>
		internal ObjectElement GetRecordHandler(int index)
		{
			if (this.recordHandlers.ContainsKey(index))
			{
				return this.recordHandlers[index];
			}
			return null;
		}

		/// <summary>
		/// Succeeds only when a brush is set and its colour is not Transparent. The brush then
		/// writes itself through ApplyPen.
		/// </summary>
		internal static bool TryApplyBrush(ref EmfRenderContext context)
		{
			if (context.FillBrush != null && context.FillBrush.Color != Color.Transparent)
			{
				context.FillBrush.ApplyPen(ref context);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks in order: Clip first, then MapMode 1 (black) or 16 (white), then PenStyle. It
		/// returns false only when none applies, for example MapMode 13 with no Clip and no
		/// PenStyle.
		/// </summary>
		internal static bool TryApplyColor(ref EmfRenderContext context)
		{
			bool result = false;
			if (context.Clip != null)
			{
				context.Clip.Apply(ref context);
				return true;
			}
			PDFColor pdfcolor = null;
			if (context.MapMode == 1)
			{
				pdfcolor = PDFColor.Black;
			}
			else if (context.MapMode == 16)
			{
				pdfcolor = PDFColor.White;
			}
			if (pdfcolor != null)
			{
				GraphicsElement.à87(pdfcolor, ref context.pageWriter, ref context.contentStream);
				result = true;
			}
			else if (context.PenStyle != null)
			{
				context.PenStyle.ApplyBrush(ref context);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Forwards the mode and flag to GraphicsElement.à393 on the current content stream. No
		/// state in this context changes.
		/// </summary>
		internal static void SetGraphicsMode(ref EmfRenderContext context, GraphicsMode mode, bool enabled)
		{
			GraphicsElement.à393(context.contentStream, mode, enabled);
		}
	}
}
