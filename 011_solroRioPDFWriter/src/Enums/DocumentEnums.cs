namespace solroRio.PDFWriter
{
	/// <summary>
	/// PDF version of the output. The numbers rise with the version: the catalog compares them to
	/// leave out page modes the version does not know (UseOC from 1.5, UseAttachments from 1.6).
	/// </summary>
	public enum PDFVersion
	{
		PDF13 = 0,
		PDF14 = 1,
		PDF15 = 2,
		PDF16 = 3,
		PDF17 = 4,
		/// <summary>No version chosen.</summary>
		Unknown = 5
	}

	/// <summary>
	/// How the document opens (/PageMode); written by name. Default writes no entry.
	/// </summary>
	public enum PageMode
	{
		Default = 0,
		UseNone,
		UseOutlines,
		UseThumbs,
		FullScreen,
		UseOC,
		UseAttachments
	}

	/// <summary>
	/// Page layout when the document opens (/PageLayout); written by name. Default writes no entry.
	/// </summary>
	public enum PageLayout
	{
		Default = 0,
		SinglePage,
		OneColumn,
		TwoColumnLeft,
		TwoColumnRight,
		TwoPageLeft,
		TwoPageRight
	}

	/// <summary>
	/// Page or widget rotation; each value is its angle in degrees (/Rotate, /MK /R).
	/// </summary>
	public enum PageRotate
	{
		Angle0 = 0,
		Angle90 = 90,
		Angle180 = 180,
		Angle270 = 270
	}

	/// <summary>
	/// Form of the cross-reference section: a classic table, a cross-reference stream, or a table
	/// with an additional stream (hybrid file).
	/// </summary>
	public enum XRefType
	{
		Table = 0,
		Stream,
		Hybrid
	}

	/// <summary>
	/// Which pages the optional content usage applies to (/ListMode).
	/// </summary>
	public enum OCGListMode
	{
		AllPages = 0,
		VisiblePages
	}

	/// <summary>
	/// Conformance level the document is written for (PDF/A, PDF/UA, ZUGFeRD on PDF/A-3).
	/// </summary>
	public enum ComformanceLevel
	{
		None = 0,
		PDF1B,
		PDF2B,
		PDF3B,
		PDFUA,
		ZUGFeRDBasic,
		ZUGFeRDComfort,
		ZUGFeRDExtended
	}

	/// <summary>
	/// The product a document object serves. Create (a new document) is the default and gives
	/// no resource-name prefix; the editor modes get a file id for their resource names.
	/// </summary>
	internal enum EditorMode
	{
		Create = 0,
		b,
		c,
		pdfPrint
	}

	/// <summary>
	/// Which actions PDFEditor.RemoveJavascript removes besides JavaScript actions.
	/// </summary>
	[System.Flags]
	public enum RemoveActionOption
	{
		Javascript = 0,
		OpenAction = 1,
		AdditionalAction = 2,
		Action = 4,
		All = OpenAction | AdditionalAction | Action
	}

	/// <summary>
	/// Encryption of the standard security handler: RC4 40 bit (revision 2), RC4 128 bit
	/// (revision 3), AES 128 bit (revision 4), AES 256 bit (revision 5).
	/// </summary>
	public enum Encryption
	{
		STANDARD_40Bit = 0,
		STANDARD_128Bit,
		AES_128Bit,
		AES_256Bit,
		/// <summary>The names the _gm family uses for the two RC4 key lengths.</summary>
		Use40BitKey = STANDARD_40Bit,
		Use128BitKey = STANDARD_128Bit
	}

	/// <summary>
	/// The standard Type 1 font families (the font style picks bold and italic faces) and the CJK
	/// fonts with predefined CMaps.
	/// </summary>
	public enum StandardFonts
	{
		Courier = 0,
		Helvetica,
		TimesRoman,
		Symbol,
		ZapfDingbats,
		STSongLight,
		MSungLight,
		MHeiMedium,
		HeiseiMinW3,
		HeiseiKakuGoW5,
		HYGothicMedium,
		HYSMyeongJoMedium
	}

	/// <summary>
	/// /Subtype of a font dictionary read from a PDF.
	/// </summary>
	public enum FontSubtype
	{
		Unknown = 0,
		Type0,
		Type1,
		MMType1,
		Type3,
		TrueType
	}

	/// <summary>
	/// Filter of an image XObject's data.
	/// </summary>
	public enum TFilterType
	{
		Flate = 0,
		DCTDecode,
		JPXDecode,
		CCITTG4
	}

	/// <summary>
	/// Source format of an image read natively.
	/// </summary>
	public enum ImageType
	{
		Raw = 0,
		Png,
		Gif,
		Unsupported
	}
}
