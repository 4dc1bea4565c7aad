/*
 * Reads metafile record bytes from unmanaged memory, parses the EMF header record, turns a
 * text-output run into PDF text operators, and builds PDF dash, join, cap, matrix and arc-curve
 * operators. UnmanagedByteReader is loaded with a record pointer and size, then consumed byte by
 * byte by record parsers, and EmfHeaderRecord pulls its fields through it in file order.
 * TextRun.Draw and the GraphicsOperators helpers write directly into the content stream held by
 * the render context or graphics object, passing y values through Negate or InvertY.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace solroRio.PDFWriter.Emf
{
	#region Record Reader classes
	/// <summary>
	/// Reads metafile record data from an unmanaged buffer.
	/// </summary>
	internal unsafe class UnmanagedByteReader : EmfReader
	{
		/// <summary>
		/// Pointer given by Load. The reader never copies or frees this memory, so reads are only
		/// meaningful while the caller keeps it alive.
		/// </summary>
		private byte* buffer;

		private int length;

		/// <summary>
		/// Index of the last byte read. A value of -1 means nothing has been read yet, so the next
		/// ReadByte returns index 0.
		/// </summary>
		private int position;

		internal UnmanagedByteReader()
		{
		}

		/// <summary>
		/// Associates an unmanaged record buffer and its length with the reader.
		/// </summary>
		/// <param name="data">Unmanaged pointer to the record data.</param>
		/// <param name="size">Length of the record data in bytes.</param>
		internal unsafe override void Load(byte* data, int size)
		{
			this.buffer = data;
			this.length = size;
			this.position = -1;
		}

		internal override int GetPosition()
		{
			return this.position;
		}

		internal override void SetPosition(int value)
		{
			this.position = value;
		}

		internal override int GetLength()
		{
			return this.length;
		}

		internal override byte[] ReadRemainingBytes()
		{
			// Counts the bytes after the current position. With length 10 and position 3 (four
			// bytes read), count is 6. When nothing is left, this returns null, not an empty
			// array.
			int count = this.length - this.position - 1;
			if (count < 1)
			{
				return null;
			}
			byte[] bytes = new byte[count];
			for (int index = 0; index < count; index++)
			{
				bytes[index] = (byte) this.ReadByte();
			}
			return bytes;
		}

		internal override unsafe int ReadByte()
		{
			// The check looks at the byte after position and returns -1 at the end without moving,
			// so repeated reads past the end keep returning -1.
			if (this.position + 1 >= this.length)
			{
				return -1;
			}
			this.position++;
			return this.buffer[this.position];
		}

		internal override byte[] ReadBytes(int count)
		{
			byte[] bytes = new byte[count];
			for (int index = 0; index < count; index++)
			{
				bytes[index] = (byte) this.ReadByte();
			}
			return bytes;
		}

		internal override void ReadBytesInto(byte[] target, int offset, int count)
		{
			// Does nothing when target is null or the range would run past its end. No exception
			// is raised and the position does not move.
			if (target == null || offset + count > target.Length)
			{
				return;
			}
			for (int index = offset; index < offset + count; index++)
			{
				target[index] = (byte) this.ReadByte();
			}
		}

		internal override void Skip(int count)
		{
			// Moves position forward with no bounds check. Later ReadByte calls return -1 once
			// position has reached the last byte or beyond.
			this.position += count;
		}
	}
	#endregion

	#region EMF header Record classes

	/// <summary>
	/// Represents the bytes read for an EMF Header. This raw data can be interpreted into usable data,
	/// such as frame dimensions.
	/// </summary>
	internal class EmfHeaderRecord
	{
		internal Rectangle bounds;

		internal Rectangle frameRectangle;

		internal string signature;

		internal int majorVersion;

		internal int minorVersion;

		internal int byteCount;

		internal int recordCount;

		internal int handleCount;

		internal string description;

		internal int paletteEntryCount;

		internal Size deviceSize;

		internal Size millimeterSize;

		internal Size micrometerSize;

		internal bool hasOpenGlSupport;

		internal static Size DefaultReferenceSize = new Size(320, 240);

		/// <summary>
		/// Initializes the variables with the provided data.
		/// </summary>
		/// <param name="reader">A reader filled with bytes from a provided EMF.</param>
		internal EmfHeaderRecord(EmfReader reader)
		{
			int recordSize;
			// The leading record type value is read and discarded. The record size that follows
			// bounds the final skip at the end of the constructor.
			reader.ReadUInt32();
			recordSize = reader.ReadUInt32AsInt();
			this.bounds = reader.ReadRectangle();
			this.frameRectangle = reader.ReadRectangle();
			// The next four bytes become signature through Helper.à134.
			this.signature = Helper.à134(reader.ReadBytes(4));
			int version = reader.ReadUInt32AsInt();
			// The high 16 bits give the major version and the low 16 bits the minor version, so
			// 0x00010000 yields major 1, minor 0.
			this.majorVersion = version >> 16;
			this.minorVersion = version & 65535;
			this.byteCount = reader.ReadUInt32AsInt();
			this.recordCount = reader.ReadUInt32AsInt();
			this.handleCount = reader.ReadUInt16AsInt();
			// A 16-bit field after the handle count is read only so the reader stays aligned with
			// the following fields.
			reader.ReadUInt16AsInt();
			int descriptionLength = reader.ReadUInt32AsInt();
			int descriptionOffset = reader.ReadUInt32AsInt();
			this.paletteEntryCount = reader.ReadUInt32AsInt();
			this.deviceSize = reader.ReadSize();
			this.millimeterSize = reader.ReadSize();
			// This is the sum of every field read so far: 4+4+16+16+4+4+4+4+2+2+4+4+4+8+8 = 88
			// bytes.
			int bytesRead = 88;
			// The description offset shows which optional fields come before it. Past 88, the code
			// reads 12 more bytes, and the third value sets hasOpenGlSupport. Past 100, it reads
			// another 8-byte micrometer size. Headers with smaller offsets leave these fields at
			// their defaults.
			if (descriptionOffset > 88)
			{
				reader.ReadUInt32AsInt();
				reader.ReadUInt32AsInt();
				this.hasOpenGlSupport = reader.ReadUInt32AsInt() != 0;
				bytesRead += 12;
				if (descriptionOffset > 100)
				{
					this.micrometerSize = reader.ReadSize();
					bytesRead += 8;
				}
			}
			// Any gap before the description is skipped. For example, offset 120 after reading 108
			// bytes skips 12.
			if (bytesRead < descriptionOffset)
			{
				reader.Skip(descriptionOffset - bytesRead);
				bytesRead = descriptionOffset;
			}
			this.description = reader.ReadString(descriptionLength, true);
			// descriptionLength counts two-byte characters, hence the doubling. For example, 20
			// characters advance bytesRead by 40.
			bytesRead += descriptionLength * 2;
			// Trailing bytes up to the declared record size are skipped so the reader ends at the
			// record's end. For example, offset 108 plus 20 characters gives 148, and a record
			// size of 152 skips 4.
			if (bytesRead < recordSize)
			{
				reader.Skip(recordSize - bytesRead);
			}
		}
	}
	#endregion

	#region Text output classes

	internal class TextRun
	{

		internal Point location;

		internal string text;

		/// <summary>
		/// Bit flags read by Draw: 2 paints a background box, 128 marks right-to-left text, and 16
		/// treats the text as glyph indices and cancels right-to-left.
		/// </summary>
		internal int options;

		internal Rectangle bounds;

		internal int[] characterAdvances;

		internal TextRun()
		{
		}

		/// <summary>
		/// Writes the run as one q…Q block containing BT/ET. It picks the font, measures the run,
		/// optionally paints its background, orders or maps the characters, offsets the start by
		/// the alignment bits from context.SaveDepth(), and emits Td and Tj. Empty text or no
		/// usable font writes nothing.
		/// </summary>
		internal void Draw(ref EmfRenderContext context)
		{
			solroRio.PDFWriter.Graphics.à14 stream = context.contentStream;
			if (this.text == null || this.text.Length == 0)
			{
				return;
			}
			string output = this.text;
			solroRio.PDFWriter.Graphics.GraphicsState state = context.pageWriter.à113;
			// The LogFont from TextFormat is applied first so state.Font reflects it. When state
			// has no font, the context font is used instead.
			if (context.TextFormat() != null)
			{
				context.TextFormat().ApplyFont(ref context);
			}
			solroRio.PDFWriter.Graphics.PDFFont font = (state.Font != null) ? state.Font : context.Font();
			if (font == null)
			{
				return;
			}
			bool rightToLeft = false;
			float ascent = 0f;
			float descent = 0f;
			float height = 0f;
			float width = 0f;
			// Metrics stay zero when the size state.k is not positive. That turns off the
			// background box and every alignment offset below.
			if (state.k > 0f && font != null)
			{
				ascent = font.GetAscent(state.k);
				descent = font.GetDescent(state.k);
				height = font.Height(state.k);
				width = font.GetTextWidth(this.text, state.k);
			}
			if (height > 0f && (this.options & 2) == 2)
			{
				solroRio.PDFWriter.Graphics.PDFColor previousColor = state.j;
				// Painting the box changes the fill color, so the earlier color is written back to
				// the stream and stored in state.j again afterwards.
				solroRio.PDFWriter.Graphics.GraphicsElement.à117((float) this.location.X, (float) this.location.Y, width, height, new solroRio.PDFWriter.Graphics.RGBColor(context.BackColor()), ref context.pageWriter, ref context.contentStream);
				if (previousColor != null)
				{
					previousColor.à119(ref stream, false);
					state.j = previousColor;
				}
			}
			if ((this.options & 128) == 128)
			{
				rightToLeft = true;
			}
			if ((this.options & 16) == 16)
			{
				rightToLeft = false;
				// Glyph-index runs are mapped back to text by the font and are never reversed,
				// even if bit 128 is also set.
				output = font.GlyphIndexToText(output);
			}
			if (rightToLeft)
			{
				output = solroRio.PDFWriter.Graphics.GraphicsElement.à120(ref output);
				output = solroRio.PDFWriter.Graphics.GraphicsElement.à121(ref output);
			}
			// The font receives the final string, so à122 sees exactly the characters that Tj will
			// show.
			font.à122(output);
			// The q here pairs with the closing Q, so the fill color and any rotation cm stay
			// local to this run.
			stream.à123("q ");
			context.FillColor().à119(ref stream, false);
			float offsetX = 0f;
			float offsetY = 0f;
			float x = (float) this.location.X;
			float y = (float) this.location.Y;
			// Vertical alignment: unless bits 8 and 16 are both set, offsetY gains the ascent when
			// bit 8 is clear and loses the descent when bit 8 is set. For example, ascent 9 with
			// bit 8 clear gives offsetY 9.
			if ((context.SaveDepth() & 24) != 24)
			{
				if ((context.SaveDepth() & 8) == 0)
				{
					offsetY = offsetY + ascent;
				}
				else if ((context.SaveDepth() & 8) == 8)
				{
					offsetY = offsetY - descent;
				}
			}
			// Horizontal alignment: bits 2 and 4 together center the run with an offset of
			// -width/2, and bit 2 alone shifts it by -width. With width 40 at x 100, centering
			// starts the text at 80.
			if ((context.SaveDepth() & 6) != 0)
			{
				if ((context.SaveDepth() & 6) == 6)
				{
					offsetX = offsetX - (width / 2f);
				}
				else if ((context.SaveDepth() & 2) == 2)
				{
					offsetX = offsetX - width;
				}
			}
			// Bit 1 makes location relative to context.currentPoint and moves currentPoint to the
			// end of the run, so consecutive runs follow each other. For example, current point
			// 50, location 0, width 30 and no offset leave currentPoint.X at 80.
			if ((context.SaveDepth() & 1) == 1)
			{
				x = x + context.currentPoint.X;
				y = y + context.currentPoint.Y;
				context.currentPoint.X = x + offsetX + width;
				context.currentPoint.Y = y;
			}
			// y is negated only after the current-point update, so currentPoint keeps record
			// coordinates.
			y = context.Negate(y);
			// Orientation is in tenths of a degree: 900 gives 90°, about 1.5708 radians. The cm
			// rotates about (x, y), so Td then carries only the alignment offsets. Without
			// rotation, the offsets are added to the position instead.
			if (context.TextFormat() != null && context.TextFormat().Orientation != 0)
			{
				float angle = (float) context.TextFormat().Orientation * 0.1f * 0.017453292f;
				float sine = (float) Math.Sin((double) angle);
				float cosine = (float) Math.Cos((double) angle);
				stream.à123(string.Format("{0} {1} {2} {0} {3} {4} cm", new object[] { solroRio.PDFWriter.à7.à8(cosine, false), solroRio.PDFWriter.à7.à8(sine, false), solroRio.PDFWriter.à7.à8(-sine, false), solroRio.PDFWriter.à7.à8(x, false), solroRio.PDFWriter.à7.à8(y, false) }));
			}
			else
			{
				offsetX = offsetX + x;
				offsetY = offsetY + y;
			}
			stream.à123("BT");
			stream.à123(string.Format("{0} {1} Td", solroRio.PDFWriter.à7.à8(offsetX, false), solroRio.PDFWriter.à7.à8(offsetY, false)));
			// Stroke and Both render modes set their text rendering through à129 inside the BT
			// block, before Tj.
			if (context.textRenderMode == solroRio.PDFWriter.Graphics.TextRenderMode.Stroke)
			{
				solroRio.PDFWriter.Graphics.GraphicsElement.à129(0f, 0f, solroRio.PDFWriter.Graphics.TextRenderMode.Stroke, ref context.pageWriter, ref context.contentStream);
			}
			else if (context.textRenderMode == solroRio.PDFWriter.Graphics.TextRenderMode.Both)
			{
				solroRio.PDFWriter.Graphics.GraphicsElement.à129(0f, 0f, solroRio.PDFWriter.Graphics.TextRenderMode.Both, ref context.pageWriter, ref context.contentStream);
			}
			stream.à123(string.Format("{0} Tj", font.à131(output)));
			stream.à123("ET Q ");
		}
	}
	#endregion

	/// <summary>
	/// Builds PDF operator strings for pen dashes, joins, caps and matrices, and draws elliptical
	/// arcs as chains of cubic Bézier segments through EmfGraphics.
	/// </summary>
	internal class GraphicsOperators
	{

		private static string solidPattern;

		private static string dashPattern;

		private static string dotPattern;

		private static string dashDotPattern;

		private static string dashDotDotPattern;

		private static float pi;

		static GraphicsOperators()
		{
			GraphicsOperators.solidPattern = "[ ] 0 d";
			GraphicsOperators.dashPattern = "[ 5 5 ] 0 d";
			GraphicsOperators.dotPattern = "[ 1 2 ] 0 d";
			GraphicsOperators.dashDotPattern = "[ 5 2 1 2 ] 0 d";
			GraphicsOperators.dashDotDotPattern = "[ 5 2 1 2 1 2 ] 0 d";
			GraphicsOperators.pi = 3.1415927f;
		}

		/// <summary>
		/// The low byte of the pen style picks the pattern. Styles 0 and 5 give solid, 1 to 4 give
		/// fixed dash arrays, and 6 returns null. Style 7 builds the array from dashes, so {3, 1}
		/// becomes "[3 1 ] 0 d". An empty custom list and any unknown style fall back to solid.
		/// </summary>
		internal static string GetDashOperator(int style, int[] dashes)
		{
			switch (style & 255)
			{
				case 0:
				{
					return GraphicsOperators.solidPattern;
				}
				case 1:
				{
					return GraphicsOperators.dashPattern;
				}
				case 2:
				{
					return GraphicsOperators.dotPattern;
				}
				case 3:
				{
					return GraphicsOperators.dashDotPattern;
				}
				case 4:
				{
					return GraphicsOperators.dashDotDotPattern;
				}
				case 5:
				{
					return GraphicsOperators.solidPattern;
				}
				case 6:
				{
					return null;
				}
				case 7:
				{
					if (dashes != null && dashes.Length > 0)
					{
						System.Text.StringBuilder builder = new System.Text.StringBuilder();
						for (int index = 0; index < dashes.Length; index++)
						{
							builder.Append(string.Concat(dashes[index].ToString(), " "));
						}
						return string.Format("[{0}] 0 d", builder.ToString());
					}
					return GraphicsOperators.solidPattern;
				}
				default:
				{
					return GraphicsOperators.solidPattern;
				}
			}
		}

		/// <summary>
		/// Bits 0xF000 hold the join: 0x1000 maps to the PDF bevel join (2 j), 0x2000 to miter (0
		/// j), and 0 or any other value to round (1 j).
		/// </summary>
		internal static string GetLineJoinOperator(int style)
		{
			int join = style & 61440;
			if (join == 0)
			{
				return "1 j";
			}
			if (join == 4096)
			{
				return "2 j";
			}
			if (join == 8192)
			{
				return "0 j";
			}
			return "1 j";
		}

		/// <summary>
		/// Bits 0x0F00 hold the end cap: 0x100 maps to the PDF projecting square cap (2 J), 0x200
		/// to butt (0 J), and 0 or any other value to round (1 J).
		/// </summary>
		internal static string GetLineCapOperator(int style)
		{
			int cap = style & 3840;
			if (cap == 0)
			{
				return "1 J";
			}
			if (cap == 256)
			{
				return "2 J";
			}
			if (cap == 512)
			{
				return "0 J";
			}
			return "1 J";
		}

		/// <summary>
		/// Adds flag 8 only when value is 1; other values return mode unchanged.
		/// </summary>
		internal static GraphicsMode WithRenderFlag(int value, GraphicsMode mode)
		{
			if (value == 1)
			{
				if (((int) mode & 8) != 8)
				{
					mode = mode | (GraphicsMode) 8;
				}
			}
			return mode;
		}

		internal static string FormatMatrix(float[] elements)
		{
			// The six elements are written as a PDF cm operator in array order. Any array not
			// exactly six long yields an empty string rather than a partial operator.
			if (elements == null || elements.Length != 6)
			{
				return string.Empty;
			}
			return string.Format("{0} {1} {2} {3} {4} {5} cm", new object[] { solroRio.PDFWriter.à7.à8(elements[0], true), solroRio.PDFWriter.à7.à8(elements[1], true), solroRio.PDFWriter.à7.à8(elements[2], true), solroRio.PDFWriter.à7.à8(elements[3], true), solroRio.PDFWriter.à7.à8(elements[4], true), solroRio.PDFWriter.à7.à8(elements[5], true) });
		}

		/// <summary>
		/// Returns one eight-float array per segment: start point, two control points and end
		/// point. Each point is x = centerX + radiusX·cos and y = centerY − radiusY·sin of its
		/// angle.
		/// </summary>
		internal static float[][] GetArcBezierCurves(float left, float bottom, float right, float top, float startAngle, float sweepAngle)
		{
			left = Math.Min(left, right);
			bottom = Math.Max(bottom, top);
			right = Math.Max(left, right);
			top = Math.Min(bottom, top);
			float segmentSweep;
			int segmentCount;
			// Segments never exceed 90°, which keeps the cubic approximation close. A 270° sweep
			// becomes three 90° segments, and 100° becomes two of 50°.
			if (Math.Abs(sweepAngle) <= 90f)
			{
				segmentSweep = sweepAngle;
				segmentCount = 1;
			}
			else
			{
				segmentCount = (int) Math.Ceiling((double) (Math.Abs(sweepAngle) / 90f));
				segmentSweep = sweepAngle / (float) segmentCount;
			}
			float centerX = (left + right) / 2f;
			float centerY = (bottom + top) / 2f;
			float radiusX = (right - left) / 2f;
			float radiusY = (top - bottom) / 2f;
			// halfSweep is half the segment angle in radians. kappa = 4/3·(1−cos h)/sin h is the
			// control-arm length as a fraction of the radius, about 0.5523 for a 90° segment.
			float halfSweep = segmentSweep * GraphicsOperators.pi / 360f;
			float kappa = (float) Math.Abs((double) (1.33333337f * (1d - Math.Cos((double) halfSweep))) / Math.Sin((double) halfSweep));
			float[][] curves = new float[segmentCount][];
			for (int index = 0; index < segmentCount; index++)
			{
				float startRadians = (startAngle + index * segmentSweep) * GraphicsOperators.pi / 180f;
				float endRadians = (startAngle + (index + 1) * segmentSweep) * GraphicsOperators.pi / 180f;
				float startCos = (float) Math.Cos((double) startRadians);
				float endCos = (float) Math.Cos((double) endRadians);
				float startSin = (float) Math.Sin((double) startRadians);
				float endSin = (float) Math.Sin((double) endRadians);
				// kappa is always non-negative, so the tangent terms switch sign for negative
				// sweeps to keep the control points pointing along the direction of travel.
				if (segmentSweep > 0f)
				{
					curves[index] = new float[] { centerX + radiusX * startCos, centerY - radiusY * startSin, centerX + radiusX * (startCos - kappa * startSin), centerY - radiusY * (startSin + kappa * startCos), centerX + radiusX * (endCos + kappa * endSin), centerY - radiusY * (endSin - kappa * endCos), centerX + radiusX * endCos, centerY - radiusY * endSin };
				}
				else
				{
					curves[index] = new float[] { centerX + radiusX * startCos, centerY - radiusY * startSin, centerX + radiusX * (startCos + kappa * startSin), centerY - radiusY * (startSin - kappa * startCos), centerX + radiusX * (endCos - kappa * endSin), centerY - radiusY * (endSin + kappa * endCos), centerX + radiusX * endCos, centerY - radiusY * endSin };
				}
			}
			return curves;
		}

		/// <summary>
		/// Converts atan2 to degrees in [0, 360). A point 10 units along +x from the center gives
		/// 0, and one 10 units along +y gives 90.
		/// </summary>
		internal static float GetAngle(float centerX, float centerY, float x, float y)
		{
			double angle = Math.Atan2((double) (y - centerY), (double) (x - centerX));
			if (angle < 0d)
			{
				angle = angle + 6.283185307179586;
			}
			return (float) (angle / 3.141592653589793 * 180d);
		}

		/// <summary>
		/// Emits the path for an arc with every y passed through graphics.InvertY. Kind da.b forces
		/// a full 0 to 360° ellipse. Kind da.c starts at the center and returns there, and kind
		/// da.d ends with à18 back to the arc's first point.
		/// </summary>
		internal static void DrawArc(ref EmfGraphics graphics, RectangleF bounds, float startAngle, float sweepAngle, da kind)
		{
			float left = bounds.Left;
			float bottom = bounds.Bottom;
			float right = bounds.Right;
			float top = bounds.Top;
			float centerX = (left + right) / 2f;
			float centerY = (bottom + top) / 2f;
			if (kind == da.b)
			{
				startAngle = 0f;
				sweepAngle = 360f;
			}
			solroRio.PDFWriter.Graphics.à14 stream = graphics.à15;
			float[][] curves = GraphicsOperators.GetArcBezierCurves(left, bottom, right, top, startAngle, sweepAngle);
			if (curves == null || curves.Length < 1)
			{
				return;
			}
			float[] curve = curves[0];
			float closeX;
			float closeY;
			// For da.c, the path opens with à17 at the center and à18 to the first arc point, so
			// the closing à18 returns to the center. Other kinds open with à17 at the arc's first
			// point.
			if (kind == da.c)
			{
				solroRio.PDFWriter.Graphics.GraphicsElement.à17(graphics.à15, centerX, graphics.InvertY(centerY));
				solroRio.PDFWriter.Graphics.GraphicsElement.à18(stream, curve[0], graphics.InvertY(curve[1]));
				closeX = centerX;
				closeY = centerY;
			}
			else
			{
				solroRio.PDFWriter.Graphics.GraphicsElement.à17(stream, curve[0], graphics.InvertY(curve[1]));
				closeX = curve[0];
				closeY = curve[1];
			}
			int count = curves.Length;
			// Each segment contributes its two control points and end point. Its start equals the
			// previous segment's end, so only the first start point is written.
			for (int index = 0; index < count; index++)
			{
				curve = curves[index];
				solroRio.PDFWriter.Graphics.GraphicsElement.à19(stream, curve[2], graphics.InvertY(curve[3]), curve[4], graphics.InvertY(curve[5]), curve[6], graphics.InvertY(curve[7]));
			}
			if (kind == da.c || kind == da.d)
			{
				solroRio.PDFWriter.Graphics.GraphicsElement.à18(graphics.à15, closeX, graphics.InvertY(closeY));
			}
		}

		/// <summary>
		/// Turns two boundary points into angles about the box center and sweeps from start to end
		/// in increasing angle. For example, start 350° and end 10° give -340, which wraps to 20.
		/// Equal angles give 0, which wraps to a full 360° sweep.
		/// </summary>
		internal static void DrawArcBetween(ref EmfGraphics graphics, RectangleF bounds, Point start, Point end, da kind)
		{
			float left = bounds.Left;
			float bottom = bounds.Bottom;
			float right = bounds.Right;
			float top = bounds.Top;
			float centerX = (left + right) / 2f;
			float centerY = (bottom + top) / 2f;
			float startAngle;
			float sweepAngle;
			if (kind == da.b)
			{
				startAngle = 0f;
				sweepAngle = 360f;
			}
			else
			{
				startAngle = GraphicsOperators.GetAngle(centerX, centerY, (float) start.X, (float) start.Y);
				sweepAngle = GraphicsOperators.GetAngle(centerX, centerY, (float) end.X, (float) end.Y);
				sweepAngle = sweepAngle - startAngle;
				if (sweepAngle <= 0f)
				{
					sweepAngle = sweepAngle + 360f;
				}
			}
			GraphicsOperators.DrawArc(ref graphics, bounds, startAngle, sweepAngle, kind);
		}
	}
}
