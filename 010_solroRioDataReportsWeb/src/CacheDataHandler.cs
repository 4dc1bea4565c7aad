/*
 * Serves report viewer traffic through one HTTP handler. Each request's query parameters select a
 * toolbar resource, a single rendered page, a cached image, a print job, a file export or a text
 * search. The report comes from the ASP.NET cache, or from CacheStore.Instance when dr_Type is 1.
 * ProcessRequest splits pipe-separated parameter values and passes the report key to GetItem, then
 * to a renderer that writes into a MemoryStream. SendPackage and SendResponseHeader reset the
 * response and send the result inline, or send an HTML script block for errors and plugin alerts.
 * Exports go through an optional IExportSystem plugin that is created once and stored on each
 * ReportCache.
 */
using System;
using System.Web;
using System.Drawing;
using System.Text;
using System.Web.UI;
using System.IO;
using System.Security.Permissions;
using System.Collections.Specialized;
using System.Web.Caching;
using solroRio.DataReports;
using solroRio.DataReports.HTMLExport;
using solroRio.DataReports.PDFExport;
using solroRio.DataReports.XPSExport;
using solroRio.DataReports.XLSExport;

namespace solroRio.DataReports.Web
{
    /// <summary>
    /// Registered under HandlerPath. IsReusable returns true, which fits because the class keeps no
    /// per-request instance fields, only static read-only tables and a static lock.
    /// </summary>
    public class CacheDataHandler : IHttpHandler
    { 
        /// <summary>
        /// Relative handler name. In ASP.NET cache mode, page and find responses use it plus
        /// sessionId as the base for image links, e.g. "drCacheData.axd?dr_Type=0".
        /// </summary>
        public static readonly string HandlerPath = "drCacheData.axd";
        #region " Members "
        #region Private Members[CDH]

        /// <summary>
        /// Shared literal table that is referenced only by index: MIME types, file extensions,
        /// format names compared against request values, and fragments of the injected scripts.
        /// Inserting or reordering entries shifts every use, so new entries belong at the end.
        /// </summary>
        static string[] _arsWords = 
        {
/*0*/   "XLSX",
/*1*/   "application/pdf",
/*2*/   "HTML",
/*3*/   "<html><body>",
/*4*/   "xps",
/*5*/   "message/rfc822",
/*6*/   "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
/*7*/   "<script language=\"javascript\">\r\n",
/*8*/   "inline;filename={0}.{1}",
/*9*/   "</body></html>",
/*10*/  "Content-Disposition",
/*11*/  "window.onload = function() { if(parent!=null){parent.a2(",
/*12*/  "PDF",
/*13*/  "MHT",
/*14*/  "DOCX",
/*15*/  "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
/*16*/  "?dr_Type={0}",
/*17*/  "<script language=\"javascript\">\r\n<!--\r\n",
/*18*/  "mht",
/*19*/  "\r\n</script>",
/*20*/  "\"{0}\",\"{1}\",document.body.innerHTML,document.body.style);",
/*21*/  "}}",
/*22*/  "XPS",
/*23*/  "\"{0}\",\"{1}\");",
/*24*/  "window.onload = function() { window.focus(); window.print();}",
/*25*/  "application/vnd.ms-xpsdocument",
/*26*/  "// -->\r\n</script>",
/*27*/  "pdf",
/*28*/  "Content-Type",
/*29*/  "this.print(true);",
/*30*/  "docx",
/*31*/  "window.onload = function() { if(parent!=null){parent.a1(",
/*32*/  "AlertMsg",
/*33*/  "html",
/*34*/  "xlsx",
/*35*/  "text/html"
        }; 

        /// <summary>
        /// Query parameter names. GetRelativePath also searches for dr_Type as "?dr_Type", so
        /// dr_Type has to be the first query parameter for page, print, HTML-export and
        /// client-cache find URLs to yield a base path.
        /// </summary>
        private static readonly string DefaultDocType = "dr_Type";
        private static readonly string DefaultClientTool = "dr_Tool";
        static private readonly string DefaultDocPage = "dr_Page";
        static readonly string DefaultDocImage = "dr_Image";
        static readonly string DefaultDocExport = "dr_Export";
        static readonly string DefaultDocPrint = "dr_Print";
        static readonly string DefaultDocFind = "dr_Find";
        /// <summary>
        /// Parameter values carry several fields joined by '|', e.g. dr_Page=key|3|viewer1.
        /// </summary>
        static readonly char[] SeparatorCharacters = new char[] { '|' };
        /// <summary>
        /// JavaScript embedded in printed PDFs. It asks the PDF viewer for its print dialog with
        /// shrink-to-fit, then closes the document.
        /// </summary>
        private static string _onloadScript = "this.print({ bUI: true,bSilent: false,bShrinkToFit: true}); this.closeDoc();"; 

