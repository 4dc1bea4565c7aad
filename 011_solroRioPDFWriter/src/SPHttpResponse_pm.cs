/*
 * Groups an ASP.NET HttpResponse with a file name, an inline flag and extra headers as plain
 * fields.
 */
using System.Web; 
using System.Collections.Specialized;


namespace solroRio.PDFWriter
{
    internal class SPHttpResponse_pm
    {
        internal HttpResponse response_pm;
        internal string filename_pm;
        internal bool isInline_pm;
        internal NameValueCollection headers_pm;
    }
}
