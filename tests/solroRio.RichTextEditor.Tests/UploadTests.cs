/*
 * Checks the upload dialog served by a separate host process. Site builds a site folder next to
 * the test binaries, writes an extra page, starts the host on a free loopback port and blocks
 * until the host reports it is listening. xUnit creates one Site for the whole UploadTests class
 * and disposes it once, which kills the host. Each test fetches the dialog, posts it back as a
 * multipart form, then reads the message span and the Close button's script from the returned HTML
 * and checks the uploads folder on disk.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace solroRio.RichTextEditor.Tests
{
    /// <summary>Starts the 009 example through WebHost on a free loopback port, as the README does.</summary>
    public class Site : IDisposable
    {
        /// <summary>
        /// The host process, started in the constructor and killed in Dispose.
        /// </summary>
        readonly Process host;
        public readonly string Url;
        public readonly string Uploads;

        public Site()
        {
            // The base directory is the test output folder; the site gets its own bin folder
            // holding a copy of the library, and the copy overwrites any copy left by an earlier
            // run.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string site = Path.Combine(dir, "site");
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            File.Copy(Path.Combine(dir, "solroRio.RichTextEditor.dll"), Path.Combine(site, "bin", "solroRio.RichTextEditor.dll"), true);
            Uploads = Path.Combine(site, "uploads");
            // The uploads folder is emptied once per fixture, so names such as notes.txt are free
            // when the tests start.
            if (Directory.Exists(Uploads))
                Directory.Delete(Uploads, true);
            // A page that reports FileUpload.OnUpload in a response header.
            File.WriteAllText(Path.Combine(site, "UploadEvent.aspx"), "<%@ Page Language=\"C#\" %>\n"
                + "<script runat=\"server\">void Page_Load(object sender, EventArgs e) { FileUpload1.OnUpload += delegate { Response.AppendHeader(\"X-OnUpload\", \"raised\"); }; }</script>\n"
                + "<form id=\"Form1\" runat=\"server\"><rte:FileUpload ID=\"FileUpload1\" runat=\"server\" /></form>");
            // Port 0 lets the system pick an unused port; the listener is stopped again so the
            // host can bind that port itself.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            // The host gets the path of WebHost.exe, the port and the site folder, with both paths
            // quoted so spaces do not split them. Standard output is redirected so the next line
            // can wait for the ready message.
            host = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "WebHost.exe") + "\" " + port + " \"" + site + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            // WebHost writes its first line once it listens.
            Assert.StartsWith("Serving", host.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            // WaitForExit after Kill makes sure the process is gone before the fixture is
            // finished.
            host.Kill();
            host.WaitForExit();
        }
    }

    /// <summary>
    /// IClassFixture gives every test in this class the same Site instance, and so the same host
    /// and uploads folder.
    /// </summary>
    public class UploadTests : IClassFixture<Site>
    {
        // What the opener page gives the dialog.
        const string Query = "?FilePath=~/uploads/&onUpload=opener.rteUploaded&onCancel=opener.rteCancelled&ClientFolder=~/RichTextEditor_Client/";
        readonly Site site;

        public UploadTests(Site site)
        {
            this.site = site;
        }

        static string Get(string url)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                return client.DownloadString(url);
        }

        /// <summary>Posts the dialog as a browser does: its hidden fields, the file part and the Upload button.</summary>
        static string Upload(string url, string fileName, byte[] content, out WebHeaderCollection headers)
        {
            // The dialog is fetched first so that its hidden inputs can be posted back unchanged.
            string page = Get(url);
            string boundary = "----solroRioTest" + Guid.NewGuid().ToString("N");
            MemoryStream body = new MemoryStream();
            Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
            // This pattern matches hidden inputs written with type before name.
            foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + m.Groups[1].Value + "\"\r\n\r\n" + WebUtility.HtmlDecode(m.Groups[2].Value) + "\r\n");
            // This pattern matches the control's own inputs, which are written with name first and
            // may have no value; an unmatched value group gives an empty string.
            foreach (Match m in Regex.Matches(page, "<input name=\"(FileUpload1\\$[^\"]*)\" id=\"[^\"]*\" type=\"hidden\"(?: value=\"([^\"]*)\")?"))
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + m.Groups[1].Value + "\"\r\n\r\n" + WebUtility.HtmlDecode(m.Groups[2].Value) + "\r\n");
            // With an empty fileName the part still goes out, with filename="" and no bytes, as a
            // browser sends it when no file is chosen.
            write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"FileUpload1$InputFile\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            body.Write(content, 0, content.Length);
            // The leading CRLF ends the file bytes, and the boundary followed by "--" closes the
            // body.
            write("\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"FileUpload1$cbUpload\"\r\n\r\nUpload\r\n--" + boundary + "--\r\n");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            // WriteTo copies the whole MemoryStream whatever its current position.
            using (Stream s = request.GetRequestStream())
                body.WriteTo(s);
            // GetResponse throws on an error status, so a failing page fails the test here. The
            // headers are kept before the response is disposed.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                headers = response.Headers;
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The same post as above, with the response headers thrown away.
        /// </summary>
        static string Upload(string url, string fileName, byte[] content)
        {
            WebHeaderCollection headers;
            return Upload(url, fileName, content, out headers);
        }

        static string Message(string page)
        {
            // If the span is missing, the failed match gives an empty string, not null.
            return WebUtility.HtmlDecode(Regex.Match(page, "<span id=\"FileUpload1_MsgBox\"[^>]*>([^<]*)</span>").Groups[1].Value);
        }

        static string CloseScript(string page)
        {
            // Null means there is no Close button; the tests read that as nothing being saved.
            Match m = Regex.Match(page, "<button id=\"FileUpload1_cbClose\"[^>]*onclick=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        [Theory]
        [InlineData("de-DE", "Datei zum Hochladen wählen", "Hochladen", "Abbrechen")]
        [InlineData("fr-FR", "Select file to upload", "Upload", "Cancel")]
        public void DialogShowsFileInputAndButtonsInTheLanguageFile(string culture, string prompt, string upload, string cancel)
        {
            // de-DE finds Languages/de.xml through its neutral culture; fr-FR has no file and takes en.xml.
            string page;
            // The client is kept open so its response headers can be read after the download.
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                page = client.DownloadString(site.Url + "Upload.aspx" + Query + "&CultureName=" + culture);
                // A browser reads the UTF-8 texts right only when the answer names its character set.
                Assert.Equal("text/html; charset=utf-8", client.ResponseHeaders["Content-Type"]);
            }
            Assert.Matches("<input name=\"FileUpload1\\$InputFile\" id=\"FileUpload1_InputFile\" type=\"file\"", page);
            Assert.Contains("enctype=\"multipart/form-data\"", page);
            Assert.Equal(prompt, Message(page));
            Assert.Matches("<input type=\"submit\" name=\"FileUpload1\\$cbUpload\" value=\"" + upload + "\"", page);
            Assert.Contains("<button id=\"FileUpload1_cbCancel\" class=\"rteDlgButtons\" onclick=\"opener.rteCancelled(window)\">" + cancel + "</button>", page);
            // The style block of the embedded uploadstyle.html.
            Assert.Contains(".rteDlgButtons {", page);
        }

        [Fact]
        public void ButtonsShowTheirEnglishTextsWithoutALanguageFile()
        {
            // No ClientFolder: no language file is looked for.
            string url = site.Url + "Upload.aspx?FilePath=~/uploads/&onUpload=opener.rteUploaded&onCancel=opener.rteCancelled&CultureName=de-DE";
            string page = Get(url);
            Assert.Matches("<input type=\"submit\" name=\"FileUpload1\\$cbUpload\" value=\"Upload\"", page);
            Assert.Matches("<button id=\"FileUpload1_cbCancel\"[^>]*>Cancel</button>", page);
            page = Upload(url, "nolanguage.txt", Encoding.ASCII.GetBytes("x"));
            Assert.Matches("<button id=\"FileUpload1_cbClose\"[^>]*>Close</button>", page);
        }

        [Fact]
        public void UploadSavesUnderAUniqueNameAndCloseHandsTheUrlToTheOpener()
        {
            // Two uploads under the same name: "first" keeps notes.txt, and "second" goes to
            // notes1.txt with the opener given the new URL.
            string url = site.Url + "Upload.aspx" + Query + "&CultureName=en";
            string page = Upload(url, "notes.txt", Encoding.ASCII.GetBytes("first"));
            Assert.Equal("File Upload Completed", Message(page));
            Assert.Equal("opener.rteUploaded('/uploads/notes.txt',window)", CloseScript(page));
            Assert.Equal("first", File.ReadAllText(Path.Combine(site.Uploads, "notes.txt")));

            page = Upload(url, "notes.txt", Encoding.ASCII.GetBytes("second"));
            Assert.Equal("opener.rteUploaded('/uploads/notes1.txt',window)", CloseScript(page));
            Assert.Equal("first", File.ReadAllText(Path.Combine(site.Uploads, "notes.txt")));
            Assert.Equal("second", File.ReadAllText(Path.Combine(site.Uploads, "notes1.txt")));
            // The opener's link to the file is served.
            Assert.Equal("second", Get(site.Url + "uploads/notes1.txt"));
        }

        [Fact]
        public void FileOverFileSizeIsRefused()
        {
            // FileSize is 100000 bytes by default.
            string page = Upload(site.Url + "Upload.aspx" + Query + "&CultureName=en", "big.bin", new byte[100001]);
            Assert.Equal("File is too big", Message(page));
            Assert.Null(CloseScript(page));
            Assert.False(File.Exists(Path.Combine(site.Uploads, "big.bin")));
        }

        [Fact]
        public void ServerPageIsNotStored()
        {
            string page = Upload(site.Url + "Upload.aspx" + Query + "&CultureName=en", "page.aspx", Encoding.ASCII.GetBytes("x"));
            Assert.Equal("Upload error", Message(page));
            Assert.Null(CloseScript(page));
            Assert.False(File.Exists(Path.Combine(site.Uploads, "page.aspx")));
        }

        [Fact]
        public void FolderOutsideTheUploadFolderIsRefused()
        {
            // This path resolves to site/bin/elsewhere.txt, the folder named by the altered
            // FilePath. It is deleted first, so the final check only passes if the upload did not
            // write it.
            string stray = Path.Combine(site.Uploads, "..", "bin", "elsewhere.txt");
            File.Delete(stray);
            string page = Upload(site.Url + "Upload.aspx" + Query.Replace("~/uploads/", "~/bin/") + "&CultureName=en", "elsewhere.txt", Encoding.ASCII.GetBytes("x"));
            Assert.Equal("Upload error", Message(page));
            Assert.False(File.Exists(stray));
        }

        [Fact]
        public void NoFileChosenSavesNothing()
        {
            // The folder may not exist yet if no earlier test has saved a file, so it is created
            // before the entries are counted.
            Directory.CreateDirectory(site.Uploads);
            // Counting every entry before and after the post shows that nothing at all was added.
            int files = Directory.GetFileSystemEntries(site.Uploads).Length;
            // A browser posts an empty part without a file name.
            string page = Upload(site.Url + "Upload.aspx" + Query + "&CultureName=en", "", new byte[0]);
            Assert.Equal("Select file to upload", Message(page));
            Assert.Null(CloseScript(page));
            Assert.Equal(files, Directory.GetFileSystemEntries(site.Uploads).Length);
        }

        [Fact]
        public void OnUploadIsRaisedOnlyForASavedFile()
        {
            // The page written by the fixture, which sets the X-OnUpload header when the event
            // fires. It is opened without a CultureName.
            string url = site.Url + "UploadEvent.aspx" + Query;
            WebHeaderCollection headers;
            Upload(url, "event.txt", Encoding.ASCII.GetBytes("x"), out headers);
            Assert.Equal("raised", headers["X-OnUpload"]);
            // The oversized file is refused, so the event must not fire and the header is absent,
            // which the indexer reports as null.
            Upload(url, "event.bin", new byte[100001], out headers);
            Assert.Null(headers["X-OnUpload"]);
        }
    }
}
