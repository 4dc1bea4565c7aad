namespace solroRio.DataReports.Web
{
    using Microsoft.Extensions.Caching.Memory;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 缓存提供者
    /// Cache Provider
    /// </summary>
    public class ReportCacheProvider : IReportCacheProvider
    {

        /// <summary>
        /// 默认缓存时间（秒）
        /// 600 Seconds 10 Minute
        /// </summary>
        private const int DefaultSeconds = 600;

        /// <summary>
        /// Entries live in process memory, so a report token only resolves on the instance that
        /// created it.
        /// </summary>
        private readonly IMemoryCache memoryCache;

        /// <summary>
        /// 构造缓存提供者
        /// Cache Provider Constructor
        /// </summary>
        /// <param name="cache"></param>
        public ReportCacheProvider(IMemoryCache cache)
        {
            memoryCache = cache;
        }

        /// <summary>
        /// 获取缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">缓存key</param>
        /// <returns></returns>
        public T GetCache<T>(string key)
            where T : class
        {
            // A missing key or a value of another type both yield null rather than an exception.
            memoryCache.TryGetValue(key, out T result);
            return result;
        }

        /// <summary>
        /// 设置缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">缓存key</param>
        /// <param name="value">缓存对象</param>
        public void SetCache<T>(string key, T value)
            where T : class
        {
            // Absolute expiry 600 seconds from now, e.g. set at 12:00:00 the entry expires at
            // 12:10:00 whether read or not.
            SetCache(key, value, DateTimeOffset.Now.AddSeconds(DefaultSeconds));
        }

        /// <summary>
        /// 设置缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">缓存key</param>
        /// <param name="value">缓存对象</param>
        /// <param name="duration">有效期 duration</param>
        public void SetCache<T>(string key, T value, DateTimeOffset duration)
            where T : class
        {
            // The DateTimeOffset is an absolute expiry moment, not a length of time.
            memoryCache.Set(key, value, duration);
        }

        /// <summary>
        /// 设置缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">缓存key</param>
        /// <param name="value">缓存对象</param>
        /// <param name="options">缓存配置</param>
        public void SetCache<T>(string key, T value, MemoryCacheEntryOptions options)
            where T : class
        {
            // Used for sliding expiration, where each read pushes the expiry forward.
            memoryCache.Set(key, value, options);
        }

        /// <summary>
        /// 清除缓存
        /// </summary>
        /// <param name="key">缓存key</param>
        public void ClearCache(string key)
        {
            memoryCache.Remove(key);
        }

    }
}
