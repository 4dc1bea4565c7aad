using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace solroRio.PDFWriter.Tests
{
    /// <summary>
    /// Two generated one-page documents that differ in one line of text are compared; the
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

        /// <summary>
        /// Reads a PDF of the test data, its font renamed if asked (to a name as long, so the offsets hold).
        /// </summary>
        private static PDFEditor Read(string name, string font = "Helvetica")
        {
            Encoding latin1 = Encoding.GetEncoding(28591);
            string pdf = latin1.GetString(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name)));
            PDFEditor editor = new PDFEditor();
            Assert.True(editor.ReadPdf(new MemoryStream(latin1.GetBytes(pdf.Replace("/Helvetica", "/" + font)))));
            return editor;
        }

        /// <summary>
        /// The text boxes take their height from the font's ascent and descent: for a standard font without a
        /// font descriptor (this library's Helvetica, reportlab's) from its metrics, for another font from its descriptor,
        /// whose 718.0 / -207.0 are numbers with a fraction; the changed line on each side and the added line get a
        /// highlight marker over a box of that height.
        /// </summary>
        [Fact]
        public void ChangedAndAddedLinesGetMarkers()
        {
            string[] figures = { "Revenue rose by nine percent", "Revenue rose by seven percent", "A new line added here" };
            var cases = new[]
            {
                Tuple.Create(Open("Quarterly figures", figures[0], "Costs stayed flat"), Open("Quarterly figures", figures[1], "Costs stayed flat", figures[2]), figures),
                Tuple.Create(Read("cmp_rl_left.pdf"), Read("cmp_rl_right.pdf"), figures),
                Tuple.Create(Read("cmp_real_left.pdf", "PlainSans"), Read("cmp_real_right.pdf", "PlainSans"), new[] { "Delivery on Monday", "Delivery on Friday", "Plus one crate" }),
            };
            foreach (var pair in cases)
            {
                PDFEditor output = new PDFEditor();
                output.CreateNewDocument();
                PdfComparer comparer = new PdfComparer(pair.Item1, pair.Item2, output);
                comparer.ShowAnnotMarker = true;

                comparer.Compare(1, 1);

                string raw = Encoding.GetEncoding(28591).GetString(output.SavePDF());
                MatchCollection markers = Regex.Matches(raw, @"/Subtype /Highlight\s*/QuadPoints \[[^\]]*\]\s*/Rect \[[\d.]+ ([\d.]+) [\d.]+ ([\d.]+)\][^>]*/Contents \(([^)]*)\)");
                Assert.Equal(pair.Item3, markers.Cast<Match>().Select(m => m.Groups[3].Value).ToArray());
                foreach (Match marker in markers)
                {
                    Assert.True(float.Parse(marker.Groups[2].Value, CultureInfo.InvariantCulture) - float.Parse(marker.Groups[1].Value, CultureInfo.InvariantCulture) > 10, marker.Value);
                }
            }
        }

        // A line's dash pattern (d) is part of its style: with CheckPathStyle a dotted line against a dashed one is
        // no match, while the same dashes on both sides are.
        [Fact]
        public void DashPatternCountsAsPathStyle()
        {
            Func<LineStyle, PDFEditor> line = style =>
            {
                Document document = new Document();
                Page page = new Page(PageSize.A4);
                document.Pages.Add(page);
                page.Graphics.DrawLine(72, 300, 300, 300, 2, style, Graphics.PDFColor.Black);
                PDFEditor editor = new PDFEditor();
                Assert.True(editor.ReadPdf(new MemoryStream(document.Generate())));
                return editor;
            };
            foreach (LineStyle right in new[] { LineStyle.Dash, LineStyle.Dot })
            {
                PDFEditor output = new PDFEditor();
                output.CreateNewDocument();
                PdfComparer comparer = new PdfComparer(line(LineStyle.Dash), line(right), output) { CheckPathStyle = true };
                comparer.Compare(1, 1);
                Assert.Equal(right == LineStyle.Dash, comparer.EqualPageGraphicsCount == 2 * comparer.LeftPageGraphicsCount);
            }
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

        /// <summary>
        /// A font named as a standard font that brings its own Widths (cmp_real_*: Helvetica, every width 556) is
        /// measured by those widths, as a viewer draws it: the comparer's markers come out as for the same font under
        /// another name.
        /// </summary>
        [Fact]
        public void StandardFontWithOwnWidthsIsMeasuredByThem()
        {
            string[] own = Markers("Helvetica");
            Assert.Equal(3, own.Length);
            Assert.Equal(Markers("PlainSans"), own);
        }

        /// <summary>
        /// The comparer recolours each compared graphic in the output page, also one that follows the one before it
        /// with only a space between (cmp_run_*: "(Apples and) Tj (pears) Tj" against "... (plums) Tj").
        /// </summary>
        [Fact]
        public void TextRightAfterOtherTextIsRecoloured()
        {
            PDFEditor output = new PDFEditor();
            output.CreateNewDocument();
            PdfComparer comparer = new PdfComparer(Read("cmp_run_left.pdf"), Read("cmp_run_right.pdf"), output);
            comparer.Compare(1, 1);

            // The output's streams, inflated where they are Flate-compressed.
            Encoding latin1 = Encoding.GetEncoding(28591);
            byte[] pdf = output.SavePDF();
            StringBuilder content = new StringBuilder();
            foreach (Match stream in Regex.Matches(latin1.GetString(pdf), @"stream\r?\n(.*?)endstream", RegexOptions.Singleline))
            {
                try
                {
                    using (var inflater = new DeflateStream(new MemoryStream(pdf, stream.Groups[1].Index + 2, stream.Groups[1].Length - 2), CompressionMode.Decompress))
                    using (var reader = new StreamReader(inflater, latin1))
                        content.Append(reader.ReadToEnd().Replace("\r\n", "\n"));
                }
                catch (InvalidDataException)
                {
                    content.Append(stream.Groups[1].Value.Replace("\r\n", "\n"));
                }
            }
            // The changed word gets the colour of its state (modified on the left, added on the right), not that of
            // the equal text before it.
            Assert.Contains("Tj  1 0 0 RG\n 1 0 0 rg\n(pears) Tj", content.ToString());
            Assert.Contains("Tj  0 0.502 0 RG\n 0 0.502 0 rg\n(plums) Tj", content.ToString());
        }
    }
}
