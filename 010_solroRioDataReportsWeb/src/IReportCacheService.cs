namespace solroRio.DataReports.Web
{
    using System;

    /// <summary>
    /// 报表缓存提供者
    /// </summary>
    public interface IReportCacheService
    {
        /// <summary>
        /// 获取报表缓存
        /// Get ReportCache
        /// </summary>
        /// <param name="cacheKey">报表缓存key</param>
        /// <param name="rptName">报表名称</param>
        /// <param name="rptExportSystem">导出管理器</param>
        /// <returns></returns>
        ReportCache GetReport(string cacheKey, string rptName, string rptExportSystem);

        /// <summary>
        /// 获取报表缓存
        /// Get ReportCache
        /// </summary>
        /// <param name="cacheKey">报表缓存key</param>
        /// <param name="rptName">报表名称</param>
        /// <param name="rptExportSystem">导出管理器</param>
        /// <param name="slidingExpiration">过期时间</param>
        /// <returns></returns>
        ReportCache GetReport(string cacheKey, string rptName, string rptExportSystem, TimeSpan slidingExpiration);

    }
}