        #endregion
        #endregion
        #region " Constructors & Destructors "
        #endregion

        #region " Public Methods "
        #region IHttpHandler Members
        /// <summary>
        /// Dispatches on query parameters in a fixed order: toolbar, page, image, then print,
        /// export and find. Toolbar, page and a found image return early. Print, export and find
        /// never return, so each of them present in one request runs in turn. A later branch that
        /// sends a package clears what an earlier one buffered. Missing or malformed values make a
        /// branch write nothing.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            // With no request there is nothing to answer, and the response is left untouched.
            if (context.Request == null)
                return;  

            // Sets Document.ApplicationBinDirectory from ~/bin when it is still unset, before any
            // report code runs.
            ViewerUtilities.InitBinDirectory(context);
             
            NameValueCollection nv = context.Request.Params;
            if (nv == null)
                return;

            #region prepare somethings
            string action;
            // Only the exact value "1" selects client cache mode. An absent or any other value
            // uses the ASP.NET application cache.
            bool isClientCache =
                context.Request.Params[DefaultDocType] == "1"
                ? true
                : false;
            // Formats "?dr_Type={0}" into "?dr_Type=1" or "?dr_Type=0". It is appended to base
            // URLs so that generated links keep the same cache mode.
            string sessionId = string.Format(_arsWords[16], isClientCache ? 1 : 0);
            // A null cache tells GetItem to read from CacheStore.Instance instead.
            Cache cache = isClientCache ? null : context.Cache;
            #endregion

            #region show a report tool bar
            // Toolbar resources are served only in ASP.NET cache mode.
            if (!isClientCache)
            {
                // dr_Tool names an embedded resource. Any non-empty value ends the request,
                // whether or not the resource exists.
                action = context.Request.Params[DefaultClientTool];
                if (!Helper.IsNullString(action))
                {
                    DisplayClientTool(action, context);
                    return;
                }
            }
            #endregion

            #region specified page...
            // The expected form is key|page in client cache mode and key|page|clientId otherwise.
            // A value with too few parts is ignored, but the branch still returns, so nothing
            // later in the request runs.
            action = nv[DefaultDocPage];
            if (!ViewerUtilities.IsEmptyString(action))
            { 
                string[] pages = action.Split(SeparatorCharacters);
                if (pages != null && pages.Length > 1)
                {
                    String regInfo = pages[0];
                    // Range checking comes later: the ASP.NET cache path drops pages outside
                    // 1..MaxPages in DisplayCachedPage.
                    int currentPage = int.Parse(pages[1]);

                    if (isClientCache)
                    {
                        // For a request URL ".../drCacheData.axd?dr_Type=1&dr_Page=k|2" this
                        // yields ".../drCacheData.axd?dr_Type=1", which is passed to
                        // ReportPageRenderer as its third argument.
                        action = GetRelativePath(context.Request.Url, DefaultDocType) + sessionId;
                        DisplayCachedPage(regInfo, currentPage, action, context);
                        return;
                    }
                    else
                    {
                        if (pages.Length > 2)//Client report
                        {
                            String clientId = pages[2];
                            // Here the base is the bare handler name, e.g.
                            // "drCacheData.axd?dr_Type=0", not the request path.
                            action = HandlerPath + sessionId;
                            ReportCache report = GetItem(regInfo, cache);
                            DisplayCachedPage(clientId, currentPage, report, action, context);
                        }
                    }
                }
                return;
            }
            #endregion

            #region cached image
            // The value is key|imageName, and the bytes are written with no content type. When the
            // image can't be found, the request falls through to the print, export and find
            // checks.
            action = nv[DefaultDocImage];
            if (!ViewerUtilities.IsEmptyString(action))
            {
                byte[] imageBuffer = GetImage(action, cache);
                if (imageBuffer != null)
                {
                    context.Response.BinaryWrite(imageBuffer);
                    return;
                }
            }
            #endregion

