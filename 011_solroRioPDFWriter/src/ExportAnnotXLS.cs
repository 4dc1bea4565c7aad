using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using D = DocumentFormat.OpenXml;
using X = DocumentFormat.OpenXml.Spreadsheet;
using XP = DocumentFormat.OpenXml.Packaging;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// Keeps the open spreadsheet parts, style collections and style indices in instance fields, so
    /// an instance drives one export at a time; the row counter and alternation flags are reset at
    /// the start of each core Export call.
    /// </summary>
    public class ExportAnnotXLS
    {
        #region Declaration

        /// <summary>
        /// Fallback used by the DateFormat setter when it receives null or blank text; it matches
        /// the initial value of _dateFormat.
        /// </summary>
        private const string XLS_DEFAULT_DATE_FORMAT = "yyyy-MM-dd HH:mm";
        /// <summary>
        /// The four keys below name columns that the row writer fills from export state instead of
        /// the annotation dictionary: the page label, the row sequence ID, and the ID and text of
        /// the parent annotation a reply belongs to.
        /// </summary>
        private const string XLS_CURRENT_PAGE_KEY = "P";
        private const string XLS_SEQUENCE_ID_KEY = "SEQ_NO";
        private const string XLS_ROOT_ID_KEY = "IRT_ID";
        private const string XLS_ROOT_CONTENT_KEY = "IRT_CONTENT";

        /// <summary>
        /// Lower bounds in inches, applied by the width and height setters and to every per-column
        /// width in createNewWorkSheet.
        /// </summary>
        private static float DEFAULT_MIN_WIDTH = 0.125f;        // 0.125 inch
        private static float DEFAULT_MIN_HEIGHT = 0.125f;       // 0.125 inch
        /// <summary>
        /// Multiplies a column width in inches into the value written to Column.Width; for example
        /// 1 inch becomes 13.7109 and the 0.125 inch minimum becomes about 1.714.
        /// </summary>
        private static float CHARACTER_WEIGHT = 13.7109f;

        /// <summary>
        /// Defaults for the public width and height properties; the height is used for rows after
        /// being multiplied by 72 to get points.
        /// </summary>
        private float _defaultWidth = 0.25f;                    // 0.25 inch
        private float _defaultHeight = 0.25f;                   // 0.25 inch
        /// <summary>
        /// Row height in points, computed from _defaultHeight at the start of each export; 0.25
        /// inch gives 18 points.
        /// </summary>
        private float _rowHeightPoints;

        /// <summary>
        /// SpreadsheetML reserves IDs below 164 for built-in number formats, so custom formats
        /// start here and the counter advances with each one created.
        /// </summary>
        private uint _newCustomNumFormatId = 164;
        private uint _builtinNumFormatId = 1024;

        /// <summary>
        /// Date Format
        /// </summary>
        private string _dateFormat = "yyyy-MM-dd HH:mm";

        /// <summary>
        /// Title metadata
        /// </summary>
        private string _title;

        /// <summary>
        /// Subject metadata
        /// </summary>
        private string _subject;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the excel file's title metadata.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// Gets or sets the excel file's subject metadata.
        /// </summary>
        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        /// <summary>
        /// Header row style
        /// </summary>
        public XlsRowStyle HeaderRowStyle { get; set; }

        /// <summary>
        /// Row style
        /// </summary>
        public XlsRowStyle RowStyle { get; set; }

        /// <summary>
        /// Alt row style
        /// </summary>
        public XlsRowStyle AltRowStyle { get; set; }

        /// <summary>
        /// Gets or sets the date format used in internally when rendering date strings from .NET date-time values.
        /// </summary>
        public string DateFormat
        {
            get
            {
                return this._dateFormat;
            }
            set
            {
                // Default / invalid value is null or blank - choose the default date format
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = XLS_DEFAULT_DATE_FORMAT;
                }

                this._dateFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets the default column width, in inches.
        /// </summary>
        public float DefaultColWidth
        {
            get
            {
                return this._defaultWidth;
            }

            set
            {
                // Values below 0.125 inch are raised to that minimum instead of being rejected, so
                // the property never holds less.
                if (value < DEFAULT_MIN_WIDTH)
                {
                    value = DEFAULT_MIN_WIDTH;
                }

                this._defaultWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the default row height, in inches.
        /// </summary>
        public float DefaultRowHeight
        {
            get
            {
                return this._defaultHeight;
            }

            set
            {
                // Clamped the same way as the width; the 0.125 inch minimum becomes 9 point rows
                // once multiplied by 72 in Export.
                if (value < DEFAULT_MIN_HEIGHT)
                {
                    value = DEFAULT_MIN_HEIGHT;
                }

                this._defaultHeight = value;
            }
        }
        #endregion

        /// <summary>
        /// Builds a style of bold 11 point Calibri in black on a transparent background.
        /// </summary>
        private static XlsRowStyle GetDefaultHeaderRowStyle()
        {
            var headerFont = new Font("Calibri", 11f, FontStyle.Bold);
            return new XlsRowStyle(headerFont, Color.Black, Color.Transparent);
        }

        /// <summary>
        /// Same as the header default but with a regular 10 point font.
        /// </summary>
        private static XlsRowStyle GetDefaultRowStyle()
        {
            var rowFont = new Font("Calibri", 10f, FontStyle.Regular);
            return new XlsRowStyle(rowFont, Color.Black, Color.Transparent);
        }

        /// <summary>
        /// Overload for PDFs without a password; the null password takes the same path as a blank
        /// one, reading the PDF without a password.
        /// </summary>
        public bool Export(string inputPdfFile, string outputXlsFile, List<XlsAnnotKey> xlsAnnotKeys)
        {
            return Export(inputPdfFile, null, outputXlsFile, xlsAnnotKeys);
        }

        /// <summary>
        /// Opens the input file for reading and closes it in the finally block. Any exception
        /// thrown during the export is caught and turned into false, but an exception from opening
        /// the file happens before the try and reaches the caller.
        /// </summary>
        public bool Export(string inputPdfFile, string pdfPassword, string outputXlsFile, List<XlsAnnotKey> xlsAnnotKeys)
        {
            bool success = false;

            FileStream inputPdfStream = new FileStream(inputPdfFile, FileMode.Open, FileAccess.Read);

            try
            {
                success = Export(inputPdfStream, pdfPassword, outputXlsFile, xlsAnnotKeys);
            }
            catch
            {
                success = false;
            }
            finally
            {
                inputPdfStream.Close();
                inputPdfStream.Dispose();
            }

            return success;
        }

        /// <summary>
        /// Writes the workbook into the given output stream; the file path passed on is null, so
        /// the stream branch creates the document.
        /// </summary>
        public bool Export(Stream inputPdfFile, string pdfPassword, Stream outputXlsStream, List<XlsAnnotKey> xlsAnnotKeys)
        {
            return this.Export(inputPdfFile, pdfPassword, null, outputXlsStream, xlsAnnotKeys);
        }

        /// <summary>
        /// Writes the workbook to the given file path; the output stream passed on is null, which
        /// makes the core export create the document at that path.
        /// </summary>
        public bool Export(Stream inputPdfFile, string pdfPassword, string outputXlsFile, List<XlsAnnotKey> xlsAnnotKeys)
        {
            return this.Export(inputPdfFile, pdfPassword, outputXlsFile, null, xlsAnnotKeys);
        }

        /// <summary>
        /// Core export shared by every public overload. A non-null output stream takes precedence
        /// over the output path. It returns true whenever it finishes without throwing, including
        /// when no page has annotations and so no workbook was created or written.
        /// </summary>
        private bool Export(Stream inputPdfFile, string pdfPassword, string outputXlsFile, Stream outputXlsStream, List<XlsAnnotKey> xlsAnnotKeys)
        {
            // Per-run state is reset before anything else. createStyles later sets evenAltRow from
            // AltRowStyle, and row numbering restarts at header row 1, so the first data row
            // becomes row 2 with sequence ID 1.
            evenAltRow = false;
            _rowHeightPoints = _defaultHeight * 72f;
            hasCreatedXls = false;
            excelRowIndex = 1;
            // Rewinds the input so a stream read before is parsed from its start; this requires a
            // seekable stream.
            inputPdfFile.Position = 0;

            PDFEditor pdfEditor = new PDFEditor();
            // A whitespace-only password counts as none.
            if (!string.IsNullOrWhiteSpace(pdfPassword))
            {
                pdfEditor.ReadPdf(inputPdfFile, pdfPassword);
            }
            else
            {
                pdfEditor.ReadPdf(inputPdfFile);
            }

            // Alternation flag threaded through every ExportPdfObject call across groups and
            // pages, so row styles keep alternating across page boundaries instead of restarting
            // per page.
            bool altRow = false;

            // Pages are 1-based here, and the label written to the P column is built from the same
            // counter, e.g. page 3 becomes Page3.
            for (int i = 1; i <= pdfEditor.Pages.Count; i++)
            {
                string curPageNo = "Page" + i.ToString();

                Page pdfPage = pdfEditor.GetPage(i);

                if (pdfPage != null)
                {
                    List<PdfObject> annots = PDFEditor.GetPageAnnots(pdfPage);
                    if (annots != null && annots.Count > 0)
                    {
                        // Arranges the page's annotations into groups with child annotations; the
                        // list is passed by reference, so the helper can replace the variable.
                        List<AnnotGroup> annotGroups = Utilities.BuildAnnotGroups(ref annots);
                        // The workbook is created only on the first page that has annotations, so
                        // styles, parts and the header row are built once per export.
                        if (!hasCreatedXls)
                        {
                            // open excel
                            if (outputXlsStream != null)
                            {
                                document = XP.SpreadsheetDocument.Create(outputXlsStream, D.SpreadsheetDocumentType.Workbook);
                            }
                            else
                            {
                                document = XP.SpreadsheetDocument.Create(outputXlsFile, D.SpreadsheetDocumentType.Workbook);
                            }

                            // Must run before any data row is written, because rows are appended
                            // to the sheetData it creates and styled with indices it sets.
                            CreateExcelkParts(xlsAnnotKeys);
                            hasCreatedXls = true;
                            altRow = false;
                        }


                        // Each top-level group starts with no parent: -1 and null leave its IRT_ID
                        // and IRT_CONTENT cells empty.
                        for (int j = 0, jj = annotGroups.Count; j < jj; j++)
                        {
                            altRow = ExportAnnotationGroup(curPageNo, annotGroups[j], -1, null, altRow, ref xlsAnnotKeys);
                        }
                    }
                }
            }

            // Finishing runs only if a workbook was created. The stylesheet is assembled here
            // because createStyles built its collections only in memory; the shared strings and
            // workbook are saved before the package is closed.
            if (hasCreatedXls)
            {
                buildStyleSheet();
                sharedStringTablePart.SharedStringTable.Save();
                workbookPart.Workbook.Save();
                document.Close();
            }

            return true;
        }

        /// <summary>
        /// Sequence ID of the row written last: excelRowIndex counts the header as row 1, so data
        /// row 2 has ID 1, row 3 has ID 2, and so on.
        /// </summary>
        private int excelRowId
        {
            get { return excelRowIndex - 1; }
        }
        /// <summary>
        /// Writes a group's own annotation, then recurses into its children depth first, so each
        /// reply row follows its parent's row. The parent ID is read once, right after the parent
        /// row is written, so every child points at the parent even as excelRowId moves on. The
        /// parent text is replaced only when the group has replies; otherwise children inherit
        /// whatever text was passed down. Example: a parent on sheet row 5 gets ID 4, and its
        /// children get IRT_ID 4 and IRT_CONTENT such as "Looks fine ( ID 4 )".
        /// </summary>
        private bool ExportAnnotationGroup(string curPageNo, AnnotGroup annotGroup, int rootAnnotId, string rootAnnotContent, bool altRow, ref List<XlsAnnotKey> xlsAnnotKeys)
        {
            altRow = ExportPdfObject(curPageNo, annotGroup.Annot, rootAnnotId, rootAnnotContent, altRow, ref xlsAnnotKeys);

            var someAnnots = annotGroup.ChildAnnots;

            if (someAnnots != null && someAnnots.Count > 0)
            {
                rootAnnotId = excelRowId;
                if (annotGroup.HasReplies)
                {
                    rootAnnotContent = string.Format("{0} ( ID {1} )", annotGroup.Annot.GetString("Contents", true), excelRowId);
                }

                for (int i = 0, ii = someAnnots.Count; i < ii; i++)
                {
                    AnnotGroup nextAnnotGroup = someAnnots[i];
                    altRow = ExportAnnotationGroup(curPageNo, nextAnnotGroup, rootAnnotId, rootAnnotContent, altRow, ref xlsAnnotKeys);
                }
            }

            return altRow;
        }

        /// <summary>
        /// Appends one data row for an annotation and returns the updated alternation flag. The row
        /// index advances before the cells are built, so SEQ_NO shows the new row's ID. Every
        /// column gets a styled cell even when it stays empty, so the row style spans the whole
        /// row.
        /// </summary>
        private bool ExportPdfObject(string curPageNo, PdfObject annot, int rootAnnotId, string rootAnnotContent, bool altRow, ref List<XlsAnnotKey> xlsAnnotKeys)
        {
            excelRowIndex++;

            var row = new X.Row
            {
                RowIndex = (uint)excelRowIndex,
                Height = _rowHeightPoints,
                CustomHeight = true
            };

            // With an alternate style configured, rows alternate starting with the normal style: a
            // false flag picks the row style and sets the flag, while a true flag picks the
            // alternate style and clears it. Without an alternate style, evenAltRow is false, so
            // every row gets rowStyleIndex and the flag is simply set to true.
            uint styleIndex;
            if (evenAltRow & altRow)
            {
                styleIndex = altRowStyleIndex;
                altRow = false;
            }
            else
            {
                styleIndex = rowStyleIndex;
                altRow = true;
            }

            // Columns follow the order of xlsAnnotKeys; key j maps to spreadsheet column j+1.
            var columnCount = xlsAnnotKeys.Count;
            string columnDefination;
            for (int j = 0; j < columnCount; j++)
            {
                columnDefination = xlsAnnotKeys[j].annotKey;
                var cell = new X.Cell
                {
                    CellReference = XlsHelper.CellReference((j + 1), excelRowIndex),
                    StyleIndex = styleIndex
                };

                switch (columnDefination)
                {
                    case XLS_CURRENT_PAGE_KEY:
                        InsertCellText(ref cell, curPageNo);
                        break;

                    case XLS_SEQUENCE_ID_KEY:
                        InsertCellText(ref cell, excelRowId);
                        break;

                    case XLS_ROOT_ID_KEY:
                        // Top-level annotations carry -1, so a value of zero or less leaves the
                        // cell empty.
                        if (rootAnnotId <= 0)
                        {
                            break;
                        }

                        InsertCellText(ref cell, rootAnnotId);
                        break;

                    case XLS_ROOT_CONTENT_KEY:
                        // Left empty for top-level annotations, and for children when no group
                        // above them had replies, so no text was passed down.
                        if (rootAnnotId <= 0 || string.IsNullOrWhiteSpace(rootAnnotContent))
                        {
                            break;
                        }

                        InsertCellText(ref cell, rootAnnotContent);
                        break;

                    default:
                        // Any other key is looked up in the annotation's own dictionary; a missing
                        // entry or blank raw data leaves the cell empty.
                        PdfData pdfData = annot.GetDictionaryItem(xlsAnnotKeys[j].annotKey);

                        if (pdfData != null && !string.IsNullOrWhiteSpace(pdfData.RawData))
                        {
                            // CreationDate and M are the PDF annotation's date entries; they are
                            // parsed by PdfNumberFormat.ParseDate and written as text in
                            // DateFormat, not as spreadsheet date values.
                            if (columnDefination == "CreationDate" || columnDefination == "M")
                            {
                                string formattedDateStr = PdfNumberFormat.ParseDate(pdfData.RawData).ToString(_dateFormat);
                                InsertCellText(ref cell, formattedDateStr);
                            }
                            else
                            {
                                string cellText = PdfData.GetString(pdfData, true);

                                // In the PDF annotation RT entry, R marks a reply, and it is shown
                                // as ReplyTo; other values pass through unchanged.
                                cellText = columnDefination == "RT" && cellText == "R" ? "ReplyTo" : cellText;
                                InsertCellText(ref cell, cellText);
                            }

                        }
                        break;
                }

                row.Append(cell);
            }

            // sheetData is the element already attached to the worksheet, so appending here places
            // the row in the sheet.
            sheetData.Append(row);

            return altRow;
        }

        /// <summary>
        /// Order matters here. createStyles must run first so headerStyleIndex is set before the
        /// header cells use it. The workbook part must exist before addStorageParts and
        /// createNewWorkSheet, which both reach it through document.WorkbookPart. The stylesheet
        /// added here stays empty until buildStyleSheet fills it at the end of the export.
        /// </summary>
        private void CreateExcelkParts(List<XlsAnnotKey> xlsAnnotKeys)
        {
            createStyles();
            addDocumentMeta();

            // add workbook part
            workbookPart = document.AddWorkbookPart();

            // Workbook style
            workbookStylesPart = workbookPart.AddNewPart<XP.WorkbookStylesPart>();
            workbookStylesPart.Stylesheet = new X.Stylesheet();

            workbookPart.Workbook = new X.Workbook();
            sheets = document.WorkbookPart.Workbook.AppendChild(new X.Sheets());

            addStorageParts();

            sheet = createNewWorkSheet("Sheet1", xlsAnnotKeys);

            // add column header
            var row = new X.Row
            {
                RowIndex = (uint)excelRowIndex,
                Height = _defaultHeight * 72f,
                CustomHeight = true
            };
            // Header cells use each key's ColumnName, while data rows use its annotKey; a blank
            // name still gets a styled, empty header cell so the header spans every column.
            var columnCount = xlsAnnotKeys.Count;
            string columnDefination;
            for (int j = 0; j < columnCount; j++)
            {
                columnDefination = xlsAnnotKeys[j].ColumnName;

                var cell = new X.Cell
                {
                    CellReference = XlsHelper.CellReference((j + 1), excelRowIndex),
                    StyleIndex = headerStyleIndex
                };

                if (!string.IsNullOrWhiteSpace(columnDefination))
                {
                    InsertCellText(ref cell, columnDefination);
                }

                row.Append(cell);
            }

            sheetData.Append(row);
        }

        /// <summary>
        /// Always sets the Creator property; Title and Subject are written only when the matching
        /// property is not blank.
        /// </summary>
        private void addDocumentMeta()
        {
            document.PackageProperties.Creator = "PDF-Writer.NET Annotation Export Version - 8.2.2017.0311";
            if (!string.IsNullOrWhiteSpace(_title))
            {
                document.PackageProperties.Title = _title;
            }

            if (!string.IsNullOrWhiteSpace(_subject))
            {
                document.PackageProperties.Subject = _subject;
            }
        }

        /*
        Each sheet must have a sheetView element and at least one sheetView must have its tabSelected 
        attribute set to 1 to indicate that it is the selected sheet.
        */
        private X.Sheet createNewWorkSheet(string name, List<XlsAnnotKey> xlsAnnotKeys)
        {
            drawingsPart = null;     // ensure we don't have a reference to drawings from another sheet
            sheetData = new X.SheetData();
            worksheet = new X.Worksheet();
            worksheetPart = workbookPart.AddNewPart<XP.WorksheetPart>();
            worksheetPart.Worksheet = worksheet;

            // sheetId is a field starting at zero, so the first sheet gets SheetId 1; the
            // relationship ID links this sheet entry to its worksheet part.
            sheetId = sheetId + 1;

            var sheet = new X.Sheet()
            {
                Id = document.WorkbookPart.GetIdOfPart(worksheetPart),
                SheetId = sheetId,
                Name = name
            };

            sheets.Append(sheet);

            var columns = new X.Columns();
            float charWidth;
            uint i;

            // One Column element per key, each covering only its own column. A width below 0.125
            // inch is raised to that minimum before scaling; for example, 2 inches becomes a width
            // of 27.4218.
            for (int j = 0; j < xlsAnnotKeys.Count; j++)
            {
                charWidth = xlsAnnotKeys[j].columnWidth;

                if (charWidth < DEFAULT_MIN_WIDTH)
                {
                    charWidth = DEFAULT_MIN_WIDTH;
                }
                charWidth = charWidth * CHARACTER_WEIGHT;
                i = (uint)j + 1;
                columns.Append(new X.Column
                {
                    Min = i,
                    Max = i,
                    Width = charWidth,
                    CustomWidth = true
                });
            }

            // Children are appended in the order the SpreadsheetML worksheet schema requires:
            // dimension, views, format properties, columns, sheet data, then page margins; a
            // different order can make the file invalid.
            worksheet.Append(new X.SheetDimension { Reference = "A1" });
            worksheet.Append(new X.SheetViews(new X.SheetView() { TabSelected = true, ZoomScale = 100, WorkbookViewId = 0 }));
            worksheet.Append(new X.SheetFormatProperties { BaseColumnWidth = 8, DefaultRowHeight = 15 });
            worksheet.Append(columns);
            worksheet.Append(sheetData);
            worksheet.Append(new X.PageMargins { Left = 0.7, Right = 0.7, Top = 0.75, Bottom = 0.75, Header = 0.3, Footer = 0.3 });

            return sheet;
        }
        /// <summary>
        /// Returns the cell at the given column and row, using the same 1-based numbering as
        /// CellReference elsewhere, or null when the row or the cell is absent.
        /// </summary>
        private X.Cell GetCell(int columnIndex, int rowIndex)
        {
            var row = this.GetRow(rowIndex);
            if (row == null)
            {
                return null;
            }

            return this.GetCell(columnIndex, rowIndex, row);
        }

        /// <summary>
        /// Loop through rows to find matching cell in row.
        /// </summary>
        private X.Cell GetCell(int columnIndex, int rowIndex, X.Row row)
        {
            if (row == null)
            {
                return null;
            }

            // if cell exist then use it
            string cellReference = XlsHelper.CellReference(columnIndex, rowIndex);

            // Cell references are compared ignoring case; if several cells share a reference, the
            // first one wins.
            var refCells = row.Elements<X.Cell>().Where(c => string.Compare(c.CellReference.Value, cellReference, true) == 0);

            if (refCells != null && refCells.Count() > 0)
            {
                return refCells.First();
            }
            return null;
        }
        /// <summary>
        /// Scans the rows in sheetData one by one for a matching RowIndex and returns null when
        /// none exists.
        /// </summary>
        private X.Row GetRow(int rowIndex)
        {
            var rows = this.sheetData.Elements<X.Row>().Where(r => (uint)r.RowIndex == rowIndex);
            if (rows != null && rows.Count() > 0)
            {
                return rows.First();
            }
            return null;
        }

        /// <summary>
        /// Stores a value in a cell according to its type. Strings and unrecognized types go into
        /// the shared string table, and the cell holds their index. Numbers and booleans are
        /// written inline with a matching data type. A boxed int, such as the IDs passed by
        /// ExportPdfObject, is neither Int64 nor double, so it reaches the XlsHelper.IsNumeric
        /// check. A DateTime becomes an OLE Automation serial number with no data type set. Null
        /// leaves the cell empty.
        /// </summary>
        private void InsertCellText(ref X.Cell cell, object val)
        {
            if (val != null)
            {

                bool isUnknownType = false;
                // Strings are only flagged here, so they share the shared-string path at the end
                // with unknown types.
                if (val is string)
                {
                    isUnknownType = true;
                }
                else if (val is Int64)
                {
                    cell.DataType = new D.EnumValue<X.CellValues>(X.CellValues.Number);
                    cell.CellValue = new X.CellValue(D.IntegerValue.FromInt64((long)val).InnerText);
                }
                else if (val is double)
                {
                    cell.DataType = new D.EnumValue<X.CellValues>(X.CellValues.Number);
                    cell.CellValue = new X.CellValue(D.DoubleValue.FromDouble((double)val).InnerText);
                }
                else if (XlsHelper.IsNumeric(val))
                {
                    cell.DataType = new D.EnumValue<X.CellValues>(X.CellValues.Number);
                    // General :Format value using the most appropriate format to display the value.
                    cell.CellValue = new X.CellValue(val.ToString());
                }
                else if (val is Boolean)
                {
                    cell.DataType = new D.EnumValue<X.CellValues>(X.CellValues.Boolean);
                    cell.CellValue = new X.CellValue(D.BooleanValue.FromBoolean((bool)val).InnerText);
                }
                else if (val is DateTime)
                {
                    var xlsDateFormated = ((DateTime)val).ToOADate().ToString();
                    cell.CellValue = new X.CellValue(xlsDateFormated);
                }
                else
                {
                    isUnknownType = true;
                }

                // for all unknown objects, Convert to a string and store in a central cell library refernece
                if (isUnknownType)
                {
                    cell.DataType = new D.EnumValue<X.CellValues>(X.CellValues.SharedString);
                    cell.CellValue = new X.CellValue(this.GetCellTextIndex(val.ToString()).ToString());
                }
            }
        }

        /// <summary>
        /// Data values common across many worksheets can be stored in a central list, even when they differ in styling and context.
        /// </summary>
        private int GetCellTextIndex(string text)
        {
            // Returns the zero-based position of text in the shared string table, adding the text
            // when it is absent. The search is linear and compares InnerText exactly, so repeated
            // text reuses one entry. Example: with three entries and a new text, the loop ends
            // with i at 3, the text is appended and 3 is returned. The table is saved after each
            // addition.
            int i = 0;
            foreach (var item in this.sharedStringTablePart.SharedStringTable.Elements<X.SharedStringItem>())
            {
                if (item.InnerText == text)
                {
                    return i;
                }
                i++;
            }

            this.sharedStringTablePart.SharedStringTable.AppendChild(new X.SharedStringItem(new X.Text(text)));

            sharedStringTablePart.SharedStringTable.Save();

            return i;
        }

        /// <summary>
        /// Creates a SharedStringTablePart if needed and sets the value of the SharedStringTable.
        /// </summary>
        private void addStorageParts()
        {
            // Reuses an existing shared string part if the workbook already has one, otherwise
            // adds one. It then makes sure the part holds a table, since GetCellTextIndex and
            // Export use SharedStringTable directly.
            if (document.WorkbookPart.GetPartsOfType<XP.SharedStringTablePart>().Count() > 0)
            {
                sharedStringTablePart = document.WorkbookPart.GetPartsOfType<XP.SharedStringTablePart>().First();
            }
            else
            {
                sharedStringTablePart = document.WorkbookPart.AddNewPart<XP.SharedStringTablePart>();
            }

            if (sharedStringTablePart.SharedStringTable == null)
            {
                sharedStringTablePart.SharedStringTable = new X.SharedStringTable();
            }
        }

        /// <summary>
        /// Each explicit combination of cell formatting, from 
        /// font type to cell border, must be save in a Excel XML - Sheet - Stylesheet under the Excel 'cellXfs' element
        /// 
        /// The cellformat records the foreground and background colors,  and on the Excel cell, styleIndex = "1" 
        /// references cellformat in the StyleSheet cellformat list.
        /// Each new explicit combination of cell format adds to the StyleSheet cellFormat list.
        /// </summary>
        private void buildStyleSheet()
        {
            // Stylesheet sections are appended in schema order: number formats, fonts, fills,
            // borders, cell style formats, cell formats, cell styles, differential formats and
            // table styles. Number formats are added only when their Count exceeds 1.
            if (numberingFormats.Count > 1)
            {
                workbookStylesPart.Stylesheet.Append(numberingFormats);
            }

            workbookStylesPart.Stylesheet.Append(fonts);
            workbookStylesPart.Stylesheet.Append(fills);
            workbookStylesPart.Stylesheet.Append(borders);

            // cellStyle required, otherwise a default start Style, Excel 2007 will error: "This file cannot be opened content is unreadable"
            var cellStyleFormats = new X.CellStyleFormats();
            // Cell style format 0 points at font, fill and border 0, the defaults that
            // createStyles puts first.
            var cellFormat = new X.CellFormat() { NumberFormatId = 0, FontId = 0, FillId = 0, BorderId = 0 };
            cellStyleFormats.Append(cellFormat);
            cellStyleFormats.Count = (uint)cellStyleFormats.ChildElements.Count;
            workbookStylesPart.Stylesheet.Append(cellStyleFormats);

            // cellFormats holds the fixed data and header formats plus any custom row formats; the
            // StyleIndex on each cell is a position in this list.
            workbookStylesPart.Stylesheet.Append(cellFormats);

            // cellStyle required, otherwise a default start Style, Excel 2007 will error: "This file cannot be opened content is unreadable"
            var cellStyles = new X.CellStyles();
            // The Normal style refers to cell style format 0, added above.
            var cellStyle = new X.CellStyle() { Name = "Normal", FormatId = 0, BuiltinId = 0 };
            cellStyles.Append(cellStyle);
            cellStyles.Count = (uint)cellStyles.ChildElements.Count;
            workbookStylesPart.Stylesheet.Append(cellStyles);

            // Empty differential format and table style sections with Count 0; the table style
            // names only set defaults.
            var differentialFormats = new X.DifferentialFormats();
            differentialFormats.Count = 0;
            workbookStylesPart.Stylesheet.Append(differentialFormats);

            var tableStyles = new X.TableStyles();
            tableStyles.Count = 0;
            tableStyles.DefaultTableStyle = "TableStyleMedium9";
            tableStyles.DefaultPivotStyle = "PivotStyleLight16";
            workbookStylesPart.Stylesheet.Append(tableStyles);
            workbookStylesPart.Stylesheet.Save();
        }

        /// <summary>
        /// Normally only a single font/style/borderstyle/fill/etc definition is stored for each
        /// style/format applied to excel. If for example A1 is red fill and bold, and D4 is blue text and italic, two font
        /// records would be stored. If A1 later gets a larger font size then a 3rd font record shall be added.
        /// </summary>
        private void createStyles()
        {
            // fonts - start with default font
            fonts = new X.Fonts();
            // Font 0 is the default data font and font 1 the bold header font. AddFont appends
            // after them and uses Count as the next ID, so Count must match the number of fonts.
            fonts.AppendChild(new X.Font(new X.FontSize() { Val = 11 }, new X.Color() { Rgb = XlsHelper.ToHexArgb(Color.Black) }, new X.FontName() { Val = "Calibri" }));
            fonts.AppendChild(new X.Font(new X.FontSize() { Val = 12 }, new X.Color() { Rgb = XlsHelper.ToHexArgb(Color.Black) }, new X.FontName() { Val = "Calibri" }, new X.Bold())); // header font
            fonts.Count = 2;

            // fills - Excel reserves the first two fills
            fills = new X.Fills();
            // Fills 0 and 1 are the two reserved entries, an empty pattern and a gray pattern;
            // custom fills from AddFill start at ID 2.
            X.Fill fill;
            fill = new X.Fill
            {
                PatternFill = new X.PatternFill()
            };
            fills.AppendChild(fill);

            fill = new X.Fill
            {
                PatternFill = new X.PatternFill
                {
                    PatternType = X.PatternValues.LightGray
                }
            };
            fills.AppendChild(fill);

            fills.Count = 2;

            // must have, Excel will error if not found
            borders = new X.Borders();
            // A single empty border, ID 0, used by every cell format created here.
            borders.AppendChild(new X.Border(new X.LeftBorder(), new X.RightBorder(), new X.TopBorder(), new X.BottomBorder(), new X.DiagonalBorder()));
            borders.Count = 1;

            // number formats
            numberingFormats = new X.NumberingFormats();
            // Custom format ID 164 with four decimal places; the post-increment moves the counter
            // to 165 for the next custom format.
            numberingFormats.AppendChild(new X.NumberingFormat()
            {
                NumberFormatId = _newCustomNumFormatId++,
                FormatCode = "#,##0.0000"
            });
            numberingFormats.Count = 1;

            // cellformats
            cellFormats = new X.CellFormats();

            // default format for data rows
            cellFormats.AppendChild(new X.CellFormat()
            {
                FontId = 0,             // opens with the first defined Font (index base zero/ 0) 
                FillId = 0,
                BorderId = 0
            });

            // for rows/cells defined in Excel header row have this definition = bold
            cellFormats.AppendChild(new X.CellFormat()
            {
                FontId = 1,             // opens with the second defined Font (index base zero/ 0) 
                FillId = 0,
                BorderId = 0
            });
            // Formats 0 (data) and 1 (bold header) are fixed, so custom styles added below start
            // at index 2.
            cellFormats.Count = (uint)cellFormats.ChildElements.Count;

            // Without a HeaderRowStyle, the header uses fixed format 1. Otherwise a new format is
            // added, using the style's font or font 1 when none is given, and a fill from its back
            // color. Example: with header and row styles both set, the header gets format 2 and
            // data rows format 3.
            if (this.HeaderRowStyle == null)
            {
                headerStyleIndex = 1;
            }
            else
            {
                uint fontID, fillID;
                if (HeaderRowStyle.Font == null)
                {
                    fontID = 1;
                }
                else
                {
                    fontID = this.AddFont(this.HeaderRowStyle.Font, this.HeaderRowStyle.foreColor);
                }

                fillID = this.AddFill(this.HeaderRowStyle.backColor);
                headerStyleIndex = this.AddCellFormat(new X.CellFormat()
                {
                    FontId = fontID,
                    FillId = fillID,
                    BorderId = 0,
                });
            }

            // Without a RowStyle, data rows use format 0; a style without a font falls back to
            // font 0.
            if (this.RowStyle == null)
            {
                rowStyleIndex = 0;
            }
            else
            {
                uint fontID, fillID;
                if (RowStyle.Font == null)
                {
                    fontID = 0;
                }
                else
                {
                    fontID = this.AddFont(this.RowStyle.Font, this.RowStyle.foreColor);
                }

                fillID = this.AddFill(this.RowStyle.backColor);
                rowStyleIndex = this.AddCellFormat(new X.CellFormat()
                {
                    FontId = fontID,
                    FillId = fillID,
                    BorderId = 0
                });
            }

            // Setting an AltRowStyle is what turns alternation on through evenAltRow; without it,
            // altRowStyleIndex is 0 and is never chosen.
            if (this.AltRowStyle == null)
            {
                altRowStyleIndex = 0;
                evenAltRow = false;
            }
            else
            {
                evenAltRow = true;
                uint fontID, fillID;
                if (AltRowStyle.Font == null)
                {
                    fontID = 0;
                }
                else
                {
                    fontID = this.AddFont(this.AltRowStyle.Font, this.AltRowStyle.foreColor);
                }

                fillID = this.AddFill(this.AltRowStyle.backColor);
                altRowStyleIndex = this.AddCellFormat(new X.CellFormat()
                {
                    FontId = fontID,
                    FillId = fillID,
                    BorderId = 0
                });
            }

        }

        /// <summary>
        /// Appends a font built from a System.Drawing font and color and returns its ID, which is
        /// the Count before appending. The size is taken in points, and each style flag maps to its
        /// SpreadsheetML element. Example: Count 2 gives ID 2 and leaves Count at 3.
        /// </summary>
        private uint AddFont(Font font, Color foreColor)
        {
            uint newFontID = (uint)fonts.Count;
            X.Font newFont = new X.Font();
            newFont.FontName = new X.FontName() { Val = D.StringValue.FromString(font.Name) };
            newFont.FontSize = new X.FontSize() { Val = D.DoubleValue.FromDouble(font.SizeInPoints) };
            newFont.Color = new X.Color() { Rgb = XlsHelper.ToHexArgb(foreColor) };

            if ((font.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                newFont.Italic = new X.Italic();
            }

            if ((font.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                newFont.Bold = new X.Bold();
            }

            if ((font.Style & FontStyle.Strikeout) == FontStyle.Strikeout)
            {
                newFont.Strike = new X.Strike();
            }

            if ((font.Style & FontStyle.Underline) == FontStyle.Underline)
            {
                newFont.Underline = new X.Underline();
            }

            fonts.Append(newFont);
            fonts.Count = (uint)fonts.Count + 1;
            return newFontID;
        }

        /// <summary>
        /// A transparent color adds nothing and returns 0, the empty reserved fill. Any other color
        /// adds a solid fill whose ID is the Count before the increment, so the first custom fill
        /// is 2.
        /// </summary>
        private uint AddFill(Color fillColor)
        {
            uint newFillID = 0;

            if (fillColor != Color.Transparent)
            {
                var fill = new X.Fill();
                var patternFill = new X.PatternFill() { PatternType = X.PatternValues.Solid };
                patternFill.ForegroundColor = new X.ForegroundColor()
                {
                    Rgb = XlsHelper.ToHexArgb(fillColor)
                };
                patternFill.BackgroundColor = new X.BackgroundColor() { Indexed = 64 };
                fill.PatternFill = patternFill;
                fills.AppendChild(fill);
                newFillID = (uint)fills.Count;
                fills.Count = (uint)fills.Count + 1;
            }

            return newFillID;
        }

        /// <summary>
        /// Appends a cell format and returns its position, the value cells use as StyleIndex; this
        /// relies on Count matching the number of formats, which each add keeps by incrementing it.
        /// </summary>
        private uint AddCellFormat(X.CellFormat cellFormat)
        {
            uint newCellFormatID = (uint)cellFormats.Count;
            cellFormats.AppendChild(cellFormat);
            cellFormats.Count = (uint)cellFormats.Count + 1;
            return newCellFormatID;
        }

        #region XLSX Storage
        /// <summary>
        /// The parts and elements below are created during CreateExcelkParts and createNewWorkSheet
        /// for each export, then used by the row writers and the finishing steps in Export.
        /// </summary>
        private XP.WorksheetPart worksheetPart;
        private X.Sheet sheet;
        private XP.SpreadsheetDocument document;
        private XP.WorkbookStylesPart workbookStylesPart;
        private XP.WorkbookPart workbookPart;
        private X.Sheets sheets;
        private XP.SharedStringTablePart sharedStringTablePart;
        private X.Worksheet worksheet;
        /// <summary>
        /// Rows are appended here; it is the same element attached to the worksheet.
        /// </summary>
        private X.SheetData sheetData;
        private X.Fonts fonts;
        private X.Fills fills;
        private X.Borders borders;
        private X.NumberingFormats numberingFormats;
        private X.CellFormats cellFormats;
        private uint sheetId;
        private XP.DrawingsPart drawingsPart;
        /// <summary>
        /// Positions in cellFormats chosen by createStyles; cells store them as StyleIndex.
        /// </summary>
        private uint headerStyleIndex;
        private uint rowStyleIndex;    // index on cellxfs where we key off fore and background
        private uint altRowStyleIndex;
        /// <summary>
        /// True only when AltRowStyle was set at the time createStyles ran; combined with the
        /// altRow flag to pick the alternate style.
        /// </summary>
        private bool evenAltRow;

        /// <summary>
        /// Internall use only; Keep track of the row number being processed
        /// </summary>
        private int excelRowIndex = 1;
        /// <summary>
        /// Marks that the workbook was created during this export and decides whether the finishing
        /// and saving steps run.
        /// </summary>
        private bool hasCreatedXls = false;
        #endregion

    }
}
