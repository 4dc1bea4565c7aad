using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using solroRio.PDFWriter.Element;
using Xunit;

namespace solroRio.PDFWriter.Tests
{
    /// <summary>
    /// Issue 11's text replacement: a page read by the editor has one shown word replaced (Page.ReplaceText, which runs
    /// TextRewriter), the rest of its text kept; poppler reads the saved file.
    /// </summary>
    public class TextReplaceJobTests
    {
        [Fact]
        public void ReplacesOneWordOnALoadedPage()
        {
            Document document = new Document();
            Page page = new Page(300, 400);
            document.Pages.Add(page);
            PDFFont font = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular);
            page.Graphics.DrawString(20, 50, "keep this line", font, 12);
            page.Graphics.DrawString(20, 80, "oldword", font, 12);
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(new MemoryStream(document.Generate())));
            editor.GetPage(1).ReplaceText(delegate(string text, out bool matched, out PDFFont newFont, out float fontSize, out bool splitLines)
            {
                matched = text == "oldword";
                newFont = null;
                fontSize = 0f;
                splitLines = false;
                return "newword";
            });
            string file = Path.Combine(Path.GetTempPath(), "i11-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(file, editor.SavePDF());
            ProcessStartInfo info = new ProcessStartInfo("pdftotext", "\"" + file + "\" -") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            string output;
            using (Process process = Process.Start(info))
            {
                output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
            }
            Assert.True(output.Contains("newword") && !output.Contains("oldword") && output.Contains("keep this line") && !output.Contains("Syntax Error"), output);
        }
    }
}