            #region print
            action = nv[DefaultDocPrint];
            if (!ViewerUtilities.IsEmptyString(action))
            {
                // The value is key|page|mode. Only the exact mode "PDF" produces a PDF; any other
                // mode, including "pdf", prints through HTML.
                string[] parms = action.Split(SeparatorCharacters);
                if (parms != null && parms.Length > 2)
                {
                    action = GetRelativePath(context.Request.Url, DefaultDocType) + sessionId;
                    PrintDocument(context.Response, parms[0], parms[1], action, parms[2] == "PDF", cache);
                }
            }
            #endregion

            #region export
            action = nv[DefaultDocExport];
            if (!ViewerUtilities.IsEmptyString(action))
            {
                string[] parms = action.Split(SeparatorCharacters);

                if (parms != null && parms.Length > 1)
                {
                    // Format names are matched exactly and case-sensitively. PDF, XPS, XLSX and
                    // DOCX export every page and need no base URL; MHT and HTML are handled below.
                    if (parms[1] == _arsWords[12])
                    {
                        Export2PDF(context, parms[0], cache);
                    }
                    else if (parms[1] == _arsWords[22])
                    {
                        //Export2XPS
                        int jpegQuality = 10;
                        // The optional third field is a JPEG quality. An absent or non-numeric
                        // value falls back to 10: key|XPS|80 passes 80, while key|XPS|high passes
                        // 10.
                        if (parms.Length > 2) //Quality
                            if (!int.TryParse(parms[2], out jpegQuality)) jpegQuality = 10;
                        Export2XPS(context.Response, parms[0], cache, jpegQuality);
                    }
                    else if (parms[1] == _arsWords[0])
                    {
                        //Export2XLSX
                        int jpegQuality = 10;
                        if (parms.Length > 2) //Quality
                            if (!int.TryParse(parms[2], out jpegQuality)) jpegQuality = 10;
                        Export2XLSX(context.Response, parms[0], cache, jpegQuality);
                    }
                    else if (parms[1] == _arsWords[14])
                    {
                        //Export2DOCX
                        int jpegQuality = 10;
                        if (parms.Length > 2) //Quality
                            if (!int.TryParse(parms[2], out jpegQuality)) jpegQuality = 10;
                        Export2DOCX(context.Response, parms[0], cache, jpegQuality);
                    }
                    else
                    {
                        // Only the MHT and HTML branches need the request-derived base. An unknown
                        // format name writes nothing.
                        action = GetRelativePath(context.Request.Url, DefaultDocType) + sessionId;
                        if (parms[1] == _arsWords[13])
                        {
                            //Export2MHT
                            Export2Web(context.Response, parms[0], action, true, cache);
                        }
                        else if (parms[1] == _arsWords[2])
                        {
                            //Export2Web
                            Export2Web(context.Response, parms[0], action, false, cache);
                        }
                    }
                }
            }
            #endregion

            #region find
            // The value is key|page|escapedText[|clientId]. The text is unescaped with
            // ViewerUtilities.UrlDecode, which reverses only that class's own escaping, not
            // general URL encoding.
            action = nv[DefaultDocFind];
            if (!ViewerUtilities.IsEmptyString(action))
            {
                string[] parms = action.Split(SeparatorCharacters);
                if (parms != null && parms.Length > 2)
                {
                    string regInfo = parms[0];
                    int currentPage = int.Parse(parms[1]);
                    string key = ViewerUtilities.UrlDecode(parms[2]);

                    ReportCache report = GetItem(regInfo, cache);
                    if (report == null)
                        return;

                    jaldeRel rep = report.Report;
                    // An empty report can't be searched, so the request ends without output.
                    if (rep == null || rep.MaxPages == 0)
                        return;

                    // Find takes the starting page by ref. On a match it leaves currentPage on the
                    // matching page, and that page is rendered. No match writes nothing.
                    if (rep.Document.Find(key, ref currentPage))
                    {
                        if (isClientCache)
                        {
                            action = GetRelativePath(context.Request.Url, DefaultDocType) + sessionId;
                            DisplayCachedPage(regInfo, currentPage, action, context);
                        }
                        else
                        {
                            // In ASP.NET cache mode without a client id, a match is found but
                            // nothing is written.
                            if (parms.Length > 3)//Client report
                            {
                                action = HandlerPath + sessionId;
                                string clientId = parms[3];
                                DisplayCachedPage(clientId, currentPage, report, action, context);
                            }
                        }
                    }
                }
            }
            #endregion
        }

        #endregion
        #endregion

