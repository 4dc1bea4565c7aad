// The ToolKit (008) calls internals of the writer (GraphicsElement routines, the page resource
// context); the tests reach the internal codecs.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("solroRio.PDFWriter.ToolKit")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("solroRio.PDFWriter.Tests")]
