/*
 * Adds an IApplicationBuilder extension that inserts the CacheDataHandler middleware into the
 * request pipeline, at whatever point in the pipeline the extension is called.
 */
namespace solroRio.DataReports.Web
{
    using Microsoft.AspNetCore.Builder;

    /// <summary>
    /// 报表缓存数据处理
    /// </summary>
    public static class ReportCacheDataProcessor
    {

        /// <summary>
        /// 缓存数据处理
        /// </summary>
        /// <param name="builder"></param>
        /// <returns></returns>
        public static IApplicationBuilder UseReportCacheDataHandler(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<CacheDataHandler>();
        }
    }
}
