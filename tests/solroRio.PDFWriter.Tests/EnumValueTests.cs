using solroRio.PDFWriter.Form;
using Xunit;

namespace solroRio.PDFWriter.Tests
{
    /// <summary>
    /// Enum values that the writer puts into PDF as numbers or names, or compares as numbers.
    /// </summary>
    public class EnumValueTests
    {
        [Fact]
        public void Values_written_into_pdf_or_compared_as_numbers_match_the_pdf_format()
        {
            // PdfCatalog drops UseOC below 1.5 and UseAttachments below 1.6 by comparing (int)Version
            // with 2 and 3; an unset version keeps both.
            Assert.True((int)PDFVersion.PDF14 < 2 && (int)PDFVersion.PDF15 == 2 && (int)PDFVersion.PDF16 == 3 && (int)PDFVersion.PDF17 > 3);
            Assert.True((int)PDFVersion.Unknown > 3);
            // The catalog writes /PageMode and /PageLayout only when they are not 0, by name.
            Assert.Equal(0, (int)PageMode.Default);
            Assert.Equal(0, (int)PageLayout.Default);
            Assert.Equal("UseAttachments", PageMode.UseAttachments.ToString());
            Assert.Equal("TwoColumnLeft", PageLayout.TwoColumnLeft.ToString());
            // A new document (Create) gets no resource-name prefix: only a non-default mode does.
            Assert.Equal(default(EditorMode), EditorMode.Create);
            // Field flags go into /Ff as one number: the bit positions of the PDF format.
            Assert.Equal(1 | 2 | 4, (int)(FieldFlags.ReadOnly | FieldFlags.Required | FieldFlags.NoExport));
            Assert.Equal(1 << 12, (int)FieldFlags.Multiline);
            Assert.Equal(1 << 13, (int)FieldFlags.Password);
            Assert.Equal(1 << 15, (int)FieldFlags.Radio);
            Assert.Equal(1 << 16, (int)FieldFlags.PushButton);
            Assert.Equal(1 << 17, (int)FieldFlags.Combo);
            Assert.Equal(1 << 18, (int)FieldFlags.Edit);
            // Operands of J, j and Tr, /Rotate angles, /Q quadding, /MK /TP caption placement.
            Assert.Equal(new[] { 0, 1, 2 }, new[] { (int)LineCap.Butt, (int)LineCap.Round, (int)LineCap.ProjectedSquare });
            Assert.Equal(new[] { 0, 1, 2 }, new[] { (int)LineJoin.Miter, (int)LineJoin.Round, (int)LineJoin.Bevel });
            Assert.Equal(3, (int)TextRenderMode.NoFillAndStroke);
            Assert.Equal(7, (int)TextRenderMode.Clip);
            Assert.Equal(270, (int)PageRotate.Angle270);
            Assert.Equal(new[] { 0, 1, 2 }, new[] { (int)TextAlignment.Left, (int)TextAlignment.Center, (int)TextAlignment.Right });
            Assert.Equal(new[] { 1, 2, 3 }, new[] { (int)IconTextLayout.IconOnly, (int)IconTextLayout.TextBelowIcon, (int)IconTextLayout.TextAboveIcon });
            Assert.Equal(8, (int)FormSubmitFlags.GetMethod);
            // RemoveJavascript() removes JavaScript only: no bit of All.
            Assert.Equal(RemoveActionOption.Javascript, RemoveActionOption.Javascript & RemoveActionOption.All);
            Assert.Equal(RemoveActionOption.OpenAction, RemoveActionOption.All & RemoveActionOption.OpenAction);
        }

        [Fact]
        public void Spreadsheet_cell_references_count_columns_in_letters()
        {
            Assert.Equal("A1", XlsHelper.CellReference(1, 1));
            Assert.Equal("Z3", XlsHelper.CellReference(26, 3));
            Assert.Equal("AA3", XlsHelper.CellReference(27, 3));
            Assert.Equal("AB5", XlsHelper.CellReference(28, 5));
            Assert.Equal("ZZ2", XlsHelper.CellReference(702, 2));
            Assert.Equal("AAA2", XlsHelper.CellReference(703, 2));
        }
    }
}
