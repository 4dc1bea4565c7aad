using System;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Writes numbers, dates, rectangles and arrays in PDF syntax, always with a '.' separator.
	/// The files of the library named it in several ways (à7, PdfConverter, NumberFormatter,
	/// PdfFormat, NumberFormat, FormatHelper, DateUtil, DateSupport, DateFormatter,
	/// PdfArrayFormatter); their call sites point here.
	/// </summary>
	internal static class PdfNumberFormat
	{
		/// <summary>
		/// Integers get no decimals; others up to three, or up to six when precise (matrices).
		/// Example: 2.0 gives "2", 1.23456 gives "1.235" (precise: "1.23456").
		/// </summary>
		internal static string Format(double value, bool precise)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				return "0";
			}
			if (Math.Round(value) - value == 0)
			{
				return value.ToString("0", CultureInfo.InvariantCulture);
			}
			string text = value.ToString(precise ? "0.######" : "0.###", CultureInfo.InvariantCulture);
			return text == "-0" ? "0" : text;
		}

		internal static string Format(float value, bool precise)
		{
			return Format((double)value, precise);
		}

		internal static string Format(float value)
		{
			return Format((double)value, false);
		}

		internal static string Format(double value)
		{
			return Format(value, false);
		}

		internal static string Format(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		internal static string Format(long value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// PDF date: D:YYYYMMDDHHmmSS followed by Z or the local offset as +HH'mm'.
		/// </summary>
		internal static string FormatDate(DateTime date)
		{
			StringBuilder text = new StringBuilder("D:");
			text.Append(date.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
			TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(date);
			if (offset.Ticks == 0)
			{
				text.Append('Z');
			}
			else
			{
				text.Append(offset.Ticks > 0 ? '+' : '-');
				text.Append(Math.Abs(offset.Hours).ToString("00")).Append('\'');
				text.Append(Math.Abs(offset.Minutes).ToString("00")).Append('\'');
			}
			return text.ToString();
		}

		/// <summary>
		/// Reads a PDF date (D:YYYYMMDDHHmmSSOHH'mm', trailing fields optional) into local time.
		/// A date without a zone is read as UTC; null, empty or unreadable text gives the current
		/// time.
		/// </summary>
		internal static DateTime ParseDate(string text)
		{
			DateTime result = DateTime.Now;
			if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
			{
				return result;
			}
			text = text.Trim();
			if (text.StartsWith("D:"))
			{
				text = text.Substring(2);
			}
			try
			{
				if (text.Length < 4)
				{
					return result;
				}
				int year = int.Parse(text.Substring(0, 4), CultureInfo.InvariantCulture);
				int month = text.Length >= 6 ? int.Parse(text.Substring(4, 2), CultureInfo.InvariantCulture) : 1;
				int day = text.Length >= 8 ? int.Parse(text.Substring(6, 2), CultureInfo.InvariantCulture) : 1;
				int hour = text.Length >= 10 ? int.Parse(text.Substring(8, 2), CultureInfo.InvariantCulture) : 0;
				int minute = text.Length >= 12 ? int.Parse(text.Substring(10, 2), CultureInfo.InvariantCulture) : 0;
				int second = text.Length >= 14 ? int.Parse(text.Substring(12, 2), CultureInfo.InvariantCulture) : 0;
				DateTime date = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
				if (text.Length >= 15)
				{
					char zone = text[14];
					if ((zone == '+' || zone == '-') && text.Length >= 17)
					{
						int zoneHour = int.Parse(text.Substring(15, 2), CultureInfo.InvariantCulture);
						int zoneMinute = text.Length >= 20 ? int.Parse(text.Substring(18, 2), CultureInfo.InvariantCulture) : 0;
						TimeSpan span = new TimeSpan(zoneHour, zoneMinute, 0);
						date = zone == '-' ? date + span : date - span;
					}
				}
				result = date.ToLocalTime();
			}
			catch (FormatException)
			{
			}
			catch (ArgumentException)
			{
			}
			return result;
		}

		/// <summary>
		/// XMP (ISO 8601) date with the local offset, e.g. 2024-05-01T10:20:30+02:00.
		/// </summary>
		internal static string FormatXmpDate(DateTime date)
		{
			return date.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// "[x1 y1 x2 y2]".
		/// </summary>
		internal static string FormatRect(float x1, float y1, float x2, float y2)
		{
			return string.Format("[{0} {1} {2} {3}]", Format(x1), Format(y1), Format(x2), Format(y2));
		}

		internal static string FormatRect(RectangleF rectangle)
		{
			return FormatRect(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
		}

		internal static string FormatArray(float[] values)
		{
			StringBuilder text = new StringBuilder("[");
			for (int i = 0; values != null && i < values.Length; i++)
			{
				if (i > 0)
				{
					text.Append(' ');
				}
				text.Append(Format(values[i]));
			}
			return text.Append(']').ToString();
		}

		internal static string FormatArray(int[] values)
		{
			StringBuilder text = new StringBuilder("[");
			for (int i = 0; values != null && i < values.Length; i++)
			{
				if (i > 0)
				{
					text.Append(' ');
				}
				text.Append(Format(values[i]));
			}
			return text.Append(']').ToString();
		}

		/// <summary>
		/// An enum value as a PDF name body (without the slash).
		/// </summary>
		internal static string FormatName(Enum value)
		{
			return value.ToString();
		}

		/// <summary>
		/// The first count bytes as a hex string "&lt;...&gt;".
		/// </summary>
		internal static string FormatHex(byte[] data, int count)
		{
			StringBuilder text = new StringBuilder(count * 2 + 2);
			text.Append('<');
			for (int i = 0; i < count; i++)
			{
				text.Append(PdfStreamWriter.HexDigits[data[i] >> 4]);
				text.Append(PdfStreamWriter.HexDigits[data[i] & 0xf]);
			}
			return text.Append('>').ToString();
		}

		/// <summary>
		/// Escapes the characters a PDF literal string cannot hold as they are: parentheses,
		/// backslash and line ends.
		/// </summary>
		internal static string EscapeString(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}
			StringBuilder escaped = new StringBuilder(text.Length + 8);
			foreach (char c in text)
			{
				switch (c)
				{
					case '(':
					case ')':
					case '\\':
						escaped.Append('\\').Append(c);
						break;
					case '\r':
						escaped.Append("\\r");
						break;
					case '\n':
						escaped.Append("\\n");
						break;
					default:
						escaped.Append(c);
						break;
				}
			}
			return escaped.ToString();
		}

		internal static string FormatBool(bool value)
		{
			return value ? "true" : "false";
		}

		internal static float ToRadian(float degrees)
		{
			return degrees * (float)(Math.PI / 180);
		}
	}
}
