/*
 * Each test builds a one-page document with the library's own Document, changes its form (a
 * pdftocairo rewrite, or AES-128 encryption), opens it with PDFEditor and saves it to a temp file.
 * The Tool helper then runs poppler's pdfinfo and pdftotext on the result, and the test checks
 * their reports.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Xunit;

namespace solroRio.PDFWriter.Tests
{
    /// <summary>
    /// The editor opens a PDF written by another tool (poppler's pdftocairo rewrites a generated page
    /// through cairo), loads its page, and re-saves it into a file poppler reads.
    /// </summary>
    public class PdfEditorReadTests
    {
        /// <summary>
        /// Runs a command-line tool without a shell and returns its stdout followed by its stderr,
        /// so poppler's error lines reach the caller's checks; a nonzero exit code fails the test.
        /// </summary>
        private static string Tool(string name, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(name, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                string errors = process.StandardError.ReadToEnd();
                // Waiting for exit is needed before ExitCode can be read.
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, name + " failed on " + args);
                return output + errors;
            }
        }

        [Fact]
        public void ReadsAndResavesAPdfWrittenByAnotherTool()
        {
            Document document = new Document();
            Page page = new Page(300, 400);
            document.Pages.Add(page);
            page.Graphics.DrawString(20, 50, "written by cairo", new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12);
            // A path stem without extension; the cairo input, the cairo output ("-cairo") and the
            // editor's re-save ("-saved") share it and differ by suffix.
            string source = Path.Combine(Path.GetTempPath(), "rt-" + Guid.NewGuid().ToString("N"));
            File.WriteAllBytes(source + ".pdf", document.Generate());
            Tool("pdftocairo", "-pdf \"" + source + ".pdf\" \"" + source + "-cairo.pdf\"");

            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(source + "-cairo.pdf"));
            Assert.Equal(1, editor.PageCount);
            Page loaded = editor.GetPage(1);
            // 300 by 400 are the sizes given to the Page above, so the size must survive the cairo
            // rewrite and the editor's reading.
            Assert.Equal(300, loaded.Width);
            Assert.Equal(400, loaded.Height);
            Assert.NotNull(loaded.GetDictionaryItem("Contents"));

            editor.SavePDF(source + "-saved.pdf");
            // pdfinfo pads its labels to a fixed column, so the expected text includes those
            // spaces.
            Assert.Contains("Pages:           1", Tool("pdfinfo", "\"" + source + "-saved.pdf\""));
            string text = Tool("pdftotext", "\"" + source + "-saved.pdf\" -");
            Assert.Contains("written by cairo", text);
            // poppler reports syntax problems on stderr with "Error", and Tool appends stderr to
            // the text, so a malformed save shows up here.
            Assert.DoesNotContain("Error", text);
        }

        // An AES file read with its password and saved without a security manager's encryption comes out decrypted,
        // each stream with its decrypted length.
        [Fact]
        public void SavesAnEncryptedFileDecrypted()
        {
            Document document = new Document();
            Page page = new Page(300, 400);
            document.Pages.Add(page);
            page.Graphics.DrawString(20, 50, "secret text", new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12);
            document.SecurityManager = new SecurityManager();
            document.SecurityManager.UseEncryption = true;
            document.SecurityManager.Encryption = Encryption.AES_128Bit;
            document.SecurityManager.UserPassword = "user";
            byte[] pdf = document.Generate();

            PDFEditor editor = new PDFEditor();
            // Only a user password was set, so "user" is the only password given here, and opening
            // must succeed with it.
            Assert.True(editor.ReadPdf(new MemoryStream(pdf), "user"));
            string saved = Path.Combine(Path.GetTempPath(), "rt-" + Guid.NewGuid().ToString("N") + ".pdf");
            editor.SavePDF(saved);
            Assert.DoesNotContain("Encrypted:       yes", Tool("pdfinfo", "\"" + saved + "\""));
            string text = Tool("pdftotext", "\"" + saved + "\" -");
            Assert.Contains("secret text", text);
            Assert.DoesNotContain("Error", text);
        }
    }
}
