using System.Drawing;
using System.IO;
using Xunit;

namespace solroRio.PDFWriter.Tests
{
    /// <summary>
    /// Job 15: two generated one-page documents that differ in one line of text are compared; the
    /// comparer reads both pages' content (ContentStreamProcessor), matches the graphics and writes
    /// the side-by-side output page into a new document (CreateNewDocument).
    /// </summary>
    public class PdfComparerTests
    {
        private static PDFEditor Open(params string[] lines)
        {
            Document document = new Document();
            Page page = new Page(PageSize.A4);
            document.Pages.Add(page);
            PDFFont font = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular);
            for (int i = 0; i < lines.Length; i++)
            {
                page.Graphics.DrawString(72, 100 + 20 * i, lines[i], font, 12);
            }
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(new MemoryStream(document.Generate())));
            return editor;
        }

        [Fact]
        public void OnlyTheChangedLineIsLeftUnmatched()
        {
            PDFEditor left = Open("the same line", "the old line");
            PDFEditor right = Open("the same line", "the new line");
            PDFEditor output = new PDFEditor();
            output.CreateNewDocument();
            PdfComparer comparer = new PdfComparer(left, right, output);

            comparer.Compare(1, 1);

            Assert.True(comparer.LeftPageGraphicsCount > 1);
            Assert.Equal(comparer.LeftPageGraphicsCount, comparer.RightPageGraphicsCount);
            // Every graphic but the changed line finds its partner; each match counts for both sides.
            Assert.Equal(2 * (comparer.LeftPageGraphicsCount - 1), comparer.EqualPageGraphicsCount);
            Assert.Equal(1, output.PageCount);
        }
    }
}
