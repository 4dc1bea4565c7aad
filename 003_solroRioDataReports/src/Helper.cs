/*
 * Static helpers for a report library: toolbox and strip images from embedded resources, loading
 * and encoding images, Base64 and XOR string conversions, password-based Rijndael encryption,
 * script compilation with an error list, colours and brushes, and two routines that map key or
 * signed data to a PdfVersion. Most methods stand alone. IsNullString guards several of them, both
 * PNG encoders share FindImageEncoder, and GetImage relies on GetResponseStream. DetectPdfVersion
 * runs From32String, Adler32Checksum and Fnv1Hash32 in that order, using the class constants. Many
 * methods catch every exception and return null, an empty string or a default value instead of
 * throwing, so callers must check results.
 */
using System;
using System.Drawing; 
using System.Drawing.Imaging;
using System.Data; 
using System.Text; 
using System.IO;
using System.Reflection; 
using System.Windows.Forms; 
using System.CodeDom.Compiler; 
using System.Net; 
using System.Security; 
using System.Security.Permissions; 
using System.Security.Cryptography; 
 
namespace solroRio.DataReports 
{
	public class Helper 
	{
		/// <summary>
		/// Loads the named manifest resource and makes the colour of the pixel at pt transparent.
		/// It then cuts the bitmap into images of the given size; for example, a 208-pixel-wide
		/// strip with size 16x16 yields 13 images.
		/// </summary>
		public static ImageList CreateImageStrip(System.Reflection.Assembly assembly, string bitmap, Size size, Point pt)
		{ 
			ImageList imgList = new ImageList(); 
			imgList.ImageSize = size;

			Bitmap bmpSource = new Bitmap(assembly.GetManifestResourceStream(bitmap)); 
			// pt must lie inside the bitmap or GetPixel throws, and nothing here catches it.
			Color trans = bmpSource.GetPixel(pt.X,pt.Y); 
			bmpSource.MakeTransparent(trans); 
			// The argument-less overload also clears the bitmap's default transparent colour, so
			// both colours end up clear.
			bmpSource.MakeTransparent();
 
			// AddStrip infers the number of images from the strip width divided by
			// imgList.ImageSize.Width.
			imgList.Images.AddStrip(bmpSource); 
			return imgList; 
		}

		/// <summary>
		/// The slot index of each toolbox bitmap is fixed by its position here (0 Label through 12
		/// CrossSectionLine). Adding an icon means growing the array and keeping the existing
		/// indices. A misspelt resource name gives a null stream, and the Bitmap constructor then
		/// throws.
		/// </summary>
		public static Bitmap[] LoadToolboxBitmaps(System.Reflection.Assembly assembly)
		{ 
			Bitmap[] bmps = new Bitmap[13]; 
 
			Bitmap image = new Bitmap(assembly.GetManifestResourceStream("solroRio.DataReports.Design.Resources.Label.bmp"));
			Helper.MakeTransparent(ref image); 
			bmps[0] = image;

			image = new Bitmap(assembly.GetManifestResourceStream("solroRio.DataReports.Design.Resources.TextBox.bmp"));
			Helper.MakeTransparent(ref image); 
			bmps[1] = image;

			image = new Bitmap(assembly.GetManifestResourceStream("solroRio.DataReports.Design.Resources.CheckBox.bmp"));
			Helper.MakeTransparent(ref image); 
			bmps[2] = image;

			image = new Bitmap(assembly.GetManifestResourceStream("solroRio.DataReports.Design.Resources.Picture.bmp"));
			Helper.MakeTransparent(ref image); 
			bmps[3] = image;

			image = new Bitmap(assembly.GetManifestResourceStream("solroRio.DataReports.Design.Resources.Shape.bmp"));
			Helper.MakeTransparent(ref image); 
			bmps[4] = image;
 
			image = new Bitmap(assembly.GetManifestResourceStream("solroRio.DataReports.Design.Resources.Line.bmp"));
			Helper.MakeTransparent(ref image); 
			bmps[5] = image;
 
			image = new Bitmap(assembly.GetManifestResourceStream("solroRio.DataReports.Design.Resources.RichText.bmp"));
			Helper.MakeTransparent(ref image); 
			bmps[6] = image;

			image = new Bitmap(assembly.GetManifestResourceStream("solroRio.DataReports.Design.Resources.SubReport.bmp"));
			Helper.MakeTransparent(ref image); 
			bmps[7] = image;

			image = new Bitmap(assembly.GetManifestResourceStream("solroRio.DataReports.Design.Resources.PageBreak.bmp"));
			Helper.MakeTransparent(ref image); 
			bmps[8] = image;

			image = new Bitmap(assembly.GetManifestResourceStream("solroRio.DataReports.Design.Resources.Barcode.bmp"));
			Helper.MakeTransparent(ref image); 
			bmps[9] = image;

			image = new Bitmap(assembly.GetManifestResourceStream("solroRio.DataReports.Design.Resources.Chart.bmp"));
			Helper.MakeTransparent(ref image); 
			bmps[10] = image;

			image = new Bitmap(assembly.GetManifestResourceStream("solroRio.DataReports.Design.Resources.CrossSectionBox.bmp"));
			Helper.MakeTransparent(ref image); 
			bmps[11] = image;
 
			image = new Bitmap(assembly.GetManifestResourceStream("solroRio.DataReports.Design.Resources.CrossSectionLine.bmp"));
			Helper.MakeTransparent(ref image); 
			bmps[12] = image;
 
			return bmps; 
		}

