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
using System.Xml;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Form;
using Xunit;

// The security and structure jobs through the public API: encryption, digital signatures, outline, XMP, PDF/A, tagging and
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

	// The two methods DocumentJobTests.EncryptsWithPasswords leaves out (RC4 128 bit, revision 3; AES 128 bit,
	// revision 4): poppler and the library's reader open the file with the user and with the owner password and get the text
	// and the (encrypted) title back; the file holds neither in clear; a wrong password is refused.
	[Theory]
	[InlineData(Encryption.STANDARD_128Bit)]
	[InlineData(Encryption.AES_128Bit)]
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

	// No owner password: the user password stands for it, so the file opens as owner with "user" and not with no password.
	[Theory]
	[InlineData(Encryption.STANDARD_128Bit)]
	[InlineData(Encryption.AES_256Bit)]
	public void MissingOwnerPasswordTakesTheUserPassword(Encryption method)
	{
		var doc = OnePage("Guarded text");
		doc.SecurityManager = new SecurityManager { UseEncryption = true, Encryption = method, UserPassword = "user" };
		byte[] pdf = doc.Generate();
		Assert.Contains("Guarded text", Tool("pdftotext", "-opw user \"" + Save(pdf) + "\" -"));
		Assert.True(new PDFEditor().ReadPdf(new MemoryStream(pdf), "user"));
		Assert.False(new PDFEditor().ReadPdf(new MemoryStream(pdf), ""));
	}

	// A self-signed certificate with its key, made by Mono's makecert as a .pfx file. About one key in sixty that makecert
	// writes cannot sign under Mono ("Incomplete private key - missing CRT"), so a key that fails a trial signature is made
	// again.
	static string PfxFile()
	{
		for (int attempt = 0; ; attempt++)
		{
			string file = Path.Combine(Path.GetTempPath(), "pdfsec-" + Guid.NewGuid().ToString("N") + ".pfx");
			Tool("makecert", "-r -n \"CN=Test Signer\" -sky exchange -p12 \"" + file + "\" pw");
			try
			{
				var trial = new SignedCms(new ContentInfo(new byte[] { 1 }), true);
				trial.ComputeSignature(new CmsSigner(new X509Certificate2(file, "pw")));
				return file;
			}
			catch (CryptographicException) when (attempt < 5)
			{
			}
		}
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

	// Signature, visible: a PdfDigitalSigner holding the .pfx; the sha1 sub-filter embeds the SHA-1 digest of the byte range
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

	// A signature that does not fit the room reserved for it is refused.
	[Fact]
	public void SignatureLargerThanItsRoomIsRefused()
	{
		var signature = new PDFDigitalSignature { X509Certificate = new X509Certificate2(PfxFile(), "pw"), MaxSignatureSize = 64 };
		Exception refused = Assert.ThrowsAny<Exception>(() => SignedDocument(signature, new RectangleF(72, 100, 200, 60)).Generate());
		Assert.Equal("The signature does not fit MaxSignatureSize.", refused.Message);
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

	// Signature, invisible and detached, signed later: Generate() leaves the /Contents placeholder and hands the byte range to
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

	// Encryption through PDFMerge: the security settings given before Intialize encrypt the merged file; "user" is its user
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

	static PDFFont Embedded()
	{
		return new PDFFont(new Font("Liberation Sans", 12f), true);
	}

	// Nested bookmarks with their destinations, an attachment and a page-piece dictionary; the library's reader
	// gets the outline tree and the piece data back, poppler lists and saves the attachment.
	[Fact]
	public void OutlineAttachmentAndPieceInfoReadBack()
	{
		var doc = new Document();
		var first = new Page(PageSize.A4);
		var second = new Page(PageSize.A4);
		doc.Pages.Add(first);
		doc.Pages.Add(second);
		first.Graphics.DrawString(72, 72, "First page", new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12);
		var chapter = new Bookmark("Chapter 1", first) { Open = true };
		chapter.Nodes.Add(new Bookmark("Section 1.1", second, 100));
		doc.Bookmarks.Add(chapter);
		doc.Bookmarks.Add(new Bookmark("Chapter 2", second));
		doc.EmbeddedFiles.Add(new PdfEmbeddedFile("notes.txt", Encoding.ASCII.GetBytes("attached bytes")) { Description = "Notes" });
		var piece = new PieceInfo("MyApp");
		piece.SetData("Key", "Value");
		doc.SetPieceInfo(piece);
		byte[] pdf = doc.Generate();
		string file = Save(pdf);

		var editor = new PDFEditor();
		Assert.True(editor.ReadPdf(new MemoryStream(pdf)));
		Assert.Equal(2, editor.Bookmarks.Count);
		Assert.Equal("Chapter 1", editor.Bookmarks[0].Title);
		Assert.True(editor.Bookmarks[0].Open);
		Assert.Equal("Section 1.1", editor.Bookmarks[0].Nodes[0].Title);
		Assert.Equal("Chapter 2", editor.Bookmarks[1].Title);
		Assert.Equal("Value", editor.GetPieceInfo("MyApp").GetData("Key"));
		string raw = Latin1.GetString(pdf);
		Assert.Matches(@"/Dest \[\d+ 0 R /XYZ 0 742 0\]", raw);
		Assert.Contains("/PageMode /UseOutlines", raw);

		Assert.Contains("1: notes.txt", Tool("pdfdetach", "-list \"" + file + "\""));
		string saved = file + ".txt";
		Tool("pdfdetach", "-save 1 -o \"" + saved + "\" \"" + file + "\"");
		Assert.Equal("attached bytes", File.ReadAllText(saved));
	}

	// PDF/A-1b: the XMP packet identifies the part and carries the document information, version 1.4, the sRGB
	// output intent with its ICC profile. The packet is UTF-8 (with one byte per character, the title's
	// dash and o-slash would make it XML that does not parse).
	[Fact]
	public void PdfA1bWritesXmpAndOutputIntent()
	{
		var doc = new Document();
		doc.Compress = false;
		doc.Title = "Voyage journal Bergen\u2013Troms\u00f8";
		doc.Author = "Archivist";
		doc.ComformanceLevel = ComformanceLevel.PDF1B;
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		page.Graphics.DrawString(72, 72, "Archived page", Embedded(), 12);
		doc.OutputIntents.Add(new PdfOutputIntent());
		byte[] pdf = doc.Generate();
		string file = Save(pdf);

		string info = Tool("pdfinfo", "\"" + file + "\"");
		Assert.Matches(@"PDF version: +1\.4", info);
		Assert.Contains("Metadata Stream: yes", info);
		string xmp = Tool("pdfinfo", "-meta \"" + file + "\"");
		Assert.DoesNotContain("Syntax Error", xmp);
		Assert.Contains("<pdfaid:part>1</pdfaid:part><pdfaid:conformance>B</pdfaid:conformance>", xmp);
		Assert.Contains("<rdf:li>Archivist</rdf:li>", xmp);
		Assert.Contains("Archived page", Tool("pdftotext", "\"" + file + "\" -"));

		string raw = Latin1.GetString(pdf);
		int begin = raw.IndexOf("<?xpacket begin"), end = raw.IndexOf("<?xpacket end");
		var packet = new XmlDocument();
		packet.Load(new MemoryStream(pdf, begin, end - begin));
		Assert.Equal("Voyage journal Bergen\u2013Troms\u00f8", packet.GetElementsByTagName("dc:title")[0].InnerText);
		Assert.Contains("/Subtype /XML", raw);
		Assert.Contains("/S /GTS_PDFA1", raw);
		Match profile = Regex.Match(raw, @"/DestOutputProfile (\d+) 0 R");
		Assert.True(profile.Success);
		int start = raw.IndexOf("stream", raw.IndexOf("\n" + profile.Groups[1].Value + " 0 obj")) + "stream\n".Length;
		Assert.Equal("mntrRGB XYZ ", raw.Substring(start + 12, 12));
		Assert.Equal("acsp", raw.Substring(start + 36, 4));
	}

	// ZUGFeRD (PDF/A-3b): the invoice is an associated file of the document (/AF, /AFRelationship) and the XMP
	// packet carries the invoice schema with its conformance level.
	[Fact]
	public void ZugferdInvoiceIsAssociated()
	{
		var doc = new Document();
		doc.Compress = false;
		doc.Title = "Invoice";
		doc.ComformanceLevel = ComformanceLevel.ZUGFeRDComfort;
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		page.Graphics.DrawString(72, 72, "Invoice page", Embedded(), 12);
		doc.OutputIntents.Add(new PdfOutputIntent());
		doc.EmbeddedFiles.Add(new PdfEmbeddedFile("ZUGFeRD-invoice.xml", Encoding.UTF8.GetBytes("<invoice/>")) { MimeType = "text/xml", Relationship = "Alternative" });
		byte[] pdf = doc.Generate();
		string file = Save(pdf);

		string xmp = Tool("pdfinfo", "-meta \"" + file + "\"");
		Assert.Contains("<pdfaid:part>3</pdfaid:part>", xmp);
		Assert.Contains("<zf:ConformanceLevel>COMFORT</zf:ConformanceLevel>", xmp);
		Assert.Contains("<zf:DocumentFileName>ZUGFeRD-invoice.xml</zf:DocumentFileName>", xmp);
		Assert.Contains("1: ZUGFeRD-invoice.xml", Tool("pdfdetach", "-list \"" + file + "\""));
		string raw = Latin1.GetString(pdf);
		Match spec = Regex.Match(raw, @"/AF \[ *(\d+) 0 R");
		Assert.True(spec.Success);
		string filespec = raw.Substring(raw.IndexOf("\n" + spec.Groups[1].Value + " 0 obj"), 300);
		Assert.Contains("/AFRelationship /Alternative", filespec);
		Assert.Contains("/Subtype /text#2Fxml", raw);
	}

	// A PDF/A rule broken: a font that is not embedded is refused when the document is written; the validator throws
	// PdfAComformanceException, Generate passes its message on.
	[Fact]
	public void PdfARuleBrokenIsRefused()
	{
		var doc = new Document();
		doc.ComformanceLevel = ComformanceLevel.PDF1B;
		var helvetica = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular);
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		page.Graphics.DrawString(72, 72, "Not embedded", helvetica, 12);
		Assert.Throws<PdfAComformanceException>(() => doc.PdfAValidator.IsValidPdfFont(helvetica));
		Exception refused = Assert.ThrowsAny<Exception>(() => doc.Generate());
		Assert.Equal("Pdf1AValidator- requires Font Embedded.", refused.Message);
	}

	// Tagging (PDF/UA): the catalog is marked and holds the structure tree; an annotation becomes an Annot element
	// under the page's Part, found through its /StructParent in the parent tree; the XMP names PDF/UA.
	[Fact]
	public void PdfUaDocumentIsTagged()
	{
		var doc = new Document();
		doc.Title = "Tagged";
		doc.ComformanceLevel = ComformanceLevel.PDFUA;
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		page.Graphics.DrawString(72, 72, "Tagged page", Embedded(), 12);
		page.Graphics.Elements.Add(new PdfTextAnnot(doc, "Note", "Note body", new RectangleF(50, 150, 20, 20), new solroRio.PDFWriter.Graphics.RGBColor(1f, 0f, 0f), true, AnnotIcon.Comment));
		byte[] pdf = doc.Generate();
		string file = Save(pdf);

		Assert.Contains("Tagged:          yes", Tool("pdfinfo", "\"" + file + "\""));
		string structure = Tool("pdfinfo", "-struct \"" + file + "\"");
		Assert.Contains("Part \"Part\"", structure);
		Assert.Contains("Lbl \"Annots\"", structure);
		Assert.Contains("Annot (inline)", structure);
		Assert.Contains("<pdfuaid:part>1</pdfuaid:part>", Tool("pdfinfo", "-meta \"" + file + "\""));
		string raw = Latin1.GetString(pdf);
		Assert.Contains("/StructParent 0", raw);
		Assert.Matches(@"/ParentTree << /Nums \[0 \d+ 0 R \] >>", raw);
	}

	// A PDF/UA document: it carries XMP metadata.
	static byte[] Tagged(string text, SecurityManager security)
	{
		var doc = new Document();
		doc.ComformanceLevel = ComformanceLevel.PDFUA;
		doc.SecurityManager = security;
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		page.Graphics.DrawString(72, 72, text, Embedded(), 12);
		return doc.Generate();
	}

	// Encryption through PDFEditor: a document read back and saved with security settings comes out encrypted, its XMP stream
	// with it (it was left in clear, so readers decrypted it to garbage).
	[Fact]
	public void EditorEncryptsLoadedDocument()
	{
		var editor = new PDFEditor();
		Assert.True(editor.ReadPdf(new MemoryStream(Tagged("Edited text", null))));
		editor.SecurityManager = new SecurityManager { UseEncryption = true, Encryption = Encryption.AES_128Bit, UserPassword = "user", OwnerPassword = "owner" };
		var output = new MemoryStream();
		editor.SavePDF(output);
		string file = Save(output.ToArray());
		Assert.Contains("algorithm:AES", Tool("pdfinfo", "-upw user \"" + file + "\""));
		Assert.Contains("Edited text", Tool("pdftotext", "-opw owner \"" + file + "\" -"));
		Assert.Contains("<pdfuaid:part>1</pdfuaid:part>", Tool("pdfinfo", "-upw user -meta \"" + file + "\""));
	}

	// PDFEditor saving an AES-encrypted document without encryption: each stream gets the length of its decrypted data
	// (AES data loses its IV and padding; the old /Length was kept).
	[Fact]
	public void EditorDecryptsAesDocument()
	{
		var editor = new PDFEditor();
		Assert.True(editor.ReadPdf(new MemoryStream(Tagged("Decrypted text", new SecurityManager { UseEncryption = true, Encryption = Encryption.AES_256Bit, UserPassword = "user", OwnerPassword = "owner" })), "owner"));
		var output = new MemoryStream();
		editor.SavePDF(output);
		string file = Save(output.ToArray());
		Assert.Contains("Encrypted:       no", Tool("pdfinfo", "\"" + file + "\""));
		string text = Tool("pdftotext", "\"" + file + "\" -");
		Assert.Contains("Decrypted text", text);
		Assert.DoesNotContain("Syntax Error", text);
		Assert.Contains("<pdfuaid:part>1</pdfuaid:part>", Tool("pdfinfo", "-meta \"" + file + "\""));
	}

	// Signature through PDFEditor, the certificate given to the signature itself: a loaded document signed on save verifies;
	// read again with removeSignature, the signature, its field and the references of the form and the page to it are gone.
	[Fact]
	public void EditorSignsAndRemovesSignature()
	{
		var editor = new PDFEditor();
		Assert.True(editor.ReadPdf(new MemoryStream(OnePage("Edited page").Generate())));
		var signature = new PDFDigitalSignature { X509Certificate = new X509Certificate2(PfxFile(), "pw") };
		editor.DigitalSignature = signature;
		Page page = editor.GetPage(1);
		page.Graphics.Elements.Add(new PdfSignatureField(page, "Signature1", new RectangleF(72, 100, 200, 60), new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 10) { DigitalSignature = signature });
		var output = new MemoryStream();
		editor.SavePDF(output);
		Verified(Save(output.ToArray()));

		var unsigned = new PDFEditor();
		Assert.True(unsigned.ReadPdf(new MemoryStream(output.ToArray()), null, true));
		Assert.Equal(0, unsigned.Form.Fields.Size);
		output = new MemoryStream();
		unsigned.SavePDF(output);
		string file = Save(output.ToArray());
		string report = Tool("pdfsig", "\"" + file + "\"", false);
		Assert.Contains("does not contain any signatures", report);
		Assert.DoesNotContain("Fields array", report);
		Assert.DoesNotContain("Error", Tool("pdftotext", "\"" + file + "\" -"));
	}

	// Encryption, signature and outline through the single-pass writer (SetSinglePassWriter(Stream), then Close): encrypted, signed, with a
	// bookmark and an attachment.
	[Fact]
	public void SinglePassWriterEncryptsSignsAndAttaches()
	{
		var doc = new Document();
		var output = new MemoryStream();
		doc.SecurityManager = new SecurityManager { UseEncryption = true, Encryption = Encryption.AES_256Bit, UserPassword = "user", OwnerPassword = "owner" };
		var signer = new PdfDigitalSigner();
		signer.SetX509Certificate(PfxFile(), "pw");
		var signature = new PDFDigitalSignature(signer);
		doc.DigitalSignature = signature;
		doc.SetSinglePassWriter(output);
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		page.Graphics.DrawString(72, 72, "Single pass page", new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12);
		page.Graphics.Elements.Add(new PdfSignatureField(page, "Signature1", new RectangleF(72, 100, 200, 60), new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 10) { DigitalSignature = signature });
		doc.Bookmarks.Add(new Bookmark("Single bookmark", page));
		doc.EmbeddedFiles.Add(new PdfEmbeddedFile("notes.txt", Encoding.ASCII.GetBytes("attached bytes")));
		doc.Close();
		string file = Save(output.ToArray());

		Assert.Contains("Signature is Valid", Tool("pdfsig", "-upw user \"" + file + "\""));
		Assert.Contains("1: notes.txt", Tool("pdfdetach", "-upw user -list \"" + file + "\""));
		Assert.Contains("Single pass page", Tool("pdftotext", "-upw user \"" + file + "\" -"));
		var editor = new PDFEditor();
		Assert.True(editor.ReadPdf(new MemoryStream(output.ToArray()), "owner"));
		Assert.Equal("Single bookmark", editor.Bookmarks[0].Title);
	}

	// Outline through PDFEditor: bookmarks added to a loaded outline, at the top level and under a loaded bookmark, are
	// linked in and read back in order.
	[Fact]
	public void EditorExtendsLoadedOutline()
	{
		var doc = OnePage("Outlined page");
		doc.Bookmarks.Add(new Bookmark("Old 1", doc.Pages[0]));
		doc.Bookmarks.Add(new Bookmark("Old 2", doc.Pages[0]));
		var editor = new PDFEditor();
		Assert.True(editor.ReadPdf(new MemoryStream(doc.Generate())));
		Page page = editor.GetPage(1);
		editor.Bookmarks.Add(new Bookmark("New 3", page, 200));
		editor.Bookmarks[0].Nodes.Add(new Bookmark("New child", page, 300));
		var output = new MemoryStream();
		editor.SavePDF(output);

		var reread = new PDFEditor();
		Assert.True(reread.ReadPdf(new MemoryStream(output.ToArray())));
		Assert.Equal(new[] { "Old 1", "Old 2", "New 3" }, Enumerable.Range(0, reread.Bookmarks.Count).Select(i => reread.Bookmarks[i].Title));
		Assert.Equal("New child", reread.Bookmarks[0].Nodes[0].Title);
		Assert.Matches(@"/Dest \[\d+ 0 R /XYZ 0 542 0\]", Latin1.GetString(output.ToArray()));
	}

	// PDF/UA with nothing to tag (drawn text is marked as an artifact): no structure tree is written, and the catalog
	// points at none (it wrote /StructTreeRoot 0 0 R, which a re-save through PDFEditor turned into a key without a value).
	[Fact]
	public void PdfUaWithoutStructureNamesNoRoot()
	{
		var doc = new Document();
		doc.ComformanceLevel = ComformanceLevel.PDFUA;
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		page.Graphics.DrawString(72, 72, "Artifact text", Embedded(), 12);
		byte[] pdf = doc.Generate();
		Assert.Contains("/MarkInfo<</Marked true>>", Latin1.GetString(pdf));
		Assert.DoesNotContain("/StructTreeRoot", Latin1.GetString(pdf));
	}
}
