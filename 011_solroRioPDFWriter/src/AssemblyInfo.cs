using System.Runtime.CompilerServices;

// The ToolKit (008) calls the writer's internals (pdfwriter.md §5); the tests reach the internal layers that build alone.
[assembly: InternalsVisibleTo("solroRio.PDFWriter.ToolKit")]
[assembly: InternalsVisibleTo("solroRio.PDFWriter.Tests")]
// The report exporter (012) draws pages through the page builder and content writer (issue 12).
[assembly: InternalsVisibleTo("solroRio.DataReports.Export")]
