/*
 * Stores generated report instances in the ASP.NET cache under unique handles and reads them back.
 * Start creates one ReportCache per application and keeps it in application state under CacheKey.
 * CacheReport wraps a report in a ReportCacheInfo, inserts it with a sliding timeout and returns
 * the handle, which GetReport, GetReportInfo and IsCached use to find it again. An entry that is
 * not read within the sliding window is dropped by the cache, and lookups by its handle then
 * throw.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Caching;
using solroRio.DataReports;

namespace solroRio.DataReports.Web
{
	/// <summary>生成好的报表缓存管理类</summary>
	internal class ReportCache {
		internal static readonly string CacheKey = "drCacheReport";
		private System.Web.Caching.Cache _cache;
        private System.TimeSpan _slidingExpiration;
        private System.TimeSpan _secondExpiration;
        private System.Security.Cryptography.RandomNumberGenerator _random;

		internal ReportCache(System.Web.Caching.Cache reportCache, System.TimeSpan slidingExpiration, System.TimeSpan secondExpiration) {
			if(reportCache == null) {
				throw new System.ArgumentNullException("reportCache");
			}
			this._cache = reportCache;
			this._slidingExpiration = slidingExpiration;
            _secondExpiration = secondExpiration;
			// One generator is kept per instance and supplies the random part of every handle.
			this._random = System.Security.Cryptography.RandomNumberGenerator.Create();
		}

		/// <summary>从缓存内读取一个报表实例</summary>
        /// <param name="handle">报表实例在缓存内的索引</param>
		internal jaldeRel GetReport(string handle) {
			// A null handle yields null, but a handle whose entry has expired or never existed
			// throws ApplicationException; IsCached answers the same question without throwing.
			if(handle != null){
                ReportCacheInfo info = (ReportCacheInfo)_cache[handle];
                if (info == null)
                {
                    throw new System.ApplicationException("Report not cached");
                }
				return info.Report;
			}
			return null;
		}

        /// <summary>同上，不同的是返回的结果为 ReportCacheInfo 类型的信息</summary>
		internal ReportCacheInfo GetReportInfo(string handle) {
			if(handle != null) {
                ReportCacheInfo info = (ReportCacheInfo)_cache[handle];
				if(info == null) {
					throw new System.ApplicationException("Report not cached");
				}
				return info;
			}
			return null;
		}

		/// <summary>检验该报表缓存是否存在</summary>
        /// <param name="handle">报表实例在缓存的索引</param>
		internal bool IsCached(string handle) {
			if(handle == null) {
				return false;
            }
			return _cache[handle] != null;
		}

		/// <summary>缓存一个报表实例
		/// <para>在报表的生成过程中，每当调用该方法时，都会缓存当前的报表</para>
		/// </summary>
        /// <param name="report">报表实例</param>
		internal string CacheReport(jaldeRel report, string className) {
			if((object)report == null) {
				throw new System.ArgumentNullException("jaldeRel");
			}
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append(((object)report).GetType().FullName);
			// The handle joins the report type's full name, the current time as a file-time count
			// and a random number, e.g. Reports.Sales followed by the time digits and then 123456.
			long time = System.DateTime.Now.ToFileTime();
			builder.Append(time.ToString());
			byte[] randomBytes = new byte[4];
			_random.GetBytes(randomBytes);
			// Masking with int.MaxValue clears the sign bit, so the number is never negative and
			// no '-' enters the handle.
			int number = System.BitConverter.ToInt32(randomBytes, 0) & int.MaxValue;
			builder.Append(number.ToString());
            ReportCacheInfo info = new ReportCacheInfo(report, builder.ToString(), className);
			// There is no absolute expiry. Each read through the cache indexer restarts the
			// sliding window, and OnRemoved is called when the entry leaves the cache.
			this._cache.Insert(info.Handle, info, null, System.Web.Caching.Cache.NoAbsoluteExpiration, this._slidingExpiration, System.Web.Caching.CacheItemPriority.Normal, new System.Web.Caching.CacheItemRemovedCallback(this.OnRemoved));
			return info.Handle;
		}

		/// <summary>启动缓存
		/// </summary>
		internal static void Start(System.Web.HttpContext context, System.TimeSpan slidingExpiration, System.TimeSpan secondExpiration) {
			//try to get or create the cache in the application object
			ReportCache cache = null;
			if(context == null) {
				throw new System.ArgumentNullException("context");
			}
			try {
				// Any exception while reading application state is swallowed and treated as no
				// instance, so a new one is created.
				cache = context.Application[CacheKey] as ReportCache;
			} catch (System.Exception) {
			}
			// When an instance already exists, the timeouts passed to this call are not applied.
			if(cache == null) {
				cache = new ReportCache(context.Cache, slidingExpiration, secondExpiration);
				context.Application.Lock();
				context.Application[CacheKey] = cache;
				context.Application.UnLock();
			}
		}

		/// <summary>Method to give subclasses a chance to do extra processing before the object is removed.</summary>
		protected virtual void OnRemoved(System.String key, System.Object value, System.Web.Caching.CacheItemRemovedReason reason) {
		}
	}
}
