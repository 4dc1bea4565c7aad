using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;

using solroRio.PDFWriter;

namespace solroRio.PDFWriter.ToolKit
{
	/// <summary>
	/// Static helpers of the EMF+ object readers: bit fields, unit conversion, compressed points, pen operators and the
	/// polygon clipping of region nodes (through the writer's Clipper adapter).
	/// </summary>
	internal static class PdfHelpers
	{
		/// <summary>
		/// PDF dash operator strings of the form "[array] phase d"; an empty array draws a solid line.
		/// </summary>
		private static string SolidPattern = "[ ] 0 d";
		private static string DashPattern = "[18 6] 0 d";
		private static string DotPattern = "[3] 0 d";
		private static string DashDotPattern = "[9 6 3 6] 0 d";
		private static string DashDotDotPattern = "[16 4 4 4 4 4] 0 d";

		/// <summary>
		/// Returns a PDF dash operator for the style; Custom with a null or empty array falls back to solid.
		/// </summary>
		internal static string GetDashPattern(DashStyle dashStyle, float[] dashValues)
		{
			switch (dashStyle)
			{
				case DashStyle.Dash:
					return DashPattern;
				case DashStyle.Dot:
					return DotPattern;
				case DashStyle.DashDot:
					return DashDotPattern;
				case DashStyle.DashDotDot:
					return DashDotDotPattern;
				case DashStyle.Custom:
					if (dashValues == null || dashValues.Length == 0)
						break;
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < dashValues.Length; i++)
					{
						// Invariant culture keeps the decimal point a period: {2.5, 1} gives "[2.5 1 ] 0 d".
						sb.Append(dashValues[i].ToString(CultureInfo.InvariantCulture) + " ");
					}
					return string.Format("[{0}] 0 d", sb.ToString());
			}
			return SolidPattern;
		}

		/// <summary>
		/// Maps the join to the PDF "j" operator (0 miter, 1 round, 2 bevel); other values fall back to round.
		/// </summary>
		internal static string GetLineJoinOperator(System.Drawing.Drawing2D.LineJoin lineJoin)
		{
			switch (lineJoin)
			{
				case System.Drawing.Drawing2D.LineJoin.Miter:
					return "0 j ";
				case System.Drawing.Drawing2D.LineJoin.Round:
					return "1 j ";
				case System.Drawing.Drawing2D.LineJoin.Bevel:
					return "2 j ";
			}
			return "1 j ";
		}

		/// <summary>
		/// Maps the cap to the PDF "J" operator (0 butt, 1 round, 2 square); other values fall back to round.
		/// </summary>
		internal static string GetLineCapOperator(System.Drawing.Drawing2D.LineCap lineCap)
		{
			switch (lineCap)
			{
				case System.Drawing.Drawing2D.LineCap.Flat:
					return "0 J ";
				case System.Drawing.Drawing2D.LineCap.Round:
					return "1 J ";
				case System.Drawing.Drawing2D.LineCap.Square:
					return "2 J ";
			}
			return "1 J ";
		}

		/// <summary>
		/// Keeps the top bitCount bits of the byte, moved down to the low end; 3 and 0xE5 give 7.
		/// </summary>
		internal static byte TakeHighBits(int bitCount, byte value)
		{
			return (byte)(value >> (8 - bitCount));
		}

		internal static byte TakeLowBits(int bitCount, byte value)
		{
			return (byte)(value & ((1 << bitCount) - 1));
		}

		internal static bool IsBitSet(byte value, int bit)
		{
			return 0 != (value & (1 << bit));
		}

		/// <summary>
		/// The raw unit number of a record (an EMF+ UnitType value).
		/// </summary>
		internal static float ToPoints(uint unit, float value, float pixelFactor, float dpi)
		{
			return ToPoints((UnitType)unit, value, pixelFactor, dpi);
		}

		/// <summary>
		/// Converts a value in the unit to device pixels at dpi (the parser draws in them, as PageUnitToPixels scales);
		/// pixels take the page's factor. World and display values stay as they are.
		/// </summary>
		internal static float ToPoints(UnitType unit, float value, float pixelFactor, float dpi)
		{
			switch (unit)
			{
				case UnitType.Point:
					value *= dpi / 72f;
					break;
				case UnitType.Document:
					value *= dpi / 300f;
					break;
				case UnitType.Inch:
					value *= dpi;
					break;
				case UnitType.Millimeter:
					value *= dpi / 25.4f;
					break;
				case UnitType.Pixel:
					value *= pixelFactor;
					break;
			}
			return value;
		}

