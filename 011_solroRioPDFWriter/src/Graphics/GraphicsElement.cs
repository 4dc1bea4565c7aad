using System;
using System.Text;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// Base of every element drawn on a page, form or appearance (and of PdfObject). An element
	/// writes itself with à55 into a content stream (à14), registering the resources it uses in
	/// the page's resource set (à88). The static routines write single content-stream operators;
	/// coordinates given to them are already in PDF space (y up).
	/// </summary>
	public abstract class GraphicsElement
	{
		private string name;
		private bool noMove;

		/// <summary>
		/// Sine/cosine factor of the four Bezier curves that approximate an ellipse.
		/// </summary>
		private const float Kappa = 0.5522848f;

		public virtual string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		/// <summary>
		/// A path element with NoMove continues from the current point instead of moving to its
		/// start point.
		/// </summary>
		public bool NoMove
		{
			get { return this.noMove; }
			set { this.noMove = value; }
		}

		/// <summary>
		/// Writes the element's operators to writer; page collects the resources they name.
		/// </summary>
		internal virtual void à55(ref à88 page, ref à14 writer)
		{
		}

		private static string F(float value)
		{
			return PdfNumberFormat.Format(value, false);
		}

		// ---- path construction ----

		/// <summary>
		/// "x y m": begins a sub-path.
		/// </summary>
		internal static void à17(PdfStreamWriter writer, float x, float y)
		{
			writer.WriteLine(F(x) + " " + F(y) + " m");
		}

		/// <summary>
		/// "x y l": a straight segment from the current point.
		/// </summary>
		internal static void à18(PdfStreamWriter writer, float x, float y)
		{
			writer.WriteLine(F(x) + " " + F(y) + " l");
		}

		/// <summary>
		/// "x1 y1 x2 y2 x3 y3 c": a cubic Bezier segment with two control points.
		/// </summary>
		internal static void à19(PdfStreamWriter writer, float x1, float y1, float x2, float y2, float x3, float y3)
		{
			writer.WriteLine(string.Format("{0} {1} {2} {3} {4} {5} c", F(x1), F(y1), F(x2), F(y2), F(x3), F(y3)));
		}

		/// <summary>
		/// A rectangle sub-path whose top-left corner is (x, top): "x (top - height) width height re".
		/// </summary>
		internal static void à273(PdfStreamWriter writer, float x, float top, float width, float height)
		{
			writer.WriteLine(string.Format("{0} {1} {2} {3} re", F(x), F(top - height), F(width), F(height)));
		}

		/// <summary>
		/// An ellipse around (centerX, centerY) of four Bezier quarters, painted by mode.
		/// </summary>
		internal static void Ellipse(ref à14 writer, float centerX, float centerY, float radiusX, float radiusY, GraphicsMode mode)
		{
			float kx = radiusX * Kappa;
			float ky = radiusY * Kappa;
			à17(writer, centerX + radiusX, centerY);
			à19(writer, centerX + radiusX, centerY + ky, centerX + kx, centerY + radiusY, centerX, centerY + radiusY);
			à19(writer, centerX - kx, centerY + radiusY, centerX - radiusX, centerY + ky, centerX - radiusX, centerY);
			à19(writer, centerX - radiusX, centerY - ky, centerX - kx, centerY - radiusY, centerX, centerY - radiusY);
			à19(writer, centerX + kx, centerY - radiusY, centerX + radiusX, centerY - ky, centerX + radiusX, centerY);
			à393(writer, mode, true);
		}

		/// <summary>
		/// Paints the current path: fill "f", stroke "S" ("s" closes first, "h f" for a closed
		/// fill), both "B" ("b"); with evenodd the fill takes the even-odd rule ("f*", "B*", "b*").
		/// GraphicsMode.None leaves the path open for the element that paints it, closing it with
		/// "h" when asked.
		/// </summary>
		internal static void à393(PdfStreamWriter writer, GraphicsMode mode, bool close)
		{
			switch (mode)
			{
				case GraphicsMode.fill:
					writer.WriteLine(close ? "h f" : "f");
					break;
				case GraphicsMode.stroke:
				case GraphicsMode.stroke | GraphicsMode.evenodd:
					writer.WriteLine(close ? "s" : "S");
					break;
				case GraphicsMode.stroke | GraphicsMode.fill:
					writer.WriteLine(close ? "b" : "B");
					break;
				case GraphicsMode.fill | GraphicsMode.evenodd:
					writer.WriteLine(close ? "h f*" : "f*");
					break;
				case GraphicsMode.stroke | GraphicsMode.fill | GraphicsMode.evenodd:
					writer.WriteLine(close ? "b*" : "B*");
					break;
				default:
					if (close)
					{
						writer.WriteLine("h");
					}
					break;
			}
		}

		/// <summary>
		/// Sets the dash pattern: "[d1 d2 ...] 0 d"; an empty array gives a solid line.
		/// </summary>
		internal static void _setDash(ref à14 writer, int[] dashArray)
		{
			StringBuilder sb = new StringBuilder("[");
			if (dashArray != null)
			{
				for (int i = 0; i < dashArray.Length; i++)
				{
					if (i > 0)
					{
						sb.Append(' ');
					}
					sb.Append(dashArray[i]);
				}
			}
			sb.Append("] 0 d");
			writer.WriteLine(sb.ToString());
		}

		// ---- graphics state ----

		/// <summary>
		/// Saves the graphics state ("q") in the stream and in the page's state stack.
		/// </summary>
		internal static void à284(ref à88 page, ref à14 writer)
		{
			writer.WriteLine("q");
			page.à284();
		}

		/// <summary>
		/// Restores the last saved state ("Q"); without a saved state nothing is written.
		/// </summary>
		internal static void à278(ref à88 page, ref à14 writer)
		{
			if (page.à1354.Count > 0)
			{
				writer.WriteLine("Q");
				page.à278();
			}
		}

		/// <summary>
		/// Moves the origin: "1 0 0 1 x y cm".
		/// </summary>
		internal static void à391(float x, float y, ref à14 writer)
		{
			writer.WriteLine(string.Format("1 0 0 1 {0} {1} cm", F(x), F(y)));
		}

		/// <summary>
		/// Scales the axes: "sx 0 0 sy 0 0 cm".
		/// </summary>
		internal static void à392(float scaleX, float scaleY, ref à14 writer)
		{
			writer.WriteLine(string.Format("{0} 0 0 {1} 0 0 cm", F(scaleX), F(scaleY)));
		}

		/// <summary>
		/// Concatenates a translation by (x, y), a skew by the angles skewX and skewY and a
		/// rotation by angle (degrees, counter-clockwise) to the current matrix.
		/// </summary>
		internal static void à557(float x, float y, float skewX, float skewY, float angle, ref à88 page, ref à14 writer)
		{
			double radians = angle * Math.PI / 180.0;
			float cos = (float)Math.Cos(radians);
			float sin = (float)Math.Sin(radians);
			float tanX = (float)Math.Tan(skewX * Math.PI / 180.0);
			float tanY = (float)Math.Tan(skewY * Math.PI / 180.0);
			// [1 tanY tanX 1 x y] x [cos sin -sin cos 0 0]
			float a = cos - tanY * sin;
			float b = sin + tanY * cos;
			float c = tanX * cos - sin;
			float d = tanX * sin + cos;
			writer.WriteLine(string.Format("{0} {1} {2} {3} {4} {5} cm", F(a), F(b), F(c), F(d), F(x), F(y)));
		}

		/// <summary>
		/// Selects stroke and fill opacity through an ExtGState resource: "/GSn gs".
		/// </summary>
		internal static void à576(float strokeOpacity, float fillOpacity, ref à88 page, ref à14 writer)
		{
			ExtGState state = page.à423(strokeOpacity, fillOpacity);
			writer.WriteLine(string.Format("/{0} gs", state.ObjectName));
		}

		// ---- colours and pens ----

		/// <summary>
		/// Selects the fill (non-stroking) colour. Spot and pattern colours register their colour
		/// space with the page. Transparent selects nothing.
		/// </summary>
		internal static void à87(PDFColor color, ref à88 page, ref à14 writer)
		{
			SelectColor(color, false, ref page, ref writer);
		}

		/// <summary>
		/// Selects the stroking colour; see à87.
		/// </summary>
		internal static void à93(PDFColor color, ref à88 page, ref à14 writer)
		{
			SelectColor(color, true, ref page, ref writer);
		}

		/// <summary>
		/// Sets a pen: line width "w" and stroking colour.
		/// </summary>
		internal static void à93(float lineWidth, PDFColor color, ref à88 page, ref à14 writer)
		{
			writer.WriteLine(F(lineWidth) + " w");
			SelectColor(color, true, ref page, ref writer);
		}

		/// <summary>
		/// Sets a pen: line width, stroking colour and dash pattern (dotted lines dash by the
		/// line width, dashed lines by three times it).
		/// </summary>
		internal static void à93(float lineWidth, PDFColor color, LineStyle style, ref à88 page, ref à14 writer)
		{
			à93(lineWidth, color, ref page, ref writer);
			if (style == LineStyle.Solid)
			{
				writer.WriteLine("[] 0 d");
			}
			else
			{
				int dash = Math.Max(1, (int)Math.Round(lineWidth));
				_setDash(ref writer, new int[] { style == LineStyle.Dash ? 3 * dash : dash, dash });
			}
		}

		private static void SelectColor(PDFColor color, bool stroke, ref à88 page, ref à14 writer)
		{
			if (color == null || color.Kind == ColorSpaceKind.Auto || color.Kind == ColorSpaceKind.NamedColor)
			{
				return;
			}
			if (color.Kind == ColorSpaceKind.Spot)
			{
				SeparationColorObject separation = page.AddSpotColor((SpotColor)color);
				writer.WriteLine(string.Format("/{0} {1} {2} {3}", separation.ObjectName, stroke ? "CS" : "cs", color.ToColorComponents(), stroke ? "SCN" : "scn"));
				return;
			}
			if (color is ShadingColor)
			{
				PDFShadingPattern shading = page.à1385(((ShadingColor)color).Shading);
				writer.WriteLine(string.Format("/Pattern {0} /{1} {2}", stroke ? "CS" : "cs", shading.Name, stroke ? "SCN" : "scn"));
				return;
			}
			if (color.Kind == ColorSpaceKind.Pattern)
			{
				PatternColor patternColor = (PatternColor)color;
				PDFTilingPattern pattern = page.AddTilingPattern(patternColor.Pattern);
				string components = patternColor.ToColorComponents();
				if (patternColor.Color == null)
				{
					writer.WriteLine(string.Format("/Pattern {0} /{1} {2}", stroke ? "CS" : "cs", pattern.ObjectName, stroke ? "SCN" : "scn"));
				}
				else
				{
					PatternColorObject colorSpace = page.AddPatternColor(patternColor);
					writer.WriteLine(string.Format("/{0} {1} {2} /{3} {4}", colorSpace.ObjectName, stroke ? "CS" : "cs", components, pattern.ObjectName, stroke ? "SCN" : "scn"));
				}
				return;
			}
			writer.WriteLine(color.GetColorOperator(stroke));
		}

		/// <summary>
		/// Fills the rectangle whose top-left corner is (x, y) in page coordinates (y down) with
		/// color, leaving the graphics state as it was.
		/// </summary>
		internal static void à117(float x, float y, float width, float height, PDFColor color, ref à88 page, ref à14 writer)
		{
			if (color == null || color.Kind == ColorSpaceKind.Auto)
			{
				return;
			}
			writer.WriteLine("q");
			à87(color, ref page, ref writer);
			à273(writer, x, page.à489(y), width, height);
			à393(writer, GraphicsMode.fill, false);
			writer.WriteLine("Q");
		}

		// ---- text ----

		/// <summary>
		/// Selects font and size ("/Fn size Tf"), registering the font with the page and recording
		/// both in its graphics state; gives the font as registered (null when it cannot be).
		/// </summary>
		internal static PDFFont à92(PDFFont font, float size, ref à88 page, ref à14 writer)
		{
			PDFFont resolved = page.à90(font);
			if (resolved != null)
			{
				page.à113.Font = resolved;
				page.à113.k = size;
				writer.WriteLine(string.Format("/{0} {1} Tf", resolved.ObjectName, F(size)));
			}
			return resolved;
		}

		/// <summary>
		/// The "/Fn size Tf" of à92 appended to a string being built (appearance strings); gives
		/// the font as registered with the page.
		/// </summary>
		internal static PDFFont SelectFont(PDFFont font, float size, ref à88 page, ref StringBuilder text)
		{
			PDFFont resolved = page.à90(font);
			if (resolved != null)
			{
				text.Append(string.Format("/{0} {1} Tf", resolved.ObjectName, F(size)));
			}
			return resolved;
		}

		/// <summary>
		/// Sets character spacing "Tc", text rise "Ts" and the text render mode "Tr".
		/// </summary>
		internal static void à129(float charSpacing, float rise, TextRenderMode mode, ref à88 page, ref à14 writer)
		{
			writer.WriteLine(string.Format("{0} Tc {1} Ts {2} Tr", F(charSpacing), F(rise), (int)mode));
		}

		/// <summary>
		/// Shows already encoded text (a PDF string, "(...)" or "&lt;...&gt;") at (x, y) turned by
		/// angle degrees. Unless inTextObject, the text gets its own BT ... ET.
		/// </summary>
		internal static void à580(PdfStreamWriter writer, float x, float y, float angle, string encodedText, bool inTextObject)
		{
			if (!inTextObject)
			{
				writer.WriteLine("BT");
			}
			if (angle == 0f)
			{
				writer.WriteLine(string.Format("1 0 0 1 {0} {1} Tm", F(x), F(y)));
			}
			else
			{
				double radians = angle * Math.PI / 180.0;
				float cos = (float)Math.Cos(radians);
				float sin = (float)Math.Sin(radians);
				writer.WriteLine(string.Format("{0} {1} {2} {3} {4} {5} Tm", F(cos), F(sin), F(-sin), F(cos), F(x), F(y)));
			}
			writer.WriteLine(encodedText + " Tj");
			if (!inTextObject)
			{
				writer.WriteLine("ET");
			}
		}

		/// <summary>
		/// à580 for a page: in an automatically tagged document the text is marked as an artifact.
		/// </summary>
		internal static void à580(ref à88 page, ref à14 writer, float x, float y, float angle, string encodedText, bool inTextObject)
		{
			bool tag = page.à1216;
			if (tag)
			{
				writer.WriteLine("/Artifact BMC");
			}
			à580(writer, x, y, angle, encodedText, inTextObject);
			if (tag)
			{
				writer.WriteLine("EMC");
			}
		}

		/// <summary>
		/// True when the text holds a character outside Latin-1, which a simple font cannot show.
		/// </summary>
		internal static bool hasUnicode(string text)
		{
			if (text == null)
			{
				return false;
			}
			foreach (char ch in text)
			{
				if (ch > 0xFF)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The text as a PDF text string in UTF-16BE with its byte order mark, one byte per char.
		/// </summary>
		internal static string encapUTF8(ref string text)
		{
			StringBuilder sb = new StringBuilder((text.Length + 1) * 2);
			sb.Append((char)0xFE).Append((char)0xFF);
			foreach (char ch in text)
			{
				sb.Append((char)(ch >> 8)).Append((char)(ch & 0xFF));
			}
			return sb.ToString();
		}

		/// <summary>
		/// True when the text holds a Hebrew or Arabic character.
		/// </summary>
		internal static bool _isRTL(string text)
		{
			if (text == null)
			{
				return false;
			}
			foreach (char ch in text)
			{
				if (IsRtlChar(ch))
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsRtlChar(char ch)
		{
			return (ch >= 0x0590 && ch <= 0x08FF) || (ch >= 0xFB1D && ch <= 0xFDFF) || (ch >= 0xFE70 && ch <= 0xFEFF);
		}

		/// <summary>
		/// Puts right-to-left text in visual (left-to-right) order: the runs are reversed, the
		/// characters of right-to-left runs too, while runs of Latin letters and digits keep their
		/// inner order. Brackets are mirrored.
		/// </summary>
		internal static string à121(ref string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			StringBuilder result = new StringBuilder(text.Length);
			int end = text.Length;
			while (end > 0)
			{
				char last = text[end - 1];
				if (IsRtlChar(last) || !char.IsLetterOrDigit(last))
				{
					result.Append(Mirror(last));
					end--;
					continue;
				}
				// A left-to-right run: letters, digits and the punctuation inside it.
				int start = end - 1;
				while (start > 0 && !IsRtlChar(text[start - 1]) && (char.IsLetterOrDigit(text[start - 1]) || IsRunInner(text, start - 1)))
				{
					start--;
				}
				result.Append(text, start, end - start);
				end = start;
			}
			return result.ToString();
		}

		/// <summary>
		/// True for a separator that stays inside a left-to-right run: a space between two Latin
		/// letters, or number punctuation (. , : / -) between two digits.
		/// </summary>
		private static bool IsRunInner(string text, int index)
		{
			if (index <= 0 || index + 1 >= text.Length)
			{
				return false;
			}
			char ch = text[index];
			char before = text[index - 1];
			char after = text[index + 1];
			if (ch == ' ')
			{
				return char.IsLetter(before) && char.IsLetter(after) && !IsRtlChar(before) && !IsRtlChar(after);
			}
			return (ch == '.' || ch == ',' || ch == ':' || ch == '/' || ch == '-') && char.IsDigit(before) && char.IsDigit(after);
		}

		private static char Mirror(char ch)
		{
			switch (ch)
			{
				case '(': return ')';
				case ')': return '(';
				case '[': return ']';
				case ']': return '[';
				case '{': return '}';
				case '}': return '{';
				case '<': return '>';
				case '>': return '<';
				default: return ch;
			}
		}

		/// <summary>
		/// Arabic letters U+0621..U+064A to their presentation forms by joining: isolated,
		/// final, initial, medial (0 where the letter has no such form). Each row: isolated code and
		/// the count of forms (2: joins only to the right, 4: joins both ways).
		/// </summary>
		private static readonly int[,] ArabicForms = new int[,]
		{
			{ 0x0621, 0xFE80, 1 }, { 0x0622, 0xFE81, 2 }, { 0x0623, 0xFE83, 2 }, { 0x0624, 0xFE85, 2 },
			{ 0x0625, 0xFE87, 2 }, { 0x0626, 0xFE89, 4 }, { 0x0627, 0xFE8D, 2 }, { 0x0628, 0xFE8F, 4 },
			{ 0x0629, 0xFE93, 2 }, { 0x062A, 0xFE95, 4 }, { 0x062B, 0xFE99, 4 }, { 0x062C, 0xFE9D, 4 },
			{ 0x062D, 0xFEA1, 4 }, { 0x062E, 0xFEA5, 4 }, { 0x062F, 0xFEA9, 2 }, { 0x0630, 0xFEAB, 2 },
			{ 0x0631, 0xFEAD, 2 }, { 0x0632, 0xFEAF, 2 }, { 0x0633, 0xFEB1, 4 }, { 0x0634, 0xFEB5, 4 },
			{ 0x0635, 0xFEB9, 4 }, { 0x0636, 0xFEBD, 4 }, { 0x0637, 0xFEC1, 4 }, { 0x0638, 0xFEC5, 4 },
			{ 0x0639, 0xFEC9, 4 }, { 0x063A, 0xFECD, 4 }, { 0x0641, 0xFED1, 4 }, { 0x0642, 0xFED5, 4 },
			{ 0x0643, 0xFED9, 4 }, { 0x0644, 0xFEDD, 4 }, { 0x0645, 0xFEE1, 4 }, { 0x0646, 0xFEE5, 4 },
			{ 0x0647, 0xFEE9, 4 }, { 0x0648, 0xFEED, 2 }, { 0x0649, 0xFEEF, 2 }, { 0x064A, 0xFEF1, 4 }
		};

		private static int FindArabic(char ch)
		{
			for (int i = 0; i < ArabicForms.GetLength(0); i++)
			{
				if (ArabicForms[i, 0] == ch)
				{
					return i;
				}
			}
			return -1;
		}

		private static bool IsTransparentMark(char ch)
		{
			return ch >= 0x064B && ch <= 0x065F;
		}

		/// <summary>
		/// Shapes Arabic text: each letter becomes its isolated, final, initial or medial
		/// presentation form by its neighbours, and lam followed by alef becomes one ligature.
		/// Other characters stay. The result is still in logical order (à121 reverses it).
		/// </summary>
		internal static string à120(ref string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			StringBuilder result = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				int row = FindArabic(ch);
				if (row < 0)
				{
					result.Append(ch);
					continue;
				}
				int prev = i - 1;
				while (prev >= 0 && IsTransparentMark(text[prev]))
				{
					prev--;
				}
				int next = i + 1;
				while (next < text.Length && IsTransparentMark(text[next]))
				{
					next++;
				}
				int prevRow = prev >= 0 ? FindArabic(text[prev]) : -1;
				bool joinsBefore = prevRow >= 0 && ArabicForms[prevRow, 2] == 4;
				// Lam + alef: one ligature (isolated FEFB.. or final FEFC..).
				if (ch == '\u0644' && next < text.Length)
				{
					int ligature = 0;
					switch (text[next])
					{
						case '\u0622': ligature = 0xFEF5; break;
						case '\u0623': ligature = 0xFEF7; break;
						case '\u0625': ligature = 0xFEF9; break;
						case '\u0627': ligature = 0xFEFB; break;
					}
					if (ligature != 0)
					{
						result.Append((char)(ligature + (joinsBefore ? 1 : 0)));
						i = next;
						continue;
					}
				}
				int nextRow = next < text.Length ? FindArabic(text[next]) : -1;
				bool joinsAfter = nextRow >= 0 && ArabicForms[row, 2] == 4;
				int form;
				int count = ArabicForms[row, 2];
				if (count == 1)
				{
					form = 0;
				}
				else if (joinsBefore && joinsAfter)
				{
					form = 3;
				}
				else if (joinsBefore)
				{
					form = 1;
				}
				else if (joinsAfter)
				{
					form = 2;
				}
				else
				{
					form = 0;
				}
				result.Append((char)(ArabicForms[row, 1] + form));
			}
			return result.ToString();
		}
	}
}
