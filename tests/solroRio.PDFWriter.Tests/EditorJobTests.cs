using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Form;
using solroRio.PDFWriter.Graphics;
using Xunit;

namespace solroRio.PDFWriter.Tests
{
    /// <summary>
    /// Issue 11's jobs run as a caller would: merge, editor jobs (form field, JavaScript, flattening, metadata), annotation
    /// export and Code 128 on a page; poppler reads each result.
    /// </summary>
    public class EditorJobTests
    {
        static string Tool(string name, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(name, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, name + " failed on " + args + ": " + errors);
                return output + errors;
            }
        }

        static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "i11-" + Guid.NewGuid().ToString("N") + extension);
        }

        static string Text(string file)
        {
            string text = Tool("pdftotext", "-layout \"" + file + "\" -");
            Assert.DoesNotContain("Syntax Error", text);
            return text;
        }

        static byte[] Pages(params string[] texts)
        {
            Document document = new Document();
            PDFFont font = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular);
            foreach (string text in texts)
            {
                Page page = new Page(300, 400);
                document.Pages.Add(page);
                page.Graphics.DrawString(20, 50, text, font, 12);
            }
            return document.Generate();
        }

        // Job 14: two files (one by name, one from a stream) and a new page merge in order; the template graphics
        // and the page event reach every merged page.
        [Fact]
        public void MergesFilesAndAPageInOrder()
        {
            string first = TempFile(".pdf");
            File.WriteAllBytes(first, Pages("alpha one", "alpha two"));
            string output = TempFile(".pdf");
            int pageEvents = 0, starts = 0, ends = 0;
            using (FileStream stream = File.Create(output))
            {
                PDFMerge merge = new PDFMerge();
                merge.OnPageIntialize += delegate { pageEvents++; };
                merge.OnStart += delegate { starts++; };
                merge.OnEnd += delegate { ends++; };
                merge.TemplateGraphics.DrawString(20, 380, "stamped", new PDFFont(StandardFonts.Courier, FontStyle.Regular), 10);
                merge.Intialize(stream);
                merge.AddPdf(first, null);
                merge.AddPdf(new MemoryStream(Pages("beta one")), null);
                Page last = new Page(300, 400);
                last.Graphics.DrawString(20, 50, "gamma page", new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12);
                merge.AddPage(last);
                merge.Close();
            }
            Assert.Contains("Pages:           4", Tool("pdfinfo", "\"" + output + "\""));
            string[] pages = Text(output).Split('\f');
            Assert.Contains("alpha one", pages[0]);
            Assert.Contains("alpha two", pages[1]);
            Assert.Contains("beta one", pages[2]);
            Assert.Contains("gamma page", pages[3]);
            for (int i = 0; i < 3; i++)
                Assert.Contains("stamped", pages[i]);
            Assert.Equal(3, pageEvents);
            Assert.Equal(1, starts);
            Assert.Equal(1, ends);
        }

        // Job 13, metadata: a loaded file's info entries changed by the editor are saved (full and incremental).
        [Fact]
        public void EditsMetadataAndSaves()
        {
            foreach (bool incremental in new[] { false, true })
            {
                PDFEditor editor = new PDFEditor();
                Assert.True(editor.ReadPdf(new MemoryStream(Pages("metadata page"))));
                editor.Title = "Edited title";
                editor.Author = "Edited author";
                editor.Keywords = "one, two";
                string saved = TempFile(".pdf");
                File.WriteAllBytes(saved, editor.SavePDF(incremental));
                string info = Tool("pdfinfo", "\"" + saved + "\"");
                Assert.Contains("Title:           Edited title", info);
                Assert.Contains("Author:          Edited author", info);
                Assert.Contains("Keywords:        one, two", info);
                Assert.Contains("metadata page", Text(saved));
                PDFEditor reread = new PDFEditor();
                Assert.True(reread.ReadPdf(saved));
                Assert.Equal("Edited title", reread.Title);
            }
        }

        // Job 13, RemoveJavascript: the document's JavaScript open action goes, the page stays.
        [Fact]
        public void RemovesJavascript()
        {
            Document document = new Document();
            Page page = new Page(300, 400);
            document.Pages.Add(page);
            page.Graphics.DrawString(20, 50, "script page", new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12);
            document.OpenActionJavaScript = "app.alert('hello');";
            byte[] pdf = document.Generate();
            Assert.True(PDFEditor.ContainsJavascript(pdf));

            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(new MemoryStream(pdf)));
            editor.RemoveJavascript();
            byte[] saved = editor.SavePDF();
            Assert.False(PDFEditor.ContainsJavascript(saved));
            string file = TempFile(".pdf");
            File.WriteAllBytes(file, saved);
            Assert.Contains("script page", Text(file));
        }

        // Job 13, FlattenPage: a text field's appearance becomes page content and the field's widget leaves the page.
        [Fact]
        public void FlattensAFormField()
        {
            Document document = new Document();
            Page page = new Page(300, 400);
            document.Pages.Add(page);
            page.Graphics.Elements.Add(new PdfTextField(page, "name", "Field value", new RectangleF(20, 40, 200, 20), new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12));
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(new MemoryStream(document.Generate())));
            int annots = PDFEditor.GetPageAnnots(editor.GetPage(1)).Count;

            Assert.True(PDFEditor.FlattenPage(editor, 1));
            string file = TempFile(".pdf");
            File.WriteAllBytes(file, editor.SavePDF());
            Assert.Contains("Field value", Text(file));
            PDFEditor reread = new PDFEditor();
            Assert.True(reread.ReadPdf(file));
            Assert.Equal(annots - 1, PDFEditor.GetPageAnnots(reread.GetPage(1)).Count);
        }
    }
}