        #region " Private Methods "
        /// <summary>
        /// Reads the entry stored under regInfo, from CacheStore.Instance when cache is null and
        /// otherwise from the ASP.NET cache. A missing key in the ASP.NET cache gives null, and an
        /// entry of another type throws InvalidCastException.
        /// </summary>
        private static ReportCache GetItem(string regInfo, Cache cache)
        {
            return cache == null
                ? (ReportCache)CacheStore.Instance[regInfo]
                : (ReportCache)cache[regInfo];
        }

        /// <summary>
        /// Splits key|imageName, finds the report, then reads its Images entry. A value without '|'
        /// gives null. Any exception, such as one from a missing report, is swallowed and also
        /// gives null, so the caller just falls through.
        /// </summary>
        private static byte[] GetImage(string imgUri, Cache cache)
        {
            try
            {
                string[] imgInfo = imgUri.Split(SeparatorCharacters);
                if (imgInfo != null && imgInfo.Length > 1)
                {
                    ReportCache cachedReport = GetItem(imgInfo[0], cache);

                    byte[] imageBuffer = (byte[])cachedReport.Images[imgInfo[1]];
                    return imageBuffer;
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Page output for client cache mode. The DefaultDocType parameter holds the base URL built
        /// by ProcessRequest, not the query key. ReportPageRenderer produces the page text, which
        /// is written as-is with no headers. An empty result or any exception writes nothing.
        /// </summary>
        private void DisplayCachedPage(string key, int pageIndex, string DefaultDocType, HttpContext context)
        {
            try
            {
                if (ViewerUtilities.IsEmptyString(DefaultDocType))
                    return;

                string buffer = new ReportPageRenderer().RenderReport(key, pageIndex, DefaultDocType);

                if (!ViewerUtilities.IsEmptyString(buffer))
                {
                    context.Response.Write(buffer);
                }
            }
            catch { }
        }

        /// <summary>
        /// Renders one page of an ASP.NET-cached report as a full HTML document whose onload script
        /// hands the page body to the parent window. Callers pass the client id as the first
        /// argument, so the error target and the script carry that id. A page outside 1..MaxPages
        /// writes nothing, e.g. page 6 of a 5-page report.
        /// </summary>
        private void DisplayCachedPage(string regInfo, int currentPage, ReportCache report, string DefaultDocType, HttpContext context)
        {
            try
            {
                if (report == null)
                {
                    // A missing report gets an HTML page whose script calls parent.a2 with the id
                    // and this message.
                    SendUnknownErr(context, regInfo, "No Report Specified.");
                    return;
                }

                jaldeRel rep = report.Report;
                if (rep == null || currentPage <= 0 || currentPage > rep.MaxPages)
                {
                    return;
                }

                MemoryStream content = new MemoryStream();
                // Images in the page are linked through the report's BuildImageUrl, using the base
                // URL passed in.
                solroRio.DataReports.HTMLExport.ImageSource im = new ReportImageSource(report, DefaultDocType);
                HTMLDocument document = new HTMLDocument();

                #region Options
                document.CharSet = HtmlCharacterSet.Unicode;
                document.HtmlFragment = false;
                document.DefaultStyleAfterBodyTag = true;
                Margins margins = rep.PageSetting.Margins;
                document.Margins = new Margins(margins.Left, margins.Top, margins.Right, margins.Bottom);
                // For id "v1" and page 3 this adds, inside a script block: window.onload =
                // function() {
                // if(parent!=null){parent.a1("v1","3",document.body.innerHTML,document.body.style);}}
                document.BeginScriptBlock = _head(regInfo, currentPage);
                #endregion
                // Start and end page are equal, so exactly one page is exported.
                document.Export(content, rep.Document, im, currentPage, currentPage, false);
                content.Flush();
                
                // Sent inline as text/html named after the report's type, e.g.
                // "inline;filename=MyReport.html".
                SendPackage(context.Response, content, "text/html", rep.GetType().Name, "html");
            }
            catch { }
        }

        /// <summary>
        /// Builds a minimal HTML page whose onload calls parent.a2(target, errMsg) when a parent
        /// window exists, and sends it as AlertMsg.html. Both values pass through
        /// JavaScriptStringEncode, so quotes or line breaks in them can't end the string literals.
        /// </summary>
        internal void SendUnknownErr(HttpContext context, string target, string errMsg)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_arsWords[3]);
            sb.Append(_arsWords[17]);
            sb.Append(_arsWords[11]);
            sb.Append(string.Format(_arsWords[23], HttpUtility.JavaScriptStringEncode(target), HttpUtility.JavaScriptStringEncode(errMsg)));
            // The literal "}}" closes both the if block and the function. It is appended rather
            // than formatted, so both braces stay.
            sb.Append(_arsWords[21]);
            sb.Append(_arsWords[26]);
            sb.Append(_arsWords[9]);

            SendPackage(context.Response, 
                sb.ToString(), 
                _arsWords[35], 
                _arsWords[32], 
                _arsWords[33]);
        }
         

        /// <summary>
        /// Exports all pages to PDF with embedded fonts and sends them as application/pdf, unless
        /// an export plugin takes over. A report with no pages sends nothing. Any exception,
        /// including one from a report missing in the cache, closes the stream and ends the request
        /// with no output.
        /// </summary>
        private void Export2PDF(HttpContext context, string imgUri, Cache cachedParam)
        {
            if (ViewerUtilities.IsEmptyString(imgUri))
                return;

            MemoryStream content = null;
            try
            {
                ReportCache cachedReport = GetItem(imgUri, cachedParam);

                jaldeRel report = cachedReport.Report;
                if (report == null) { return; }
                if (report != null && report.MaxPages > 0)
                {
                    content = new MemoryStream();

                    PDFDocument pdf = new PDFDocument();
                    #region Options
                    // Font files are looked up under the report's client directory. FontInfoLoader
                    // reads the name-to-file map from Font/FontInfo.xml there and caches it.
                    pdf.ResourcePath = report.ClientDirectory + "Font/Data/";
                    pdf.FontFileInfoList = FontInfoLoader.LoadFontInfos(context, report.ClientDirectory);
                    pdf.EmbedFont = true;
                    
                    #endregion
                    pdf.Export(report.Document, content);
                    content.Flush();
                        
                   // Plugin flow shared by the export methods. The finished bytes go to
                   // OnExportStart. If the plugin then reports End, its non-empty ClientAlert is
                   // sent as HTML instead of the file, and with no alert nothing is sent.
                   // Otherwise the file is sent. OnExportCompleted runs afterwards in both cases.
                   IExportSystem ies = GetAExportSystem(ref cachedReport);
                    if (ies != null)
                    {
                        ies.ExportType = ExportType.PDF;
                        ies.ReportName = report.GetType().FullName;
                        ies.OnExportStart(content.ToArray());
                    }

                   if (ies != null && ies.End)
                   {
                       if (!ViewerUtilities.IsEmptyString(ies.ClientAlert))
                            SendPackage(context.Response, ies.ClientAlert, _arsWords[35], report.GetType().Name, _arsWords[33]);
                   } else {
                        SendPackage(context.Response, content, _arsWords[1], report.GetType().Name, _arsWords[27]);
                   }
                   if (ies != null) { ies.OnExportCompleted(); }
                }
            }
            catch
            {
                if (content != null)
                {
                    content.Close();
                    content.Dispose();
                }
            }
        }



        /// <summary>
        /// Same flow as Export2PDF for XPS. Pages 1..MaxPages are rendered through
        /// ExportUsingSTAThread with the given JPEG quality and sent as
        /// application/vnd.ms-xpsdocument with extension xps.
        /// </summary>
        private void Export2XPS(HttpResponse resp, string imgUri, Cache cachedParam, int jpegQuality)
        {
            if (ViewerUtilities.IsEmptyString(imgUri))
                return;

            MemoryStream content = null;
            try
            {
                ReportCache cachedReport = GetItem(imgUri, cachedParam);

                jaldeRel report = cachedReport.Report;
                if (report == null) { return; }
                if (report != null && report.MaxPages > 0)
                {
                    content = new MemoryStream();

                    XPSDocument xps = new XPSDocument();
                    #region Options
                    xps.ExportUsingSTAThread(report.Document, content, 1, (int)report.MaxPages, jpegQuality);
                    #endregion
                    content.Flush();
                    
                    IExportSystem ies = GetAExportSystem(ref cachedReport);
                    if (ies != null)
                    {
                        ies.ExportType = ExportType.XPS;
                        ies.ReportName = report.GetType().FullName;
                        ies.OnExportStart(content.ToArray());
                    }

                    if (ies != null && ies.End)
                    {
                        if (!ViewerUtilities.IsEmptyString(ies.ClientAlert))
                            SendPackage(resp, ies.ClientAlert, _arsWords[35], report.GetType().Name, _arsWords[33]);
                    } else {
                        SendPackage(resp, content, _arsWords[25], report.GetType().Name, _arsWords[4]);
                    }

                    if (ies != null) { ies.OnExportCompleted(); }
                }
            }
            catch
            {
                if (content != null)
                {
                    content.Close();
                    content.Dispose();
                }
            }
        }


        /// <summary>
        /// Same flow for a workbook of all pages, sent with the spreadsheetml content type and
        /// extension xlsx.
        /// </summary>
        private void Export2XLSX(HttpResponse resp, string imgUri, Cache cachedParam, int jpegQuality)
        {
            if (ViewerUtilities.IsEmptyString(imgUri))
                return;

            MemoryStream content = null;
            try
            {
                ReportCache cachedReport = GetItem(imgUri, cachedParam);

                jaldeRel report = cachedReport.Report;
                if (report == null) { return; }
                if (report != null && report.MaxPages > 0)
                {
                    content = new MemoryStream();

                    XLSDocument xls = new XLSDocument();
                    #region Options
                    xls.Export(report.Document, content, 1, (int)report.MaxPages);
                    #endregion
                    content.Flush();

                    IExportSystem ies = GetAExportSystem(ref cachedReport);
                    if (ies != null)
                    {
                        ies.ExportType = ExportType.XPS;
                        ies.ReportName = report.GetType().FullName;
                        ies.OnExportStart(content.ToArray());
                    }

                    if (ies != null && ies.End)
                    {
                        if (!ViewerUtilities.IsEmptyString(ies.ClientAlert))
                            SendPackage(resp, ies.ClientAlert, _arsWords[35], report.GetType().Name, _arsWords[33]);
                    } else {
                        SendPackage(resp, content, _arsWords[6], report.GetType().Name, _arsWords[34]);
                    }

                    if (ies != null) { ies.OnExportCompleted(); }
                }
            }
            catch
            {
                if (content != null)
                {
                    content.Close();
                    content.Dispose();
                }
            }
        }

        /// <summary>
        /// Same flow for a Word document of all pages, sent with the wordprocessingml content type
        /// and extension docx.
        /// </summary>
        private void Export2DOCX(HttpResponse resp, string imgUri, Cache cachedParam, int jpegQuality)
        {
            if (ViewerUtilities.IsEmptyString(imgUri))
                return;

            MemoryStream content = null;
            try
            {
                ReportCache cachedReport = GetItem(imgUri, cachedParam);

                jaldeRel report = cachedReport.Report;
                if (report == null) { return; }
                if (report != null && report.MaxPages > 0)
                {
                    content = new MemoryStream();

                    MSWordDocument xls = new MSWordDocument();
                    #region Options
                    xls.Export(report.Document, content, 1, (int)report.MaxPages);
                    #endregion
                    content.Flush();

                    IExportSystem ies = GetAExportSystem(ref cachedReport);
                    if (ies != null)
                    {
                        ies.ExportType = ExportType.XPS;
                        ies.ReportName = report.GetType().FullName;
                        ies.OnExportStart(content.ToArray());
                    }

                    if (ies != null && ies.End)
                    {
                        if (!ViewerUtilities.IsEmptyString(ies.ClientAlert))
                            SendPackage(resp, ies.ClientAlert, _arsWords[35], report.GetType().Name, _arsWords[33]);
                    } else {
                        SendPackage(resp, content, _arsWords[15], report.GetType().Name, _arsWords[30]);
                    }

                    if (ies != null) { ies.OnExportCompleted(); }
                }
            }
            catch
            {
                if (content != null)
                {
                    content.Close();
                    content.Dispose();
                }
            }
        }

        /// <summary>
        /// Print
        /// </summary>
        private void PrintDocument(HttpResponse resp, string imgUri, string pageText, string DefaultDocType, bool forceRaw, Cache cachedParam)
        {
            // Builds a print-ready document for one page or the whole report. With forceRaw it
            // produces a PDF carrying _onloadScript; otherwise it produces HTML whose onload opens
            // the browser print dialog. No export plugin is involved here.
            if (ViewerUtilities.IsEmptyString(imgUri))
                return;

            try
            {
                ReportCache cachedReport = GetItem(imgUri, cachedParam);

                jaldeRel report = cachedReport.Report;
                if (report == null) { return; }
                if (report != null && report.MaxPages > 0)
                {
                    int from = -1;
                    if (!int.TryParse(pageText, out from))
                        from = -1;

                    // A valid page number prints only that page, and anything else prints all
                    // pages. With MaxPages 5, "3" gives 3..3, while "0", "9" or "abc" give 1..5.
                    int to = (int)report.MaxPages;
                    if (from > 0 && from <= report.MaxPages)
                    {
                        to = from;
                    }
                    else
                    {
                        from = 1;
                    }

                    MemoryStream content = new MemoryStream();
                    string contentType;
                    string extName;
                    string name = report.GetType().Name;

                    if (forceRaw)
                    {

                        PDFDocument pdf = new PDFDocument();
                        #region Options
                        pdf.EmbedFont = true;
                        pdf.Export(report.Document, content, from, to, _onloadScript);

                        contentType = _arsWords[1];
                        extName = _arsWords[27];
                        #endregion
                    }
                    else
                    {
                        // The HTML path needs the base URL for image links, and without one
                        // nothing is sent.
                        if (ViewerUtilities.IsEmptyString(DefaultDocType))
                            return;

                        solroRio.DataReports.HTMLExport.ImageSource im = new ReportImageSource(cachedReport, DefaultDocType);
                        HTMLDocument document = new HTMLDocument();
                        #region Options
                        document.CharSet = HtmlCharacterSet.Unicode;
                        document.HtmlFragment = false;
                        document.BeginScriptBlock = _head();
                        Margins margins = report.PageSetting.Margins;
                        document.Margins = new Margins(margins.Left, margins.Top, margins.Right, margins.Bottom);
                        document.Export(content, report.Document, im, from, to, false);

                        contentType = _arsWords[35];
                        extName = _arsWords[33];
                        #endregion

                    }
                    content.Flush();

                    SendPackage(resp, content, contentType, name, extName);
                }
            }
            catch
            {
            }
        }
  
        /// <summary>
        /// Exports every page as MHT (message/rfc822, .mht) or as HTML (text/html, .html). Only the
        /// HTML form uses the base URL, for image links. MhtExporter also receives the report type
        /// name.
        /// </summary>
        private void Export2Web(HttpResponse resp, string imgUri, string DefaultDocType, bool isMHT, Cache cachedParam)
        {
            if (ViewerUtilities.IsEmptyString(imgUri))
                return;

            MemoryStream content = null;
            try
            {
                ReportCache cachedReport = GetItem(imgUri, cachedParam);

                jaldeRel report = cachedReport.Report;
                if (report == null) { return; }
                if (report != null && report.MaxPages > 0)
                {
                    string contentType;
                    string extName;
                    string name = report.GetType().Name;
                    content = new MemoryStream();

                    if (isMHT)
                    {
                        //mht
                        MhtExporter doc = new MhtExporter();
                        Margins margins = report.PageSetting.Margins;
                        doc.Margins = new Margins(margins.Left, margins.Top, margins.Right, margins.Bottom);
                        doc.Export(content, report.Document, name, 1, (int)report.MaxPages);

                        contentType = _arsWords[5];
                        extName = _arsWords[18];
                    }
                    else
                    {
                        if (ViewerUtilities.IsEmptyString(DefaultDocType))
                            return;

                        solroRio.DataReports.HTMLExport.ImageSource im = new ReportImageSource(cachedReport, DefaultDocType);
                        HTMLDocument doc = new HTMLDocument();
                        #region Options
                        doc.CharSet = HtmlCharacterSet.Unicode;
                        doc.HtmlFragment = false;
                        Margins margins = report.PageSetting.Margins;
                        doc.Margins = new Margins(margins.Left, margins.Top, margins.Right, margins.Bottom);
                        doc.Export(content, report.Document, im, 1, (int)report.MaxPages, false);
                        contentType = _arsWords[35];
                        extName = _arsWords[33];
                        #endregion
                    }

                    content.Flush();
                    
                    SendPackage(resp, content, contentType, name, extName);
                }

            }
            catch 
            {
                if (content != null)
                {
                    content.Close();
                    content.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Script block that focuses the window and opens the print dialog once the printed HTML
        /// has loaded.
        /// </summary>
        private static string _head()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_arsWords[7]);
            sb.Append(_arsWords[24]);
            sb.Append(_arsWords[19]); 
            return sb.ToString();
        }
        
        /// <summary>
        /// Script block for a single viewer page; DisplayCachedPage shows the text it produces. The
        /// id is JavaScript-escaped, while the page number is an int and needs no escaping.
        /// </summary>
        private static string _head(string drImage, int currentPage)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_arsWords[7]);
            sb.Append(_arsWords[31]);
            sb.Append(string.Format(_arsWords[20], HttpUtility.JavaScriptStringEncode(drImage), currentPage));
            sb.Append(_arsWords[21]);
            sb.Append(_arsWords[19]); 
            return sb.ToString();
        }


