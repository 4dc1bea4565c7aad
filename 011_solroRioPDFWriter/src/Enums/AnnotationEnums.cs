namespace solroRio.PDFWriter
{
	/// <summary>
	/// Icon of a text annotation (/Name); written by name.
	/// </summary>
	public enum AnnotIcon
	{
		Note = 0,
		Comment,
		Key,
		Help,
		NewParagraph,
		Paragraph,
		Insert
	}

	/// <summary>
	/// Intent of a polygon or polyline annotation (/IT).
	/// </summary>
	public enum AnnotIntent
	{
		None = 0,
		PolygonCloud,
		PolygonDimension,
		PolyLineDimension
	}

	/// <summary>
	/// Text markup annotation subtype (/Subtype); written by name.
	/// </summary>
	public enum TextMarkup
	{
		Highlight = 0,
		Underline,
		Squiggly,
		StrikeOut
	}

	/// <summary>
	/// Standard rubber stamp icons (/Name); written by name.
	/// </summary>
	public enum RubberStamp
	{
		Approved = 0,
		Experimental,
		NotApproved,
		AsIs,
		Expired,
		NotForPublicRelease,
		Confidential,
		Final,
		Sold,
		Departmental,
		ForComment,
		TopSecret,
		Draft,
		ForPublicRelease
	}

	/// <summary>
	/// Intent of a free text annotation (/IT).
	/// </summary>
	public enum FreeTextIndent
	{
		FreeText = 0,
		FreeTextCallout,
		FreeTextTypeWriter
	}

	/// <summary>
	/// Border style of an annotation (/BS /S: S, D, B, I, U).
	/// </summary>
	public enum BorderStyle
	{
		Solid = 0,
		Dashed,
		Beveled,
		Inset,
		Underline
	}

	/// <summary>
	/// Line ending of a line, polyline or callout (/LE); written by name.
	/// </summary>
	public enum LineEndStyles
	{
		None = 0,
		Square,
		Circle,
		Diamond,
		OpenArrow,
		ClosedArrow,
		Butt,
		ROpenArrow,
		RClosedArrow,
		Slash
	}

	/// <summary>
	/// Border style of a form field widget. Plain is written like Solid.
	/// </summary>
	public enum FieldBorderStyle
	{
		None = 0,
		Solid,
		Dashed,
		Beveled,
		Inset,
		Underline,
		Plain
	}

	/// <summary>
	/// Kind of a form field action (/S).
	/// </summary>
	public enum ActionType
	{
		GoTo = 0,
		Uri,
		JavaScript,
		Named,
		SubmitForm,
		ResetForm
	}

	/// <summary>
	/// Flags of a submit-form action (/Flags); each value is its bit in the PDF flags word.
	/// </summary>
	[System.Flags]
	public enum FormSubmitFlags
	{
		None = 0,
		Exclude = 1 << 0,
		IncludeNoValueFields = 1 << 1,
		ExportFormat = 1 << 2,
		GetMethod = 1 << 3,
		SubmitCoordinates = 1 << 4,
		XFDF = 1 << 5,
		IncludeAppendSaves = 1 << 6,
		IncludeAnnotations = 1 << 7,
		SubmitPDF = 1 << 8,
		CanonicalFormat = 1 << 9,
		ExclNonUserAnnots = 1 << 10,
		ExclFDFSource = 1 << 11,
		EmbedForm = 1 << 13
	}

	/// <summary>
	/// Placement of a push button's caption relative to its icon; the values are those of /MK /TP
	/// (0 caption only, 1 icon only, 2 caption below, 3 caption above).
	/// </summary>
	public enum IconTextLayout
	{
		None = 0,
		IconOnly,
		TextBelowIcon,
		TextAboveIcon
	}

	/// <summary>
	/// Appearance of an annotation in its /AP dictionary: normal (/N), rollover (/R), down (/D).
	/// </summary>
	public enum AppearanceType
	{
		Normal = 0,
		Rollover,
		Down
	}
}
