/*
 * Returns the last segment of the executing file path, so "/app/reports/view.aspx" gives
 * "view.aspx" and a path ending in '/' gives an empty string.
 */
using System;
using System.Web;
namespace solroRio.DataReports.Web
{
    internal class PageNameHelper
    {
        internal PageNameHelper()
        {
        }
        internal static string GetPageName(HttpRequest request)
        {
            string filePath = request.CurrentExecutionFilePath;
            string[] parts = filePath.Split(new char[]
			{
				'/'
			});
            return parts[parts.Length - 1];
        }
    }
}
