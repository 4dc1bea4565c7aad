using System.Runtime.CompilerServices;

// The tests reach the internal classes the jobs run through (GenerateAssemblyInfo is off in Directory.Build.props).
[assembly: InternalsVisibleTo("solroRio.PDFWriter.Tests")]
