using System;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// An embedded ICC colour profile (an ICCBased colour space stream), e.g. from a PNG's iCCP
	/// chunk; images refer to it as "[/ICCBased n 0 R]".
	/// </summary>
	internal class PdfICCProfile : Element.PdfObject
	{
		private byte[] profile;
		private int components;

		private PdfICCProfile(byte[] profile)
		{
			this.profile = profile;
			this.components = ComponentsOf(profile);
			this.IsNew = true;
		}

		/// <summary>
		/// A profile for the raw ICC bytes; null when they are missing or too short to hold a
		/// profile header.
		/// </summary>
		internal static PdfICCProfile GetNew(byte[] profile)
		{
			if (profile == null || profile.Length < 128)
			{
				return null;
			}
			return new PdfICCProfile(profile);
		}

		/// <summary>
		/// The colour components of the profile's data colour space (header bytes 16-19).
		/// </summary>
		private static int ComponentsOf(byte[] profile)
		{
			string space = System.Text.Encoding.ASCII.GetString(profile, 16, 4);
			switch (space)
			{
				case "GRAY":
					return 1;
				case "CMYK":
					return 4;
				default:
					return 3;
			}
		}

		public override void Write(ref PdfStreamWriter writer)
		{
			if (this.closed)
			{
				return;
			}
			MemoryStreamWriter data = Helper.CompressBytes(this.profile, this.profile.Length);
			byte[] bytes = data.Content;
			PdfEncryption encryption = this.document.encryption;
			if (encryption != null)
			{
				encryption.SetObjectIds(this.ObjectNumber, 0);
				bytes = encryption.EncryptBytes(bytes, bytes.Length);
			}
			this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
			writer.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
			writer.WriteLine(string.Format("<< /N {0} /Length {1} /Filter /FlateDecode >>", this.components, bytes.Length));
			writer.WriteLine("stream");
			writer.WriteBytesWithLength(bytes, bytes.Length);
			writer.WriteLine();
			writer.WriteLine("endstream");
			writer.WriteLine("endobj");
			this.closed = true;
		}
	}
}
