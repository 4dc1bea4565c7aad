/*
 * Static helpers for OpenXML spreadsheet output: EMU unit conversion, numeric type checks, hex
 * color values and A1-style cell references.
 */
using System;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Packaging;
using System.Drawing;

namespace solroRio.PDFWriter
{
	internal class XlsHelper
	{	
		
        internal static int ToEmuFromInches(float val)
		{
		    // 914400 EMUs per inch; the cast truncates, so 0.5 inch gives 457200.
		    return (int)(914400f * val);
		}
        internal static int ToEmuFromPoints(float val)
		{
		    // 12700 EMUs per point, so 1.5 points gives 19050.
		    return (int)(12700f * val);
		}
		internal static bool IsNumeric(object value)
		{
		    // True only for boxed primitive numeric types; null, bool, char and numeric strings
		    // all give false.
		    return value is sbyte
		           || value is byte
		           || value is short
		           || value is ushort
                   || value is int
                   || value is uint
		           || value is long
		           || value is ulong
		           || value is float
		           || value is double
		           || value is decimal;
		}
        
        internal static HexBinaryValue ToHexRgb(System.Drawing.Color c)
        {
            // Two uppercase hex digits per channel, so pure red gives FF0000; ToHexArgb puts alpha
            // first, giving FFFF0000 for opaque red.
            return HexBinaryValue.FromString(c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2"));
        }
        internal static HexBinaryValue ToHexArgb(System.Drawing.Color c)
        {
            return HexBinaryValue.FromString(c.A.ToString("X2") + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2"));
        }
		internal static string CellReference(int columnIndex, int rowIndex)
		{
			string cname = GetAlphabetString(columnIndex);
		 	return cname + rowIndex.ToString();
		}
		/// <summary>
		/// Returns the column letters for a column number
		/// </summary>
		/// <param name="columnNumber"></param>
		private static string GetAlphabetString(int columnNumber)
		{
		    int dividend = columnNumber;
		    string columnName = string.Empty;
		    // Bijective base 26 on a 1-based column number: 28 gives modulo 1 (B), then dividend 1
		    // gives A, producing AB; zero or less yields an empty string.
		    while (dividend > 0)
		    {
		        int modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
		        dividend = (dividend - modulo) / 26;
		    }
		    return columnName;
		}
	}}
