using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace solroRio.DataReports.HTMLExport
{
    /// <summary>
    /// Exports report pages to HTML: each page a box of its size, each control placed where it stands on it.
    /// </summary>
    public class HTMLDocument
    {
        public HTMLDocument()
        {
            CharSet = HtmlCharacterSet.Unicode;
        }

        /// <summary>The page's title (the head's title element).</summary>
        public string Title { get; set; }

        /// <summary>Unicode writes UTF-8 and declares it; UserDefined declares nothing and writes ASCII with numeric references.</summary>
        public HtmlCharacterSet CharSet { get; set; }

        /// <summary>White space round each page's printed area, in inches; the report's own margins when null.</summary>
        public Margins Margins { get; set; }

        /// <summary>Writes the body's content only: no html, head or body elements.</summary>
        public bool HtmlFragment { get; set; }

        /// <summary>Puts the style block at the start of the body instead of in the head, so the body's HTML carries it.</summary>
        public bool DefaultStyleAfterBodyTag { get; set; }

        /// <summary>Markup (a script element) written into the head, or at the fragment's start.</summary>
        public string BeginScriptBlock { get; set; }

        /// <summary>
        /// Writes pages fromPage..toPage to the file. Pictures go as PNG files into the folder "name_files" beside
        /// it. With multiPage each page has a file of its own: the first page the file named, page n "name_n.html".
        /// </summary>
        public void Export(string fileName, Document document, int fromPage, int toPage, bool multiPage)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
            string name = Path.GetFileNameWithoutExtension(fileName);
            FileImageSource images = new FileImageSource(folder, name + "_files");
            if (!multiPage)
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    Export(stream, document, images, fromPage, toPage, false);
                return;
            }
            for (int page = Math.Max(fromPage, 1); page <= Math.Min(toPage, (int)document.MaxPages); page++)
            {
                string pageFile = page == Math.Max(fromPage, 1) ? fileName : Path.Combine(folder, name + "_" + page + Path.GetExtension(fileName));
                using (FileStream stream = new FileStream(pageFile, FileMode.Create, FileAccess.Write))
                    Export(stream, document, images, page, page, false);
            }
        }

        /// <summary>
        /// Writes pages fromPage..toPage to the stream as one HTML text, asking the image source for the URL of
        /// each picture. A stream holds one text, so multiPage has no effect here.
        /// </summary>
        public void Export(Stream stream, Document document, ImageSource imageSource, int fromPage, int toPage, bool multiPage)
        {
            bool unicode = CharSet == HtmlCharacterSet.Unicode;
            StringBuilder html = new StringBuilder();
            if (!HtmlFragment)
            {
                html.Append("<!DOCTYPE html>\r\n<html><head>");
                if (unicode)
                    html.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />");
                html.Append("<title>").Append(HtmlPageWriter.Encode(Title, unicode)).Append("</title>\r\n");
                if (!DefaultStyleAfterBodyTag)
                    html.Append(HtmlPageWriter.Style).Append("\r\n");
                if (!string.IsNullOrEmpty(BeginScriptBlock))
                    html.Append(BeginScriptBlock).Append("\r\n");
                html.Append("</head><body style=\"margin:0;padding:12px 0;background:#eee\">\r\n");
                if (DefaultStyleAfterBodyTag)
                    html.Append(HtmlPageWriter.Style).Append("\r\n");
            }
            else
            {
                if (!string.IsNullOrEmpty(BeginScriptBlock))
                    html.Append(BeginScriptBlock).Append("\r\n");
                html.Append(HtmlPageWriter.Style).Append("\r\n");
            }
            new HtmlPageWriter(html, imageSource, unicode, Margins).Write(document, fromPage, toPage);
            if (!HtmlFragment)
                html.Append("</body></html>\r\n");
            Encoding encoding = unicode ? (Encoding)new UTF8Encoding(false) : Encoding.ASCII;
            byte[] bytes = encoding.GetBytes(html.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Saves each distinct picture once as a PNG file in a folder beside the HTML file.</summary>
        private class FileImageSource : ImageSource
        {
            private readonly string folder;
            private readonly string folderName;
            private readonly Dictionary<string, string> saved = new Dictionary<string, string>();

            internal FileImageSource(string parent, string folderName)
            {
                this.folder = Path.Combine(parent, folderName);
                this.folderName = folderName;
            }

            public override string GetSource(Image image)
            {
                byte[] bytes = SaveToArray(image);
                string key;
                using (SHA1 sha = SHA1.Create())
                    key = Convert.ToBase64String(sha.ComputeHash(bytes));
                string url;
                if (!saved.TryGetValue(key, out url))
                {
                    string file = "image" + (saved.Count + 1) + ".png";
                    Directory.CreateDirectory(folder);
                    File.WriteAllBytes(Path.Combine(folder, file), bytes);
                    url = Uri.EscapeDataString(folderName) + "/" + file;
                    saved.Add(key, url);
                }
                return HtmlPageWriter.Encode(url, false);
            }
        }
    }
}
