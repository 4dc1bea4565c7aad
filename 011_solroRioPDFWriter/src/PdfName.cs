/*
 * Represents a PDF name whose RawData is the text after the slash; Write puts the slash back, and
 * EscapeName turns any text into name-safe text.
 */
namespace solroRio.PDFWriter
{
	using System;
	using System.Text;

	public class PdfName : PdfData
	{
		/// <summary>
		/// Lets an empty name still be written as a lone slash; ObjectParser sets it for names read
		/// as dictionary values.
		/// </summary>
		internal bool WriteEmptySlash;

		public PdfName(string data) : base(PdfDataType.Name)
		{
			base.RawData = data;
		}

		internal override void Write(ref PdfStreamWriter writer, ref PdfEncryption encryption)
		{
			if (!Helper.IsNullOrEmpty(base.RawData))
			{
				writer.Write("/" + base.RawData);
				return;
			}
			if (this.WriteEmptySlash)
			{
				writer.Write("/");
			}
		}

		internal override PdfData Clone()
		{
			return new PdfName(base.RawData)
			{
				WriteEmptySlash = this.WriteEmptySlash
			};
		}

		internal static string EscapeName(string name)
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (Helper.IsNullOrEmpty(name))
			{
				return name;
			}
			string text = name;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				// Only ASCII letters and digits pass through; every other char becomes # plus its
				// lowercase hex code, padded to two digits, so a space gives #20 and a tab #09.
				if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
				{
					stringBuilder.Append(c);
				}
				else
				{
					stringBuilder.Append('#');
					if (c < '\u0010')
					{
						stringBuilder.Append('0');
					}
					stringBuilder.Append(Convert.ToString((int)c, 16));
				}
			}
			return stringBuilder.ToString();
		}
	}
}
