/*
 * Returns the last '/'-separated segment of the executing file path, so /app/reports/View.aspx
 * gives View.aspx.
 */
using System;
using System.Web;

namespace solroRio.DataReports.Web
{
	/// <summary>
	///	Http详细信息
	/// </summary>
	internal class HttpHelper {

		internal HttpHelper() {
		}

        internal static string GetPageName(System.Web.HttpRequest request) {
			string[] parts = request.CurrentExecutionFilePath.Split('/');
			return parts[parts.Length-1];
		}

	}
}