        /// <summary>
        /// Resets the response, discarding earlier buffered output and headers, lets only the
        /// client cache it and marks it expired at once. It then sets the content type and an
        /// inline Content-Disposition, e.g. "inline;filename=MyReport.pdf". Content-Type is also
        /// added as an explicit header with the same value.
        /// </summary>
        private void SendResponseHeader(HttpResponse resp, string contentType, string name, string extName)
        {
            resp.ClearContent();
            resp.ClearHeaders();
            resp.Buffer = true;
            resp.Expires = 0;
            resp.Cache.SetCacheability(HttpCacheability.Private);

            resp.ContentType = contentType;
            resp.AddHeader(_arsWords[28], resp.ContentType);
            resp.AddHeader(_arsWords[10], String.Format(_arsWords[8], name, extName));
        }
        
        /// <summary>
        /// Sends the whole stream and then closes it. A null or empty stream sends nothing, not
        /// even headers, so the response keeps whatever it already had.
        /// </summary>
        private void SendPackage(HttpResponse resp, MemoryStream content, string contentType, string name, string extName)
        {
            if (content != null && content.Length > 0)
            {
                SendResponseHeader(resp, contentType, name, extName);

                content.Seek(0, SeekOrigin.Begin);
                resp.BinaryWrite(content.ToArray());

                content.Close();
            }
        }

