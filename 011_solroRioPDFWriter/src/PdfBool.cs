/*
 * Represents a PDF boolean whose state lives in RawData as the text true or false, which Write
 * emits and Clone copies.
 */
namespace solroRio.PDFWriter
{
	using System;

	public class PdfBool : PdfData
	{
		internal const string TrueText = "true";

		internal const string FalseText = "false";

		/// <summary>
		/// ObjectParser returns these same two objects for every parsed true and false keyword.
		/// </summary>
		internal static readonly PdfBool TrueInstance = new PdfBool(true);

		internal static readonly PdfBool FalseInstance = new PdfBool(false);

		public PdfBool(bool value) : base(PdfDataType.Bool)
		{
			if (value)
			{
				base.RawData = PdfBool.TrueText;
				return;
			}
			base.RawData = PdfBool.FalseText;
		}

		public PdfBool(string value) : base(PdfDataType.Bool)
		{
			// Only the exact, case-sensitive text true gives true; null or any other string gives
			// false.
			if (value != null && value.Equals(PdfBool.TrueText))
			{
				base.RawData = PdfBool.TrueText;
				return;
			}
			base.RawData = PdfBool.FalseText;
		}

		public bool BoolValue
		{
			get
			{
				if (base.RawData != null && base.RawData.Equals(PdfBool.TrueText))
				{
					return true;
				}
				return false;
			}
			set
			{
				if (value)
				{
					base.RawData = PdfBool.TrueText;
					return;
				}
				base.RawData = PdfBool.FalseText;
			}
		}

		internal override void Write(ref PdfStreamWriter writer, ref PdfEncryption encryption)
		{
			writer.Write(this.BoolValue ? PdfBool.TrueText : PdfBool.FalseText);
		}

		internal override PdfData Clone()
		{
			return new PdfBool(base.RawData);
		}
	}
}
