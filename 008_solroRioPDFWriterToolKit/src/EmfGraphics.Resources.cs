using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.ToolKit
{
	/// <summary>
	/// The rest of EmfGraphics (EmfGraphics.cs): what the chosen parser produced, and the metafile's bytes, which the record
	/// walker reads (MetafileEnumerator: Mono cannot give them back from a Metafile).
	/// </summary>
	public partial class EmfGraphics
	{
		/// <summary>Resources of the form (the parser's hr).</summary>
		internal à88 template;
		/// <summary>Content stream of the form (the parser's ht).</summary>
		internal à14 content;
		/// <summary>The bytes of the metafile last given to ReadEmf.</summary>
		internal byte[] metafileData;
	}
}
