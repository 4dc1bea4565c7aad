namespace solroRio.PDFWriter
{
	/// <summary>
	/// The members DocumentBase (notice text) and PDFMerge (header comment) call on their stored
	/// strings. Per the project plan the stored strings are not decoded: Decrypt, Normalize and
	/// FixString hand back their input as it is.
	/// </summary>
	internal static class PdfTextEncoder
	{
		internal static bool IsNullOrEmpty(string value)
		{
			return string.IsNullOrEmpty(value);
		}

		internal static string Decrypt(string key, string source, int length)
		{
			return source;
		}

		internal static string Normalize(string value)
		{
			return value;
		}

		internal static string FixString(string value)
		{
			return value;
		}
	}
}
