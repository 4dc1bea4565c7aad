/*
 * Runs the web viewer end to end. The Site fixture copies the built assemblies into a site folder,
 * writes two extra pages, starts WebHost under mono on a free loopback port, and kills it when the
 * class is done. Each test fetches a page or a drCacheData.axd route over HTTP through Send, reads
 * the token and hidden fields with regular expressions, and checks the HTML, the script calls, the
 * headers and the exported files. PDF output is turned into text by pdftotext, and DOCX and XLSX
 * output by unzipping.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace solroRio.DataReports.Web.Tests
{
    /// <summary>Starts the 010 example through WebHost on a free loopback port, as the README does.</summary>
    public class Site : IDisposable
    {
        /// <summary>
        /// The WebHost process; its standard output is redirected so the constructor can wait for
        /// the ready line.
        /// </summary>
        readonly Process host;
        /// <summary>
        /// Base address with a trailing slash, to which Send appends relative paths.
        /// </summary>
        public readonly string Url;
        /// <summary>
        /// Test output folder; the site is served from its site subfolder, where tests may add
        /// pages.
        /// </summary>
        public readonly string Dir;

        public Site()
        {
            Dir = AppDomain.CurrentDomain.BaseDirectory;
            string site = Path.Combine(Dir, "site");
            string bin = Path.Combine(site, "bin");
            Directory.CreateDirectory(bin);
            // The example's assemblies: the page and its report, the viewer, the engine, the exporters and theirs.
            foreach (string file in Directory.GetFiles(Dir))
            {
                string name = Path.GetFileName(file);
                // Test runner files and this test assembly are left out, so bin holds only the
                // example's libraries; existing copies are overwritten.
                if ((name.EndsWith(".dll") || name.EndsWith(".so")) && !name.StartsWith("xunit") && !name.StartsWith("Microsoft.")
                    && !name.StartsWith("testhost") && name != "solroRio.DataReports.Web.Tests.dll")
                    File.Copy(file, Path.Combine(bin, name), true);
            }
            // A page whose viewer has an export hook that withholds every file, and reports the PostBack event.
            File.WriteAllText(Path.Combine(site, "Hooks.aspx"), "<%@ Page Language=\"C#\" %>\n<script runat=\"server\">\n"
                + "public class Withhold : solroRio.DataReports.Web.IExportSystem {\n"
                + " public solroRio.DataReports.Web.ExportType ExportType { get; set; } public string ReportName { get; set; }\n"
                + " public bool End { get; set; } public string ClientAlert { get; set; }\n"
                + " public void OnExportStart(byte[] data) { End = true; ClientAlert = \"Refused \" + ReportName + \" \" + ExportType + \" \" + (data.Length > 0); }\n"
                + " public void OnExportCompleted() { } public void Dispose() { } }\n"
                + "void Page_Load(object sender, EventArgs e) {\n"
                + " WebViewer1.IExportSystem = typeof(Withhold).AssemblyQualifiedName;\n"
                + " WebViewer1.PostBack += (s, a) => Response.AppendHeader(\"X-PostBack\", a.PostBackArgs);\n"
                + " if (!IsPostBack) WebViewer1.Report = new solroRio.DataReports.Web.Example.SalesReport(); }\n"
                + "</script>\n<form id=\"form1\" runat=\"server\"><dr:WebViewer ID=\"WebViewer1\" runat=\"server\" Width=\"800px\" Height=\"600px\" /></form>");
            // A page of its own that generates the report through ReportService (client-cache mode) and gives the token.
            File.WriteAllText(Path.Combine(site, "ClientCache.aspx"), "<%@ Page Language=\"C#\" %><script runat=\"server\">\n"
                + "void Page_Load(object sender, EventArgs e) { Response.Write(new solroRio.DataReports.Web.ReportService().GenerateReport(new solroRio.DataReports.Web.Example.SalesReport())); }\n"
                + "</script>");
            // Port 0 asks the system for an unused port, which is read back and released so
            // WebHost can bind it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            // The arguments are WebHost.exe, the port and the site folder, with the paths quoted
            // in case they hold spaces.
            host = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "WebHost.exe") + "\" " + port + " \"" + site + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            // WebHost writes its first line once it listens.
            Assert.StartsWith("Serving", host.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            // WaitForExit blocks until the killed host has ended.
            host.Kill();
            host.WaitForExit();
        }
    }

    /// <summary>
    /// IClassFixture makes xUnit build one Site for the class and pass it to each test, so all the
    /// tests talk to the same host.
    /// </summary>
    public class ViewerTests : IClassFixture<Site>
    {
        readonly Site site;

        public ViewerTests(Site site)
        {
            this.site = site;
        }

        /// <summary>
        /// One response: its content type, the Content-Disposition header, the raw body, the body
        /// decoded as UTF-8, and all headers.
        /// </summary>
        class Reply
        {
            public string ContentType, Disposition, Text;
            public byte[] Body;
            public WebHeaderCollection Headers;
        }

        /// <summary>
        /// Fetches a path relative to the site, or a full URL. It uses GET, or POST when form
        /// fields are given, and reads the whole body into memory before the response is closed.
        /// </summary>
        Reply Send(string path, NameValueCollection form = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(path.StartsWith("http") ? path : site.Url + path);
            // A two-minute limit, above HttpWebRequest's 100-second default.
            request.Timeout = 120000;
            if (form != null)
            {
                StringBuilder query = new StringBuilder();
                // Keys and values are percent-escaped and joined with &, e.g. a=1 and b=x y give
                // a=1&b=x%20y.
                foreach (string key in form)
                    query.Append(query.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(form[key]));
                // After escaping, the query holds only ASCII characters.
                byte[] data = Encoding.ASCII.GetBytes(query.ToString());
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (Stream s = request.GetRequestStream())
                    s.Write(data, 0, data.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (MemoryStream body = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(body);
                // Text is filled even for binary bodies; the tests read Body for PDF, GIF, PNG and
                // zip data.
                return new Reply { ContentType = response.ContentType, Disposition = response.Headers["Content-Disposition"], Body = body.ToArray(),
                    Text = Encoding.UTF8.GetString(body.ToArray()), Headers = response.Headers };
            }
        }

        /// <summary>A drCacheData.axd request with the value escaped as the viewer's script sends it.</summary>
        Reply Handler(string key, string value, int type = 0)
        {
            // Server-cache tests send dr_Type 0; the client-cache test passes 1.
            return Send("drCacheData.axd?dr_Type=" + type + "&" + key + "=" + Uri.EscapeDataString(value));
        }

        static string Token(string page)
        {
            // Returns an empty string when the hidden token field is absent, since an unmatched
            // group's Value is empty.
            return Regex.Match(page, "id=\"WebViewer1_ReportToken\" name=\"WebViewer1_ReportToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        }

        static string Hidden(string page, string name)
        {
            // Takes the named field's value up to the closing quote and decodes entities such as
            // &amp;; an absent field gives an empty string.
            return WebUtility.HtmlDecode(Regex.Match(page, "name=\"" + Regex.Escape(name) + "\"[^>]* value=\"([^\"]*)\"").Groups[1].Value);
        }

        static string PdfText(byte[] pdf)
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, pdf);
            // pdftotext writes the extracted text to standard output when the output name is -.
            Process p = Process.Start(new ProcessStartInfo("pdftotext", "\"" + file + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            // Reading all output before WaitForExit keeps a full pipe from blocking the child.
            string text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            File.Delete(file);
            return text;
        }

        static string ZipText(byte[] zip)
        {
            StringBuilder text = new StringBuilder();
            // DOCX and XLSX are zip packages, so the text of every entry, XML included, is
            // appended in archive order.
            using (ZipArchive archive = new ZipArchive(new MemoryStream(zip)))
                foreach (ZipArchiveEntry entry in archive.Entries)
                    using (StreamReader reader = new StreamReader(entry.Open()))
                        text.Append(reader.ReadToEnd());
            return text.ToString();
        }

        [Fact]
        public void PageHoldsToolbarHiddenFieldsOneScriptIncludeAndOneStartupCall()
        {
            string page = Send("Default.aspx").Text;
            string token = Token(page);
            // The token begins with the report's full type name.
            Assert.StartsWith("solroRio.DataReports.Web.Example.SalesReport", token);
            Assert.Equal("1", Hidden(page, "WebViewer1_PageNo"));
            Assert.Equal("4", Hidden(page, "WebViewer1_PageCount"));
            // Each toolbar button calls rteDoEvents with the viewer id and its own command.
            foreach (string command in new[] { "a15", "a16", "a17", "a18", "a19", "a20", "a21" })
                Assert.Contains("onclick=\"rteDoEvents('WebViewer1','" + command + "',this,event,'','')\"", page);
            Assert.Contains("id=\"WebViewer1_GoTo\"", page);
            Assert.Contains("onkeypress=\"rteDoEvents('WebViewer1','a23',this,event,'','')\"", page);
            Assert.Contains("onkeypress=\"rteDoEvents('WebViewer1','a22',this,event,'','')\"", page);
            Assert.Contains("<span class=\"drPageOfPages_Label\"> of 4</span>", page);
            Assert.Contains("<option value=\"DOCX\">DOCX</option></select>", page);
            Assert.Contains("<iframe id=\"WebViewer1_PageFrame\"", page);
            Assert.Contains("<iframe id=\"WebViewer1_drLoader\"", page);
            Assert.Contains("src=\"drCacheData.axd?dr_Tool=nextpage.gif\"", page);
            // The script include and the startup call must each appear exactly once.
            Assert.Single(Regex.Matches(page, "src=\"drCacheData.axd\\?dr_Tool=script.js&dr_ver=\\d+\""));
            // a12 receives the viewer id, the token, Auto and the run time limit in seconds, here
            // 10.
            Assert.Single(Regex.Matches(page, Regex.Escape("a12('WebViewer1','" + token + "','Auto','10');")));
        }

        [Fact]
        public void MaxRunTimeOfAMinuteOrMoreReachesTheScriptWhole()
        {
            // This page sets MaxRunTime to 1 min 30 s and is written into the shared site before
            // it is requested.
            File.WriteAllText(Path.Combine(site.Dir, "site", "LongRun.aspx"), "<%@ Page Language=\"C#\" %><script runat=\"server\">\n"
                + "void Page_Load(object sender, EventArgs e) { WebViewer1.Report = new solroRio.DataReports.Web.Example.SalesReport(); }\n"
                + "</script>\n<form id=\"form1\" runat=\"server\"><dr:WebViewer ID=\"WebViewer1\" runat=\"server\" MaxRunTime=\"00:01:30\" /></form>");
            string page = Send("LongRun.aspx").Text;
            // The script gets the total seconds, 90, not the seconds part, 30.
            Assert.Contains("a12('WebViewer1','" + Token(page) + "','Auto','90');", page);
        }

        [Fact]
        public void PostbackKeepsTokenAndPageAndRaisesPostBack()
        {
            string page = Send("Hooks.aspx").Text;
            string token = Token(page);
            NameValueCollection form = new NameValueCollection();
            // Each field is copied only when the page has it, so the post works whether or not it
            // is rendered.
            foreach (string field in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
                if (page.Contains("name=\"" + field + "\""))
                    form[field] = Hidden(page, field);
            form["__EVENTTARGET"] = "WebViewer1";
            // Hooks.aspx answers PostBack by echoing this argument in the X-PostBack header.
            form["__EVENTARGUMENT"] = "refresh";
            form["WebViewer1_ReportToken"] = token;
            // Page 3 is posted and must come back in the PageNo field, with the same token.
            form["WebViewer1_PageNo"] = "3";
            form["WebViewer1_PageCount"] = "4";
            Reply reply = Send("Hooks.aspx", form);
            Assert.Equal(token, Token(reply.Text));
            Assert.Equal("3", Hidden(reply.Text, "WebViewer1_PageNo"));
            Assert.Contains("a12('WebViewer1','" + token + "'", reply.Text);
            Assert.Equal("refresh", reply.Headers["X-PostBack"]);
        }

        [Fact]
        public void ToolRouteServesTheScriptAndImagesAlsoUnderASubFolder()
        {
            string script = Handler("dr_Tool", "script.js").Text;
            foreach (string function in new[] { "function a1(", "function a2(", "function a12(", "function a22(", "function rteDoEvents(" })
                Assert.Contains(function, script);
            // Under sub/ the handler serves the same script, so the route does not depend on the
            // folder.
            Assert.Equal(script, Send("sub/drCacheData.axd?dr_Tool=script.js").Text);
            byte[] gif = Handler("dr_Tool", "nextpage.gif").Body;
            // Every GIF file starts with the bytes GIF8.
            Assert.Equal("GIF8", Encoding.ASCII.GetString(gif, 0, 4));
            Assert.Equal(26, gif[6]);
        }

        [Fact]
        public void PageRouteCallsA1WithThePageAndServesItsPictures()
        {
            string token = Token(Send("Default.aspx").Text);
            // dr_Page takes the token, the page number and the viewer id, joined by |.
            Reply reply = Handler("dr_Page", token + "|2|WebViewer1");
            Assert.Equal("inline;filename=SalesReport.html", reply.Disposition);
            // a1 gets the viewer id, the page number and the rendered body for the parent frame.
            Assert.Contains("parent.a1(\"WebViewer1\",\"2\",document.body.innerHTML,document.body.style);", reply.Text);
            Assert.Contains(">Page 2<", reply.Text);
            Assert.DoesNotContain(">Page 1<", reply.Text);
            // A4 with the report's margins of 0.75, 0.5, 1 and 0.75 inch (left, top, right, bottom): the page header at 72, 48 px.
            Assert.Contains("<div class=\"drPage\" id=\"drPage2\" style=\"width:793.7px;height:1122.52px\"><div class=\"drSection\" style=\"left:72px;top:48px;", reply.Text);
            // Image links are HTML-encoded, so &amp; is decoded before the link is fetched back
            // from the handler.
            string image = WebUtility.HtmlDecode(Regex.Match(reply.Text, "src=\"(drCacheData.axd\\?dr_Type=0&amp;dr_Image=[^\"]+)\"").Groups[1].Value);
            byte[] png = Send(image).Body;
            // ISO-8859-1 maps byte 0x89 to U+0089, so the PNG signature can be compared as a
            // string.
            Assert.Equal("\u0089PNG", Encoding.GetEncoding("iso-8859-1").GetString(png, 0, 4));
        }

        [Fact]
        public void UnknownTokenCallsA2()
        {
            // An unknown token gets a page that calls a2 with the message No Report Specified.
            string text = Handler("dr_Page", "NoSuchReport|1|WebViewer1").Text;
            // On a line of its own: a line that starts with <!-- is a comment to the script.
            Assert.Matches(new Regex("^window.onload = function\\(\\) \\{ if\\(parent!=null\\)\\{parent.a2\\(\"WebViewer1\",\"No Report Specified.\"\\);\\}\\}", RegexOptions.Multiline), text);
        }

        /// <summary>
        /// Each row gives the format code sent, the expected content type and the file extension
        /// used in the filename.
        /// </summary>
        [Theory]
        [InlineData("PDF", "application/pdf", "pdf")]
        [InlineData("HTML", "text/html", "html")]
        [InlineData("MHT", "message/rfc822", "mht")]
        [InlineData("XLSX", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx")]
        [InlineData("DOCX", "application/vnd.openxmlformats-officedocument.wordprocessingml.document", "docx")]
        public void ExportRouteSendsTheWholeReportInEachFormat(string format, string contentType, string extension)
        {
            string token = Token(Send("Default.aspx").Text);
            Reply reply = Handler("dr_Export", token + "|" + format);
            Assert.Equal(contentType, reply.ContentType);
            Assert.Equal("inline;filename=SalesReport." + extension, reply.Disposition);
            // PDF is read through pdftotext, the zip formats (extensions ending in x) through
            // ZipText, and HTML and MHT as plain text.
            string text = format == "PDF" ? PdfText(reply.Body) : extension.EndsWith("x") ? ZipText(reply.Body) : reply.Text;
            if (format == "MHT")
            {
                Assert.Contains("Content-Type: multipart/related; type=\"text/html\"", text);
                // The page is the first part, in base64.
                text = Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Match(text, "Content-Location: SalesReport.htm\r\n\r\n([^-]+)\r\n--").Groups[1].Value));
            }
            foreach (string word in new[] { "Sales by City", "Oslo", "Lima", "Grand total (all cities)" })
                Assert.Contains(word, text);
            // The HTML export holds page 4 too, with the same A4 size: 210 mm at 96 px per inch is
            // 793.7 px, and the 0.75 in margin is 72 px.
            if (format == "HTML")
                Assert.Contains("<div class=\"drPage\" id=\"drPage4\" style=\"width:793.7px;height:1122.52px\"><div class=\"drSection\" style=\"left:72px;top:48px;", text);
        }

        [Fact]
        public void PrintRouteGivesHtmlThatPrintsAndPdfWithItsPrintScript()
        {
            string token = Token(Send("Default.aspx").Text);
            // With page 0 the HTML reply holds page 4 too, and its onload handler opens the print
            // dialog.
            Reply html = Handler("dr_Print", token + "|0|HTML");
            Assert.Equal("text/html", html.ContentType);
            Assert.Contains("window.onload = function() { window.focus(); window.print();}", html.Text);
            Assert.Contains("id=\"drPage4\"", html.Text);
            // The PDF for page 2 holds only that page, plus a JavaScript action that calls
            // this.print.
            Reply pdf = Handler("dr_Print", token + "|2|PDF");
            Assert.Equal("application/pdf", pdf.ContentType);
            Assert.Contains("/S /JavaScript /JS (this.print", Encoding.ASCII.GetString(pdf.Body));
            string text = PdfText(pdf.Body);
            Assert.Contains("Page 2", text);
            Assert.DoesNotContain("Page 1", text);
        }

        [Fact]
        public void FindRouteGivesThePageOfTheFirstHit()
        {
            string token = Token(Send("Default.aspx").Text);
            // The search ignores case: lima finds Lima on page 3.
            Assert.Contains("parent.a1(\"WebViewer1\",\"3\",", Handler("dr_Find", token + "|1|lima|WebViewer1").Text);
            // The text comes escaped as the script escapes it: '(' is %28.
            Assert.Contains("parent.a1(\"WebViewer1\",\"4\",", Handler("dr_Find", token + "|1|total %28all|WebViewer1").Text);
            // Starting at page 4, no Oslo hit is found and the reply is empty.
            Assert.Equal("", Handler("dr_Find", token + "|4|Oslo|WebViewer1").Text);
        }

        [Fact]
        public void ClientCacheModeServesPagesOfReportsGeneratedThroughReportService()
        {
            // ClientCache.aspx writes only the token, so trimming leaves just the token.
            string token = Send("ClientCache.aspx").Text.Trim();
            Assert.StartsWith("solroRio.DataReports.Web.Example.SalesReport", token);
            // dr_Type 1 reads the client cache; the request carries no viewer id, and the page
            // comes back as a fragment without an html element.
            string page = Handler("dr_Page", token + "|2", 1).Text;
            Assert.DoesNotContain("<html>", page);
            Assert.Contains("id=\"drPage2\"", page);
            Assert.Contains(">Page 2<", page);
            // Its images are linked with dr_Type=1 as well.
            string image = WebUtility.HtmlDecode(Regex.Match(page, "src=\"([^\"]*dr_Type=1&amp;dr_Image=[^\"]+)\"").Groups[1].Value);
            Assert.Equal("\u0089PNG", Encoding.GetEncoding("iso-8859-1").GetString(Send(image).Body, 0, 4));
            // Server-cache tokens are not found in the client cache and the other way round.
            Assert.StartsWith(ReportViewerBase.etText, Handler("dr_Page", Token(Send("Default.aspx").Text) + "|1", 1).Text);
            // A client-cache token sent with dr_Type 0 and a viewer id gets the a2 call used for
            // unknown tokens.
            Assert.Contains("parent.a2(", Handler("dr_Page", token + "|1|WebViewer1").Text);
        }

        [Fact]
        public void ExportHookWithEndSetWithholdsTheFile()
        {
            string token = Token(Send("Hooks.aspx").Text);
            // Withhold sets End, so the PDF is not sent; its ClientAlert comes back as text/html
            // instead.
            Reply reply = Handler("dr_Export", token + "|PDF");
            Assert.Equal("text/html", reply.ContentType);
            // True shows the hook received a non-empty export before refusing it.
            Assert.Equal("Refused solroRio.DataReports.Web.Example.SalesReport PDF True", reply.Text);
            // A DOCX request reaches the hook with ExportType XPS, as the assertion shows.
            Assert.Equal("Refused solroRio.DataReports.Web.Example.SalesReport XPS True", Handler("dr_Export", token + "|DOCX").Text);
        }
    }
}
