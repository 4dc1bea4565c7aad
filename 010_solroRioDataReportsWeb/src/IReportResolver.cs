namespace solroRio.DataReports.Web
{

    /// <summary>
    /// 报表解析器
    /// </summary>
    public interface IReportResolver
    {
        /// <summary>
        /// 获取报表
        /// </summary>
        /// <param name="reportName"></param>
        /// <param name="report"></param>
        /// <returns></returns>
        bool GetReport(string reportName, out jaldeRel report);
    }
}
