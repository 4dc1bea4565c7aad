/*
 * Each test drives the library the way a caller would: it builds PDFs with Document, runs a merge,
 * an editor job, an annotation export or a barcode, and then checks the result with poppler's
 * command-line tools or with ZXing. Tool runs each external program and fails the test on a
 * nonzero exit code. TempFile gives each output a fresh name in the temp directory. Pages builds a
 * small multi-page input with bookmarks, and Text pulls its page text for the assertions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Form;
using solroRio.PDFWriter.Graphics;
using Xunit;
using ZXing;

// The library's default fonts (DocumentBase.DefaultFont, the notice's font) are static objects that take the object
// number of the document being written: documents generated on two threads at once share them, so tests run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace solroRio.PDFWriter.Tests
{
    /// <summary>
    /// The editor jobs run as a caller would: merge, editor jobs (metadata, JavaScript, flattening a field), annotation
    /// export and Code 128 on a page; poppler reads each result.
    /// </summary>
    public class EditorJobTests
    {
        /// <summary>
        /// Runs a program without the shell, reads all of stdout and then all of stderr, and waits
        /// for it to exit. It is internal so the other test classes can call it too.
        /// </summary>
        internal static string Tool(string name, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(name, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                // The failure message carries the program name, its arguments and its stderr, so a
                // poppler complaint shows up in the test output.
                Assert.True(process.ExitCode == 0, name + " failed on " + args + ": " + errors);
                // stderr is appended to stdout, so a caller's search also covers messages the tool
                // printed as errors; Text relies on this for "Syntax Error".
                return output + errors;
            }
        }

        static string TempFile(string extension)
        {
            // The "N" format gives 32 hex digits with no hyphens. A new GUID per call keeps files
            // from different tests and runs apart.
            return Path.Combine(Path.GetTempPath(), "editor-" + Guid.NewGuid().ToString("N") + extension);
        }

        static string Text(string file)
        {
            // -layout keeps the page layout, "-" sends the text to stdout, and pages come out
            // separated by form feeds, which the tests split on.
            string text = Tool("pdftotext", "-layout \"" + file + "\" -");
            Assert.False(text.Contains("Syntax Error"), file + ": " + text);
            return text;
        }

        /// <summary>
        /// Gives each text its own 300 by 400 page, drawn at (20, 50) in Helvetica 12, plus a
        /// bookmark titled with that text that points at the page. The merge test can then check
        /// outline titles against page contents.
        /// </summary>
        static byte[] Pages(params string[] texts)
        {
            Document document = new Document();
            PDFFont font = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular);
            foreach (string text in texts)
            {
                Page page = new Page(300, 400);
                document.Pages.Add(page);
                page.Graphics.DrawString(20, 50, text, font, 12);
                document.Bookmarks.Add(new Bookmark(text, page));
            }
            return document.Generate();
        }

        // Merge: three files (one by name, released once merged, while a locked one throws; from streams one rewritten
        // by cairo, whose stream lengths are objects of their own) and a new page merge in order, the outlines chained;
        // the template graphics and the events reach every merged page.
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
                // The three events are counted and checked after the output is closed: four page
                // events, one start and one end.
                merge.OnPageIntialize += delegate { pageEvents++; };
                merge.OnStart += delegate { starts++; };
                merge.OnEnd += delegate { ends++; };
                merge.TemplateGraphics.DrawString(20, 380, "stamped", new PDFFont(StandardFonts.Courier, FontStyle.Regular), 10);
                // Intialize binds the output stream and must come before any AddPdf or AddPage.
                merge.Intialize(stream);
                merge.AddPdf(first, null);
                // The merged file is released; a file that cannot be opened is no silent gap in the output.
                using (File.Open(first, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    Assert.ThrowsAny<IOException>(() => merge.AddPdf(first, null));
                string cairo = TempFile(".pdf");
                File.WriteAllBytes(cairo + "-in.pdf", Pages("beta one"));
                // pdftocairo reads cairo + "-in.pdf" and writes its rewrite to the path in cairo,
                // which is then merged through the stream overload.
                Tool("pdftocairo", "-pdf \"" + cairo + "-in.pdf\" \"" + cairo + "\"");
                merge.AddPdf(new MemoryStream(File.ReadAllBytes(cairo)), null);
                merge.AddPdf(new MemoryStream(Pages("delta one")), null);
                Page last = new Page(300, 400);
                last.Graphics.DrawString(20, 50, "gamma page", new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12);
                merge.AddPage(last);
                // Close finishes the merged file while the FileStream is still open inside the
                // using block.
                merge.Close();
            }
            // pdfinfo pads its labels to a fixed column, so the spaces in the expected line are
            // exact.
            Assert.Contains("Pages:           5", Tool("pdfinfo", "\"" + output + "\""));
            string[] pages = Text(output).Split('\f');
            string[] expected = { "alpha one", "alpha two", "beta one", "delta one", "gamma page" };
            for (int i = 0; i < 5; i++)
            {
                Assert.Contains(expected[i], pages[i]);
                // The condition is true for i from 0 to 3, the pages that came from files, and
                // false for the "gamma page" that came from AddPage.
                Assert.Equal(i < 4, pages[i].Contains("stamped"));
            }
            Assert.Equal(4, pageEvents);
            PDFEditor merged = new PDFEditor();
            Assert.True(merged.ReadPdf(output));
            // The outline holds only the titles of alpha one, alpha two and delta one: the
            // cairo-rewritten file adds none, and the page added directly has no bookmark.
            Assert.Equal(new[] { "alpha one", "alpha two", "delta one" }, Enumerable.Range(0, merged.Bookmarks.Count).Select(i => merged.Bookmarks[i].Title));
            Assert.Equal(1, starts);
            Assert.Equal(1, ends);
        }

        // Metadata: a loaded file's info entries changed by the editor are saved (full and incremental).
        [Fact]
        public void EditsMetadataAndSaves()
        {
            // Each mode gets a fresh editor, because a second SavePDF on the same editor throws
            // ObjectDisposedException (see EditorSaveTests).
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
                // Besides the info entries, the page text must survive the save.
                Assert.Contains("metadata page", Text(saved));
                PDFEditor reread = new PDFEditor();
                Assert.True(reread.ReadPdf(saved));
                // Reading the file back with the editor's own reader checks that the title
                // round-trips through the library as well as through poppler.
                Assert.Equal("Edited title", reread.Title);
            }
        }

        // RemoveJavascript: the document's JavaScript open action goes, the page stays.
        [Fact]
        public void RemovesJavascript()
        {
            Document document = new Document();
            Page page = new Page(300, 400);
            document.Pages.Add(page);
            page.Graphics.DrawString(20, 50, "script page", new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12);
            // Setting OpenActionJavaScript before Generate gives the catalog a JavaScript open
            // action.
            document.OpenActionJavaScript = "app.alert('hello');";
            byte[] pdf = document.Generate();
            // This checks the precondition, so that the False after the save shows the script was
            // removed and was not missing from the start.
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

        // Another writer's file: the open action is an indirect destination array, two links share one indirect
        // JavaScript action. The action goes from both links, the destination stays.
        [Fact]
        public void RemovesASharedJavascriptActionAndKeepsAnOpenDestination()
        {
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(new MemoryStream(FormJobTests.Written(
                "<< /Type /Catalog /Pages 2 0 R /OpenAction 4 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 200] /Annots [5 0 R 6 0 R] >>",
                "[3 0 R /Fit]",
                "<< /Type /Annot /Subtype /Link /Rect [10 150 110 170] /A 7 0 R >>",
                "<< /Type /Annot /Subtype /Link /Rect [10 120 110 140] /A 7 0 R >>",
                "<< /S /JavaScript /JS (app.alert\\(1\\);) >>"))));
            editor.RemoveJavascript();
            byte[] saved = editor.SavePDF();
            Assert.False(PDFEditor.ContainsJavascript(saved));
            // The save may renumber objects, so only the shape of an indirect /OpenAction
            // reference is matched.
            Assert.Matches(@"/OpenAction \d+ 0 R", System.Text.Encoding.ASCII.GetString(saved));
        }

        // FlattenPage: a text field's appearance becomes page content and the field's widget leaves the page.
        [Fact]
        public void FlattensAFormField()
        {
            Document document = new Document();
            Page page = new Page(300, 400);
            document.Pages.Add(page);
            page.Graphics.Elements.Add(new PdfTextField(page, "name", "Field value", new RectangleF(20, 40, 200, 20), new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12));
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(new MemoryStream(document.Generate())));
            // The count is measured before flattening rather than fixed; pages are numbered from 1
            // in GetPage and FlattenPage.
            int annots = PDFEditor.GetPageAnnots(editor.GetPage(1)).Count;

            Assert.True(PDFEditor.FlattenPage(editor, 1));
            string file = TempFile(".pdf");
            File.WriteAllBytes(file, editor.SavePDF());
            Assert.Contains("Field value", Text(file));
            PDFEditor reread = new PDFEditor();
            Assert.True(reread.ReadPdf(file));
            // Exactly one annotation, the field's widget, leaves the page; any others must stay.
            Assert.Equal(annots - 1, PDFEditor.GetPageAnnots(reread.GetPage(1)).Count);
        }

        // Annotations, one a reply (/IRT) to another, export to XML (the reply nested under its annotation)
        // and to XLSX (the reply's row names its annotation's row).
        [Fact]
        public void ExportsAnnotationsToXmlAndXlsx()
        {
            Document document = new Document();
            Page page = new Page(300, 400);
            document.Pages.Add(page);
            RGBColor red = new RGBColor(1f, 0f, 0f);
            // All three start as plain text annotations; the reply link is added after reading,
            // not at creation.
            page.Graphics.Elements.Add(new PdfTextAnnot(document, "Ann", "First note", new RectangleF(20, 20, 20, 20), red, false, AnnotIcon.Comment));
            page.Graphics.Elements.Add(new PdfTextAnnot(document, "Bob", "Second note", new RectangleF(20, 80, 20, 20), red, false, AnnotIcon.Comment));
            page.Graphics.Elements.Add(new PdfTextAnnot(document, "Cid", "Reply to first", new RectangleF(20, 140, 20, 20), red, false, AnnotIcon.Comment));
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(new MemoryStream(document.Generate())));
            List<PdfObject> annots = PDFEditor.GetPageAnnots(editor.GetPage(1));
            PdfObject first = annots.Find(a => a.GetString("Contents", true) == "First note");
            // /IRT is set as an indirect reference to the first note's object number with
            // generation 0, so the exporters must resolve it.
            annots.Find(a => a.GetString("Contents", true) == "Reply to first").SetDictionaryItem("IRT", new PdfObjectReference(first.ObjectNumber, 0));
            string pdf = TempFile(".pdf");
            File.WriteAllBytes(pdf, editor.SavePDF());

            string xml = TempFile(".xml");
            // Each key pairs a source name with the attribute it is written under, so the checks
            // below read Id, Author, Text and ReplyTo.
            List<XmlAnnotKey> xmlKeys = new List<XmlAnnotKey> { new XmlAnnotKey("SEQ_NO", "Id"), new XmlAnnotKey("T", "Author"), new XmlAnnotKey("Contents", "Text"), new XmlAnnotKey("IRT_ID", "ReplyTo") };
            Assert.True(new ExportAnnotXml().Export(pdf, xml, xmlKeys));
            XmlDocument read = new XmlDocument();
            read.Load(xml);
            // Pages carry a 1-based Index attribute in the export.
            XmlElement head = (XmlElement)read.SelectSingleNode("/AnnotExport/Page[@Index='1']/Annot[@Text='First note']");
            // The reply is found as a child Annot element of the first note, which is the nesting
            // being tested.
            XmlElement reply = (XmlElement)head.SelectSingleNode("Annot");
            Assert.Equal("Reply to first", reply.GetAttribute("Text"));
            Assert.Equal(head.GetAttribute("Id"), reply.GetAttribute("ReplyTo"));
            // Bob's note has no /IRT, so it sits directly under a Page element.
            Assert.NotNull(read.SelectSingleNode("/AnnotExport/Page/Annot[@Author='Bob' and @Text='Second note']"));

            MemoryStream xlsx = new MemoryStream();
            List<XlsAnnotKey> xlsKeys = new List<XlsAnnotKey> { new XlsAnnotKey("SEQ_NO", "Id", 5), new XlsAnnotKey("Contents", "Text", 30), new XlsAnnotKey("IRT_ID", "ReplyTo", 8) };
            Assert.True(new ExportAnnotXLS().Export(new MemoryStream(File.ReadAllBytes(pdf)), null, xlsx, xlsKeys));
            // The workbook is opened read-only from a copy of the written bytes.
            using (SpreadsheetDocument sheet = SpreadsheetDocument.Open(new MemoryStream(xlsx.ToArray()), false))
            {
                WorkbookPart workbook = sheet.WorkbookPart;
                List<string> strings = workbook.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().Select(i => i.InnerText).ToList();
                List<string[]> rows = workbook.WorksheetParts.First().Worksheet.Descendants<Row>().Select(r => r.Elements<Cell>().Select(c =>
                    c.CellValue == null ? "" : c.DataType != null && c.DataType.Value == CellValues.SharedString ? strings[int.Parse(c.CellValue.Text)] : c.CellValue.Text).ToArray()).ToList();
                // The first row holds the column headers.
                Assert.Equal(new[] { "Id", "Text", "ReplyTo" }, rows[0]);
                string[] headRow = rows.Single(r => r[1] == "First note");
                Assert.Equal(headRow[0], rows.Single(r => r[1] == "Reply to first")[2]);
                // The second note's ReplyTo cell must exist but hold no value.
                Assert.Equal("", rows.Single(r => r[1] == "Second note")[2]);
            }
        }

        // A Code 128 barcode (a control character: set A; a backslash: symbol 60) drawn on a page as bars;
        // poppler renders it, ZXing reads the text back, and the bars end where Width says.
        [Fact]
        public void DrawsAReadableCode128()
        {
            Document document = new Document();
            Page page = new Page(300, 400);
            document.Pages.Add(page);
            // In C#, "\\" is one backslash and "\t" is the tab character, so the encoded text has
            // 11 characters.
            Code128Graphics barcode = new Code128Graphics { CodeText = "PDF\\128\tok", X = 30, Y = 150, ModuleWidth = 1.5f, BarHeight = 50 };
            page.Graphics.Elements.Add(barcode);
            string pdf = TempFile(".pdf");
            File.WriteAllBytes(pdf, document.Generate());
            // At 144 dpi one PDF point is 2 pixels. -singlefile writes pdf + ".png" with no page
            // number in the name.
            Tool("pdftoppm", "-r 144 -png -singlefile \"" + pdf + "\" \"" + pdf + "\"");
            using (Bitmap bitmap = new Bitmap(pdf + ".png"))
            {
                BarcodeReader reader = new BarcodeReader { Options = { PossibleFormats = new[] { BarcodeFormat.CODE_128 }, TryHarder = true } };
                // The null-conditional turns a failed decode into a failed Equal instead of a
                // NullReferenceException.
                Assert.Equal("PDF\\128\tok", reader.Decode(bitmap)?.Text);
                int right = bitmap.Width - 1;
                // Pixel row 350 is 175 points down, which is Y 150 plus half of BarHeight 50. The
                // scan moves left from the right edge past light pixels (red above 128) and stops
                // on the last dark bar column.
                while (right > 0 && bitmap.GetPixel(right, 2 * 175).R > 128)
                    right--;
                // (right + 1) / 2 turns the pixel just past the last bar back into points. It must
                // lie within one point of X + Width - QuietZoneRight.
                Assert.InRange((right + 1) / 2f, barcode.X + barcode.Width - barcode.QuietZoneRight - 1, barcode.X + barcode.Width - barcode.QuietZoneRight + 1);
            }
        }
    }
}