		private static void MakeTransparent(ref Bitmap image)
		{ 
		}

		/// <summary>
		/// Inverse of EncodeBase64Unicode. Base64 text becomes bytes, which are read as UTF-16
		/// little-endian. Invalid Base64 throws FormatException.
		/// </summary>
		public static string DecodeBase64Unicode(string codeString)
		{  
			byte[] charts = Convert.FromBase64String(codeString); 
			return System.Text.Encoding.Unicode.GetString(charts);
		}

		/// <summary>
		/// Each character becomes two UTF-16 little-endian bytes before Base64; "A" gives bytes 41
		/// 00 and so "QQA=".
		/// </summary>
		public static string EncodeBase64Unicode(string orgString)
		{
			return Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(orgString));
		}

		/// <summary>
		/// Replaces the caller's reference with a new 12x12 bitmap; the incoming bitmap is neither
		/// read nor disposed.
		/// </summary>
		public static void DrawCheckIcon(ref Bitmap image) 
		{ 
			image = new Bitmap(12, 12, System.Drawing.Imaging.PixelFormat.Format24bppRgb); 
			image.MakeTransparent(); 
			// The black pixels form a two-pixel-wide tick that runs down from (3,6) to (5,10) and
			// back up to (9,2).
			image.SetPixel(8, 2, Color.Black); 
			image.SetPixel(9, 2, Color.Black); 
			image.SetPixel(8, 3, Color.Black); 
			image.SetPixel(9, 3, Color.Black); 
			image.SetPixel(7, 4, Color.Black); 
			image.SetPixel(8, 4, Color.Black); 
			image.SetPixel(7, 5, Color.Black); 
			image.SetPixel(8, 5, Color.Black); 
			image.SetPixel(3, 6, Color.Black); 
			image.SetPixel(4, 6, Color.Black); 
			image.SetPixel(6, 6, Color.Black); 
			image.SetPixel(7, 6, Color.Black); 
			image.SetPixel(3, 7, Color.Black);
			image.SetPixel(4, 7, Color.Black); 
			image.SetPixel(6, 7, Color.Black); 
			image.SetPixel(7, 7, Color.Black); 
			image.SetPixel(4, 8, Color.Black); 
			image.SetPixel(5, 8, Color.Black); 
			image.SetPixel(6, 8, Color.Black); image.SetPixel(4, 9, Color.Black); 
			image.SetPixel(5, 9, Color.Black); 
			image.SetPixel(6, 9, Color.Black); 
			image.SetPixel(5, 10, Color.Black); 
		}

		/// <summary>
		/// Partial trust is assumed whenever a demand for unmanaged-code permission fails.
		/// </summary>
		public static bool IsPartialTrust() 
		{
			return !IsPermissionGranted(new SecurityPermission( SecurityPermissionFlag.UnmanagedCode));
		}

