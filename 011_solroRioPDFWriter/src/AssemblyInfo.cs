using System.Runtime.CompilerServices;

// The ToolKit (008) calls the writer's internals; the tests reach the internal layers that build alone.
[assembly: InternalsVisibleTo("solroRio.PDFWriter.ToolKit")]
[assembly: InternalsVisibleTo("solroRio.PDFWriter.Tests")]
// The report exporter (012) draws pages through the page builder and content writer.
[assembly: InternalsVisibleTo("solroRio.DataReports.Export")]
// The ToolKit tests draw on a generic form XObject (PdfFormXObject) through its internal content and resources.
[assembly: InternalsVisibleTo("solroRio.PDFWriter.ToolKit.Tests")]