        /// <summary>
        /// A null or empty string likewise sends nothing and leaves the headers alone.
        /// </summary>
        private void SendPackage(HttpResponse resp, string html, string contentType, string name, string extName)
        {
            if (html != null && html.Length > 0)
            {
                SendResponseHeader(resp, contentType, name, extName);
                resp.Write(html);
            }
        }


        private static string GetRelativePath(Uri curRequestUri, string DefaultDocType)
        {
            string tmp = curRequestUri != null ? curRequestUri.OriginalString : null;
            int beginPos = tmp != null && DefaultDocType != null ? tmp.IndexOf("?" + DefaultDocType) : -1;
            if (beginPos > 0)
            {
                return tmp.Substring(0, beginPos);
            }
            return null;
        }

        /// <summary>
        /// Writes the embedded resource named "solroRio.DataReports.Web.Resources." + key. An
        /// unknown name or an empty resource writes nothing. No content type is set here.
        /// </summary>
        private void DisplayClientTool(string key, HttpContext context)
        {
            Stream content = ViewerUtilities.GetResourceStream(key);
            if (content != null)
            {
                int size = (int)content.Length;

                if (size > 0)
                {
                    content.Seek(0, SeekOrigin.Begin);

                    byte[] buffer = new byte[size];
                    content.Read(buffer, 0, size);

                    content.Close();

                    context.Response.BinaryWrite(buffer);
                }
            }
        }

        public bool IsReusable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Serialises plugin lookup, so concurrent exports of one report create at most one
        /// instance.
        /// </summary>
        private static object _lockGetExportSystem = new object();
        /// <summary>
        /// Returns the IExportSystem stored on the report, creating it on first use from the type
        /// name in report.ExportSystem via Type.GetType. An empty name, an unresolvable type, a
        /// missing parameterless constructor or a type that doesn't implement the interface all
        /// give null. Null is stored too, so creation is tried again on the next export.
        /// </summary>
        private static IExportSystem GetAExportSystem(ref ReportCache report)
        {
            lock (_lockGetExportSystem)
            {
                if (report.exportHandler != null)
                    return report.exportHandler;

                IExportSystem rtn = null;
                if (!ViewerUtilities.IsEmptyString(report.ExportSystem))
                {
                    try
                    {
                        rtn = (IExportSystem)Activator.CreateInstance(Type.GetType(report.ExportSystem));
                    }
                    catch
                    {
                        rtn = null;
                    }
                }
                
                report.exportHandler = rtn;
                return rtn;
            }
        }

        #endregion
  
       
    }
}