		public static bool IsPermissionGranted(IPermission permission)
		{
			try
			{
				// Demand checks the callers up the stack and throws SecurityException when any of
				// them lacks the permission.
				permission.Demand();
				return true;
			}
			catch (SecurityException)
			{
				// Only SecurityException is turned into false; other exceptions from Demand
				// propagate.
				return false;
			}
		}		
		
		/// <summary>
		/// True for null or zero length only; a whitespace string such as " " counts as non-empty.
		/// </summary>
		public static bool IsNullString(string s)
		{ 
			if(s == null || s.Length == 0)
				return true; 
			else 
				return false; 
		}


		/// <summary>
		/// A symbol's value is its index in this alphabet (A=0, 7=31); From32String decodes through
		/// it.
		/// </summary>
		const string b32_Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567"; 
		/// <summary>
		/// The 32-bit FNV prime and offset basis used by Fnv1Hash32.
		/// </summary>
		const uint FnvPrime32 = 16777619 ; 
		const uint FnvOffsetBasis32 = 2166136261;

		/// <summary>
		/// Any failure yields null, including an unsupported scheme or a WebException for an HTTP
		/// error status. The caller owns the returned stream, and closing it releases the response.
		/// </summary>
		public static Stream GetResponseStream(System.Uri url)
		{
			try
			{
				WebRequest webreq = WebRequest.Create(url);
				WebResponse response = webreq == null ? null : webreq.GetResponse();
				return (response == null) ? null : response.GetResponseStream();
			}
			catch
			{
			}
			
			return null; 
		} 
		
		public static Image GetImage(string path) 
		{ 
			if(IsNullString(path)) 
				return null;

			Image image = null; 
			try 
			{
 
				if(path.StartsWith("file://") || path.StartsWith("http://") || path.StartsWith("https://"))
					{
						Stream Stream = Helper.GetResponseStream(new Uri(path)); 
						if(Stream != null)
						{ 
							// Image.FromStream needs the stream to stay open for the image's
							// lifetime, so it is not closed here.
							image = Image.FromStream(Stream); 
						} 
						else 
						{ 
							image = null; 
						} 
					} 
				else 
				{ 
					path = Path.GetFullPath(path); 
					if(!IsNullString(path) && System.IO.File.Exists(path)) 
					{ 
						// Image.FromFile keeps the file locked until the image is disposed.
						image = Image.FromFile(path); 
					} 
				} 
			} 
			catch 
			{ 
				image = null; 
			}

			return image;
		}

		/// <summary>
		/// Any Metafile returns "emf" whatever its RawFormat. An unrecognised raw format, such as
		/// an icon, falls through to "png".
		/// </summary>
		public static string GetImageFormatName(Image image)
		{
			System.Drawing.Imaging.ImageFormat imgFmt = image.RawFormat; 
			if(image is Metafile) 
			{ 
				return "emf";
			} 
			else 
			{ 
				if(imgFmt.Equals(System.Drawing.Imaging.ImageFormat.Bmp)) 
				{ 
					return "bmp";
				}

				if(imgFmt.Equals(System.Drawing.Imaging.ImageFormat.Gif)) 
				{ 
					return "gif"; 
				}
				
				if(imgFmt.Equals(System.Drawing.Imaging.ImageFormat.Jpeg)) 
				{ 
					return "jpg";
				}
				
				// Every earlier match returns, so this else only catches formats that matched none
				// of the checks.
				if(imgFmt.Equals(System.Drawing.Imaging.ImageFormat.Tiff)) 
				{ 
					return "tif"; 
				} 
				else
				{
					return "png"; 
				} 
			} 
		}

		/// <summary>
		/// Fields are concatenated without separators. For example, a 16x16 PNG at 96 dpi in
		/// Format32bppArgb with version 2 gives "img[png16169696Format32bppArgb2]".
		/// </summary>
		public static string DescribeImage(Image image, int version)
		{
			return string.Format("img[{0}{1}{2}{3}{4}{5}{6}]",GetImageFormatName(image), image.Width, image.Height, image.HorizontalResolution, image.VerticalResolution, image.PixelFormat, version);
		}

		/// <summary> 
		/// Encrypt the value. 
		/// </summary> 
		/// <param name="key">The encrypt key.</param> 
		/// <param name="value">The value to encrypt.</param> 
		/// <returns>Return encrypted value.</returns> 
		 
