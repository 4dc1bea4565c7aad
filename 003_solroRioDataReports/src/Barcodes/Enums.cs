namespace solroRio.DataReports.Barcodes
{
	/// <summary>Barcode symbologies the engine draws.</summary>
	public enum BarCodeType
	{
		Codabar,
		Code11,
		Code128,
		Code39,
		Code39Extended,
		Code93,
		Code93Extended,
		EAN128,
		EAN13,
		EAN8,
		Industrial2of5,
		Interleaved2of5,
		Matrix2of5,
		MSI,
		PostNet,
		UPCA,
		UPCE
	}

	public enum TextAlignment
	{
		Left,
		Center,
		Right
	}

	public enum ImageQuality
	{
		Default,
		AntiAlias
	}

	/// <summary>Where the caption text is drawn.</summary>
	public enum CaptionType
	{
		None,
		Top,
		Bottom,
		TopAndBottom
	}

	/// <summary>Rotation of a barcode; Angle0 is 0.</summary>
	public enum Orientation
	{
		Angle0,
		Angle90,
		Angle180,
		Angle270
	}

	/// <summary>Start and stop characters of a Codabar symbol.</summary>
	public enum CodaBarStartStopPair
	{
		None,
		AA,
		BB,
		CC,
		DD
	}

	public enum Code11CheckSum
	{
		None,
		UseOnly_C,
		UseBoth_CandK
	}

	public enum MSICheckSum
	{
		None,
		Modulo10,
		DoubleModulo10
	}

	/// <summary>Supplement symbol of UPC-A, UPC-E, EAN-13 and EAN-8.</summary>
	public enum UPCSupplement
	{
		None,
		Supplement_2_Digit,
		Supplement_5_Digit
	}
}
