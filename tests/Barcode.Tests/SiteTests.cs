/*
 * Runs the barcode web site end to end over HTTP. Site copies the two assemblies into a site/bin
 * folder and picks a free loopback port. It then starts WebHost under mono and blocks until its
 * first output line; xUnit shares that one process across every test in SiteTests. Each test
 * fetches Default.aspx and uses regular expressions to pull out the fields a browser would post
 * back, overrides some of them and posts again. It then reads labels and the image URL from the
 * reply and fetches that URL from the handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Barcode.Tests
{
    /// <summary>Starts the 001 site through WebHost on a free loopback port, as the README does.</summary>
    public class Site : IDisposable
    {
        /// <summary>
        /// The WebHost process; Dispose kills it once the test class is done.
        /// </summary>
        readonly Process host;
        public readonly string Url;

        /// <summary>
        /// Copying with overwrite set lets a rerun reuse an existing site/bin folder without
        /// failing on files already there.
        /// </summary>
        public Site()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string bin = Path.Combine(dir, "site", "bin");
            Directory.CreateDirectory(bin);
            foreach (string file in new[] { "Barcode.dll", "solroRio.BarcodeWriter.dll" })
                File.Copy(Path.Combine(dir, file), Path.Combine(bin, file), true);
            // Binding to port 0 lets the system choose an unused port; the listener is stopped at
            // once so WebHost can bind the same number.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            // Both paths are quoted so a folder with spaces stays one argument, and stdout is
            // redirected so the constructor can wait on the first line.
            host = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "WebHost.exe") + "\" " + port + " \"" + Path.Combine(dir, "site") + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            // WebHost writes its first line once it listens.
            Assert.StartsWith("Serving", host.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            // Kill followed by WaitForExit makes sure the process is gone before Dispose returns.
            host.Kill();
            host.WaitForExit();
        }
    }

    public class SiteTests : IClassFixture<Site>
    {
        readonly Site site;

        public SiteTests(Site site)
        {
            this.site = site;
        }

        /// <summary>
        /// Sends a POST when form is given and a GET when it is null. For error statuses,
        /// GetResponse throws a WebException carrying the response, and the catch returns that
        /// response so tests can assert 500 and read the error page. Exceptions without a response,
        /// such as a refused connection, still propagate.
        /// </summary>
        static HttpStatusCode Send(string url, NameValueCollection form, out string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            if (form != null)
            {
                // ASCII is enough because ToQuery percent-escapes every character outside the
                // unreserved set.
                byte[] data = Encoding.ASCII.GetBytes(ToQuery(form));
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (Stream s = request.GetRequestStream())
                    s.Write(data, 0, data.Length);
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                body = reader.ReadToEnd();
                return response.StatusCode;
            }
        }

        /// <summary>
        /// Each key and value is escaped with Uri.EscapeDataString, so '+', '&amp;' and '=' inside
        /// values stay data; for example tbxCodeText "A&gt;" becomes "tbxCodeText=A%3E".
        /// </summary>
        static string ToQuery(NameValueCollection form)
        {
            List<string> pairs = new List<string>();
            foreach (string key in form)
                pairs.Add(Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(form[key]));
            return string.Join("&", pairs);
        }

        /// <summary>The fields a browser posts back: hidden and text inputs and the selected options.</summary>
        static NameValueCollection Form(string page)
        {
            // Assigning by indexer keeps one value per name, so a later input with the same name
            // replaces an earlier one.
            NameValueCollection form = new NameValueCollection();
            foreach (Match m in Regex.Matches(page, "<input ([^>]*)>"))
            {
                string type = Attr(m.Value, "type");
                // Checkboxes and buttons are skipped, so the control that raises the postback has
                // to be added by the caller, as Post does.
                if (type == "hidden" || type == "text")
                    form[Attr(m.Value, "name")] = Attr(m.Value, "value") ?? "";
            }
            // Singleline lets the lazy .*? cross lines up to the first closing tag. A list with no
            // selected option gives "", because a failed match's group value is empty.
            foreach (Match m in Regex.Matches(page, "<select name=\"([^\"]*)\".*?</select>", RegexOptions.Singleline))
                form[m.Groups[1].Value] = Regex.Match(m.Value, "selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value;
            return form;
        }

        /// <summary>
        /// The leading space keeps "name" from matching inside a longer attribute such as one
        /// ending in "-name". Null means the attribute is absent.
        /// </summary>
        static string Attr(string tag, string name)
        {
            Match m = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        /// <summary>
        /// Returns null when the span is not rendered, which is how tests tell whether a validator
        /// label is shown; a span holding nested markup also gives null.
        /// </summary>
        static string Span(string page, string id)
        {
            Match m = Regex.Match(page, "<span id=\"" + id + "\"[^>]*>([^<]*)</span>");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        /// <summary>
        /// HtmlDecode turns the &amp;amp; separators of the handler query back into '&amp;'. With
        /// no matching img the result is "", so a later Send would request the site root.
        /// </summary>
        static string ImageUrl(string page)
        {
            return WebUtility.HtmlDecode(Regex.Match(page, "<img src=\"(bcwCacheData\\.axd\\?[^\"]*)\"").Groups[1].Value);
        }

        /// <summary>
        /// fields alternates names and values, and each pair overrides what the page already holds;
        /// an odd count runs past the end of the array.
        /// </summary>
        string Post(string page, params string[] fields)
        {
            NameValueCollection form = Form(page);
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            string reply;
            Assert.Equal(HttpStatusCode.OK, Send(site.Url + "Default.aspx", form, out reply));
            return reply;
        }

        /// <summary>
        /// The GET supplies a fresh page with its hidden state fields. Setting __EVENTTARGET to the
        /// list mimics an auto-postback dropdown, so the server handles the type change.
        /// </summary>
        string ChooseType(string type)
        {
            string page;
            Assert.Equal(HttpStatusCode.OK, Send(site.Url + "Default.aspx", null, out page));
            return Post(page, "listBarcodeType", type, "__EVENTTARGET", "listBarcodeType");
        }

        [Fact]
        public void TypeChangeAndGenerateWithBadCodeText()
        {
            string page = ChooseType("EAN13");
            Assert.StartsWith("EAN-13", Span(page, "lblNotes1"));
            string src = ImageUrl(page), body;
            // The trailing '&' pins p01 to exactly this type name rather than a longer one
            // starting with it.
            Assert.Contains("p01=EAN13&", src);
            // The handler builds EAN13Graphics from the query; drawing ends at the trial mark, whose decryption throws.
            Assert.Equal(HttpStatusCode.InternalServerError, Send(site.Url + src, null, out body));
            Assert.Contains("CryptographicException", body);
            Assert.Contains("solroRio.BarcodeWriter.Web.CacheDataHandler.ProcessRequest", body);
            Assert.Contains("solroRio.BarcodeWriter.EAN13Graphics.DrawBars", body);

            // Posting cbGenerate with its caption stands for a click on the Generate button.
            page = Post(page, "tbxCodeText", "ABCDEFGHIJKL", "cbGenerate", "Generate");
            Assert.NotNull(Span(page, "lblCodeTextError"));
            Assert.Null(Span(page, "lblSuppTextError"));
            // Invalid data renders nothing, and the handler then writes no image.
            Assert.Equal(HttpStatusCode.OK, Send(site.Url + ImageUrl(page), null, out body));
            Assert.Equal("", body);
        }

        [Fact]
        public void EveryTypeShowsNotesAndValidSampleText()
        {
            string first;
            Send(site.Url + "Default.aspx", null, out first);
            string list = Regex.Match(first, "<select name=\"listBarcodeType\".*?</select>", RegexOptions.Singleline).Value;
            MatchCollection types = Regex.Matches(list, "value=\"([^\"]*)\"");
            // 17 is the number of barcode types the list offers; each is then chosen in turn.
            Assert.Equal(17, types.Count);
            foreach (Match t in types)
            {
                string type = t.Groups[1].Value;
                string page = ChooseType(type);
                Assert.False(string.IsNullOrEmpty(Span(page, "lblNotes1")), type);
                Assert.False(string.IsNullOrEmpty(Form(page)["tbxCodeText"]), type);
                // A null check inside Assert.True is used instead of Assert.Null so the type name
                // can be passed as the failure message.
                Assert.True(Span(page, "lblCodeTextError") == null, type);
                Assert.Contains("p01=" + type + "&", ImageUrl(page));
            }
        }

        // "A>" is "QQA+AA==" in base64: the handler must read the '+' back, reach Code128's bars and stop at the trial mark.
        [Fact]
        public void CodeTextWithPlusInBase64ReachesTheBarcode()
        {
            string page = Post(ChooseType("Code128"), "tbxCodeText", "A>", "cbGenerate", "Generate"), body;
            Assert.Equal(HttpStatusCode.InternalServerError, Send(site.Url + ImageUrl(page), null, out body));
            Assert.Contains("CryptographicException", body);
            Assert.Contains("solroRio.BarcodeWriter.Code128Graphics.DrawBars", body);
        }

        [Theory]
        [InlineData("EAN13", "Supplement_2_Digit", "123", true)]
        [InlineData("UPCA", "Supplement_5_Digit", "12345", false)]
        [InlineData("Code39", "Supplement_2_Digit", "1", false)]
        public void SupplementTextIsCheckedForUpcFamily(string type, string supplement, string text, bool error)
        {
            // Code39 has no supplement check, so even a one-digit text yields no supplement error
            // label.
            string page = Post(ChooseType(type), "listUPCSupplement", supplement, "tbxUPCSupplementText", text, "cbGenerate", "Generate");
            Assert.Equal(error, Span(page, "lblSuppTextError") != null);
        }
    }
}
