using System.IO;
using solroRio.DataReports;
using solroRio.DataReports.HTMLExport;
using Xunit;

public class HtmlExportTests
{
	[Fact]
	public void Dump()
	{
		Document document = TwoPageReport.Generate();
		Assert.Equal(2, document.MaxPages);
		string file = Path.Combine(Path.GetTempPath(), "h8dump", "report.html");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		new HTMLDocument { Title = "Cities" }.Export(file, document, 1, 2, false);
		using (var fs = File.Create(Path.Combine(Path.GetDirectoryName(file), "report.mht")))
			new MhtExporter().Export(fs, document, "Cities", 1, 2);
		using (var fs = File.Create(Path.Combine(Path.GetDirectoryName(file), "report.png")))
			new solroRio.DataReports.ImageExport.ImageDocument().Export(fs, System.Drawing.Imaging.ImageFormat.Png, document, 1, 2);
		using (var fs = File.Create(Path.Combine(Path.GetDirectoryName(file), "report.tif")))
			new solroRio.DataReports.ImageExport.ImageDocument().Export(fs, System.Drawing.Imaging.ImageFormat.Tiff, document, 1, 2);
		using (var tif = System.Drawing.Image.FromFile(Path.Combine(Path.GetDirectoryName(file), "report.tif")))
			Assert.Equal(2, tif.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page));
		string dir = Path.GetDirectoryName(file);
		new solroRio.DataReports.XLSExport.XLSDocument().Export(document, Path.Combine(dir, "report.xlsx"));
		new solroRio.DataReports.XLSExport.MSWordDocument().Export(document, Path.Combine(dir, "report.docx"));
		var v = new DocumentFormat.OpenXml.Validation.OpenXmlValidator();
		using (var x = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(Path.Combine(dir, "report.xlsx"), false))
			Assert.Empty(System.Linq.Enumerable.Select(v.Validate(x), e => e.Description));
		using (var x = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(Path.Combine(dir, "report.docx"), false))
			Assert.Empty(System.Linq.Enumerable.Select(v.Validate(x), e => e.Description));
	}
}