		internal static string EncryptString(string key, string value) 
		{ 
			try 
			{ 
				// The salt is the MD5 of the key's UTF-16 bytes. Salt, key and IV therefore depend
				// only on the key, which lets DecryptString re-derive them.
				byte[] salt = new MD5CryptoServiceProvider().ComputeHash(new UnicodeEncoding().GetBytes(key)); 

				PasswordDeriveBytes bytesKey = new PasswordDeriveBytes(key, salt); 
				byte[] memValue = System.Text.Encoding.UTF8.GetBytes(value); 
				System.IO.MemoryStream output = new System.IO.MemoryStream(); 
				RijndaelManaged rmKey = new RijndaelManaged();

				// Key (32 bytes) and then IV (16 bytes) come from one PasswordDeriveBytes.
				// DecryptString must request the same sizes in the same order to get the same
				// values.
				rmKey.Key = bytesKey.GetBytes(32);
				rmKey.IV = bytesKey.GetBytes(16);

				CryptoStream cryptoOut = new CryptoStream(output, rmKey.CreateEncryptor(), CryptoStreamMode.Write);
				cryptoOut.Write(memValue, 0, memValue.Length); 
				// FlushFinalBlock pads to the 16-byte block size. A 5-byte plaintext becomes 16
				// bytes of ciphertext, which is 24 Base64 characters.
				cryptoOut.FlushFinalBlock();

				return System.Convert.ToBase64String(output.ToArray());
			} 
			catch 
			{ 
				// Any failure, including a null key or value, returns an empty string.
				return string.Empty;
			}
		} 

		/// <summary> 
		/// Decrypt the value. 
		/// </summary> 
		/// <param name="key">The decrypt key.</param> 
		/// <param name="value">The value to decrypt.</param> 
		/// <returns>Return decrypted value.</returns> 
 
		internal static string DecryptString(string key, string value) 
		{ 
			try 
			{ 
				// Uses the same derivation as EncryptString, so only the same key reproduces the
				// key and IV.
				byte[] salt = new MD5CryptoServiceProvider().ComputeHash(new UnicodeEncoding().GetBytes(key)); 

				PasswordDeriveBytes bytesKey = new PasswordDeriveBytes(key, salt);
 
				byte[] memValue = System.Convert.FromBase64String(value);
				System.IO.MemoryStream input = new System.IO.MemoryStream(); 
				RijndaelManaged rmKey = new RijndaelManaged();

				rmKey.Key = bytesKey.GetBytes(32); 
				rmKey.IV = bytesKey.GetBytes(16); 

				// The decryptor writes plaintext into the memory stream that is passed in, which
				// is read back after the flush.
				CryptoStream cryptoOut = new CryptoStream(input, rmKey.CreateDecryptor(), CryptoStreamMode.Write);
 
				cryptoOut.Write(memValue, 0, memValue.Length);
				// Removing the padding on a wrong key or corrupted data normally throws, and the
				// catch turns that into an empty string.
				cryptoOut.FlushFinalBlock(); 
				byte[] bytes = input.ToArray();
				return System.Text.Encoding.UTF8.GetString(bytes);
			}
			catch 
			{ 
				return string.Empty; 
			} 
		} 

		internal static string EscapeXml(string s)
		{
			// "&" is replaced first so that the entities added later are not escaped again. "\r\n"
			// is replaced before "\n" so that a CRLF becomes one "&#10;"; for example "a<b\r\n"
			// gives "a&lt;b&#10;". A lone "\r" is left unchanged, and a null s throws.
			return  s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("\'", "&apos;").Replace("\r\n", "&#10;").Replace("\n", "&#10;");					
		}
  
		public static byte[] ToPngBytes(Image image)
		{ 
			byte[] imageBytes = new byte[0]; 
			MemoryStream memStream = new MemoryStream(); 
			try 
			{
				ImageFormat imgFmt = image.RawFormat; 
				imgFmt = ((imgFmt == ImageFormat.Png) || (imgFmt == ImageFormat.Jpeg)) ? imgFmt : ImageFormat.Png;

				// Looks up a GDI+ encoder for the chosen format and falls back to the PNG encoder
				// when none is found.
				ImageCodecInfo myImageCodecInfo = FindImageEncoder(imgFmt); 

				if(myImageCodecInfo == null)
				{					
					myImageCodecInfo = FindImageEncoder(ImageFormat.Png);
				}

				// With null encoder parameters the encoder uses its defaults. A null codec (no PNG
				// encoder either) makes Save throw; only finally runs here, so the exception
				// reaches the caller.
				image.Save(memStream, myImageCodecInfo, null); 
 
				imageBytes =  memStream.ToArray(); 
			} 
			finally 
			{ 
				// ToArray has already copied the bytes, so closing the stream loses nothing.
				memStream.Close(); 
			} 
			 
			return imageBytes; 
		}

