namespace solroRio.DataReports.Web
{
    using Microsoft.Extensions.DependencyInjection;

    /// <summary>
    /// Provider dependency injection.
    /// </summary>
    public static class ServiceCollectionExtensions
    {

        /// <summary>
        /// 注入DataReports相关服务
        /// ReportCache Service
        /// ReportCache Provider
        /// DR HostEnvironment
        /// </summary>
        /// <param name="services"></param>
        /// <returns></returns>
        public static IServiceCollection AddDataReportServices(this IServiceCollection services)
        {
           // All three are singletons, so one ReportCacheService and its cache provider are shared
           // by every request.
           return services.AddSingleton<IReportCacheService, ReportCacheService>()
                .AddSingleton<IReportCacheProvider, ReportCacheProvider>().AddSingleton<DRHostEnvironment>();
        }
    }
}
