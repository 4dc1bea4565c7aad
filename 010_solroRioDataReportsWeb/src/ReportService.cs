using System;
using System.Web;
using System.Web.Caching;
using System.Security.Cryptography;
using System.Text;

using solroRio.DataReports;

namespace solroRio.DataReports.Web
{
    /// <summary>
    /// Generates reports and stores each one in the process-wide cache under a new token. The token
    /// is what a later page request uses to find the report.
    /// </summary>
    public class ReportService {
        private RandomNumberGenerator random;
        private TimeSpan _sliding_expiration_interval;
        private string iExportSystem;

        public ReportService() {
            this.random = RandomNumberGenerator.Create();
            this._sliding_expiration_interval = System.TimeSpan.FromMinutes(20);
            this.iExportSystem = string.Empty;
        }

        public TimeSpan SlidingExpirationInterval {
            get { return _sliding_expiration_interval; }
            set { _sliding_expiration_interval = value; }
        }

        public string IExportSystem {
            get { return this.iExportSystem; }
            set { this.iExportSystem = value; }
        }


        public void ClearReportCache() {
            CacheStore.Instance.Clear();
        }

        public string GenerateReport(jaldeRel report) {
            report.Generate();
            return SaveReport(report);
        }

        /// <summary>
        /// The token is built from the report type name, the current file time and 16 random bytes
        /// written as 32 hexadecimal digits. For example, a report type named "X" saved at file time
        /// 133000000000000000 gets a token that starts with "X133000000000000000" and ends with the
        /// random digits. The parts are not delimited.
        /// </summary>
        private string SaveReport(jaldeRel report)  {
            if (report == null)
                throw (new ArgumentNullException("jaldeRel"));

            StringBuilder ID = new StringBuilder();
            ID.Append(report.GetType().FullName);
            long jaldeRelCacheID = DateTime.Now.ToFileTime();
            ID.Append(jaldeRelCacheID.ToString());
            byte[] randomBytes = new byte[16];
            random.GetBytes(randomBytes);
            ID.Append(BitConverter.ToString(randomBytes).Replace("-", string.Empty));

            ReportCache reportCache = new ReportCache(report, ID.ToString(), this.iExportSystem);

            // The entry uses a sliding expiration, so a report stays cached as long as it is read
            // at least once per SlidingExpirationInterval, which is 20 minutes by default.
            CacheStore.Instance.Add(reportCache.Token, reportCache, SlidingExpirationInterval, true);

            return reportCache.Token;
        }

        protected virtual void OnCacheItemRemoved(string key, object value, CacheItemRemovedReason reason) {
        }
    }


}
