using System.Collections.Specialized;
using System.Web;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Holds the web response along with the file name, inline flag and extra headers, for sending
	/// a document written in single-pass mode when it is closed.
	/// </summary>
	internal class SinglePassOptions
	{
		internal HttpResponse Response;
		internal string Filename;
		internal bool IsInline;
		internal NameValueCollection Headers;
	}
}
