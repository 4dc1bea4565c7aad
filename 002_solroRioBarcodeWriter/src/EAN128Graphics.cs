using System.ComponentModel;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// EAN-128 (GS1-128): Code 128 with FNC1 after the start character; FNC1Substitute marks further FNC1 characters in the data.
	/// </summary>
	public class EAN128Graphics : Code128Graphics
	{
		//set-B character whose symbol index is 102 (FNC1)
		private const string FNC1Code = "\u00fb";
		private string fNC1Char;

		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public EAN128Graphics()
		{
			this.fNC1Char = "#";
		}

		/// <summary>
		/// Gets barcode type
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.EAN128;
			}
		}

		/// <summary>
		/// Gets or sets the text that stands for FNC1 in the data.
		/// </summary>
		[Category("Bar"), DefaultValue(typeof(string), "#"), BarcodeDescription("FNC1Substitute")]
		public string FNC1Substitute
		{
			get
			{
				return this.fNC1Char;
			}
			set
			{
				this.fNC1Char = value;
			}
		}

		//the substitute is accepted whatever its characters; the rest must be valid Code 128 data
		internal override bool HasValidCharacters(string text)
		{
			if (text != null && this.fNC1Char != null && this.fNC1Char.Length > 0)
				text = text.Replace(this.fNC1Char, string.Empty);
			return base.HasValidCharacters(text);
		}

		internal override void ResetLayout()
		{
			// encode with FNC1 in place of the substitute; the code text keeps the data as given
			string data = CurrentData;
			CurrentData = this.SubstituteFNC1(data);
			try
			{
				base.ResetLayout();
			}
			finally
			{
				CurrentData = data;
			}
		}

		private string SubstituteFNC1(string text)
		{
			if (text == null || this.fNC1Char == null || this.fNC1Char.Length == 0)
				return text;
			return text.Replace(this.fNC1Char, FNC1Code);
		}
	}
}
