using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Caching;

namespace solroRio.DataReports.Web
{
    /// <summary>
    /// The application's registry of generated reports that WebViewer uses: one instance per application, kept in
    /// Application state under ApplicationStateName. Each report is stored in the ASP.NET cache as a ReportCache
    /// under its token, where CacheDataHandler reads it back.
    /// </summary>
    internal class ReportSource
    {
        internal static readonly string ApplicationStateName = "drCacheReport";

        private Cache _cache;
        private TimeSpan _slidingExpiration;
        private TimeSpan _timeout;
        private RandomNumberGenerator _random;

        internal ReportSource(Cache cache, TimeSpan slidingExpiration, TimeSpan timeout)
        {
            if (cache == null)
                throw new ArgumentNullException("cache");
            _cache = cache;
            _slidingExpiration = slidingExpiration;
            _timeout = timeout;
            _random = RandomNumberGenerator.Create();
        }

        /// <summary>
        /// Creates the application's instance unless one is registered; the first caller's intervals apply.
        /// </summary>
        internal static void InitializeApplication(HttpContext context, TimeSpan slidingExpiration, TimeSpan timeout)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            ReportSource source = null;
            try
            {
                source = context.Application[ApplicationStateName] as ReportSource;
            }
            catch (Exception)
            {
            }
            if (source == null)
            {
                source = new ReportSource(context.Cache, slidingExpiration, timeout);
                context.Application.Lock();
                context.Application[ApplicationStateName] = source;
                context.Application.UnLock();
            }
        }

        /// <summary>
        /// False for a null token and for one the cache no longer holds.
        /// </summary>
        internal bool ContainsKey(string key)
        {
            return key != null && _cache[key] != null;
        }

        /// <summary>
        /// Null for a null token; a token the cache does not hold throws.
        /// </summary>
        internal jaldeRel GetReport(string key)
        {
            if (key == null)
                return null;
            ReportCache entry = (ReportCache)_cache[key];
            if (entry == null)
                throw new ApplicationException("Report not cached");
            return entry.Report;
        }

        /// <summary>
        /// Stores the report under a new token (type name, file time and a random number) with a sliding expiration
        /// and returns the token. exportSystem is the type name of the report's IExportSystem hook.
        /// </summary>
        internal string WasAdded(jaldeRel report, string exportSystem)
        {
            if (report == null)
                throw new ArgumentNullException("jaldeRel");
            StringBuilder key = new StringBuilder();
            key.Append(report.GetType().FullName);
            key.Append(DateTime.Now.ToFileTime().ToString());
            byte[] randomBytes = new byte[4];
            _random.GetBytes(randomBytes);
            key.Append(((int)(BitConverter.ToUInt32(randomBytes, 0) % 2147483647u)).ToString());
            ReportCache entry = new ReportCache(report, key.ToString(), exportSystem);
            _cache.Insert(entry.Token, entry, null, Cache.NoAbsoluteExpiration, _slidingExpiration, CacheItemPriority.Normal,
                new CacheItemRemovedCallback(OnReportRemoved));
            return entry.Token;
        }

        protected virtual void OnReportRemoved(string key, object value, CacheItemRemovedReason reason)
        {
        }
    }
}
