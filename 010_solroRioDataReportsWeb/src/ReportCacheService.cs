/*
 * Returns ReportCache entries from the cache provider when a key is given and found; otherwise it
 * resolves the report by name through IReportResolver, wraps it with a newly generated random
 * token and stores it under that token with a sliding expiration. A process-wide semaphore lets
 * one caller at a time resolve and store. The cache is checked again inside the lock, so a caller
 * that waited finds an entry stored under its key meanwhile. Callers keep the returned Token to
 * look the entry up later.
 */
namespace solroRio.DataReports.Web
{
    using Microsoft.Extensions.Caching.Memory;
    using System;
    using System.Security.Cryptography;
    using System.Threading;

    /// <summary>
    /// 报表缓存服务提供者
    /// Report Cache Service Provider
    /// </summary>
    public class ReportCacheService : IReportCacheService
    {
        private readonly IReportResolver _reportResolver;
        private readonly IReportCacheProvider _cacheProvider;

        public ReportCacheService(IReportResolver reportResolver, IReportCacheProvider cacheProvider)
        {
            _reportResolver = reportResolver;
            _cacheProvider = cacheProvider;
        }

        /// <summary>
        /// 获取报表缓存
        /// Get ReportCache
        /// </summary>
        /// <param name="cacheKey">报表缓存key</param>
        /// <param name="rptName">报表名称</param>
        /// <param name="rptExportSystem">导出管理器</param>
        /// <returns></returns>
        public ReportCache GetReport(string cacheKey, string rptName, string rptExportSystem)
        {
            // Ten minutes, the same sliding expiration WebViewerBuilder sets by default.
            return GetReport(cacheKey, rptName, rptExportSystem, TimeSpan.FromMinutes(10));
        }

        /// <summary>
        /// 获取报表缓存
        /// Get ReportCache
        /// </summary>
        /// <param name="cacheKey">报表缓存key</param>
        /// <param name="rptName">报表名称</param>
        /// <param name="rptExportSystem">导出管理器</param>
        /// <param name="slidingExpiration">过期时间</param>
        /// <returns></returns>
        public ReportCache GetReport(string cacheKey, string rptName, string rptExportSystem, TimeSpan slidingExpiration)
        {
            ReportCache reportCache = null;
            // A null or empty key skips both lookups, so the call always resolves and caches a new
            // entry; Bind passes string.Empty.
            if (!string.IsNullOrEmpty(cacheKey))
            {
                reportCache = _cacheProvider.GetCache<ReportCache>(cacheKey);
                if (reportCache != null)
                {
                    return reportCache;
                }
            }

            try
            {
                // Second check under the lock catches an entry another thread stored while this
                // one waited.
                _semaphore.Wait();
                if (!string.IsNullOrEmpty(cacheKey))
                {
                    reportCache = _cacheProvider.GetCache<ReportCache>(cacheKey);
                    if (reportCache != null)
                    {
                        return reportCache;
                    }
                }

                // A failed resolve returns null with nothing cached; the finally block still
                // releases the semaphore.
                if (!_reportResolver.GetReport(rptName, out jaldeRel report))
                {
                    return null;
                }

                reportCache = new ReportCache(report, GetReportCacheToken(rptName), rptExportSystem);
                _cacheProvider.ClearCache(reportCache.Token);
                // Sliding only: the entry lives as long as it is read at least once per interval,
                // e.g. every 10 minutes with the default.
                var cacheEntry = new MemoryCacheEntryOptions()
                .SetSlidingExpiration(slidingExpiration);
                _cacheProvider.SetCache(reportCache.Token, reportCache, cacheEntry);
            }
            finally
            {
                _semaphore.Release();
            }

            return reportCache;
        }

        /// <summary>
        /// 缓存Token
        /// </summary>
        /// <param name="rName"></param>
        /// <returns></returns>
        internal string GetReportCacheToken(string rName)
        {
            // 32 random bytes become 64 uppercase hex characters; for rName "Sales" the token is
            // those 64 characters followed by "!Sales".
            string seckey = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            return string.Format("{0}!{1}", seckey, rName);
        }

        /// <summary>
        /// Static with a count of 1, so it is shared by every instance in the process and admits
        /// one thread at a time.
        /// </summary>
        private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
    }
}
