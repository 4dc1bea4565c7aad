using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace solroRio.PDFWriter.Tests
{
    /// <summary>
    /// A font named as a standard font that brings its own Widths (cmp_real_*: Helvetica, every width 556) is measured
    /// by those widths, as a viewer draws it: the comparer's markers come out as for the same font under another name.
    /// </summary>
    public class ComparerFontWidthTests
    {
        static PDFEditor Read(string name, string font)
        {
            Encoding latin1 = Encoding.GetEncoding(28591);
            string pdf = latin1.GetString(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name)));
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(new MemoryStream(latin1.GetBytes(pdf.Replace("/Helvetica", "/" + font)))));
            return editor;
        }

        static string[] Markers(string font)
        {
            PDFEditor output = new PDFEditor();
            output.CreateNewDocument();
            PdfComparer comparer = new PdfComparer(Read("cmp_real_left.pdf", font), Read("cmp_real_right.pdf", font), output);
            comparer.ShowAnnotMarker = true;
            comparer.Compare(1, 1);
            string raw = Encoding.GetEncoding(28591).GetString(output.SavePDF());
            return Regex.Matches(raw, @"/Subtype /Highlight\s*/QuadPoints \[[^\]]*\]\s*/Rect \[([^\]]*)\][^>]*/Contents \(([^)]*)\)")
                .Cast<Match>().Select(m => m.Groups[2].Value + " " + m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void StandardFontWithOwnWidthsIsMeasuredByThem()
        {
            string[] own = Markers("Helvetica");
            Assert.Equal(3, own.Length);
            Assert.Equal(Markers("PlainSans"), own);
        }
    }
}
