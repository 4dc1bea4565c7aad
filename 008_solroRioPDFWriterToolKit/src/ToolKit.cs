/*
 * Decodes binary metafile records and turns them into PDF graphics state and path operators.
 * EmfReader assembles little-endian integers, floats, colours, points, rectangles and UTF-16
 * strings from single bytes supplied by a concrete subclass. LogFont, BrushObject and PenObject
 * are built from that reader and later applied to an EmfRendererBase. The renderer holds the
 * mapping-mode values, a stack of GraphicsStateData clones kept in step with PDF "q"/"Q"
 * operators, and a table of objects keyed by small integers. GraphicsHelper maps pen style bits to
 * PDF dash, cap and join operators, and approximates arcs and ellipses with cubic Bézier segments
 * written to an EmfGraphics content stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using solroRio.PDFWriter.Graphics;
namespace solroRio.PDFWriter.ToolKit
{
	/// <summary>
	/// Font description with plain fields, either read from a record or built around an existing
	/// System.Drawing font; ApplyFont makes it the renderer's current font.
	/// </summary>
	internal class LogFont {
		internal int Height;
		internal int Width;
		internal int Escapement;
		internal int Orientation;
		internal int Weight;
		internal bool Italic;
		internal bool Underline;
		internal bool StrikeOut;
		internal int CharSet;
		internal int OutPrecision;
		internal int ClipPrecision;
		internal int Quality;
		internal int PitchAndFamily;
		internal string FaceName;
		/// <summary>
		/// Cached PDF font; set up front by the Font constructor, otherwise resolved on the first
		/// ApplyFont call and reused afterwards.
		/// </summary>
		private PDFFont pdfFont;
		internal LogFont()
		{
		}
		internal LogFont(Font font)
		{
			// Only the PDF font is set here; every numeric field stays 0 and FaceName stays null,
			// so ApplyFont later passes a height of 0.
			pdfFont = new PDFFont(font, true);
		}
		/// <summary>
		/// The height is stored as its absolute value, so a negative height reads the same as a
		/// positive one. It is read as a signed 16-bit value before Abs is applied.
		/// </summary>
		internal LogFont(EmfReader b)
		{
			Height = Math.Abs((int)b.ReadInt16());
			// The read order fixes the byte layout: five 16-bit values, three flag bytes, five
			// single bytes, then 32 UTF-16 characters, which is 10 + 3 + 5 + 64 = 82 bytes in all.
			Width = b.ReadUInt16();
			Escapement = b.ReadUInt16();
			Orientation = b.ReadUInt16();
			Weight = b.ReadUInt16();
			Italic = b.ReadBool();
			Underline = b.ReadBool();
			StrikeOut = b.ReadBool();
			CharSet = b.ReadByte();
			OutPrecision = b.ReadByte();
			ClipPrecision = b.ReadByte();
			Quality = b.ReadByte();
			PitchAndFamily = b.ReadByte();
			// Reads 64 bytes for the face name and drops trailing NUL characters, so a name padded
			// to 32 characters comes back at its real length.
			FaceName = b.ReadString(32, true);
		}
		internal FontStyle GetFontStyle()
		{
			FontStyle dy = FontStyle.Regular;
			if (Italic) {
				dy |= FontStyle.Italic;
			}
			// Only weights strictly above 400 turn bold on: 700 gives Bold, while 400 and lower
			// stay regular.
			if (Weight > 400) {
				dy |= FontStyle.Bold;
			}
			if (Underline) {
				dy |= FontStyle.Underline;
			}
			if (StrikeOut) {
				dy |= FontStyle.Strikeout;
			}
			return dy;
		}
		internal void ApplyFont(ref EmfRendererBase b)
		{
			// The lookup runs once per LogFont; later calls reuse the cached font even if FaceName
			// or the style flags have changed since.
			if (pdfFont == null) {
				pdfFont = b.hr.à90(FaceName, GetFontStyle(), b.IsBitmapDevice);
			}
			b.Font = pdfFont;
			// The font is set on the renderer before à92 receives it together with the absolute
			// Height.
			PDFWriter.Graphics.GraphicsElement.à92(pdfFont, Height, ref b.hr, ref b.ht);
		}
	}
	/// <summary>
	/// Turns a byte source into typed values. Subclasses supply only byte access, position and
	/// length; every multi-byte reader below is composed from ReadByte calls, so each one advances
	/// Position by the bytes it consumes.
	/// </summary>
	internal abstract class EmfReader
	{
		internal abstract int Length {
			get;
		}
		internal abstract int Position {
			get;
			set;
		}
		internal abstract int ReadByte();
		internal abstract byte[] ReadBytes(int p0);
		internal abstract byte[] ReadAllBytes();
		internal abstract void WriteBytes(byte[] p0, int p1, int p2);
		internal abstract void Skip(int p0);
		internal abstract unsafe void WriteUnsafe(byte* p0, int p1);
		internal EmfReader()
		{
		}
		internal short ReadInt16()
		{
			// Little-endian: C# evaluates the operands left to right, so the first byte is the low
			// one. Bytes 0x34, 0x12 give 0x1234, and 0xFE, 0xFF give -2 after the cast to short.
			return (short)(ReadByte() | ReadByte() << 8);
		}
		internal int ReadInt32()
		{
			return ReadByte() | ReadByte() << 8 | ReadByte() << 16 | ReadByte() << 24;
		}
		internal ushort ReadUInt16()
		{
			return (ushort)(ReadByte() | ReadByte() << 8);
		}
		internal uint ReadUInt32()
		{
			return (uint)(ReadByte() | ReadByte() << 8 | ReadByte() << 16 | ReadByte() << 24);
		}
		internal int ReadUIntAsInt()
		{
			// In the default unchecked context, values above int.MaxValue wrap to negative
			// numbers, e.g. 0xFFFFFFFF becomes -1.
			return (int)(ulong)ReadUInt32();
		}
		internal int[] ReadUIntAsIntArray(int b)
		{
			int[] l = new int[b];
			for (int i = 0; i < b; i++) {
				l[i] = ReadUIntAsInt();
			}
			return l;
		}
		internal int ReadWord()
		{
			return ReadUInt16();
		}
		internal int ReadInt()
		{
			return ReadInt32();
		}
		internal int[] ReadIntArray(int b)
		{
			int[] l = new int[b];
			for (int i = 0; i < b; i++) {
				l[i] = ReadInt();
			}
			return l;
		}
		internal unsafe float ReadFloat()
		{
			int num = ReadInt32();
			// Reinterprets the 32 bits as an IEEE single rather than converting the value, so
			// bytes 00 00 80 3F read as 1.0f.
			return *(float*)(&num);
		}
		internal int ReadDwordAsInt()
		{
			return (int)ReadUInt32();
		}
		internal int ReadLongAsInt()
		{
			return (int)ReadUInt32();
		}
		internal Color ReadColorRef()
		{
			// The arguments are read in order as red, green, blue; the fourth byte is consumed and
			// discarded, and the resulting colour is fully opaque.
			Color result = Color.FromArgb(ReadByte(), ReadByte(), ReadByte());
			ReadByte();
			return result;
		}
		internal Color ReadColorShorts()
		{
			// Each channel is 16 bits wide and only its high byte is kept (0xFF00 becomes 255).
			// The fourth value read is the alpha, even though FromArgb takes it as the first
			// argument.
			int r = (int)(this.ReadUInt16() >> 8);
			int g = (int)(this.ReadUInt16() >> 8);
			int b = (int)(this.ReadUInt16() >> 8);
			return Color.FromArgb((int)(this.ReadUInt16() >> 8), r, g, b);
		}
		internal Matrix ReadTransform()
		{
			// The six floats map in stream order to the matrix elements m11, m12, m21, m22, dx,
			// dy.
			return new Matrix(ReadFloat(), ReadFloat(), ReadFloat(), ReadFloat(), ReadFloat(), ReadFloat());
		}
		internal Rectangle ReadRectangle()
		{
			// The stream stores left, top, right and bottom; width and height are the differences,
			// so 10, 20, 110, 70 gives a 100 by 50 rectangle at (10, 20).
			int num = ReadInt();
			int num2 = ReadInt();
			int width = ReadInt() - num;
			int height = ReadInt() - num2;
			return new Rectangle(num, num2, width, height);
		}
		internal Point ReadPoint()
		{
			int x = ReadInt();
			int y = ReadInt();
			return new Point(x, y);
		}
		internal Point[] ReadPointArray(int b)
		{
			Point[] l = new Point[b];
			for (int i = 0; i < b; i++) {
				l[i] = ReadPoint();
			}
			return l;
		}
		internal Point ReadPointS()
		{
			// Compact point: two signed 16-bit values, so each coordinate stays within
			// -32768..32767.
			short x = ReadInt16();
			int y = (int)ReadInt16();
			return new Point((int)x, y);
		}
		internal Point[] ReadPointSArray(int b)
		{
			Point[] l = new Point[b];
			for (int i = 0; i < b; i++) {
				l[i] = ReadPointS();
			}
			return l;
		}
		internal Size ReadSize()
		{
			return new Size(ReadInt(), ReadInt());
		}
		internal bool ReadBool()
		{
			return ReadByte() != 0;
		}
		internal string ReadString(int b, bool m)
		{
			// The argument is a count of UTF-16 characters, so twice that many bytes are consumed
			// whether or not the text is shorter. If decoding throws, Helper.à134 produces the
			// text from the same bytes.
			int num = 2 * b;
			byte[] bytes = ReadBytes(num);
			string text = string.Empty;
			try {
				text = Encoding.Unicode.GetString(bytes);
			} catch {
				text = solroRio.PDFWriter.Helper.à134(bytes);
			}
			// Only NULs at the end are removed; text after an embedded NUL is kept. A string made
			// only of NULs becomes empty.
			if (m && text != null && text.Length > 0) {
				num = text.Length;
				int length;
				for (length = num; length > 0 && text[length - 1] == '\0'; length--) {
				}
				if (length == 0) {
					text = string.Empty;
				} else if (length != num) {
					text = text.Substring(0, length);
				}
			}
			return text;
		}
		internal Color readEmfPlusARGBColor()
		{
			byte b;
			byte g;
			byte r;
			// Bytes come in blue, green, red, alpha order, and are reassembled into ARGB.
			b = (byte)ReadByte();
			g = (byte)ReadByte();
			r = (byte)ReadByte();
			return Color.FromArgb((int)(byte)ReadByte(), (int)r, (int)g, (int)b);
		}
		internal RectangleF ReadRectangleF()
		{
			float x = ReadFloat();
			float y = ReadFloat();
			float width = ReadFloat();
			float height = ReadFloat();
			return new RectangleF(x, y, width, height);
		}
		internal RectangleF ReadRectangleFShort()
		{
			// Unlike ReadRectangle, the four 16-bit values are taken directly as x, y, width and
			// height with no subtraction; the integer Rectangle is converted implicitly to
			// RectangleF.
			short x = ReadInt16();
			int y = (int)ReadInt16();
			int width = (int)ReadInt16();
			int height = (int)ReadInt16();
			return new Rectangle((int)x, y, width, height);
		}
	}
	internal abstract partial class EmfRendererBase {
		internal static double TWIP_SCALE;
		private bool sizeFitted;
		private Matrix baseTransform;
		private int pendingCount;
		internal EmfReader Reader;
		internal TextRenderMode TextRenderingMode;
		internal GraphicsStateData CurrentState;
		/// <summary>
		/// Holds GraphicsStateData clones pushed by Save; its depth matches the number of unmatched
		/// "q" operators this renderer has written.
		/// </summary>
		private Stack stateStack;
		internal float ScaleX;
		internal float ScaleY;
		internal bool IsInTextObject;
		internal bool IsPathActive;
		internal bool IsRecordPending;
		internal StockObjects StockObjectTable;
		internal PointF CurrentPoint;
		internal EmfGraphics Target;
		private bool viewportApplied;
		internal abstract bool PlayMetafile(Metafile p0);
		static EmfRendererBase()
		{
			TWIP_SCALE = 0.1763888888888889;
		}
		/// <summary>
		/// Objects created by records, keyed by index; AddObject reuses free slots, while SetObject
		/// and RemoveObject work on explicit keys.
		/// </summary>
		internal Dictionary<int, MetaRecordHandler> ObjectTable = new Dictionary<int, MetaRecordHandler>();
		private Point viewportOrigin = Point.Empty;
		private Point windowOrigin = Point.Empty;
		private Size windowExtent = Size.Empty;
		private Size viewportExtent = Size.Empty;
		private Matrix transform = new Matrix();
		private int rop2Mode = 13;
		private Point textOrigin = new Point(0, 0);
		private int polyFillMode = 1;
		private PDFWriter.Graphics.PDFColor fillColor = PDFWriter.Graphics.PDFColor.Black;
		private Color backColor = Color.Transparent;
		private PDFFont font = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular);
		/// <summary>
		/// InitializeDefaults is virtual and is called here, so a subclass override runs before
		/// that subclass's own constructor body has executed.
		/// </summary>
		public EmfRendererBase(EmfGraphics b)
		{
			CurrentPoint = PointF.Empty;
			ScaleX = 1f;
			ScaleY = 1f;
			StockObjectTable = new StockObjects();
			Target = b;
			InitializeDefaults();
		}
		/// <summary>
		/// Puts the mapping values, fill and background colours and the graphics state back to
		/// their starting values and empties the save stack. It does not touch viewportApplied,
		/// Font, ObjectTable or StockObjectTable, so those keep their current values.
		/// </summary>
		protected virtual void InitializeDefaults()
		{
			viewportOrigin = Point.Empty;
			windowOrigin = Point.Empty;
			windowExtent = Size.Empty;
			viewportExtent = Size.Empty;
			sizeFitted = false;
			transform = new Matrix();
			rop2Mode = 13;
			textOrigin = new Point(0, 0);
			polyFillMode = 1;
			baseTransform = null;
			pendingCount = 0;
			fillColor = PDFWriter.Graphics.PDFColor.Black;
			backColor = Color.Transparent;
			TextRenderingMode = TextRenderMode.Fill;
			CurrentState = new GraphicsStateData();
			stateStack = new Stack();
			IsPathActive = false;
			IsRecordPending = false;
			CurrentPoint = PointF.Empty;
		}
		/// <summary>
		/// Origin values are stored on the target graphics as its width and height, so changing
		/// them changes the target.
		/// </summary>
		internal float OriginX {
			get {
				return Target.width;
			}
			set {
				Target.width = value;
			}
		}
		internal float OriginY {
			get {
				return Target.height;
			}
			set {
				Target.height = value;
			}
		}
		internal bool IsBitmapDevice {
			get {
				return Target.embedFont;
			}
		}
		/// <summary>
		/// These properties store their values in fields of CurrentState whose names differ: Pen in
		/// Clip, Brush in Pen, LogFont in Font, Region in Brush, ViewTransform in TextTransform,
		/// TextAlign in PolyFillMode, CharSpacing in TextAlignment and IsPathClosed in
		/// StrokeEnabled. Because CurrentState is cloned by Save and replaced by Restore, these
		/// values follow the save stack.
		/// </summary>
		internal PenObject Pen {
			get {
				return CurrentState.Clip;
			}
			set {
				CurrentState.Clip = value;
			}
		}
		internal BrushObject Brush {
			get {
				return CurrentState.Pen;
			}
			set {
				CurrentState.Pen = value;
			}
		}
		internal LogFont LogFont {
			get {
				return CurrentState.Font;
			}
			set {
				CurrentState.Font = value;
			}
		}
		internal CreateDibPatternBrushRecord Region {
			get {
				return CurrentState.Brush;
			}
			set {
				CurrentState.Brush = value;
			}
		}
		internal Matrix ViewTransform {
			get {
				return CurrentState.TextTransform;
			}
			set {
				CurrentState.TextTransform = value;
			}
		}
		internal int TextAlign {
			get {
				return CurrentState.PolyFillMode;
			}
			set {
				CurrentState.PolyFillMode = value;
			}
		}
		internal int BkMode {
			get {
				return CurrentState.BackgroundMode;
			}
			set {
				CurrentState.BackgroundMode = value;
			}
		}
		internal int MiterLimit {
			get {
				return CurrentState.MiterLimit;
			}
			set {
				CurrentState.MiterLimit = value;
			}
		}
		internal bool IsPathClosed {
			get {
				return CurrentState.StrokeEnabled;
			}
			set {
				CurrentState.StrokeEnabled = value;
			}
		}
		internal int CharSpacing {
			get {
				return CurrentState.TextAlignment;
			}
			set {
				CurrentState.TextAlignment = value;
			}
		}
		/// <summary>
		/// The base class has no active paint objects and never has a pending path; assigning these
		/// properties does nothing here.
		/// </summary>
		internal virtual PaintObject ActiveBrush {
			get {
				return null;
			}
			set {
			}
		}
		internal virtual PaintObject ActivePen {
			get {
				return null;
			}
			set {
			}
		}
		internal virtual bool HasPendingPath {
			get {
				return false;
			}
		}
		/// <summary>
		/// The mapping values below live in plain fields rather than in CurrentState, so Save and
		/// Restore do not change them.
		/// </summary>
		internal Point ViewportOriginPoint {
			get {
				return viewportOrigin;
			}
			set {
				viewportOrigin = value;
			}
		}
		internal Point WindowOriginPoint {
			get {
				return windowOrigin;
			}
			set {
				windowOrigin = value;
			}
		}
		internal Size WindowExtent {
			get {
				return windowExtent;
			}
			set {
				windowExtent = value;
			}
		}
		internal Size ViewportExtent {
			get {
				return viewportExtent;
			}
			set {
				viewportExtent = value;
			}
		}
		internal bool SizeFitted {
			get {
				return sizeFitted;
			}
			set {
				sizeFitted = value;
			}
		}
		internal Matrix Transform {
			get {
				return transform;
			}
			set {
				transform = value;
			}
		}
		internal int Rop2Mode {
			get {
				return rop2Mode;
			}
			set {
				rop2Mode = value;
			}
		}
		internal Point TextOrigin {
			get {
				return textOrigin;
			}
			set {
				textOrigin = value;
			}
		}
		internal int PolyFillMode {
			get {
				return polyFillMode;
			}
			set {
				polyFillMode = value;
			}
		}
		internal Matrix BaseTransform {
			get {
				return baseTransform;
			}
			set {
				baseTransform = value;
			}
		}
		internal int PendingCount {
			get {
				return pendingCount;
			}
			set {
				pendingCount = value;
			}
		}
		internal PDFWriter.Graphics.PDFColor FillColor {
			get {
				return fillColor;
			}
			set {
				// Assigning null stores black, so FillColor never returns null.
				if (value != null) {
					fillColor = value;
				} else {
					fillColor = PDFWriter.Graphics.PDFColor.Black;
				}
			}
		}
		internal Color BackColor {
			get {
				return backColor;
			}
			set {
				backColor = value;
			}
		}
		internal PDFFont Font {
			get {
				return font;
			}
			set {
				font = value;
			}
		}
		internal float InvertY(float y)
		{
			return -1f * y;
		}
		internal void Restore()
		{
			// A Restore with nothing saved is ignored and writes no "Q", which keeps the PDF
			// operators balanced with the stack.
			if (stateStack.Count > 0) {
				((PDFWriter.PdfStreamWriter)ht).WriteLine("Q ");
				hr.à278();
				CurrentState = (GraphicsStateData)stateStack.Pop();
			}
		}
		internal void Save()
		{
			((PDFWriter.PdfStreamWriter)ht).WriteLine("q ");
			hr.à284();
			stateStack.Push(CurrentState.Clone());
		}
		internal void ResetState()
		{
			if (CurrentState != null) {
				CurrentState.ResetState();
			}
		}
		internal void ApplySizeFit()
		{
			// With fitting on, the viewport keeps its width and takes the window's aspect ratio,
			// using integer division: a 200 by 100 window with a viewport 400 wide gives a
			// viewport height of 400 * 100 / 200 = 200.
			if (SizeFitted) {
				if (WindowExtent.Width > 0) {
					if (!ViewportExtent.IsEmpty) {
						int width = ViewportExtent.Width;
						viewportExtent.Width = width;
						viewportExtent.Height = width * WindowExtent.Height / WindowExtent.Width;
					}
				}
			}
		}
		internal void ApplyViewportTransform()
		{
			// The flag makes the origin and scale run at most once per renderer;
			// InitializeDefaults does not clear it, so later extent changes do not emit a second
			// transform.
			if (!viewportApplied) {
				viewportApplied = true;
				Point empty = Point.Empty;
				// Point.IsEmpty is true only when both coordinates are zero. The two origins are
				// negated and summed: a viewport origin of (10, 0) and a window origin of (5, 5)
				// translate by (-15, -5).
				if (!ViewportOriginPoint.IsEmpty) {
					empty.X = -ViewportOriginPoint.X;
					empty.Y = -ViewportOriginPoint.Y;
				}
				if (!WindowOriginPoint.IsEmpty) {
					empty.X = empty.X + -WindowOriginPoint.X;
					empty.Y = empty.Y + -WindowOriginPoint.Y;
				}
				if (!empty.IsEmpty) {
					CurrentState.Transform.Translate(empty.X, empty.Y);
					PDFWriter.Graphics.GraphicsElement.à391(empty.X, empty.Y, ref ht);
				}
				// The scale is applied only when the viewport is non-empty and both window
				// dimensions are positive; a 400 by 200 viewport over a 200 by 100 window scales
				// by (2, 2). It is added to CurrentState.Transform and written to ht.
				if (!ViewportExtent.IsEmpty) {
					if (WindowExtent.Width > 0) {
						if (WindowExtent.Height > 0) {
							float num = (float)ViewportExtent.Width / (float)WindowExtent.Width;
							float num2 = (float)ViewportExtent.Height / (float)WindowExtent.Height;
							CurrentState.Transform.Scale(num, num2);
							PDFWriter.Graphics.GraphicsElement.à392(num, num2, ref ht);
						}
					}
				}
			}
		}
		internal void SetViewportExtent(Size b)
		{
			// Both setters store the new extent before calling ApplySizeFit, which reads both
			// extents, so setting either one refits the viewport height.
			ViewportExtent = b;
			ApplySizeFit();
		}
		internal void SetWindowExtent(Size b)
		{
			WindowExtent = b;
			ApplySizeFit();
		}
		internal virtual void OnBeginRecord()
		{
		}
		internal virtual void OnEndRecord()
		{
		}
		internal virtual bool TryHandleObject(PaintObject b)
		{
			return false;
		}
		internal void AddObject(MetaRecordHandler b)
		{
			// Takes the lowest index below Count that is missing or null: with keys 0, 1 and 3 the
			// object goes into slot 2.
			for (int count = ObjectTable.Count, i = 0; i < count; i++) {
				if (!ObjectTable.ContainsKey(i) || ObjectTable[i] == null) {
					ObjectTable[i] = b;
					return;
				}
			}
			// Reached only when keys 0 to Count-1 are all present and non-null, so key Count
			// cannot already exist and Add cannot throw.
			ObjectTable.Add(ObjectTable.Count, b);
		}
		internal void SetObject(int b, MetaRecordHandler m)
		{
			if (ObjectTable.ContainsKey(b)) {
				ObjectTable[b] = m;
			} else {
				ObjectTable.Add(b, m);
			}
		}
		internal void RemoveObject(int b)
		{
			if (ObjectTable.ContainsKey(b)) {
				ObjectTable.Remove(b);
			}
		}
		internal MetaRecordHandler GetObject(int b)
		{
			if (ObjectTable.ContainsKey(b)) {
				return ObjectTable[b];
			}
			return null;
		}
		/// <summary>
		/// A pen whose colour is Transparent or whose style is PS_NULL counts as no pen, so nothing is stroked.
		/// </summary>
		internal static bool TryStrokeWithPen(ref EmfRendererBase b)
		{
			// Only the low byte of the pen style is compared with the null style; higher bits are
			// ignored.
			if (b.Pen != null && b.Pen.PenColor != Color.Transparent && (b.Pen.PenStyle & 255) != PenStyle.Null) {
				b.Pen.ApplyPen(ref b);
				return true;
			}
			return false;
		}
		internal static bool TryFillWithBrush(ref EmfRendererBase b)
		{
			bool result = false;
			// A pattern brush stored in Region takes precedence over both the ROP2 override and
			// the solid brush.
			if (b.Region != null) {
				b.Region.Apply(ref b);
				return true;
			}
			PDFWriter.Graphics.PDFColor pDFColor = null;
			// ROP2 mode 1 forces black and mode 16 forces white; modes 13 and 11, and any other
			// value, fall through to the current Brush. The method returns false only when no
			// colour was forced and Brush is null.
			if (b.Rop2Mode == 1) {
				pDFColor = PDFWriter.Graphics.PDFColor.Black;
			} else if (b.Rop2Mode != 13 && b.Rop2Mode != 11) {
				if (b.Rop2Mode == 16) {
					pDFColor = PDFWriter.Graphics.PDFColor.White;
				}
			}
			if (pDFColor != null) {
				PDFWriter.Graphics.GraphicsElement.à87(pDFColor, ref b.hr, ref b.ht);
				result = true;
			} else if (b.Brush != null) {
				b.Brush.ApplyBrush(ref b);
				result = true;
			}
			return result;
		}
		internal static void SetGraphicsMode(ref EmfRendererBase b, GraphicsMode m, bool n)
		{
			// The stream is passed on together with the mode and flag; nothing in the renderer's
			// own state changes.
			PDFWriter.Graphics.GraphicsElement.à393((PDFWriter.PdfStreamWriter)b.ht, m, n);
		}
	}
	internal class BrushObject {
		internal int BrushStyle;
		internal Color BrushColor;
		internal int HatchStyle;
		internal BrushObject()
		{
		}
		internal BrushObject(EmfReader b)
		{
			BrushStyle = b.ReadUInt16();
			BrushColor = b.ReadColorRef();
			HatchStyle = b.ReadUInt16();
		}
		internal void ApplyBrush(ref EmfRendererBase b)
		{
			// Style 0 and every style other than 1 set the fill colour from BrushColor; style 1
			// writes nothing, so the previous fill colour stays in effect.
			if (BrushStyle == 0) {
				PDFWriter.Graphics.GraphicsElement.à87(new PDFWriter.Graphics.RGBColor(BrushColor), ref b.hr, ref b.ht);
			} else if (BrushStyle != 1) {
				PDFWriter.Graphics.GraphicsElement.à87(new PDFWriter.Graphics.RGBColor(BrushColor), ref b.hr, ref b.ht);
			}
		}
	}
	internal class PenObject {
		internal int PenStyle;
		internal int PenWidth;
		internal Color PenColor;
		internal PenObject()
		{
		}
		internal PenObject(EmfReader b)
		{
			// Reads a 16-bit style and a 16-bit width, skips one 16-bit value, then reads a 4-byte
			// colour.
			PenStyle = b.ReadWord();
			PenWidth = b.ReadWord();
			b.ReadWord();
			PenColor = b.ReadColorRef();
		}
		internal virtual void ApplyPen(ref EmfRendererBase b)
		{
			// A width of 0 writes nothing. Otherwise the width and colour go through à93, followed
			// by the cap, the join and the miter limit operator "M", in that order.
			if (PenWidth != 0) {
				Graphics.à14 p = b.ht;
				PDFWriter.Graphics.GraphicsElement.à93(PenWidth, new PDFWriter.Graphics.RGBColor(PenColor), ref b.hr, ref p);
				((PDFWriter.PdfStreamWriter)p).WriteLine(GraphicsHelper.GetLineCap(PenStyle));
				((PDFWriter.PdfStreamWriter)p).WriteLine(GraphicsHelper.GetLineJoin(PenStyle));
				((PDFWriter.PdfStreamWriter)p).WriteLine(string.Format("{0} M", b.MiterLimit));
			}
		}
	}
	internal class GraphicsHelper {
		/// <summary>
		/// PDF dash operators, each a dash array followed by a phase of 0.
		/// </summary>
		private static string SolidDash = "[ ] 0 d";
		private static string DashDash = "[ 5 5 ] 0 d";
		private static string DotDash = "[ 1 2 ] 0 d";
		private static string DashDotDash = "[ 5 2 1 2 ] 0 d";
		private static string DashDotDotDash = "[ 5 2 1 2 1 2 ] 0 d";
		private static float PI = 3.14159274f;
		internal static string GetDashPattern(int penStyle, int[] style)
		{
			// Only the low byte of the pen style chooses the pattern; the cap and join bits above
			// it do not change the result.
			switch (penStyle & 255) {
			case 0:
				return SolidDash;
			case 1:
				return DashDash;
			case 2:
				return DotDash;
			case 3:
				return DashDotDash;
			case 4:
				return DashDotDotDash;
			case 6:
				// Style 6 yields null rather than an operator, so callers must check for null
				// before writing the result.
				return null;
			case 5:
				return SolidDash;
			case 7:
				// Style 7 builds the dash array from the supplied lengths: {3, 1} gives "[3 1 ] 0
				// d". A null or empty array falls back to solid.
				if (style != null && style.Length != 0) {
					StringBuilder stringBuilder = new StringBuilder();
					for (int i = 0; i < style.Length; i++) {
						stringBuilder.Append(style[i] + " ");
					}
					return string.Format("[{0}] 0 d", stringBuilder.ToString());
				}
				return SolidDash;
			default:
				return SolidDash;
			}
		}
		internal static string GetLineJoin(int b)
		{
			// Mask 0xF000 picks the join bits: 0 and any unlisted value give round ("1 j"), 4096
			// gives bevel ("2 j") and 8192 gives miter ("0 j").
			int num = b & 61440;
			switch (num) {
			case 0:
				return "1 j";
			case 4096:
				return "2 j";
			}
			if (num == 8192) {
				return "0 j";
			}
			return "1 j";
		}
		internal static string GetLineCap(int b)
		{
			// Mask 0x0F00 picks the cap bits: 0 and any unlisted value give round ("1 J"), 256
			// gives square ("2 J") and 512 gives butt ("0 J").
			int num = b & 3840;
			switch (num) {
			case 0:
				return "1 J";
			case 256:
				return "2 J";
			}
			if (num == 512) {
				return "0 J";
			}
			return "1 J";
		}
		internal static GraphicsMode EnsureAdvancedMode(int b, GraphicsMode m)
		{
			// When the first argument is 1, the evenodd flag is added to the mode; any other value
			// returns the mode unchanged.
			if (b == 1) {
				if ((m & GraphicsMode.evenodd) != GraphicsMode.evenodd) {
					m |= GraphicsMode.evenodd;
				}
			}
			return m;
		}
		internal static string FormatMatrix(float[] m)
		{
			// Returns a PDF "cm" operator only for exactly six values, each formatted by
			// PdfNumberFormat; null or any other length yields an empty string.
			if (m != null) {
				if (m.Length == 6) {
					return string.Format("{0} {1} {2} {3} {4} {5} cm", new object[]
					{
						solroRio.PDFWriter.PdfNumberFormat.Format(m[0], true),
						solroRio.PDFWriter.PdfNumberFormat.Format(m[1], true),
						solroRio.PDFWriter.PdfNumberFormat.Format(m[2], true),
						solroRio.PDFWriter.PdfNumberFormat.Format(m[3], true),
						solroRio.PDFWriter.PdfNumberFormat.Format(m[4], true),
						solroRio.PDFWriter.PdfNumberFormat.Format(m[5], true)
					});
				}
			}
			return string.Empty;
		}
		internal static float[][] BuildArcCurves(float x1, float y1, float x2, float y2, float startAng, float extent)
		{
			// The corners are normalised so that x1 is the smaller x and y1 the larger y; this
			// makes the vertical half-size below zero or negative, and the y terms add the sine
			// where they appear to subtract it.
			float minX = Math.Min(x1, x2);
			float maxY = Math.Max(y1, y2);
			x2 = Math.Max(x1, x2);
			y2 = Math.Min(y1, y2);
			x1 = minX;
			y1 = maxY;
			float num;
			int num2;
			// The sweep is split into equal segments of at most 90 degrees: 270 gives 3 segments
			// of 90, and 100 gives ceil(1.11) = 2 segments of 50.
			if (Math.Abs(extent) <= 90f) {
				num = extent;
				num2 = 1;
			} else {
				num2 = (int)Math.Ceiling((double)(Math.Abs(extent) / 90f));
				num = extent / (float)num2;
			}
			float num3 = (x1 + x2) / 2f;
			float num4 = (y1 + y2) / 2f;
			float num5 = (x2 - x1) / 2f;
			float num6 = (y2 - y1) / 2f;
			// The half-angle of a segment in radians gives the control-point distance 4/3 * (1 -
			// cos) / sin; for a 90 degree segment this is about 0.5523 of the radius.
			float num7 = num * PI / 360f;
			float num8 = (float)Math.Abs(1.3333333730697632 * (1.0 - Math.Cos((double)num7)) / Math.Sin((double)num7));
			float[][] array = new float[num2][];
			float num9;
			float num10;
			float pg;
			float pg2;
			for (int i = 0; i < num2; i++) {
				num9 = (startAng + (float)i * num) * PI / 180f;
				float num12 = (startAng + (float)(i + 1) * num) * PI / 180f;
				pg = (float)Math.Cos((double)num9);
				pg2 = (float)Math.Cos((double)num12);
				num10 = (float)Math.Sin((double)num9);
				float num13 = (float)Math.Sin((double)num12);
				// Each segment holds start point, two control points and end point (8 floats). A
				// negative sweep flips the sign of the tangent terms, so the control points follow
				// the arc clockwise.
				if (num > 0f) {
					array[i] = new float[]
					{
						num3 + num5 * pg,
						num4 - num6 * num10,
						num3 + num5 * (pg - num8 * num10),
						num4 - num6 * (num10 + num8 * pg),
						num3 + num5 * (pg2 + num8 * num13),
						num4 - num6 * (num13 - num8 * pg2),
						num3 + num5 * pg2,
						num4 - num6 * num13
					};
				} else {
					array[i] = new float[]
					{
						num3 + num5 * pg,
						num4 - num6 * num10,
						num3 + num5 * (pg + num8 * num10),
						num4 - num6 * (num10 - num8 * pg),
						num3 + num5 * (pg2 - num8 * num13),
						num4 - num6 * (num13 + num8 * pg2),
						num3 + num5 * pg2,
						num4 - num6 * num13
					};
				}
			}
			return array;
		}
		internal static float GetAngle(float centerX, float centerY, float arcX, float arcY)
		{
			// Atan2 gives -180..180 degrees; negative results are shifted by a full turn so the
			// angle lies in [0, 360). A point directly left of the centre gives 180.
			double num = Math.Atan2((double)(arcY - centerY), (double)(arcX - centerX));
			if (num < 0.0) {
				num += 6.2831853071795862;
			}
			return (float)(num / 3.1415926535897931 * 180.0);
		}
		internal static void DrawArc(ref EmfGraphics b, RectangleF m, float n, float x, AnchorPosition y)
		{
			// Bottom and Top are passed to BuildArcCurves as the two y values, and every y written
			// to the stream goes through InvertY, which negates it.
			float left = m.Left;
			float bottom = m.Bottom;
			float right = m.Right;
			float top = m.Top;
			float num = (left + right) / 2f;
			float num2 = (bottom + top) / 2f;
			// An ellipse is always drawn here as a full 360 degree arc, and the caller's start and
			// sweep angles are ignored.
			if (y == AnchorPosition.Ellipse) {
				n = 0f;
				x = 360f;
			}
			Graphics.à14 pDF = b.content;
			float[][] array = BuildArcCurves(left, bottom, right, top, n, x);
			if (array != null) {
				if (array.Length >= 1) {
					float[] array2 = array[0];
					float x2;
					float y2;
					// A pie path starts at the centre and draws a line to the arc start, so the
					// closing line back to (x2, y2) ends at the centre. Every other anchor starts
					// on the arc itself.
					if (y == AnchorPosition.Pie) {
						PDFWriter.Graphics.GraphicsElement.à17((PDFWriter.PdfStreamWriter)b.content, num, b.InvertY(num2));
						PDFWriter.Graphics.GraphicsElement.à18((PDFWriter.PdfStreamWriter)pDF, array2[0], b.InvertY(array2[1]));
						x2 = num;
						y2 = num2;
					} else {
						PDFWriter.Graphics.GraphicsElement.à17((PDFWriter.PdfStreamWriter)pDF, array2[0], b.InvertY(array2[1]));
						x2 = array2[0];
						y2 = array2[1];
					}
					int num3 = array.Length;
					for (int i = 0; i < num3; i++) {
						array2 = array[i];
						PDFWriter.Graphics.GraphicsElement.à19((PDFWriter.PdfStreamWriter)pDF, array2[2], b.InvertY(array2[3]), array2[4], b.InvertY(array2[5]), array2[6], b.InvertY(array2[7]));
					}
					// Only pie and chord paths are closed back to their first point. An
					// open arc ends at the last curve point.
					if (y == AnchorPosition.Pie || y == AnchorPosition.Chord) {
						PDFWriter.Graphics.GraphicsElement.à18((PDFWriter.PdfStreamWriter)b.content, x2, b.InvertY(y2));
					}
				}
			}
		}
		internal static void DrawArcByPoints(ref EmfGraphics b, RectangleF m, Point n, Point x, AnchorPosition y)
		{
			float left = m.Left;
			float bottom = m.Bottom;
			float right = m.Right;
			float top = m.Top;
			float num = (left + right) / 2f;
			float num2 = (bottom + top) / 2f;
			float num3;
			float num4;
			if (y == AnchorPosition.Ellipse) {
				num3 = 0f;
				num4 = 360f;
			} else {
				// The sweep runs from the start point's angle to the end point's angle and is
				// always positive: start 300 and end 30 give -270, then 90. Equal angles give a
				// full 360 degree turn.
				num3 = GetAngle(num, num2, (float)n.X, (float)n.Y);
				num4 = GetAngle(num, num2, (float)x.X, (float)x.Y);
				num4 -= num3;
				if (num4 <= 0f) {
					num4 += 360f;
				}
			}
			DrawArc(ref b, m, num3, num4, y);
		}
	}
	internal class StockObjectId
	{
		/// <summary>
		/// Each stock object id has the high bit set with a small index in the low bits; the index
		/// counts up from 0 to 19 with 9 skipped.
		/// </summary>
		internal const uint WHITE_BRUSH = 2147483648u;
		internal const uint LTGRAY_BRUSH = 2147483649u;
		internal const uint GRAY_BRUSH = 2147483650u;
		internal const uint DKGRAY_BRUSH = 2147483651u;
		internal const uint BLACK_BRUSH = 2147483652u;
		internal const uint NULL_BRUSH = 2147483653u;
		internal const uint WHITE_PEN = 2147483654u;
		internal const uint BLACK_PEN = 2147483655u;
		internal const uint NULL_PEN = 2147483656u;
		internal const uint OEM_FIXED_FONT = 2147483658u;
		internal const uint ANSI_FIXED_FONT = 2147483659u;
		internal const uint ANSI_VAR_FONT = 2147483660u;
		internal const uint SYSTEM_FONT = 2147483661u;
		internal const uint DEVICE_DEFAULT_FONT = 2147483662u;
		internal const uint DEFAULT_PALETTE = 2147483663u;
		internal const uint SYSTEM_FIXED_FONT = 2147483664u;
		internal const uint DEFAULT_GUI_FONT = 2147483665u;
		internal const uint DC_BRUSH = 2147483666u;
		internal const uint DC_PEN = 2147483667u;
	}
}
