/*
 * Builds an MHT message: the pages are first rendered to UTF-8 HTML in memory by HTMLDocument,
 * with an image source that keeps each distinct picture as a PNG part and answers with a cid: URL.
 * The message then carries the headers, the HTML part, each image part in the order first used and
 * the closing boundary, all bodies base64, so the whole text can be written as ASCII.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace solroRio.DataReports.HTMLExport
{
    /// <summary>
    /// Exports report pages as one MHT file (MIME multipart/related, RFC 2557): the HTML of the pages, then each
    /// picture as a PNG part that the HTML names by its Content-ID (cid: URLs).
    /// </summary>
    public class MhtExporter
    {
        /// <summary>White space round each page's printed area, in inches; the report's own margins when null.</summary>
        public Margins Margins { get; set; }

        public void Export(Stream stream, Document document, string name, int fromPage, int toPage)
        {
            PartImageSource images = new PartImageSource();
            MemoryStream html = new MemoryStream();
            // Rendering must come first: the image parts exist only after the HTML has asked for
            // them.
            new HTMLDocument { Title = name, Margins = Margins, CharSet = HtmlCharacterSet.Unicode }.Export(html, document, images, fromPage, toPage, false);

            // Made of hyphens, '=', '_' and hex digits, a run that no base64 line can contain, so
            // the boundary never appears inside a part.
            string boundary = "----=_NextPart_" + Guid.NewGuid().ToString("N");
            StringBuilder mime = new StringBuilder();
            mime.Append("MIME-Version: 1.0\r\n");
            mime.Append("Subject: ").Append(HeaderText(name)).Append("\r\n");
            mime.Append("Content-Type: multipart/related; type=\"text/html\"; boundary=\"").Append(boundary).Append("\"\r\n\r\n");
            mime.Append("This is a multi-part message in MIME format.\r\n");
            // The root HTML part comes first and has no Content-ID; a null name gives
            // "report.htm".
            AppendPart(mime, boundary, "text/html; charset=\"utf-8\"", null, (name ?? "report") + ".htm", html.ToArray());
            foreach (KeyValuePair<string, byte[]> image in images.Parts)
                AppendPart(mime, boundary, "image/png", image.Key, image.Key, image.Value);
            mime.Append("\r\n--").Append(boundary).Append("--\r\n");
            // ASCII holds because every body is base64, the subject goes through HeaderText and
            // the location is URI-escaped.
            byte[] bytes = Encoding.ASCII.GetBytes(mime.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        private static void AppendPart(StringBuilder mime, string boundary, string contentType, string contentId, string location, byte[] data)
        {
            mime.Append("\r\n--").Append(boundary).Append("\r\n");
            mime.Append("Content-Type: ").Append(contentType).Append("\r\n");
            mime.Append("Content-Transfer-Encoding: base64\r\n");
            if (contentId != null)
                mime.Append("Content-ID: <").Append(contentId).Append(">\r\n");
            mime.Append("Content-Location: ").Append(Uri.EscapeUriString(location)).Append("\r\n\r\n");
            // InsertLineBreaks wraps base64 at 76 characters, within MIME's line length limit.
            mime.Append(Convert.ToBase64String(data, Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");
        }

        // A header holds ASCII only: other names go as an RFC 2047 encoded word.
        private static string HeaderText(string text)
        {
            // CR and LF become spaces so the name cannot start a new header line.
            text = (text ?? string.Empty).Replace("\r", " ").Replace("\n", " ");
            foreach (char c in text)
            {
                if (c > 126)
                    return "=?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + "?=";
            }
            return text;
        }

        /// <summary>Keeps each distinct picture once as a PNG part.</summary>
        private class PartImageSource : ImageSource
        {
            internal readonly List<KeyValuePair<string, byte[]>> Parts = new List<KeyValuePair<string, byte[]>>();
            private readonly Dictionary<string, string> ids = new Dictionary<string, string>();

            public override string GetSource(Image image)
            {
                // Keyed by a hash of the PNG bytes, so pictures that encode to the same bytes
                // share one part.
                byte[] bytes = SaveToArray(image);
                string hash;
                using (SHA1 sha = SHA1.Create())
                    hash = Convert.ToBase64String(sha.ComputeHash(bytes));
                string id;
                if (!ids.TryGetValue(hash, out id))
                {
                    // Ids run image1.png, image2.png and so on in the order pictures are first
                    // seen.
                    id = "image" + (Parts.Count + 1) + ".png";
                    ids.Add(hash, id);
                    Parts.Add(new KeyValuePair<string, byte[]>(id, bytes));
                }
                // The id holds only letters, digits and a dot, so the URL needs no HTML escaping.
                return "cid:" + id;
            }
        }
    }
}
