using Microsoft.Extensions.Hosting;


namespace solroRio.DataReports.Web
{
    /// <summary>
    /// 隔离IHostEnvironment
    /// Isolate  IHostEnvironment
    /// </summary>
    public class DRHostEnvironment
    {

        /// <summary>
        /// Only the content root is exposed, so viewer code does not depend on IHostEnvironment
        /// directly.
        /// </summary>
        private readonly IHostEnvironment env;

        /// <summary>
        /// 初始化实例
        /// Init instance
        /// </summary>
        /// <param name="env"></param>
        public DRHostEnvironment(IHostEnvironment env)
        {
            this.env = env;
        }

        /// <summary>
        /// 内容根目录
        /// Content root Path
        /// </summary>
        public string ContentRootPath => env.ContentRootPath;

    }
}
