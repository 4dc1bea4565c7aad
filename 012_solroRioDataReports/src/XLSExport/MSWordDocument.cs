using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using solroRio.DataReports.Export;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace solroRio.DataReports.XLSExport
{
    /// <summary>
    /// Exports the pages' texts to a Word document (DOCX) in the report's page size and margins: each line of a
    /// page (texts whose tops meet) a paragraph, its texts set at their places by tab stops, with their fonts and
    /// colours; the space between lines kept; each page starting a page of its own.
    /// </summary>
    public class MSWordDocument
    {
        // Tops closer than this (inches) make one line.
        private const float LineStep = 0.05f;

        public void Export(Document document, string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                Export(document, stream, 1, (int)document.MaxPages);
        }

        public void Export(Document document, Stream stream, int fromPage, int toPage)
        {
            List<List<PageText>> pages = new PageTextCollector().Collect(document, fromPage, toPage);
            using (WordprocessingDocument word = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = word.AddMainDocumentPart();
                W.Body body = new W.Body();
                for (int p = 0; p < pages.Count; p++)
                {
                    List<PageText> page = pages[p];
                    float previousBottom = document.TopMargin;
                    for (int i = 0; i < page.Count;)
                    {
                        // A line: the texts whose tops lie within a step of the first one's, left to right.
                        List<PageText> line = new List<PageText>();
                        float top = page[i].Bounds.Top;
                        bool first = i == 0;
                        while (i < page.Count && page[i].Bounds.Top - top < LineStep)
                            line.Add(page[i++]);
                        line.Sort((a, b) => a.Bounds.Left.CompareTo(b.Bounds.Left));
                        body.Append(Paragraph(line, document.LeftMargin, Math.Max(top - previousBottom, 0f), first && p > 0));
                        foreach (PageText text in line)
                            previousBottom = Math.Max(previousBottom, text.Bounds.Bottom);
                    }
                    if (page.Count == 0)
                        body.Append(new W.Paragraph(new W.ParagraphProperties(new W.PageBreakBefore { Val = p > 0 })));
                }
                body.Append(new W.SectionProperties(
                    new W.PageSize { Width = Twips(document.PageWidth), Height = Twips(document.PageHeight) },
                    new W.PageMargin { Left = Twips(document.LeftMargin), Right = Twips(document.RightMargin), Top = (int)Twips(document.TopMargin), Bottom = (int)Twips(document.BottomMargin) }));
                main.Document = new W.Document(body);
                main.Document.Save();
            }
        }

        private static W.Paragraph Paragraph(List<PageText> line, float leftMargin, float spaceBefore, bool pageBreakBefore)
        {
            W.Tabs tabs = new W.Tabs();
            W.Paragraph paragraph = new W.Paragraph();
            float x = 0f;
            List<W.Run> runs = new List<W.Run>();
            foreach (PageText text in line)
            {
                float left = Math.Max(text.Bounds.Left - leftMargin, 0f);
                // Centred and right-aligned texts stand on a centre or right tab at their box's middle or right edge.
                string align = text.TextAlign.ToString();
                W.TabStopValues kind = align.EndsWith("Center") ? W.TabStopValues.Center : align.EndsWith("Right") ? W.TabStopValues.Right : W.TabStopValues.Left;
                float stop = kind == W.TabStopValues.Center ? left + text.Bounds.Width / 2f : kind == W.TabStopValues.Right ? left + text.Bounds.Width : left;
                if (stop > x + 0.01f || kind != W.TabStopValues.Left)
                {
                    tabs.Append(new W.TabStop { Val = kind, Position = (int)Twips(stop) });
                    runs.Add(new W.Run(new W.TabChar()));
                }
                else if (runs.Count > 0)
                    runs.Add(new W.Run(new W.Text(" ") { Space = SpaceProcessingModeValues.Preserve }));
                runs.Add(TextRun(text));
                x = stop;
            }
            W.ParagraphProperties properties = new W.ParagraphProperties();
            if (pageBreakBefore)
                properties.Append(new W.PageBreakBefore());
            if (tabs.HasChildren)
                properties.Append(tabs);
            // Lines keep their natural height, lower than the boxes', so a page's lines fit on a page of the document.
            properties.Append(new W.SpacingBetweenLines { Before = Twips(spaceBefore).ToString(), After = "0" });
            paragraph.Append(properties);
            foreach (W.Run run in runs)
                paragraph.Append(run);
            return paragraph;
        }

        private static W.Run TextRun(PageText text)
        {
            W.RunProperties properties = new W.RunProperties();
            Font font = text.Font;
            if (font != null)
            {
                properties.Append(new W.RunFonts { Ascii = font.FontFamily.Name, HighAnsi = font.FontFamily.Name, ComplexScript = font.FontFamily.Name });
                if (font.Bold) properties.Append(new W.Bold());
                if (font.Italic) properties.Append(new W.Italic());
                if (font.Strikeout) properties.Append(new W.Strike());
            }
            if (text.ForeColor.A != 0)
                properties.Append(new W.Color { Val = text.ForeColor.R.ToString("X2") + text.ForeColor.G.ToString("X2") + text.ForeColor.B.ToString("X2") });
            if (font != null)
            {
                properties.Append(new W.FontSize { Val = ((int)Math.Round(font.SizeInPoints * 2)).ToString() });
                if (font.Underline) properties.Append(new W.Underline { Val = W.UnderlineValues.Single });
            }
            W.Run run = new W.Run(properties);
            // Lines of a text with several lines are joined by breaks.
            string[] lines = text.Text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                    run.Append(new W.Break());
                run.Append(new W.Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
            }
            return run;
        }

        private static uint Twips(float inches)
        {
            return (uint)Math.Round(Math.Max(inches, 0f) * 1440f);
        }
    }
}
