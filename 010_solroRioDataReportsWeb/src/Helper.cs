/*
 * Supporting code for the report viewer. FontInfoLoader turns Font/FontInfo.xml under a bin
 * directory into a FontFileInfos list for PDF font embedding. It caches the list in the ASP.NET
 * cache per directory with a ten-minute sliding expiry. ViewerUtilities gathers static helpers: a
 * reversible percent-escaping of a fixed character set, bin directory setup, URL and path
 * resolution, embedded-resource access, string and integer checks, and writing a MemoryStream to
 * disk.
 */
using System;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Caching;
using System.Text;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Drawing;
using System.Drawing.Imaging;
using solroRio.DataReports.PDFExport;
using solroRio.DataReports.HTMLExport;

namespace solroRio.DataReports.Web
{
    internal class FontInfoLoader
    {
        #region Internal

        /// <summary>
        /// The lock is held for the whole lookup and load, so concurrent first calls for one
        /// directory read the XML only once.
        /// </summary>
        static object _lockGetFontFileInfo = new object();
        static string _resource_FontInfo = "FontInfo.xml";

        /// <summary>
        /// The key comes from the hash of the lower-cased path, so directories differing only in
        /// case share one entry. The key is "drFI" followed by a possibly negative number.
        /// </summary>
        static string _getKeyForFontFileInfo(string directory)
        {
            return string.Format("drFI{0}", directory.ToLower().GetHashCode());
        }
        internal static FontFileInfos LoadFontInfos(HttpContext context, string binAppDirectory)
        {
            lock (_lockGetFontFileInfo)
            {
                if (ViewerUtilities.IsEmptyString(binAppDirectory))
                    return null;

                string key = _getKeyForFontFileInfo(binAppDirectory);
                object items = context.Cache[key];
                if (items != null)
                    return (FontFileInfos)items;

                // binAppDirectory must end with a separator, for example "C:\site\bin\" becomes
                // "C:\site\bin\Font/FontInfo.xml" ('/' separates on Windows and elsewhere). When the file
                // is absent, nothing is cached, so each call checks again.
                string file = binAppDirectory + "Font/";
                if (!File.Exists(file + _resource_FontInfo))
                    return null;

                #region Load Font info
                
                file += _resource_FontInfo;
                FontFileInfos fInfos = new FontFileInfos();
                XmlDocument doc = new XmlDocument();
                // With no resolver, DTDs or external entities referenced by the file are not
                // fetched.
                doc.XmlResolver = null;
                doc.Load(file);
                // Expected shape: a root element holding <Font Name="..."> elements, each with
                // child elements carrying Style and FileName attributes. Elements with other names
                // or empty attributes are skipped.
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    if (node.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        XmlElement element = (XmlElement)node;
                        if (element.Name == "Font")
                        {
                            string fontName = element.GetAttribute("Name");
                            if (!ViewerUtilities.IsEmptyString(fontName))
                            {
                                // A font is added as soon as it has a name, even if none of its
                                // style children turns out valid.
                                FontFileInfo info = new FontFileInfo(fontName);
                                fInfos.Add(info);

                                //Styles
                                foreach (XmlNode sNode in element.ChildNodes)
                                {
                                    if (sNode.NodeType == System.Xml.XmlNodeType.Element)
                                    {
                                        XmlElement styleEle = (XmlElement)sNode;
                                        string style = styleEle.GetAttribute("Style");
                                        if (!ViewerUtilities.IsEmptyString(style))
                                        {
                                            string fileName = styleEle.GetAttribute("FileName");
                                            if (!ViewerUtilities.IsEmptyString(fileName))
                                            {

                                                // Style names are matched exactly. Unknown styles
                                                // are ignored, and a repeated style keeps the last
                                                // file name.
                                                if (style.Equals("Regular")) { info.Regular = fileName; }
                                                else if (style.Equals("Bold")) { info.Bold = fileName; }
                                                else if (style.Equals("Italic")) { info.Italic = fileName; }
                                                else if (style.Equals("BoldItalic")) { info.BoldItalic = fileName; }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // DateTime.MaxValue equals Cache.NoAbsoluteExpiration, so only the ten-minute
                // sliding window applies. NotRemovable guards against eviction under memory
                // pressure, not against expiry.
                context.Cache.Insert(key, fInfos, null, DateTime.MaxValue, TimeSpan.FromMinutes(10), CacheItemPriority.NotRemovable, null);
                return fInfos;

                #endregion
            }
        }
        #endregion
    }

    internal class ViewerUtilities
    {
        #region Const String
        /// <summary>
        /// The characters the escape pair below handles. EncryptedBytes holds their ASCII codes at
        /// the same indices, and '%' must stay first for the round trip to work.
        /// </summary>
        static char[] EncryptedChars = new char[] { '%', '<', '>', '!', '"', '#', '$', '&', '\'', '(', ')', ',', ':', ';', '=', '?', '[', '\\', ']', '^', '`', '{', '|', '}', '~', '+' }; 
        static byte[] EncryptedBytes = System.Text.Encoding.ASCII.GetBytes(EncryptedChars);
        static readonly string _cacheDataHandler = "solroRio.DataReports.Web.Resources.";
        #endregion

        #region Public
        /// <summary>
        /// Reverses UrlEncode by replacing each lowercase "%xx" with its character, walking the
        /// table backwards so that "%25" becomes '%' last. Example: "%253c" passes the '&lt;' step
        /// unchanged because it contains no "%3c", then becomes "%3c". Decoding '%' first would
        /// wrongly have produced "&lt;". Uppercase escapes such as "%3C" are left alone.
        /// </summary>
        internal static string UrlDecode(string key)
        {
            if (key != null && key.Length > 0)
            {
                for (int i = EncryptedBytes.Length - 1; i >= 0; i--)
                {
                    key = key.Replace("%" + EncryptedBytes[i].ToString("x"), EncryptedChars[i].ToString());
                }
            }
            return key;
        }

        /// <summary>
        /// Replaces each listed character with '%' and its lowercase hex code. '%' goes first so
        /// that escapes added later are not escaped again. Example: "a&lt;b%" becomes "a&lt;b%25",
        /// then "a%3cb%25".
        /// </summary>
        internal static string UrlEncode(string key)
        {
            if (key != null && key.Length > 0)
            {
                for (int i = 0; i < EncryptedBytes.Length; i++)
                {
                    key = key.Replace(EncryptedChars[i].ToString(), "%" + EncryptedBytes[i].ToString("x"));
                }
            }
            return key;
        }

        /// <summary>
        /// Sets Document.ApplicationBinDirectory to the physical ~/bin path when it is null or
        /// shorter than four characters. Errors are swallowed, so a request never fails here.
        /// </summary>
        internal static void InitBinDirectory(HttpContext context)
        {
            try
            {
                string binDir = Document.ApplicationBinDirectory;
                if (context == null || context.Request == null) { return; }
                if (binDir == null || binDir.Length < 4)
                {
                    Document.ApplicationBinDirectory = context.Request.MapPath("~/bin");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Expands "~/" against the application path: "~/img" gives "/app/img" under "/app", or
        /// "/img" at the root. It appends "/" for directories. When AbsoluteOrVirtual is true, it
        /// maps the result to a physical path unless it is a file, http or https URL or already
        /// contains a backslash. Without a current HttpContext the input comes back unchanged.
        /// </summary>
        internal static string ResolveUrl(string itemPath, bool isDirectory, bool AbsoluteOrVirtual)
        {
            if (Helper.IsNullString(itemPath))
                return itemPath;

            if (HttpContext.Current != null)
            {
                if (isDirectory && !itemPath.EndsWith("/"))
                {
                    itemPath += "/";
                }

                if (itemPath.StartsWith("~/"))
                {
                    itemPath = itemPath.Substring(1);
                    string appPath = HttpContext.Current.Request.ApplicationPath;
                    if (appPath != "/")
                    {
                        itemPath = appPath + itemPath;
                    }
                }

                if (AbsoluteOrVirtual
                    && !itemPath.StartsWith("file://")
                    && !itemPath.StartsWith("http://")
                    && !itemPath.StartsWith("https://")
                    && itemPath.IndexOf("\\") == -1)
                {
                    itemPath = HttpContext.Current.Server.MapPath(itemPath);
                }
            }

            return itemPath;
        }

        internal static Stream GetResourceStream(string name)
        {
            // Resource names get the fixed "solroRio.DataReports.Web.Resources." prefix, and an
            // unknown name gives null.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(_cacheDataHandler + name);
        }

        internal static string ReadResourceText(string name)
        {
            // For an unknown name the null stream reaches the StreamReader constructor, which
            // throws ArgumentNullException.
            using (StreamReader r = new StreamReader(GetResourceStream(name)))
            {
                return r.ReadToEnd();
            }
        }

        internal static string GetPageName(HttpRequest req)
        {
            // Takes the last segment of the executing path, e.g. "/app/reports/Viewer.aspx" gives
            // "Viewer.aspx".
            string[] files = req.CurrentExecutionFilePath.Split('/');
            return files[files.Length - 1];
        }
          
        internal static bool IsEmptyString(string str)
        {
            if (str == null || str.Length == 0)
                return true;
            
            return false;
        }

        /// <summary>
        /// Returns false with -1 on null, non-numeric or overflowing input. A literal "-1" gives
        /// the same value but returns true.
        /// </summary>
        internal static bool TryParseInt(string str, out int integer)
        {
            integer = -1;
            try
            {
                integer = Int32.Parse(str);
                return true;
            }
            catch 
            {
                integer = -1;
            }

            return false;
        }
        
        /// <summary>
        /// Writes the whole stream to file, replacing any existing file, since ToArray copies every
        /// byte regardless of position. A null or empty stream or an empty path does nothing. A
        /// failed permission demand or an I/O error propagates after the file stream is closed.
        /// </summary>
        internal static void SaveStreamToFile(ref MemoryStream ms, string file)
        {
            if (ms == null || ms.Length == 0 || IsEmptyString(file))
                return;

            FileStream fs = null;
            try
            {
                FileIOPermission f = new FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.NoAccess, file);
                f.Demand();

                fs = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None);
                fs.Seek(0, System.IO.SeekOrigin.Begin);
                byte[] buffer = ms.ToArray();
                fs.Write(buffer, 0, buffer.Length);
                fs.Flush();
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
        }
        #endregion

 
    }
}
