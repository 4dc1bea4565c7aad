using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using solroRio.DataReports.Export;
using S = DocumentFormat.OpenXml.Spreadsheet;

namespace solroRio.DataReports.XLSExport
{
    /// <summary>
    /// Exports the pages' texts to an Excel workbook (XLSX) of one sheet: each text in a cell placed by its
    /// position, a column for each distinct left edge, a row for each distinct top, page after page.
    /// </summary>
    public class XLSDocument
    {
        // Positions closer than this (inches) share a row or a column.
        private const float Step = 0.05f;

        public void Export(Document document, string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                Export(document, stream, 1, (int)document.MaxPages);
        }

        public void Export(Document document, Stream stream, int fromPage, int toPage)
        {
            List<List<PageText>> pages = new PageTextCollector().Collect(document, fromPage, toPage);

            // Columns: the distinct left edges of all pages, each as wide as the gap to the next.
            SortedSet<float> lefts = new SortedSet<float>();
            float right = 0f;
            foreach (List<PageText> page in pages)
            {
                foreach (PageText text in page)
                {
                    lefts.Add(Snap(text.Bounds.Left));
                    right = Math.Max(right, text.Bounds.Right);
                }
            }
            List<float> columns = new List<float>(lefts);

            using (SpreadsheetDocument workbook = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = workbook.AddWorkbookPart();
                workbookPart.Workbook = new S.Workbook();
                WorksheetPart sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                S.SheetData data = new S.SheetData();
                S.Worksheet sheet = new S.Worksheet();
                if (columns.Count > 0)
                {
                    S.Columns widths = new S.Columns();
                    for (int i = 0; i < columns.Count; i++)
                    {
                        float width = (i + 1 < columns.Count ? columns[i + 1] : Math.Max(right, columns[i] + 1f)) - columns[i];
                        // Excel counts a column's width in characters of about 7 pixels.
                        widths.Append(new S.Column { Min = (uint)(i + 1), Max = (uint)(i + 1), Width = Math.Max(width * 96.0 / 7.0, 1.0), CustomWidth = true });
                    }
                    sheet.Append(widths);
                }
                sheet.Append(data);
                sheetPart.Worksheet = sheet;

                uint rowIndex = 0;
                foreach (List<PageText> texts in pages)
                {
                    // Excel wants the cells of a row from left to right.
                    List<PageText> page = texts.OrderBy(t => Snap(t.Bounds.Top)).ThenBy(t => t.Bounds.Left).ToList();
                    S.Row row = null;
                    float rowTop = float.NaN;
                    foreach (PageText text in page)
                    {
                        float top = Snap(text.Bounds.Top);
                        if (row == null || top != rowTop)
                        {
                            row = new S.Row { RowIndex = ++rowIndex, Height = Math.Max(text.Bounds.Height * 72.0, 1.0), CustomHeight = true };
                            data.Append(row);
                            rowTop = top;
                        }
                        string reference = ColumnName(columns.IndexOf(Snap(text.Bounds.Left))) + rowIndex;
                        S.Cell cell = null;
                        foreach (S.Cell existing in row.Elements<S.Cell>())
                        {
                            if (existing.CellReference == reference)
                                cell = existing;
                        }
                        if (cell != null)
                        {
                            // Two texts in one cell: the later one on a line of its own.
                            S.Text value = cell.InlineString.GetFirstChild<S.Text>();
                            value.Text += "\n" + text.Text;
                            continue;
                        }
                        row.Append(new S.Cell
                        {
                            CellReference = reference,
                            DataType = S.CellValues.InlineString,
                            InlineString = new S.InlineString(new S.Text(text.Text) { Space = SpaceProcessingModeValues.Preserve })
                        });
                    }
                }

                workbookPart.Workbook.Append(new S.Sheets(new S.Sheet { Id = workbookPart.GetIdOfPart(sheetPart), SheetId = 1, Name = "Sheet1" }));
                workbookPart.Workbook.Save();
            }
        }

        private static float Snap(float inches)
        {
            return (float)Math.Round(inches / Step) * Step;
        }

        private static string ColumnName(int index)
        {
            string name = string.Empty;
            for (int n = index + 1; n > 0; n = (n - 1) / 26)
                name = (char)('A' + (n - 1) % 26) + name;
            return name;
        }
    }
}
