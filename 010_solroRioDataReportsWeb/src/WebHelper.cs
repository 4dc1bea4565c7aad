/*
 * Static helpers for the web viewer: escaping report handles for query strings, resolving user
 * paths against the current request, reading embedded resources, parsing integers, writing memory
 * streams to files and setting the bin directory for Document. The escape table built in the
 * static constructor pairs each special character with its ASCII byte. EncodeQueryString and
 * DecodeQueryString walk that table in opposite orders so that one undoes the other.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Reflection;
using System.Security.Permissions;
using solroRio.DataReports;

namespace solroRio.DataReports.Web
{
	/// <summary>helper class for the report viewer</summary>
	internal class WebHelper {
		private static string _resourcePrefix;
		// chars will be transformed
		private static char[] _specialChars;
		// the transformed
		private static byte[] _specialBytes;

		static WebHelper() {
			_resourcePrefix = "solroRio.DataReports.Web.Resources.";
			_specialChars = new char[]{
				'%',  
				'<',
				'>',
				'!',
				'"', 
				'#', 
				'$', 
				'&', 
				'\'', 
				'(', 
				')', 
				',', 
				':', 
				';', 
				'=', 
				'?', 
				'[', 
				'\\', 
				']', 
				'^', 
				'`', 
				'{', 
				'|', 
				'}', 
				'~', 
				'+'
			};
			// Each byte is the ASCII code of the character at the same index, and both the encode
			// and decode loops rely on this pairing.
			_specialBytes = System.Text.Encoding.ASCII.GetBytes(_specialChars);
		}

        /// <summary>根据报表实例在缓存内的索引返回查询字符串</summary>
        /// <param name="queryString">欲要解析的字符串</param>
		/// <returns>字符</returns>
		internal static string DecodeQueryString(string queryString) {
			if(queryString != null && queryString.Length > 0) {
				// The loop walks the table backwards so that '%' at index 0 is restored last. For
				// example, "%253c" is left alone by the "%3c" step and only then becomes "%3c",
				// which matches how it was encoded. Only lowercase hex is recognised.
				for(int index = _specialBytes.Length-1;index>=0;index--) {
					queryString = queryString.Replace("%" + _specialBytes[index].ToString("x"),
						_specialChars[index].ToString());
				}
			}
			return queryString;
		}

        /// <summary>将报表实例转换成查询字符串</summary>
        /// <param name="reportHandle">报表实例在缓存内的索引</param>
		/// <returns>字符</returns>
		internal static string EncodeQueryString(string reportHandle) {
			if(reportHandle != null && reportHandle.Length > 0) {
				// '%' comes first in the table, so it is escaped before any new escapes are added.
				// For example, "a<b" becomes "a%3cb", and a literal "%3c" becomes "%253c".
				for(int index = 0;index<_specialBytes.Length;index++) {
					reportHandle = reportHandle.Replace(_specialChars[index].ToString(),
						"%" + _specialBytes[index].ToString("x"));
				}
			}
			return reportHandle;
		}

		/// <summary>routine to resolve a path given by the user to be absolute
		/// <para>Returning a path, being relative to the current page or the webserver, if needed</para>
		/// </summary>
        /// <param name="somePath">需解析的路径</param>
		/// <param name="isFileRoot">是否是文件目录</param>
		/// <param name="isPhysical">是否是物理路径</param>
        /// <returns>字符路径</returns>
        internal static string ResolvePath(string somePath, bool isFileRoot, bool isPhysical) {
			if(Helper.IsNullString(somePath)) {
				return somePath;
			}
			// Without an HTTP context the path is returned as given.
			if (HttpContext.Current != null) {
				if (isFileRoot && !somePath.EndsWith("/")) {
					somePath += "/";
				}
				// A leading '~' is replaced with the application path: "~/reports/" under "/app"
				// gives "/app/reports/", and under a root application it gives "/reports/".
				if (somePath.StartsWith("~/")) {
					somePath = somePath.Substring(1);
					string applicationPath = HttpContext.Current.Request.ApplicationPath;
					if(applicationPath!="/") {
						somePath = applicationPath + somePath;
					}
				}
				// Only paths with no scheme prefix and no backslash are mapped to physical paths;
				// a path containing a backslash is returned as it is.
				if(isPhysical && !somePath.StartsWith("file://") && !somePath.StartsWith("http://") && !somePath.StartsWith("https://") && somePath.IndexOf("\\")==-1) {
					somePath = HttpContext.Current.Server.MapPath(somePath);
				}
			}
			return somePath;
		}

		/// <summary>读取资源文件</summary>
        /// <param name="name">资源文件名</param>
		/// <returns>读取流</returns>
		internal static System.IO.Stream GetResourceStream(string name) {
			return Assembly.GetExecutingAssembly().GetManifestResourceStream(_resourcePrefix + name);
		}

		internal static string GetResourceString(string name) {
			// GetManifestResourceStream returns null for a missing resource, and StreamReader then
			// throws ArgumentNullException.
			using (StreamReader reader = new StreamReader(GetResourceStream(name))) {
				return reader.ReadToEnd();
			}
		}

        /// <summary>根据请求获取报表类名</summary>
		/// <param name="request">请求上下文</param>
		/// <returns>jaldeRel 的派生类类名</returns>
		internal static string GetPageName(System.Web.HttpRequest request) {
			string[] parts = request.CurrentExecutionFilePath.Split('/');
			return parts[parts.Length-1];
		}

		/// <summary>检查字符串是否可用
		/// <para>如果传入字符串为null或长度为0，则返回true表示不可用，否则返回false表示可用</para>
        /// </summary>
        /// <param name="s">需检查的字符串</param>
		/// <returns>true或false</returns>
		internal static bool IsNullOrEmpty(string s) {
			if(s == null || s.Length == 0) {
				return true;
			}
			return false;
		}

		/// <summary>检查字符串是否可用
		/// <para>如果传入字符串可转换成int类型则返回true，否则返回false，并将int赋值-1</para>
        /// </summary>
		/// <param name="s">需检查的字符串</param>
		/// <param name="res">int类型对象</param>
		/// <returns>true或false</returns>
		internal static bool TryParseInt(string s,out int res) {
			// Any parse failure, including null, non-numeric text or a value outside int range,
			// leaves res at -1 and returns false.
			res = -1;
			try {
				res = int.Parse(s);
				return true;
			}catch{
				res = -1;
			}
			return false;
		}

        /// <summary>
        /// 将内存中的数据刷新到指定的地址
        /// </summary>
        internal static void SaveToFile(ref MemoryStream ms, string fileName) {
			if(ms == null || ms.Length == 0 || IsNullOrEmpty(fileName)) {
				return;
			}
			FileStream stream = null;

			try {
                FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.NoAccess, fileName);
				permission.Demand();
				// FileMode.Create truncates an existing file. ToArray copies the whole stream
				// contents whatever its current Position.
				stream = new FileStream(fileName,FileMode.Create,FileAccess.Write,FileShare.None);
				stream.Seek(0,SeekOrigin.Begin);
				byte[] bytes = ms.ToArray();
				stream.Write(bytes, 0, bytes.Length);
				stream.Flush();
			} finally {
				if(stream != null) {
					stream.Close();
					stream.Dispose();
				}
			}
		}

		internal static void InitBinDirectory(HttpContext context) {
			try {
				string binDirectory = Document.ApplicationBinDirectory;
				if(context != null && context.Request != null) {
					// Only an unset bin directory, or one shorter than 4 characters, is replaced
					// with the mapped ~/bin path. Any exception is swallowed and the setting is
					// left as it was.
					if(binDirectory == null || binDirectory.Length < 4) {
						Document.ApplicationBinDirectory = context.Request.MapPath("~/bin");
					}
				}
			} catch{
			}
		}
	}
}
