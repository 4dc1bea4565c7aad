namespace solroRio.PDFWriter
{
	/// <summary>
	/// Value element of an XFA field (&lt;value&gt; child: text, integer, date ...).
	/// </summary>
	public enum XfaValueType
	{
		None = 0,
		Text,
		Integer,
		Boolean,
		Float,
		Decimal,
		Date,
		DateTime,
		Time,
		Image,
		ExData,
		Line,
		Arc,
		Rectangle
	}

	/// <summary>
	/// User interface element of an XFA field (&lt;ui&gt; child).
	/// </summary>
	public enum XfaUIType
	{
		None = 0,
		TextEdit,
		NumericEdit,
		ChoiceList,
		CheckButton,
		Button,
		DateTimeEdit,
		ImageEdit,
		PasswordEdit,
		Signature,
		DefaultUi,
		Barcode
	}

	/// <summary>
	/// XFA presence attribute.
	/// </summary>
	public enum XfaVisibilityType
	{
		Visible = 0,
		Hidden,
		Inactive,
		Invisible
	}

	/// <summary>
	/// XFA access attribute.
	/// </summary>
	public enum XfaAccessType
	{
		Open = 0,
		NonInteractive,
		Protected,
		ReadOnly
	}
}
