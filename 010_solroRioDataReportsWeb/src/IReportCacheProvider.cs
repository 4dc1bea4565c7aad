namespace solroRio.DataReports.Web
{
    using Microsoft.AspNetCore.Html;
    using Microsoft.Extensions.Caching.Memory;
    using System;

    /// <summary>
    /// 报表缓存提供者
    /// </summary>
    public interface IReportCacheProvider
    {

        /// <summary>
        /// 获取缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">缓存key</param>
        /// <returns></returns>
        T GetCache<T>(string key) where T : class;

        /// <summary>
        /// 设置缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">缓存key</param>
        /// <param name="value">缓存对象</param>
        void SetCache<T>(string key, T value) where T : class;

        /// <summary>
        /// 设置缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">缓存key</param>
        /// <param name="value">缓存对象</param>
        /// <param name="duration">有效期 duration</param>
        void SetCache<T>(string key, T value, DateTimeOffset duration) where T : class;

        /// <summary>
        /// 设置缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">缓存key</param>
        /// <param name="value">缓存对象</param>
        /// <param name="options">缓存配置</param>
        void SetCache<T>(string key, T value, MemoryCacheEntryOptions options) where T : class;

        /// <summary>
        /// 清除缓存
        /// </summary>
        /// <param name="key">缓存key</param>
        void ClearCache(string key);
    }
}
