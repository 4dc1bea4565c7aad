// Namespaces that files of the library name in their using lines but that hold no type: they are
// declared here, empty, so that those using lines resolve. (solroRio.PDFWriter.CMap is declared by
// the CMap class itself.)
namespace solroRio.PDFWriter.Actions { }
namespace solroRio.PDFWriter.Collections { }
namespace solroRio.PDFWriter.PKCS { }
namespace solroRio.PDFWriter.Resource.Fonts { }
namespace solroRio.PDFWriter.PdfFont { }
