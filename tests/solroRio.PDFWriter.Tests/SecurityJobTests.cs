using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Form;
using Xunit;

// Issue 10's jobs 8-10 through the public API: encryption, digital signatures, outline, XMP, PDF/A, tagging and
// attachments, read back by the library's own reader and by poppler-utils.
public class SecurityJobTests
{
	static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

	static string Tool(string name, string args, bool mustPass = true)
	{
		var info = new ProcessStartInfo(name, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
		using (var p = Process.Start(info))
		{
			string output = p.StandardOutput.ReadToEnd();
			string error = p.StandardError.ReadToEnd();
			p.WaitForExit();
			if (mustPass)
				Assert.True(p.ExitCode == 0, name + " failed on " + args + ": " + error);
			return output + error;
		}
	}

	static string Save(byte[] pdf)
	{
		string file = Path.Combine(Path.GetTempPath(), "pdfsec-" + Guid.NewGuid().ToString("N") + ".pdf");
		File.WriteAllBytes(file, pdf);
		return file;
	}

	static Document OnePage(string text)
	{
		var doc = new Document();
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		page.Graphics.DrawString(72, 72, text, new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12);
		return doc;
	}

	// Job 8: each method; poppler and the library's reader open it with the user and with the owner password and get the
	// text and the (encrypted) title back; the file holds neither in clear; a wrong password is refused.
	[Theory]
	[InlineData(Encryption.STANDARD_40Bit)]
	[InlineData(Encryption.STANDARD_128Bit)]
	[InlineData(Encryption.AES_128Bit)]
	[InlineData(Encryption.AES_256Bit)]
	public void EncryptedDocumentOpensWithEitherPassword(Encryption method)
	{
		var doc = OnePage("Secret text " + method);
		doc.Title = "Secret title";
		doc.SecurityManager = new SecurityManager { UseEncryption = true, Encryption = method, UserPassword = "user", OwnerPassword = "owner", AllowCopy = false };
		byte[] pdf = doc.Generate();
		string file = Save(pdf);
		Assert.Contains("Secret text " + method, Tool("pdftotext", "-upw user \"" + file + "\" -"));
		Assert.Contains("Secret text " + method, Tool("pdftotext", "-opw owner \"" + file + "\" -"));
		Assert.DoesNotContain("Secret text", Latin1.GetString(pdf));

		foreach (string password in new[] { "user", "owner" })
		{
			var editor = new PDFEditor();
			Assert.True(editor.ReadPdf(new MemoryStream(pdf), password));
			Assert.Equal(1, editor.PageCount);
			Assert.Equal("Secret title", editor.Title);
		}
		Assert.False(new PDFEditor().ReadPdf(new MemoryStream(pdf), "wrong"));
		Assert.Contains("Incorrect password", Tool("pdfinfo", "-upw wrong \"" + file + "\"", false));
	}

	// A self-signed certificate with its key, made by Mono's makecert as a .pfx file.
	static string PfxFile()
	{
		string file = Path.Combine(Path.GetTempPath(), "pdfsec-" + Guid.NewGuid().ToString("N") + ".pfx");
		Tool("makecert", "-r -n \"CN=Test Signer\" -sky exchange -p12 \"" + file + "\" pw");
		return file;
	}

	// The bytes a signature covers (its /ByteRange) and the CMS in its /Contents.
	static byte[] SignedBytes(byte[] pdf, out byte[] cms)
	{
		string raw = Latin1.GetString(pdf);
		Match range = Regex.Match(raw, @"/ByteRange \[0 (\d+) (\d+) (\d+)\]");
		Assert.True(range.Success);
		int first = int.Parse(range.Groups[1].Value), second = int.Parse(range.Groups[2].Value), length = int.Parse(range.Groups[3].Value);
		Assert.Equal(pdf.Length, second + length);
		string hex = raw.Substring(first + 1, second - first - 2).TrimEnd('0');
		if (hex.Length % 2 == 1)
			hex += "0";
		cms = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
		return pdf.Take(first).Concat(pdf.Skip(second)).ToArray();
	}

	static Document SignedDocument(PDFDigitalSignature signature, RectangleF box)
	{
		var doc = OnePage("Signed page");
		doc.DigitalSignature = signature;
		var page = doc.Pages[0];
		page.Graphics.Elements.Add(new PdfSignatureField(page, "Signature1", box, new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 10) { DigitalSignature = signature });
		return doc;
	}

	static void Verified(string file)
	{
		string report = Tool("pdfsig", "\"" + file + "\"");
		Assert.Contains("Signature Field Name: Signature1", report);
		Assert.Contains("Signer Certificate Common Name: Test Signer", report);
		Assert.Contains("Signature is Valid", report);
	}

	// Job 9, visible: a PdfDigitalSigner holding the .pfx; the sha1 sub-filter embeds the SHA-1 digest of the byte range
	// in the CMS; the field shows who signed, why and where.
	[Fact]
	public void VisibleSignatureVerifies()
	{
		var signer = new PdfDigitalSigner();
		signer.SetX509Certificate(PfxFile(), "pw");
		var signature = new PDFDigitalSignature(signer) { Reason = "Approval", Location = "Oslo" };
		byte[] pdf = SignedDocument(signature, new RectangleF(72, 100, 200, 60)).Generate();
		string file = Save(pdf);
		Verified(file);
		string text = Tool("pdftotext", "\"" + file + "\" -");
		Assert.Contains("Digitally signed by Test Signer", text);
		Assert.Contains("Reason: Approval", text);

		byte[] cms;
		byte[] signedBytes = SignedBytes(pdf, out cms);
		var signed = new SignedCms();
		signed.Decode(cms);
		signed.CheckSignature(true);
		using (SHA1 sha1 = SHA1.Create())
			Assert.Equal(sha1.ComputeHash(signedBytes), signed.ContentInfo.Content);
	}

	// A signer that signs later: it keeps what PDFDigitalSignature hands it.
	class LaterSigner : IDigitalSigner
	{
		public byte[] Content;
		public int InsertIndex, MaxLength;
		public bool IsDelaySign { get { return true; } set { } }
		public string GetName() { return "Later"; }
		public byte[] Sign(byte[] content) { return null; }
		public byte[] Sign(byte[] content, bool detachedSignature, bool rootTrusted) { return null; }
		public solroRio.PDFWriter.Graphics.PDFGraphics GetAppreanceGraphic(float signWidth, float signHeight) { return null; }
		public void DelaySign(byte[] content, bool detachedSignature, bool rootTrusted, int signInsertIndex, int maxSignLength)
		{
			Content = content;
			InsertIndex = signInsertIndex;
			MaxLength = maxSignLength;
		}
	}

	// Job 9, invisible and detached, signed later: Generate() leaves the /Contents placeholder and hands the byte range to
	// the IDigitalSigner; the CMS made afterwards goes in through PDFEditor.FinalizeDelaySign and verifies detached.
	[Fact]
	public void DelayedInvisibleSignatureVerifies()
	{
		var certificate = new X509Certificate2(PfxFile(), "pw", X509KeyStorageFlags.Exportable);
		var later = new LaterSigner();
		var signature = new PDFDigitalSignature(later) { X509Certificate = certificate, DetachSignature = true, Visible = false };
		byte[] pdf = SignedDocument(signature, RectangleF.Empty).Generate();
		Assert.NotNull(later.Content);
		Assert.Equal(4000, later.MaxLength);
		Assert.Equal((byte)'<', pdf[later.InsertIndex - 1]);

		var cms = new SignedCms(new ContentInfo(later.Content), true);
		cms.ComputeSignature(new CmsSigner(certificate), false);
		string file = Save(pdf);
		PDFEditor.FinalizeDelaySign(file, cms.Encode(), later.InsertIndex, later.MaxLength);
		pdf = File.ReadAllBytes(file);
		Verified(file);

		byte[] encoded;
		byte[] signedBytes = SignedBytes(pdf, out encoded);
		Assert.Equal(later.Content, signedBytes);
		var check = new SignedCms(new ContentInfo(signedBytes), true);
		check.Decode(encoded);
		check.CheckSignature(true);
		Assert.DoesNotContain("Digitally signed", Tool("pdftotext", "\"" + file + "\" -"));
	}

	// Job 8 through PDFMerge: the security settings given before Intialize encrypt the merged file; "user" is its user
	// password (poppler's -upw tries the user password only), "owner" is not.
	[Fact]
	public void MergedDocumentIsEncrypted()
	{
		byte[] source = OnePage("Merged text").Generate();
		var merge = new PDFMerge();
		merge.SecurityManager = new SecurityManager { UseEncryption = true, Encryption = Encryption.STANDARD_128Bit, UserPassword = "user", OwnerPassword = "owner" };
		var output = new MemoryStream();
		merge.Intialize(output);
		merge.AddPdf(new MemoryStream(source), null);
		merge.AddPdf(new MemoryStream(source), null);
		merge.Close();
		string file = Save(output.ToArray());
		Assert.Contains("Encrypted:       yes", Tool("pdfinfo", "-upw user \"" + file + "\""));
		Assert.Contains("Incorrect password", Tool("pdfinfo", "-upw owner \"" + file + "\"", false));
		string text = Tool("pdftotext", "-opw owner \"" + file + "\" -");
		Assert.Equal(2, Regex.Matches(text, "Merged text").Count);
	}
}