		/// <summary>
		/// Reads relative (compressed) points: each decoded offset is added to the running position starting at (0,0), so
		/// offsets (5,5),(2,-1) give (5,5),(7,4). On a read failure points is null and the result false.
		/// </summary>
		internal static bool ReadPoints(ref EmfReader reader, int count, out PointF[] points)
		{
			points = new PointF[count];
			PointF current = new PointF(0, 0);
			for (int i = 0; i < count; i++)
			{
				PointF offset;
				if (!ReadPoint(ref reader, out offset))
				{
					points = null;
					return false;
				}
				current.X += offset.X;
				current.Y += offset.Y;
				points[i] = current;
			}
			return true;
		}

		/// <summary>
		/// Each coordinate takes one byte when bit 7 is clear (0..127), or two bytes when it is set: the low 7 bits plus the
		/// next byte as the high byte, read as a signed 16-bit value.
		/// </summary>
		private static bool ReadPoint(ref EmfReader reader, out PointF point)
		{
			point = PointF.Empty;
			try
			{
				point.X = ReadCoordinate(reader);
				point.Y = ReadCoordinate(reader);
				return true;
			}
			catch
			{
				return false;
			}
		}

		private static float ReadCoordinate(EmfReader reader)
		{
			byte value = (byte)reader.ReadByte();
			if (IsBitSet(value, 7))
			{
				// The flag bit is cleared so it does not become part of the value.
				value = (byte)(value ^ 128);
				return (short)(value | (reader.ReadByte() << 8));
			}
			return value;
		}

		/// <summary>
		/// The four corners of the rectangle, clockwise from its origin.
		/// </summary>
		internal static PointF[] ToCornerPoints(RectangleF rect)
		{
			return new PointF[] { new PointF(rect.X, rect.Y), new PointF(rect.X + rect.Width, rect.Y), new PointF(rect.X + rect.Width, rect.Y + rect.Height), new PointF(rect.X, rect.Y + rect.Height) };
		}

		/// <summary>
		/// The clip operation of a combining region node (And, Or, Xor, Exclude, Complement). Complement is the right node
		/// minus the left one: the operands are swapped.
		/// </summary>
		internal static ClipType ToClipType(RegionNodeDataType nodeType, out bool swap)
		{
			swap = false;
			switch (nodeType)
			{
				case RegionNodeDataType.And:
					return ClipType.ctIntersection;
				case RegionNodeDataType.Or:
					return ClipType.ctUnion;
				case RegionNodeDataType.Xor:
					return ClipType.ctXor;
				case RegionNodeDataType.Exclude:
					return ClipType.ctDifference;
				case RegionNodeDataType.Complement:
					swap = true;
					return ClipType.ctDifference;
				default:
					// Rectangles, paths, empty and infinite nodes do not combine: they keep what they share.
					return ClipType.ctIntersection;
			}
		}

		/// <summary>
		/// Polygons in the clipper's integer units (multiplied by Clipper.Scale). Arrays with fewer than 2 points are skipped.
		/// </summary>
		internal static List<List<IntPoint>> ToIntPolygons(PointF[][] polygons)
		{
			List<List<IntPoint>> list = new List<List<IntPoint>>();
			if (polygons == null)
				return list;
			foreach (PointF[] polygon in polygons)
			{
				if (polygon == null || polygon.Length < 2)
					continue;
				List<IntPoint> path = new List<IntPoint>(polygon.Length);
				foreach (PointF point in polygon)
				{
					path.Add(new IntPoint((double)point.X * Clipper.Scale, (double)point.Y * Clipper.Scale));
				}
				list.Add(path);
			}
			return list;
		}

		/// <summary>
		/// Combines the two polygon sets (both closed, non-zero fill rule) and gives the result back in page units; null when
		/// the clipper fails.
		/// </summary>
		internal static PointF[][] ClipNodes(List<List<IntPoint>> subject, List<List<IntPoint>> clip, ClipType clipType, bool swap)
		{
			if (swap)
			{
				List<List<IntPoint>> temp = subject;
				subject = clip;
				clip = temp;
			}
			Clipper clipper = new Clipper(0);
			clipper.AddPaths(subject, PolyType.ptSubject, true);
			clipper.AddPaths(clip, PolyType.ptClip, true);
			List<List<IntPoint>> solution = new List<List<IntPoint>>();
			if (!clipper.Execute(clipType, solution, PolyFillType.pftNonZero, PolyFillType.pftNonZero))
				return null;

			PointF[][] result = new PointF[solution.Count][];
			for (int i = 0; i < solution.Count; i++)
			{
				List<IntPoint> path = solution[i];
				PointF[] points = new PointF[path.Count];
				for (int j = 0; j < path.Count; j++)
				{
					points[j] = new PointF((float)path[j].X / Clipper.Scale, (float)path[j].Y / Clipper.Scale);
				}
				result[i] = points;
			}
			return result;
		}
	}
}