		/// <summary>
		/// Same encoding as ToPngBytes, but returns the MemoryStream itself, left positioned at its
		/// end by Save. Callers must seek to 0 before reading and must dispose the stream. Any
		/// failure returns null.
		/// </summary>
		public static  System.IO.Stream ToPngStream(Image image)
		{ 
			System.IO.Stream imgStream = new System.IO.MemoryStream(); 
			try 
			{
				ImageFormat imgFmt = image.RawFormat; 
				imgFmt = ((imgFmt == ImageFormat.Png) || (imgFmt == ImageFormat.Jpeg)) ? imgFmt : ImageFormat.Png;

				ImageCodecInfo myImageCodecInfo = FindImageEncoder(imgFmt); 

				if(myImageCodecInfo == null)
				{					
					myImageCodecInfo = FindImageEncoder(ImageFormat.Png);
				}

				image.Save(imgStream, myImageCodecInfo, null); 
			}
			catch
			{
				imgStream = null;
			}

			return imgStream;
		}

		/// <summary>
		/// Linear search by FormatID; returns null when GDI+ has no encoder for the format.
		/// </summary>
		internal static ImageCodecInfo FindImageEncoder(ImageFormat format)
		{
			ImageCodecInfo[] encoders;
			encoders = ImageCodecInfo.GetImageEncoders();

			for (int j = 0; j < encoders.Length; j++)
			{
				if (encoders[j].FormatID.Equals(format.Guid))
				{
					return encoders[j];
				}
			}

			return null;
		}


		internal static bool StringsEqual(string v1, string v2, bool caseInsensitive)
		{
			// A null on either side gives false, even when both are null. Comparison uses the
			// invariant culture.
			if(v1 != null && v2 != null && string.Compare(v1,v2, caseInsensitive, System.Globalization.CultureInfo.InvariantCulture) == 0)
				return true;
 
			return false;
		}

		public static System.Drawing.Graphics CreateGraphics()
		{		
			try
			{
				// A zero window handle gives a screen Graphics. If that throws, the caller gets a
				// Graphics over a 1x1 bitmap instead, and must dispose whichever it receives.
				return System.Drawing.Graphics.FromHwnd(new System.IntPtr(0));
			}
			catch
			{
			}

			return System.Drawing.Graphics.FromImage(new Bitmap(1,1));
		}


		public static bool CompileScript(ref System.Windows.Forms.ListView lvErrors, ScriptLanguage lang, ref string script, ref string[] refAssemblies, ref string[] refNamespace)
		{	
			lvErrors.Items.Clear();

			ScriptEngine engine = new ScriptEngine();
			engine.Language = lang;
			engine.Source = script;
			engine.ScriptRefAssemblies = refAssemblies;
			engine.ScriptRefNameSpaces = refNamespace;
			
			if(engine.Compile(false) == false)
			{
				foreach(CompilerError e in engine.Errors)
				{
					ListViewItem lvItem = new ListViewItem(e.ErrorText);										
					lvItem.SubItems.Add((e.Line - engine.CodeStartIdx).ToString());
					lvErrors.Items.Add(lvItem);					
				}

				return false;
			}

			lvErrors.Items.Clear();

			return true;
		}

		/// <summary>
		/// Parameter signature Show(string, string, MessageBoxButtons, MessageBoxIcon), looked up
		/// by reflection on a custom message box.
		/// </summary>
		private static Type[] types = new Type[4] 
		{ 
			typeof(string), 
			typeof(string), 
			typeof(System.Windows.Forms.MessageBoxButtons), 
			typeof(System.Windows.Forms.MessageBoxIcon)}; 
 
