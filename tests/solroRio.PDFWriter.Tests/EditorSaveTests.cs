using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace solroRio.PDFWriter.Tests
{
    /// <summary>
    /// The editor saves files made by other tools (data/): ghostscript's pages
    /// rewritten by qpdf into object streams, and a hand-written file with JavaScript; poppler reads each result.
    /// </summary>
    public class EditorSaveTests
    {
        static string Input(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        static string Save(byte[] pdf)
        {
            string file = Path.Combine(Path.GetTempPath(), "editor-save-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(file, pdf);
            return file;
        }

        // The page tree and the info dictionary stand in an object stream (cross-reference stream); the
        // changed ones are written out of it and listed at their new place, in a full and in an incremental save.
        [Fact]
        public void SavesChangesToObjectsInObjectStreams()
        {
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(Input("gs_objstm.pdf")));
            editor.DeletePage(2);
            editor.ReOrderPage(3, 1);
            Page page = new Page(400, 300);
            page.Graphics.DrawString(20, 50, "Added page kiwi", new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12);
            editor.AddPage(page);
            string saved = Save(editor.SavePDF());
            string text = EditorJobTests.Tool("pdftotext", "-layout \"" + saved + "\" -");
            Assert.DoesNotContain("Error", text);
            string[] pages = text.Split('\f');
            string[] expected = { "page 4 crane", "page 1 heron", "page 3 stork", "Added page kiwi" };
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Contains(expected[i], pages[i]);
            }
            Assert.Contains("Pages:           4", EditorJobTests.Tool("pdfinfo", "\"" + saved + "\""));

            byte[] original = File.ReadAllBytes(Input("gs_objstm.pdf"));
            editor = new PDFEditor();
            Assert.True(editor.ReadPdf(Input("gs_objstm.pdf")));
            editor.Title = "Incremental title";
            byte[] incremental = editor.SavePDF(true);
            Assert.Equal(original, incremental.Take(original.Length).ToArray());
            saved = Save(incremental);
            string info = EditorJobTests.Tool("pdfinfo", "\"" + saved + "\"");
            Assert.Contains("Title:           Incremental title", info);
            Assert.Contains("Pages:           4", info);
        }

        // A save that cannot be written out (the stream holds 100 bytes) fails to the caller, and so does a second
        // save, the first having closed the editor's reader; both were swallowed, leaving a cut-off file.
        [Fact]
        public void FailedSaveThrows()
        {
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(Input("js_form.pdf")));
            Assert.Throws<NotSupportedException>(() => editor.SavePDF(new MemoryStream(new byte[100])));
            editor = new PDFEditor();
            Assert.True(editor.ReadPdf(Input("js_form.pdf")));
            Assert.Contains("Page with scripts and a field", EditorJobTests.Tool("pdftotext", "\"" + Save(editor.SavePDF()) + "\" -"));
            Assert.Throws<ObjectDisposedException>(() => editor.SavePDF());
        }

        // The JavaScript actions RemoveJavascript drops are left out of the save and listed free; every entry
        // listed in use points at its object's header.
        [Fact]
        public void ListsDroppedObjectsFree()
        {
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(Input("js_form.pdf")));
            editor.RemoveJavascript();
            byte[] saved = editor.SavePDF();
            string pdf = Encoding.GetEncoding("ISO-8859-1").GetString(saved);
            Match table = Regex.Match(pdf.Substring(pdf.LastIndexOf("xref", pdf.LastIndexOf("trailer"))), @"xref\s+0 (\d+)\s+((?:\d{10} \d{5} [fn] ?\s+)+)");
            Assert.True(table.Success);
            string[] entries = table.Groups[2].Value.Trim().Split('\n').Select(line => line.Trim()).ToArray();
            Assert.Equal(int.Parse(table.Groups[1].Value), entries.Length);
            int free = 0;
            for (int number = 1; number < entries.Length; number++)
            {
                if (entries[number].EndsWith("f"))
                {
                    free++;
                    continue;
                }
                int offset = int.Parse(entries[number].Substring(0, 10));
                Assert.True(pdf.Substring(offset).StartsWith(number + " 0 obj"), "object " + number + " at " + offset);
            }
            Assert.True(free > 0);
            Assert.Contains("Page with scripts and a field", EditorJobTests.Tool("pdftotext", "\"" + Save(saved) + "\" -"));
        }
    }
}
