using System;
using System.IO;
using System.Text;
using Xunit;

namespace solroRio.PDFWriter.Tests
{
    /// <summary>
    /// The comparer recolours each compared graphic in the output page, also one that follows the one before it with
    /// only a space between (cmp_run_*: "(Apples and) Tj (pears) Tj" against "... (plums) Tj", written object by object).
    /// </summary>
    public class ComparerRecolourTests
    {
        static PDFEditor Read(string name)
        {
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(new MemoryStream(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name)))));
            return editor;
        }

        [Fact]
        public void TextRightAfterOtherTextIsRecoloured()
        {
            PDFEditor output = new PDFEditor();
            output.CreateNewDocument();
            PdfComparer comparer = new PdfComparer(Read("cmp_run_left.pdf"), Read("cmp_run_right.pdf"), output);
            comparer.Compare(1, 1);

            string file = Path.Combine(Path.GetTempPath(), "cmp-run-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(file, output.SavePDF());
            EditorJobTests.Tool("qpdf", "--qdf --object-streams=disable \"" + file + "\" \"" + file + ".qdf\"");
            string content = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(file + ".qdf"));
            // The changed word gets the colour of its state (modified on the left, added on the right), not that of
            // the equal text before it.
            Assert.Contains("Tj  1 0 0 RG\n 1 0 0 rg\n(pears) Tj", content);
            Assert.Contains("Tj  0 0.502 0 RG\n 0 0.502 0 rg\n(plums) Tj", content);
        }
    }
}
