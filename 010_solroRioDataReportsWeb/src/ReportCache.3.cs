/*
 * Holds three web helpers. ReportCache keeps report objects in the ASP.NET Cache under generated
 * keys with a sliding expiration, and Register puts one shared instance into application state.
 * FontInfoCache reads a FontInfo.xml file mapping font names and styles to file names, and caches
 * the result per base path. WebHelper gathers static utilities: percent-escaping a fixed set of
 * characters, resolving application-relative paths, reading embedded resources, parsing integers,
 * writing a memory stream to a file and setting the application bin directory.
 */
using solroRio.DataReports.PDFExport;
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.Xml;
namespace solroRio.DataReports.Web
{
    internal class ReportCache
    {
        private Cache _cache;
        /// <summary>
        /// Given to the ASP.NET Cache for every report inserted by Add.
        /// </summary>
        private TimeSpan _slidingExpiration;
        private TimeSpan _timeout;
        /// <summary>
        /// Supplies the random part of each generated key.
        /// </summary>
        private RandomNumberGenerator _random;
        internal static readonly string ApplicationKey;
        static ReportCache()
        {
            // Key under which Register keeps the shared instance in HttpApplicationState.
            ReportCache.ApplicationKey = "drCacheReport";
        }
        internal ReportCache(Cache reportCache, TimeSpan slidingExpiration, TimeSpan timeout)
        {
            if (reportCache == null)
            {
                throw new ArgumentNullException("reportCache");
            }
            this._cache = reportCache;
            this._slidingExpiration = slidingExpiration;
            this._timeout = timeout;
            this._random = RandomNumberGenerator.Create();
        }
        /// <summary>
        /// A null key gives null, but a non-null key with no entry, never added or already expired,
        /// throws ApplicationException; Contains lets a caller test first.
        /// </summary>
        internal jaldeRel GetReport(string key)
        {
            if (key != null)
            {
                CachedReport entry = (CachedReport)this._cache[key];
                if (entry == null)
                {
                    throw new ApplicationException("Report not cached");
                }
                return entry.Report;
            }
            return null;
        }
        /// <summary>
        /// Same lookup as GetReport, but returns the whole entry with its image table and export
        /// system.
        /// </summary>
        internal CachedReport GetEntry(string key)
        {
            if (key != null)
            {
                CachedReport entry = (CachedReport)this._cache[key];
                if (entry == null)
                {
                    throw new ApplicationException("Report not cached");
                }
                return entry;
            }
            return null;
        }
        internal bool Contains(string key)
        {
            if (key == null)
            {
                return false;
            }
            object entry = this._cache[key];
            if (entry == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The key joins the report's full type name, the current file time and a random number;
        /// for type "A.B", file time 1000 and random value 42 the key is "A.B100042".
        /// </summary>
        internal string Add(jaldeRel report, string option)
        {
            if (report == null)
            {
                throw new ArgumentNullException("jaldeRel");
            }
            StringBuilder keyBuilder = new StringBuilder();
            keyBuilder.Append(report.GetType().FullName);
            long fileTime = DateTime.Now.ToFileTime();
            keyBuilder.Append(fileTime.ToString());
            byte[] randomBytes = new byte[4];
            this._random.GetBytes(randomBytes);
            // Four random bytes are read as a uint and reduced modulo 2147483647 so the value fits
            // a non-negative int; 4294967295 becomes 1.
            int randomValue = (int)(BitConverter.ToUInt32(randomBytes, 0) % 2147483647u);
            keyBuilder.Append(randomValue.ToString());
            CachedReport entry = new CachedReport(report, keyBuilder.ToString(), option);
            // With no absolute expiration, each read through the ASP.NET Cache pushes the expiry
            // back by the sliding window. Normal priority lets the runtime drop the entry under
            // memory pressure, and OnReportRemoved is called whenever it leaves.
            this._cache.Insert(entry.Key, entry, null, System.Web.Caching.Cache.NoAbsoluteExpiration, this._slidingExpiration, System.Web.Caching.CacheItemPriority.Normal, new System.Web.Caching.CacheItemRemovedCallback(this.OnReportRemoved));
            return entry.Key;
        }
        internal static void Register(HttpContext context, TimeSpan slidingExpiration, TimeSpan timeout)
        {
            ReportCache reportCache = null;
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // Any exception while reading application state is treated as the instance being
            // absent.
            try
            {
                reportCache = (context.Application[ReportCache.ApplicationKey] as ReportCache);
            }
            catch (Exception)
            {
            }
            if (reportCache == null)
            {
                reportCache = new ReportCache(context.Cache, slidingExpiration, timeout);
                // The write is wrapped in Lock and UnLock so it does not interleave with other
                // application-state writers.
                context.Application.Lock();
                context.Application[ReportCache.ApplicationKey] = reportCache;
                context.Application.UnLock();
            }
        }
        /// <summary>
        /// Called by the ASP.NET Cache with the removed key, value and reason; it does nothing here
        /// and can be overridden.
        /// </summary>
        protected virtual void OnReportRemoved(string key, object value, CacheItemRemovedReason reason)
        {
        }
    }
    internal sealed class FontInfoCache
    {
        /// <summary>
        /// The whole lookup-and-load runs under this lock, so only one thread parses the file at a
        /// time.
        /// </summary>
        private static object _syncRoot = new object();
        private static string FontInfoFileName = "FontInfo.xml";
        public FontInfoCache()
        {
        }
        /// <summary>
        /// Lowercasing makes paths that differ only in case share one entry, so "C:\\App\\" and
        /// "c:\\app\\" map to the same key.
        /// </summary>
        private static string GetCacheKey(string path)
        {
            return string.Format("drFI{0}", path.ToLower().GetHashCode());
        }
        /// <summary>
        /// basePath has "Font\\" appended directly, so it is expected to end with a separator:
        /// "C:\\site\\" leads to "C:\\site\\Font\\FontInfo.xml". Null comes back for an empty path
        /// or a missing file, and that outcome is not cached, so the file is checked again on each
        /// call.
        /// </summary>
        internal static FontFileInfos GetFontInfos(HttpContext context, string basePath)
        {
            FontFileInfos result;
            lock (FontInfoCache._syncRoot)
            {
                if (WebHelper.IsNullOrEmpty(basePath))
                {
                    result = null;
                }
                else
                {
                    string cacheKey = FontInfoCache.GetCacheKey(basePath);
                    object cached = context.Cache[cacheKey];
                    if (cached != null)
                    {
                        result = (FontFileInfos)cached;
                    }
                    else
                    {
                        string filePath = basePath + "Font\\";
                        if (!File.Exists(filePath + FontInfoCache.FontInfoFileName))
                        {
                            result = null;
                        }
                        else
                        {
                            filePath += FontInfoCache.FontInfoFileName;
                            FontFileInfos fontInfos = new FontFileInfos();
                            XmlDocument document = new XmlDocument();
                            // With no resolver, loading fetches no external resources referenced
                            // by the document.
                            document.XmlResolver = null;
                            document.Load(filePath);
                            // Expected shape: the root's child Font elements carry a Name
                            // attribute, and each has child elements with Style and FileName
                            // attributes.
                            System.Xml.XmlNodeList fontNodes = document.DocumentElement.ChildNodes;
                            foreach (object obj in fontNodes)
                            {
                                XmlNode fontNode = (XmlNode)obj;
                                if (fontNode.NodeType == System.Xml.XmlNodeType.Element)
                                {
                                    XmlElement fontElement = (XmlElement)fontNode;
                                    if (fontElement.Name == "Font")
                                    {
                                        string fontName = fontElement.GetAttribute("Name");
                                        if (!WebHelper.IsNullOrEmpty(fontName))
                                        {
                                            // The font joins the collection before its styles are
                                            // read, so a Font element with no usable style still
                                            // appears with no file names.
                                            FontFileInfo fontInfo = new FontFileInfo(fontName);
                                            fontInfos.a277(fontInfo);
                                            System.Xml.XmlNodeList styleNodes = fontElement.ChildNodes;
                                            foreach (XmlNode styleNode in styleNodes)
                                            {
                                                if (styleNode.NodeType == System.Xml.XmlNodeType.Element)
                                                {
                                                    XmlElement styleElement = (XmlElement)styleNode;
                                                    string style = styleElement.GetAttribute("Style");
                                                    if (!WebHelper.IsNullOrEmpty(style))
                                                    {
                                                        string fileName = styleElement.GetAttribute("FileName");
                                                        if (!WebHelper.IsNullOrEmpty(fileName))
                                                        {
                                                            // Style names match case-sensitively; unknown styles
                                                            // are skipped, and a repeated style overwrites the
                                                            // earlier file name.
                                                            if (style.Equals("Regular"))
                                                            {
                                                                fontInfo.Regular = fileName;
                                                            }
                                                            else
                                                            {
                                                                if (style.Equals("Bold"))
                                                                {
                                                                    fontInfo.Bold = fileName;
                                                                }
                                                                else
                                                                {
                                                                    if (style.Equals("Italic"))
                                                                    {
                                                                        fontInfo.Italic = fileName;
                                                                    }
                                                                    else
                                                                    {
                                                                        if (style.Equals("BoldItalic"))
                                                                        {
                                                                            fontInfo.BoldItalic = fileName;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // DateTime.MaxValue equals Cache.NoAbsoluteExpiration, so only the
                            // ten-minute sliding window applies; NotRemovable keeps the entry from
                            // being evicted under memory pressure, though it still expires.
                            context.Cache.Insert(cacheKey, fontInfos, null, System.DateTime.MaxValue, TimeSpan.FromMinutes(10.0), System.Web.Caching.CacheItemPriority.NotRemovable, null);
                            result = fontInfos;
                        }
                    }
                }
            }
            return result;
        }
    }
    internal sealed class WebHelper
    {
        /// <summary>
        /// Parallel arrays: _escapedCodes[i] is the ASCII code of _escapedChars[i], and every code
        /// is written as two lowercase hex digits.
        /// </summary>
        private static char[] _escapedChars;
        private static byte[] _escapedCodes;
        private static string ResourcePrefix;
        static WebHelper()
        {
            WebHelper.ResourcePrefix = "solroRio.DataReports.Web.Resources.";
            WebHelper._escapedChars = new char[]
			{
				'%',
				'<',
				'>',
				'!',
				'"',
				'#',
				'$',
				'&',
				'\'',
				'(',
				')',
				',',
				':',
				';',
				'=',
				'?',
				'[',
				'\\',
				']',
				'^',
				'`',
				'{',
				'|',
				'}',
				'~',
				'+'
			};
            WebHelper._escapedCodes = Encoding.ASCII.GetBytes(WebHelper._escapedChars);
        }
        /// <summary>
        /// Decoding runs the table backwards so "%25" is turned back into '%' last; "%2526"
        /// therefore becomes "%26" and not '&amp;'. Only lowercase hex is matched, so "%3c" decodes
        /// to '&lt;' but "%3C" is left alone.
        /// </summary>
        internal static string Unescape(string text)
        {
            if (text != null && text.Length > 0)
            {
                for (int index = WebHelper._escapedCodes.Length - 1; index >= 0; index--)
                {
                    text = text.Replace("%" + WebHelper._escapedCodes[index].ToString("x"), WebHelper._escapedChars[index].ToString());
                }
            }
            return text;
        }
        /// <summary>
        /// '%' comes first in the table so the '%' signs added by later replacements are not
        /// escaped again; "50%&amp;" becomes "50%25&amp;" and then "50%25%26".
        /// </summary>
        internal static string Escape(string text)
        {
            if (text != null && text.Length > 0)
            {
                for (int index = 0; index < WebHelper._escapedCodes.Length; index++)
                {
                    text = text.Replace(WebHelper._escapedChars[index].ToString(), "%" + WebHelper._escapedCodes[index].ToString("x"));
                }
            }
            return text;
        }
        internal static string ResolvePath(string path, bool appendSlash, bool isPhysical)
        {
            // When Helper.IsNullString reports true the path is returned as is; outside an HTTP
            // request it also comes back unchanged.
            if (Helper.IsNullString(path))
            {
                return path;
            }
            if (HttpContext.Current != null)
            {
                // The slash is added before the "~/" test, so "~" with appendSlash becomes "~/"
                // and then resolves to the application root.
                if (appendSlash && !path.EndsWith("/"))
                {
                    path += "/";
                }
                // "~/reports/" in an application at "/site" becomes "/site/reports/"; at the root
                // application it becomes "/reports/".
                if (path.StartsWith("~/"))
                {
                    path = path.Substring(1);
                    string applicationPath = HttpContext.Current.Request.ApplicationPath;
                    if (applicationPath != "/")
                    {
                        path = applicationPath + path;
                    }
                }
                // Paths with a file, http or https scheme, or holding any backslash, are left as
                // they are and not mapped to the disk.
                if (isPhysical && !path.StartsWith("file://") && !path.StartsWith("http://") && !path.StartsWith("https://") && path.IndexOf("\\") == -1)
                {
                    path = HttpContext.Current.Server.MapPath(path);
                }
            }
            return path;
        }
        internal static Stream GetResourceStream(string resourceName)
        {
            // GetManifestResourceStream returns null when no resource has the prefixed name.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(WebHelper.ResourcePrefix + resourceName);
        }
        internal static string GetResourceString(string resourceName)
        {
            // A missing resource gives a null stream, and the StreamReader constructor then throws
            // ArgumentNullException.
            Stream stream = WebHelper.GetResourceStream(resourceName);
            string result;
            using (StreamReader reader = new StreamReader(stream))
            {
                result = reader.ReadToEnd();
            }
            return result;
        }
        /// <summary>
        /// Same result as PageNameHelper.GetPageName.
        /// </summary>
        internal static string GetPageName(HttpRequest request)
        {
            string filePath = request.CurrentExecutionFilePath;
            string[] parts = filePath.Split(new char[]
			{
				'/'
			});
            return parts[parts.Length - 1];
        }
        internal static bool IsNullOrEmpty(string s)
        {
            return s == null || s.Length == 0;
        }
        /// <summary>
        /// res is -1 on failure, which is also a valid parsed value, so only the return value tells
        /// success; any exception from int.Parse, null input included, counts as failure.
        /// </summary>
        internal static bool TryParseInt(string s, out int res)
        {
            res = -1;
            bool result;
            try
            {
                res = int.Parse(s);
                result = true;
            }
            catch
            {
                res = -1;
                result = false;
            }
            return result;
        }
        internal static void SaveToFile(ref MemoryStream ms, string fileName)
        {
            // A null or empty stream or an empty file name writes nothing.
            if (ms == null || ms.Length == 0L || WebHelper.IsNullOrEmpty(fileName))
            {
                return;
            }
            FileStream fileStream = null;
            try
            {
                System.Security.Permissions.FileIOPermission fileIOPermission = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.NoAccess, fileName);
                fileIOPermission.Demand();
                // FileMode.Create overwrites an existing file, and ms.ToArray copies the whole
                // stream whatever its current position.
                fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
                fileStream.Seek(0L, SeekOrigin.Begin);
                byte[] array = ms.ToArray();
                fileStream.Write(array, 0, array.Length);
                fileStream.Flush();
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
        }
        /// <summary>
        /// Sets Document.ApplicationBinDirectory to the mapped "~/bin" folder only when it is unset
        /// or shorter than four characters; any exception is swallowed and the value is left as it
        /// was.
        /// </summary>
        internal static void EnsureBinDirectory(HttpContext context)
        {
            try
            {
                string binDirectory = Document.ApplicationBinDirectory;
                if (context != null && context.Request != null)
                {
                    if (binDirectory == null || binDirectory.Length < 4)
                    {
                        Document.ApplicationBinDirectory = context.Request.MapPath("~/bin");
                    }
                }
            }
            catch
            {
            }
        }
    }
}