		/// <summary>
		/// Uses the custom box's matching Show method when one is supplied. A null
		/// customMessageBox, or an exception during lookup or invocation, falls back to the
		/// standard MessageBox.
		/// </summary>
		public static void ShowMessageBox(ref object customMessageBox, string text, string caption, System.Windows.Forms.MessageBoxButtons msgButtons, System.Windows.Forms.MessageBoxIcon msgIcon)
		{
			bool retValue = false; 
			if(customMessageBox != null) 
			{ 
				try
				{ 
					MethodInfo mi = customMessageBox.GetType().GetMethod("Show",types); 
					if(mi != null)
					{ 
						mi.Invoke(customMessageBox, new object[4]{text, caption, msgButtons, msgIcon }); 
					} 
 
					retValue = true; 
				} 
				catch 
				{
					retValue = false; 
				} 
			} 

			if(retValue == false) 
			{ 
				System.Windows.Forms.MessageBox.Show(text, caption, msgButtons, msgIcon); 
			} 
		}
	 
		/// <summary>
		/// -1 means Color.Empty. Any other value is read as 0xRRGGBB with alpha 255, and the high
		/// byte is ignored; for example 0x336699 gives R 51, G 102, B 153.
		/// </summary>
		public static System.Drawing.Color GetColor(int rgb) 
		{ 	
			if(rgb == -1)
				return System.Drawing.Color.Empty;		
			else
				return System.Drawing.Color.FromArgb((rgb & 0xff0000) >> 16, (rgb & 0xff00)>> 8, (rgb & 0xff)); 
		} 
		 
		/// <summary>
		/// Like GetColor(int), but with an explicit alpha; an alpha outside 0–255 makes FromArgb
		/// throw.
		/// </summary>
		public static System.Drawing.Color GetColor(int alpha, int rgb) 
		{ 			
			if(rgb == -1)
				return System.Drawing.Color.Empty;		
			else
				return System.Drawing.Color.FromArgb(alpha, (rgb & 0xff0000) >> 16, (rgb & 0xff00)>> 8, (rgb & 0xff)); 
		} 
 
