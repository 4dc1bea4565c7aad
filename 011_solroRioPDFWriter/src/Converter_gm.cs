using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;

using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Summary description for Converter_gm.
	/// </summary>
	public class Converter_gm
	{
		//Hexadecimal format
		internal static char[] HexDigits_gm = {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'};

		/// <summary>
		/// Windows code page 1252, used by ToHex_gm(string); characters outside it are replaced by
		/// the encoder.
		/// </summary>
		internal static Encoding encoding_gm=System.Text.Encoding.GetEncoding(1252);

		/// <summary>
		/// Device pixels per unit, indexed by the numeric value of GraphicsUnits, so the entry
		/// order must match that enum.
		/// </summary>
		private static float[] _scale_pm = null;
				
		static Converter_gm()
		{
			//GraphicsUnit.Document
			using(Bitmap bitmap = new Bitmap(1,1))
			{
				using(System.Drawing.Graphics g=System.Drawing.Graphics.FromImage(bitmap))
				{
					PointF[] dt = new PointF[]{new PointF(1,1)};
					
					// A 1x1 pixel container over a 1x1 bitmap makes the transform depend only on
					// the bitmap's resolution.
					System.Drawing.Drawing2D.GraphicsContainer cont=g.BeginContainer(new Rectangle(0,0,1,1), new Rectangle(0,0,1,1), GraphicsUnit.Pixel);
					g.PageUnit = GraphicsUnit.Inch;
					// Transforming one inch from page to device space yields v, the pixels per
					// inch.
					g.TransformPoints(CoordinateSpace.Device, CoordinateSpace.Page, dt);
					g.EndContainer(cont);
										
					float v=dt[0].X;
					// Entries divide v by 75, 300, 1, 25.4 mm per inch, 2.54 cm per inch, pixels
					// as 1, and 72 points per inch. At 96 pixels per inch the point entry is
					// 1.333.
					_scale_pm= new float[]{v/75, v/300, v, v/25.4f, v/2.54f, 1, v/72};  
				}
			}
		}
										
		internal Converter_gm()	
		{
		}

		/// <summary>Returns the string representation of a double.</summary>
		/// <param name="value_pm">double</param>
		/// <returns>The string representation.</returns>
		public static string ToString_gm(double value_pm) 
		{			
			// Non-integers get three decimals and integers none, always with a '.' separator as
			// PDF requires. Example: 2.0 gives "2", 1.23456 gives "1.235".
			if(!IsNumber_pm(value_pm))			
				return value_pm.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
			else			
				return value_pm.ToString("0", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns the string representation of a float.
		/// </summary>
		/// <param name="value_pm">The float.</param>
		/// <returns>The string representation.</returns>
		public static string ToString_gm(float value_pm) 
		{						
			if(!IsNumber_pm(value_pm))			
				return value_pm.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
			else			
				return value_pm.ToString("0", System.Globalization.CultureInfo.InvariantCulture);
		}

		private static bool IsNumber_pm(double value_pm)
		{
			// True only when the value has no fractional part.
			return (System.Math.Round(value_pm) - value_pm == 0);
		}
			
		/// <summary>Returns the string representation of a ushort.</summary>
		/// <param name="value_pm">The ushort.</param>
		/// <returns>The string representation.</returns>
		public static string ToString_gm(ushort value_pm) 
		{
			return value_pm.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
		}

		/// <summary> Returns the string representation of a int.</summary>
		/// <param name="value_pm">The int.</param>
		/// <returns>The string representation.</returns>
		public static string ToString_gm(int value_pm) 
		{
			return value_pm.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
		}

		/// <summary>
		/// Converts degrees to radians.
		/// </summary>
        /// <param name="value_pm">Degrees.</param>
		/// <returns>Radians.</returns>
		internal static float ToRadian_gm(float value_pm) 
		{
			return value_pm*(float)(Math.PI/180);
		}

		/// <summary>
		/// Returns the string representation of any DateTime to 
		/// PDF Date signifying: D:YYYYMMDDHH'mm'ss .
		/// </summary>
		/// <param name="DT_pm">DateTime</param>
		/// <returns>Represented date.</returns>
		internal static string Date_gm(System.DateTime DT_pm) 
		{
			// Every field is zero-padded to a fixed width, giving the fixed positions
			// FromPdfDate_gm reads.
			string dt="D:";
					
			dt+= DT_pm.Year.ToString("0000");
			dt+= DT_pm.Month.ToString("00");
			dt+= DT_pm.Day.ToString("00");
			dt+= DT_pm.Hour.ToString("00");
			dt+= DT_pm.Minute.ToString("00");
			dt+= DT_pm.Second.ToString("00");
			dt+= GMTOffset_pm ( DT_pm ) ;			
			
			return dt;
		}

		/// <summary>
		/// Determines and returns the offset from Zulu.
		/// </summary>
		/// <param name="DT_pm">The actual date time.</param>
		/// <returns>String of the offset.</returns>
		private static string GMTOffset_pm( System.DateTime DT_pm )
		{
			TimeSpan TS;
			string offset = "" ;
						
			// Offset of the local time zone at the given moment, so daylight saving is taken into
			// account.
			TS = System.TimeZone.CurrentTimeZone.GetUtcOffset( DT_pm ) ;
			
			if( TS.Ticks == 0 )
			{
				return "Z" ;
			}

			// Only the plus sign is added; for negative offsets the sign comes from the formatted
			// hours. Example: +05:30 gives "+05'30'".
			if( TS.Ticks > 0 )
				offset += "+" ;
			
			offset += TS.Hours.ToString( "D2") + "'" ;
			offset += TS.Minutes.ToString("D2") + "'" ;                      
					
			return offset;
		}

		/// <summary>
		/// Returns the DateTime from DateString.
		/// </summary>
		/// <param name="date_pm">Date to convert.</param>
		/// <returns>DateTime object.</returns>
		internal static System.DateTime FromPdfDate_gm(string date_pm)
		{
			// Returned when the string is null-like or cannot be parsed.
			System.DateTime PdfDate=DateTime.Now;

			if(Helper_gm.IsNullString_gm(date_pm))			
				return PdfDate; 
			else 
				date_pm=date_pm.Trim();

			// Missing trailing fields default to January 1 at midnight. Year 0 makes the DateTime
			// constructor throw, so fewer than four year digits yield the current time.
			int iYear=0;
			int iMonth=1;
			int iDay=1;
			int iHour=0;
			int iMinute=0;
			int iSecond=0;
			
			try
			{
				if(date_pm.StartsWith("D:"))
					date_pm=date_pm.Substring(2);

				if(date_pm.Length>=4)
				{
					iYear=int.Parse(date_pm.Substring(0,4)); 
					if(date_pm.Length>=6)
					{
						iMonth=int.Parse(date_pm.Substring(4,2));
						if(date_pm.Length>=8)
						{
							iDay=int.Parse(date_pm.Substring(6,2));
							if(date_pm.Length>=10)
							{
								iHour=int.Parse(date_pm.Substring(8,2));
								if(date_pm.Length>=12)
								{
									iMinute=int.Parse(date_pm.Substring(10,2));
									if(date_pm.Length>=14)
									{
										iSecond=int.Parse(date_pm.Substring(12,2));
									}
								}
							}
						}
					}
				}

				// Exceptions from here on are caught below, leaving whatever PdfDate held when
				// parsing stopped.
				PdfDate=new DateTime(iYear,iMonth,iDay,iHour,iMinute,iSecond);
			
				char TimeZoneChar='\0';
				// Position 14 holds the zone marker, Z or a sign; zone hours follow at 15 and
				// minutes at 18, after an apostrophe.
				if(date_pm.Length>=15)
				{
					TimeZoneChar=date_pm[14];
					if (TimeZoneChar=='Z')
						return PdfDate.ToLocalTime();

					if(date_pm.Length>=17)
					{	
						int iZoneHour=0;
						int iZoneMinute=0;
						iZoneHour=int.Parse(date_pm.Substring(15,2));							
						if(date_pm.Length>=20)
							iZoneMinute=int.Parse(date_pm.Substring(18,2));

						TimeSpan ts= new TimeSpan(iZoneHour,iZoneMinute,0);

						// Moves the value to UTC: a '-' zone adds the offset, '+' subtracts it.
						// Example: 12:00 with +02'00' becomes 10:00.
						if(TimeZoneChar=='-')
							PdfDate+=ts;
						else 						
							PdfDate-=ts;
					}
				}
			}
			catch
			{
			}

			// The value has unspecified kind, so ToLocalTime treats it as UTC; a date without a
			// zone is therefore read as UTC.
			return PdfDate.ToLocalTime();
		}
				
		/// <summary>
		/// Represent a RectangleF as PDF rectangle.
		/// </summary>
		/// <param name="rectF_pm">The rectangle to express.</param>
		/// <returns>The string representation of a rectangle.</returns>
		public static string Rect_gm(RectangleF rectF_pm) 
		{
			// Order is Left, Top, Right, Bottom of the RectangleF, where Top is Y and Bottom is
			// Y+Height.
			return string.Format("[ {0} {1} {2} {3} ]", 
				ToString_gm(rectF_pm.Left),
				ToString_gm(rectF_pm.Top),
				ToString_gm(rectF_pm.Right),
				ToString_gm(rectF_pm.Bottom));
		}		

		/// <summary>
		/// Represent a RectangleF as PDF rectangle.
		/// </summary>
		/// <param name="left_pm">The x1 value.</param>
		/// <param name="top_pm">The y1 value.</param>
		/// <param name="right_pm">The x2 value.</param>
		/// <param name="bottom_pm">The y2 value.</param>
		/// <returns>The string representation of a rectangle.</returns>
		public static string Rect_gm(float left_pm, float top_pm, float right_pm, float bottom_pm) 
		{
			return string.Format("[ {0} {1} {2} {3} ]", 
				ToString_gm(left_pm),
				ToString_gm(top_pm),
				ToString_gm(right_pm),
				ToString_gm(bottom_pm));
		}
		
		/// <summary>
		/// Represent a Rectangle as PDF rectangle.
		/// </summary>
		/// <param name="lx_pm">The x value for the Rectangle's lower left corner.</param>
		/// <param name="ly_pm">The y value for the Rectangle's lower left corner.</param>
		/// <param name="Ux_pm">The x value for the Rectangle's upper right corner.</param>
		/// <param name="Uy_pm">The y value for the Rectangle's upper right corner.</param>
		/// <returns>The string representation of a rectangle.</returns>
		internal static string Rect1_gm(int lx_pm, int ly_pm, int Ux_pm, int Uy_pm) 
		{
			return string.Format("[ {0} {1} {2} {3} ]",
				lx_pm,
				ly_pm,
				Ux_pm,
				Uy_pm);
		}

		/// <summary>Represents a RectangleF for PDF operator re.</summary>
		/// <param name="rectF_pm">The RectangleF</param>
		/// <returns>The String representation of a RectangleF for PDF operator re.</returns>
		internal static string re_gm(RectangleF rectF_pm) 
		{
			// Y is taken as the top edge in a y-up space, so the lower-left y is Y-Height.
			// Example: Y 100, Height 20 gives 80.
			return string.Format("{0} {1} {2} {3}", 
				ToString_gm(rectF_pm.Left),
				ToString_gm(rectF_pm.Y-rectF_pm.Height),
				ToString_gm(rectF_pm.Width),
				ToString_gm(rectF_pm.Height)
				);
		}

        /// <summary>Represents a RectangleF for PDF operator re.</summary>
		/// <param name="x_pm">left</param>
		/// <param name="y_pm">top</param>
		/// <param name="width_pm">width</param>
		/// <param name="height_pm">height</param>
		/// <returns>The String representation of a RectangleF for PDF operator re.</returns>
		internal static string re_gm(float x_pm, float y_pm, float width_pm, float height_pm) 
		{
			// As above: y_pm is the top edge, so the lower-left y is y_pm-height_pm.
			return string.Format("{0} {1} {2} {3}", 
				ToString_gm(x_pm),
				ToString_gm(y_pm-height_pm),
				ToString_gm(width_pm),
				ToString_gm(height_pm)
				);
		}

		/// <summary>
		/// Returns the String representation of the point.
		/// </summary>
		/// <param name="P_pm">The Point.</param>
		/// <returns>String Representation</returns>
		internal static string Point_gm(PointF P_pm) 
		{
			return string.Format("{0} {1}", ToString_gm(P_pm.X), ToString_gm(P_pm.Y));
		}

		/// <summary>
		/// Returns the String representation of the point.
		/// </summary>
		/// <param name="x_pm">x</param>
		/// <param name="y_pm">y</param>
		/// <returns>String Representation</returns>
		internal static string Point_gm(float x_pm, float y_pm) 
		{
			return string.Format("{0} {1}", ToString_gm(x_pm), ToString_gm(y_pm));
		}			
		
		/// <summary>
		/// Gets the text representing a boolean.
		/// </summary>
		/// <param name="b_pm">true if boolean is true</param>
		/// <returns>Text converted from bool to lower case.</returns>
		internal static string Bool_gm(bool b_pm) 
		{
			if(b_pm) 
				return "true";			
			else			
				return "false";
		}

		/// <summary>
		/// Escape special PDF characters from strings and chars.
		/// </summary>
		/// <param name="ch_pm"></param>
		/// <returns></returns>
		internal static string PdfChar_gm(char ch_pm) 
		{
			// Parentheses and backslash must be escaped inside a PDF literal string; control
			// characters get their named escapes.
			string s="";
				
			// escape special PDF characters from strings and chars
			switch(ch_pm) 
			{
				case ')':
					s="\\)";
					break;
				case '\\':
					s="\\\\";
					break;
				case '(':
					s="\\(";
					break;
				case '\n':
					s="\\n";
					break;
				case '\r':
					s="\\r";
					break;
				case '\t':
					s="\\t";
					break;
				case '\b':
					s="\\b";
					break;
				case '\u0012':
					s="\\f";
					break;
				// Every other character passes through unchanged.
				default:
					s=Convert.ToString(ch_pm);
					break;
			}
			
			return s;
		}			
			
		/// <summary>
		/// Escapes special PDF characters in strings.
		/// </summary>
		/// <param name="text_pm">text to add to escape</param>
		/// <remarks> Instead of escaping these charactes, a simple call  could be used.
		/// stringLiteral.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)"); 
		/// More simple but slower. Though. It really doesn't take that much time.
		/// </remarks>		
		/// <returns>Escaped string.</returns>
		internal static string PdfString_gm(string text_pm) 
		{			
			// Text the helper treats as null or empty is returned as it came.
			if(Helper_gm.IsNullString_gm(text_pm)) 
				return text_pm;

			// Each character expands to at most two, hence twice the length.
			StringBuilder sb = new StringBuilder(2*text_pm.Length);
			int iLen=text_pm.Length;
			for(int currentIndex=0; currentIndex<iLen; currentIndex++) 
				sb.Append(PdfChar_gm(text_pm[currentIndex]));
						
			return sb.ToString();
		}

		/// <summary>
		/// Convert bytes to string, used for TTF file.
		/// </summary>
		/// <param name="bytes"></param>
		/// <param name="encoding"></param>
		/// <returns></returns>
		internal static string GetString_gm(byte[] bytes , string encoding) 
		{
			// Each byte becomes the char with the same code, 0 to 255; null gives an empty string.
			if(bytes!=null) 
			{
				StringBuilder sb = new StringBuilder(2*bytes.Length);
				for(int i=0;i<bytes.Length;i++) 				
					sb.Append((char)(bytes[i]&0xFF));
				
				return sb.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Convert string to Hex value using default encoding.
		/// </summary>
		/// <param name="text_pm"></param>
		/// <returns></returns>
		internal static string ToHex_gm(string text_pm) 
		{
			return Converter_gm.ToHex_gm(encoding_gm.GetBytes(text_pm));
		}

		/// <summary>
		/// Convert a byte array to hex formatted string 
		/// </summary>
		/// <param name="b"></param>
		/// <returns></returns>
		internal static string ToHex_gm(byte[] b) 
		{
			string hex=string.Empty;
			
			for(int i=0;i<b.Length;i++) 
			{												
				// High nibble first. Example: 0x4A gives "4A"; the result is wrapped in angle
				// brackets as a PDF hex string.
				hex+=HexDigits_gm[b[i] >> 4];					
				hex+=HexDigits_gm[b[i] & 0xF];
			}					
			return string.Format("{0}{1}{2}","<",hex,">");
		}

		internal static string ToUnicode_gm(string text_pm)
		{
			StringBuilder sb=new StringBuilder("");

			// UTF-16 little-endian bytes; each pair is written high byte first, giving big-endian
			// hex. Example: "A" gives "<0041>".
			byte[] valores = System.Text.Encoding.Unicode.GetBytes(text_pm);

            for(int i = 0; i < valores.Length; i += 2)
				sb.AppendFormat("{0:X2}{1:X2}", valores[i + 1], valores[i]);    
                                       
			return string.Format("{0}{1}{2}","<",sb.ToString(),">");
		}
			
		/// <summary>
		/// Converts a float array to a PDF string.
		/// </summary>
		/// <param name="value_pm">Float array</param>
		/// <returns>The string representation.</returns>
		internal static string PdfArray_gm(float[] value_pm) 
		{
			// Example: {1, 2.5} gives "[1 2.500]".
			int iLen=value_pm.Length;
			string sPDF="[";
			// Write the widths
			for(int i=0; i<iLen; i++) 
			{
				if(i>0) 				
					sPDF+=" ";				
				sPDF+=ToString_gm(value_pm[i]);
			}

			sPDF+="]";
		
			return sPDF;
		}

		/// <summary>
		/// Converts a int array to a PDF string.
		/// </summary>
		/// <param name="value_pm">Int array</param>
		/// <returns>The string representation. </returns>
		internal static string PdfArray_gm(int[] value_pm) 
		{
			int iLen=value_pm.Length;
			string sPDF="[";
			// Write the widths
			for(int i=0; i<iLen; i++) 
			{
				if(i>0) 				
					sPDF+=" ";				
				sPDF+=ToString_gm(value_pm[i]);
			}

			sPDF+="]";
		
			return sPDF;
		}
		
		/// <summary>
		/// Converts a PdfObject array to a PDF string.
		/// </summary>
		/// <param name="value_pm">PdfObject array</param>
		/// <returns>The string representation.</returns>
		internal static string PdfArray_gm(PdfObject[] value_pm) 
		{
			int iLen=value_pm.Length;
			// Each value of the array consists of index + Generation + R.
			string sPDF="[";
			for(int i=0; i<iLen; i++) 
			{
				if(i>0) 				
					sPDF+=" ";				
				// Each entry is an indirect reference with generation 0. Example: objects 5 and 7
				// give "[5 0 R 7 0 R]".
				sPDF+=string.Format("{0} 0 R", value_pm[i].objIndex_gm);
			}
			sPDF+="]";
		
			return sPDF;
		}
									
		/// <summary>
		/// Convert feom Device units to a particular unit.
		/// </summary>
		/// <param name="value">The value in Device units.</param>
		/// <param name="to">The output unit.</param>
		/// <returns>The ammount in the given unit.</returns>
		private static float ConvertFromPixel_pm(float value, GraphicsUnits to) 
		{				
			// Divides device pixels by the pixels per unit.
			return value/_scale_pm[(int)to];
		}
		
		/// <summary>
		/// Convert feom a particular unit to Device units.
		/// </summary>
		/// <param name="value">The amount.</param>
		/// <param name="from">The starting unit.</param>
		/// <returns>The amount in device units.</returns>
		private static float ConvertToPixels_pm(float value, GraphicsUnits from) 
		{			
			return value * _scale_pm[(int)from];
		}

		/// <summary>
		/// Convert between units of measurement.
		/// </summary>
		/// <param name="value">The amount in the from units.</param>
		/// <param name="from">The from from units.</param>
		/// <param name="to">The output from units.</param>
		/// <returns>The amount in the to units.</returns>
		internal static float GraphicsUnits_gm(float value, GraphicsUnits from, GraphicsUnits to) 
		{			
			// Every conversion goes through device pixels. Example at 96 pixels per inch: 72
			// points become 96 pixels, then 1 inch.
			return ConvertFromPixel_pm(ConvertToPixels_pm(value, from), to);
		}

		/// <summary>
		/// Formats a filename for use in html.
		/// </summary>
		/// <param name="fileName_pm">Name to format.</param>
		/// <returns>Formatted filename.</returns>
		internal static string FormatFileName_gm(string fileName_pm) 
		{			
			// Example: C:\dir\a.pdf becomes /C/dir/a.pdf, and \\srv\x becomes /srv/x.
			if(fileName_pm != null && fileName_pm.Length > 0) 
			{				
				// switch to "/" and remove ":" to make valid file name
				fileName_pm=fileName_pm.Replace("\\", "/").Replace(":", string.Empty);
				// but I suppose network files can have legitimate "//" in them
				if(fileName_pm.Substring(0, 2) == "//") 
					fileName_pm = fileName_pm.Remove(1, 1);
				// and we generally need a slash at the beginning to make it a
				// valid pathname
				if(fileName_pm.Substring(0, 1) != "/") 
					fileName_pm = "/" + fileName_pm;				
			}
			return fileName_pm;
		}
		
		/// <summary>
		/// Read a stream into a byte array, converts to big endian if needed.
		/// </summary>
		/// <param name="stream_pm">Stream to get bytes from.</param>
		/// <param name="bigEndian_pm">True if bytes should be converted to big endian.</param>
		/// <returns>Byte array.</returns>
		internal static byte[] ToBytes_gm(System.IO.Stream stream_pm, 
			bool bigEndian_pm) 
		{
			byte[] bytes=null;
			
			if(stream_pm != null) 
			{
				// Reads the whole stream from the start, so the stream must support seeking and
				// Length.
				stream_pm.Position=0;
				bytes = new byte[stream_pm.Length];
				stream_pm.Read(bytes,0,(int)stream_pm.Length);

				// Swaps each byte pair, treating the data as UTF-16 little-endian.
				if(bigEndian_pm) 
					bytes = System.Text.Encoding.Convert(
						System.Text.Encoding.Unicode, 
						System.Text.Encoding.BigEndianUnicode, bytes); 
			}
			return bytes;
		}		
	}		
}
