/*
 * Each test produces a PDF, loads it into PDFEditor, calls ReplaceText on one page with a
 * delegate, saves the result and runs PdfToText on it. The delegate receives each shown string,
 * sets matched to say whether to replace it, and returns the new text. The checks look at the
 * extracted text, and the last test also checks the exact strings passed to the delegate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using solroRio.PDFWriter.Element;
using Xunit;

namespace solroRio.PDFWriter.Tests
{
    /// <summary>
    /// Text replacement: a page read by the editor has one shown word replaced (Page.ReplaceText, which runs
    /// TextRewriter), the rest of its text kept; poppler reads the saved file.
    /// </summary>
    public class TextReplaceJobTests
    {
        [Fact]
        public void ReplacesOneWordOnALoadedPage()
        {
            // The page is written with this library's own writer and then read back through the
            // editor, so the replacement runs on a page parsed from bytes rather than on in-memory
            // graphics.
            Document document = new Document();
            Page page = new Page(300, 400);
            document.Pages.Add(page);
            PDFFont font = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular);
            page.Graphics.DrawString(20, 50, "keep this line", font, 12);
            page.Graphics.DrawString(20, 80, "oldword", font, 12);
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(new MemoryStream(document.Generate())));
            // The delegate returns "newword" for every string, but only "oldword" is matched, so
            // "keep this line" must come out unchanged.
            editor.GetPage(1).ReplaceText(delegate(string text, out bool matched, out PDFFont newFont, out float fontSize, out bool splitLines)
            {
                matched = text == "oldword";
                newFont = null;
                fontSize = 0f;
                splitLines = false;
                return "newword";
            });
            string output = PdfToText(editor.SavePDF());
            // The extracted text is the failure message, and "Syntax Error" is checked because
            // PdfToText appends pdftotext's error output to the text.
            Assert.True(output.Contains("newword") && !output.Contains("oldword") && output.Contains("keep this line") && !output.Contains("Syntax Error"), output);
        }

        /// <summary>
        /// Reportlab's content streams are [/ASCII85Decode /FlateDecode]; each filter decodes what the one before
        /// it gave, so the word on page 2 is found and the stream is written decoded.
        /// </summary>
        [Fact]
        public void ReplacesAWordInAStreamWithAFilterChain()
        {
            PDFEditor editor = new PDFEditor();
            // The sample file is read from a data folder under the test assembly's base directory.
            Assert.True(editor.ReadPdf(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "rl_pages.pdf")));
            editor.GetPage(2).ReplaceText(delegate(string text, out bool matched, out PDFFont newFont, out float fontSize, out bool splitLines)
            {
                matched = text.Contains("chestnut");
                newFont = null;
                fontSize = 0f;
                splitLines = false;
                return text.Replace("chestnut", "beechnut");
            });
            string output = PdfToText(editor.SavePDF());
            // Page 3 must still read "hazel", which shows the edit stays on page 2.
            Assert.True(output.Contains("Reportlab page 2 beechnut") && !output.Contains("chestnut") && output.Contains("Reportlab page 3 hazel") && !output.Contains("Syntax Error"), output);
        }

        /// <summary>
        /// A page written by another tool: a marked-content property string (Lang) stands before the text, a string
        /// shown on each line; only the shown strings reach the evaluator, and each is replaced.
        /// </summary>
        [Fact]
        public void ReplacesOnlyTheShownStrings()
        {
            // The Lang value is a string inside a BDC property dictionary and is never shown; the
            // three strings are shown by Tj, by a TJ array and by the ' operator, which moves to
            // the next line (leading 14) before showing.
            string content = "/Span <</Lang (en-GB)>> BDC\nBT /F1 12 Tf 14 TL 20 350 Td\n(old one) Tj\n[(old two)] TJ\n(old three) '\nET EMC\n";
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 400] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "endstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            };
            // The xref starts with the free entry for object 0, so "0 6" covers it plus the five
            // objects; each offset is taken before its object is appended, and since everything is
            // ASCII a character count equals a byte offset.
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n"), xref = new StringBuilder("xref\n0 6\n0000000000 65535 f \n");
            for (int i = 0; i < objects.Length; i++)
            {
                xref.Append(pdf.Length.ToString("D10") + " 00000 n \n");
                pdf.Append((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            // startxref must point at the "xref" keyword, so the offset is recorded before the
            // table is appended.
            int start = pdf.Length;
            pdf.Append(xref + "trailer\n<< /Size 6 /Root 1 0 R >>\nstartxref\n" + start + "\n%%EOF\n");
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(new MemoryStream(Encoding.ASCII.GetBytes(pdf.ToString()))));
            List<string> shown = new List<string>();
            editor.GetPage(1).ReplaceText(delegate(string text, out bool matched, out PDFFont newFont, out float fontSize, out bool splitLines)
            {
                shown.Add(text);
                matched = true;
                newFont = null;
                fontSize = 0f;
                splitLines = false;
                return text.Replace("old", "new");
            });
            string output = PdfToText(editor.SavePDF());
            // The order and count prove that each show operator reached the delegate once and that
            // "en-GB" never did.
            Assert.Equal(new[] { "old one", "old two", "old three" }, shown);
            Assert.True(output.Contains("new one") && !output.Contains("old") && !output.Contains("Syntax Error"), output);
        }

        private static string PdfToText(byte[] pdf)
        {
            string file = Path.Combine(Path.GetTempPath(), "text-replace-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(file, pdf);
            // The "-" argument makes pdftotext write the text to standard output, and both streams
            // are redirected so that errors are returned as well.
            ProcessStartInfo info = new ProcessStartInfo("pdftotext", "\"" + file + "\" -") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