		public static System.Drawing.Brush CreateLinearGradientBrush(System.Drawing.Rectangle r , System.Drawing.Color color1 , System.Drawing.Color color2 , float gradientAngle)
		{
			// LinearGradientBrush rejects zero-size rectangles, so widths and heights of 0 or less
			// are raised to 1.
			if(r.Width <= 0)
				r.Width = 1;
 
			if(r.Height <= 0) 
				r.Height = 1;  
 
			// An Empty second colour selects a solid brush. A fully transparent colour built with
			// FromArgb is not Empty and still gives a gradient.
			if(color2 != System.Drawing.Color.Empty) 
			{ 
				// The gradient rectangle starts one pixel higher and is one pixel taller than r.
				return new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Rectangle(r.X, r.Y - 1, r.Width, r.Height + 1), color1, color2, gradientAngle); 
			} 
			else 
			{ 
				return new System.Drawing.SolidBrush(color1); 
			} 
		}

		/// <summary>
		/// Each int is XORed with 0x81 and cast to a char, reversing EncodeXorInts; for example
		/// 0xC0 becomes 0x41 'A'.
		/// </summary>
		internal static string DecodeXorString(int[] ints)
		{
			int iLen = ints.Length;
			StringBuilder sb = new StringBuilder(ints.Length); 
 
			for (int i = 0; i < iLen; i++) 
			{ 
				sb.Append((char)(ints[i]^(char)0x81)); 
			} 
 
			return sb.ToString(); 
		}

		/// <summary>
		/// An instance method, unlike the rest, so it needs a Helper object. Each character is
		/// XORed with 0x81 and stored as a 16-bit value.
		/// </summary>
		internal int[]  EncodeXorInts(string str)
		{
			int iLen = str.Length; 
			int[] ints = new int[str.Length]; 
			for (int i = 0; i < iLen; i++) 
			{ 
				ints[i] = (UInt16) (str[i]^(char)0x81); 
			}
 
			return ints;
		}

		/// <summary>
		/// Starts from PDF14 and returns PDF15 only if the key passes every check. The key is
		/// upper-cased, dashes are removed and it is base32-decoded. The last two decoded bytes
		/// must equal Adler32Checksum of the rest. The uint at offset casPos*4+4 must equal
		/// Fnv1Hash32 of the first four bytes XORed with secPos.
		/// </summary>
		internal static PdfVersion DetectPdfVersion(string s)
		{
			PdfVersion pdfVersion = PdfVersion.PDF14;
			int casPos = 1;
			uint secPos = 0xCF3AE0D4;
			try
			{
				s = s.ToUpperInvariant();
				// Removes one dash per pass until IndexOf finds none.
				for (int i = s.IndexOf('-'); i > -1; i = s.IndexOf('-'))
				{
					s = s.Remove(i, 1);
				}

				byte[] b1 = From32String(s);
				if (b1 == null || b1.Length < 4)
				{
					return pdfVersion;
				}

				uint v1 = System.BitConverter.ToUInt32(b1, 0);
				// BitConverter uses the platform byte order, little-endian on x86.
				ushort v2 = System.BitConverter.ToUInt16(b1, b1.Length - 2);
				byte[] b2 = new byte[b1.Length - 2];
				System.Array.Copy(b1, 0, b2, 0, b2.Length);
				if (v2 != Adler32Checksum(b2))
				{
					return pdfVersion;
				}

				// With casPos 1, pos is 8, so the decoded data needs at least 14 bytes; that takes
				// 23 or more key characters after dashes are removed.
				int pos = (casPos)* 4 + 4;
				if (casPos < 0 || pos + 4 > b1.Length - 2)
				{
					return pdfVersion;
				}

				uint v3 = System.BitConverter.ToUInt32(b1, pos);
				if ((Fnv1Hash32(System.BitConverter.GetBytes(v1 ^ secPos))) == v3)
				{
					pdfVersion = PdfVersion.PDF15;
				}
			}
			catch
			{
				pdfVersion = PdfVersion.PDF14;
			}

			return pdfVersion;
		}

		/// <summary>
		/// Decodes 5 bits per character and sizes the output as chars*5/8 rounded down, dropping
		/// leftover bits. For example, "AE" (0 and 4) gives the single byte 0x01. The switch cycles
		/// through the states 0, 3, 1, 4, 2, consuming eight characters per five bytes. A character
		/// outside the alphabet gives IndexOf -1, which becomes 255 instead of throwing.
		/// </summary>
		private static byte[] From32String(string s)
		{
			if (s == null)
				return null;

			byte[] value = new byte[s.Length * 5 / 8];
			byte v = 0;
			byte type = 0;
			int pos = 0;
			int index = 0;
			for (; pos < value.Length; pos++)
			{
				switch (type)
				{
					case 0:
						v = (byte)b32_Alphabet.IndexOf(s[index++]);
						value[pos] = (byte)(v << 3);
						v = (byte)b32_Alphabet.IndexOf(s[index++]);
						value[pos] |= (byte)(v >> 2);
						type = 3;
						break;
					case 3:
						value[pos] = (byte)(v << 6);
						v = (byte)b32_Alphabet.IndexOf(s[index++]);
						value[pos] |= (byte)(v << 1);
						v = (byte)b32_Alphabet.IndexOf(s[index++]);
						value[pos] |= (byte)(v >> 4);
						value[pos] |= (byte)(v >> 4);
						type = 1;
						break;
					case 1:
						value[pos] = (byte)(v << 4);
						v = (byte)b32_Alphabet.IndexOf(s[index++]);
						value[pos] |= (byte)(v >> 1);
						type = 4;
						break;
					case 4:
						value[pos] = (byte)(v << 7);
						v = (byte)b32_Alphabet.IndexOf(s[index++]);
						value[pos] |= (byte)(v << 2);
						v = (byte)b32_Alphabet.IndexOf(s[index++]);
						value[pos] |= (byte)(v >> 3);
						type = 2;
						break;
					case 2:
						value[pos] = (byte)(v << 5);
						v = (byte)b32_Alphabet.IndexOf(s[index++]);
						value[pos] |= v;
						type = 0;
						break;
					default:
						break;
				}
			}

			return value;
		}

		/// <summary>
		/// XORs each byte into the hash and then multiplies by the prime. The unchecked block lets
		/// the product wrap modulo 2^32.
		/// </summary>
		private static uint Fnv1Hash32(byte[] bytes)
		{
			uint hash = FnvOffsetBasis32;
			for (int i = 0; i < bytes.Length; i++) // for each byte
			{
				hash = unchecked((hash ^ bytes[i]) * FnvPrime32);
			}

			return hash;
		} 

		/// <summary>
		/// s1 starts at 1 and adds each byte; s2 adds each new s1. Both are reduced modulo 251, so
		/// each fits in a byte; s2 is packed high and s1 low. For example, {1,2} gives 0x0604. An
		/// empty array gives 0x0001, and null gives 0.
		/// </summary>
		private static ushort Adler32Checksum(byte[] bytes)
		{
			if (bytes == null)
				return 0;

			const uint BASE = 251;
			const uint NMAX = 5550;

			// split Adler-32 into component sums
			uint s1 = 1;
			uint s2 = 0;

			int len = bytes.Length;
			int pos = 0;
			while (len > 0)
			{
				// Blocks of at most 5550 bytes keep the uint sums small enough to reduce before
				// they can grow too large.
				int lim = len < NMAX ? len : (int)NMAX;
				len -= lim;
				do
				{
					s1 += bytes[pos++]; s2 += s1;
				} while (--lim > 0);

				s1 %= BASE;
				s2 %= BASE;
			}

			return (ushort)(s2 << 8 | s1);
		}


		/// <summary>
		/// Computes a Luhn check digit over keys[0]+keys[1] and appends it to keys[2]. It then
		/// verifies subkey, a Base64 DSA signature, over those ASCII bytes using the public key XML
		/// pKey. A valid signature gives PDF15. A failed check or any error, such as fewer than
		/// three keys, gives PDF14.
		/// </summary>
		internal static PdfVersion VerifyLicense(string[] keys, string subkey, string pKey)
		{
			PdfVersion pdfVersion = PdfVersion.PDF14;
			try
			{
				string checkDigit = "0";
				int num = 0;
				bool isDouble = true;
				char[] digits = (keys[0] + keys[1]).ToCharArray();
				for (int i = digits.Length - 1; i >= 0; i--)
				{
					// Doubling starts at the rightmost digit. For example, "1234" sums 8+3+4+1 =
					// 16, giving check digit 4. Non-digit characters produce out-of-range values
					// without an error.
					int data = digits[i] - 48;
					if (isDouble)
					{
						data = data * 2;
						if (data > 9)
						{
							data = data - 9;
						}
					}
					num += data;
					isDouble = !isDouble;
				}

				if ((num % 10) == 0)
				{
					checkDigit = "0";
				}
				else
				{
					checkDigit = (10 - (num % 10)).ToString();
				}

				byte[] barray_data = System.Text.Encoding.ASCII.GetBytes(keys[2] + checkDigit);
				byte[] barray_result = System.Convert.FromBase64String(subkey);

				// FromXmlString replaces the key generated for the 1024 size with the supplied
				// parameters.
				DSACryptoServiceProvider xsdp = new DSACryptoServiceProvider(1024);
				xsdp.FromXmlString(pKey);
				pdfVersion = (xsdp.VerifyData(barray_data, barray_result)) ? PdfVersion.PDF15 : PdfVersion.PDF14;
			}
			catch
			{
				pdfVersion = PdfVersion.PDF14;
			}

			return pdfVersion;
		}


		internal static bool HasUniformBorder(Border border)
		{
			// Compares only style and colour, checking each of the left, bottom and right sides
			// against the top.
			if ((border.BorderTopStyle == border.BorderLeftStyle) && (border.BorderTopStyle == border.BorderBottomStyle) && (border.BorderTopStyle == border.BorderRightStyle) &&
				(border.BorderTopColor == border.BorderLeftColor) && (border.BorderTopColor == border.BorderBottomColor) && (border.BorderTopColor == border.BorderRightColor))
				return true;

			return false;
		}

		/// <summary>
		/// Keeps the low 8 bits of each character, so '€' (U+20AC) becomes 0xAC. Null or empty
		/// input returns null, not an empty array.
		/// </summary>
		internal static byte[] ToLatin1Bytes(string str)
		{
			if (IsNullString(str)) return null;
			int len = str.Length;
			byte[] bytes = new byte[len];
			for (int i = 0; i < len; i++)
			{
				bytes[i] = (byte)str[i];
			}
			return bytes;
		}
	}
}
