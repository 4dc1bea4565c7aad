namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// Code 93 full ASCII: characters outside Code 93 are written as shift character pairs.
	/// </summary>
	internal class Code93Extended : Code93
	{
		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Code93Extended;
			}
		}

		internal override string GetValidCharSet()
		{
			return AsciiCharacters;
		}

		// a = ($), b = (%), c = (/), d = (+) of Code93's alphabet
		internal override string EncodeText(string text)
		{
			return Code39Extended.ToFullAscii(text, Code39.Charset, "abcd");
		}
	}
}
