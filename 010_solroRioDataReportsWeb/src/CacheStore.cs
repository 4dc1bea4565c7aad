/*
 * Holds objects in one process-wide keyed store. Each entry can expire at a fixed time, after a
 * period without reads, or never. Callers add, read, remove and clear through the single Instance,
 * and every access takes the shared reader-writer lock. Indexer reads refresh the last-access time
 * of entries that use sliding expiry. A timer made in the constructor runs RemoveExpired every
 * cleanup interval, ten seconds unless changed. That sweep is the only place expired entries are
 * dropped, so an entry can still be read for up to one interval after it expires.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections;
using System.Web;

namespace solroRio.DataReports.Web {
    internal class CacheStore {
        /// <summary>
        /// Created once in the constructor; the CleanupInterval setter reschedules it rather than
        /// replacing it.
        /// </summary>
        private Timer cleanupTimer;

        /// <summary>
        /// Guarded by its own lock object, separate from cacheLock, so reading or changing the
        /// interval never waits on cache traffic.
        /// </summary>
        internal TimeSpan CleanupInterval {
            get {
                TimeSpan interval;
                lock (intervalLock) {
                    interval = this.cleanupInterval;
                }
                return interval;
            }
            set {
                lock (intervalLock) {
                    this.cleanupInterval = value;
                }
                int period;
                // The period is the interval in whole milliseconds, so ten seconds gives 10000 for
                // both the first delay and the repeat, and the new schedule counts from this call.
                period = (int)this.CleanupInterval.TotalMilliseconds;
                cleanupTimer.Change(period, period);
            }
        }

        /// <summary>
        /// Includes expired entries that the timer has not swept yet.
        /// </summary>
        internal int Count {
            get {
                cacheLock.EnterReadLock();
                try {
                    return entries.Count;
                }
                finally {
                    cacheLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Guards entries for every member, including the sweep, which runs on a thread-pool
        /// thread.
        /// </summary>
        private ReaderWriterLockSlim cacheLock = new ReaderWriterLockSlim();

        private Object intervalLock = new Object();

        private TimeSpan cleanupInterval = new TimeSpan(0, 0, 10);

        /// <summary>
        /// Field initializers run before this body, so the interval is already ten seconds here,
        /// and the first sweep comes one interval after construction.
        /// </summary>
        private CacheStore() {
            int period;
            period = (int)this.CleanupInterval.TotalMilliseconds;
            cleanupTimer = new Timer(new TimerCallback(RemoveExpired), null, period, period);
        }

        internal static CacheStore Instance {
            get {
                return instance;
            }
        }

        /// <summary>
        /// An absent key and a key stored with a null value both read as null, since Hashtable
        /// returns null for missing keys.
        /// </summary>
        internal Object this[Object key] {
            get {
                // The upgradeable lock lets this reader move to the write lock without releasing.
                // Only one upgradeable holder is allowed at a time, so this read and the sweep
                // exclude each other.
                cacheLock.EnterUpgradeableReadLock();
                try {
                    CacheEntry entry;
                    entry = (CacheEntry)entries[key];
                    if (entry != null) {
                        // Only entries with a positive sliding expiry take the write lock. Expiry
                        // is not checked here, so an entry past its time but not yet swept is
                        // still returned.
                        if (entry.SlidingExpiration.TotalMilliseconds > 0) {
                            cacheLock.EnterWriteLock();
                            try {
                                entry.LastAccessed = DateTime.Now;
                            }
                            finally {
                                cacheLock.ExitWriteLock();
                            }
                        }
                        return entry.Value;
                    }
                    return null;
                }
                finally {
                    cacheLock.ExitUpgradeableReadLock();
                }
            }
            set {
                cacheLock.EnterWriteLock();
                try {
                    // Replaces any entry already under the key with one that never expires,
                    // dropping its earlier expiry settings.
                    entries[key] = new CacheEntry(value);
                }
                finally {
                    cacheLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Like the indexer setter, the entry stays until Remove or Clear.
        /// </summary>
        internal void Add(Object key, Object value) {
            cacheLock.EnterWriteLock();
            try {
                entries[key] = new CacheEntry(value);
            }
            finally {
                cacheLock.ExitWriteLock();
            }
        }

        internal void Add(Object key, Object value, DateTime absoluteExpiry) {
            cacheLock.EnterWriteLock();
            try {
                entries[key] = new CacheEntry(value, absoluteExpiry);
            }
            finally {
                cacheLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// The timeout sets a fixed expiry from now; five minutes means removal at the first sweep
        /// after creation plus five minutes.
        /// </summary>
        internal void Add(Object key, Object value, TimeSpan timeout) {
            cacheLock.EnterWriteLock();
            try {
                entries[key] = new CacheEntry(value, timeout);
            }
            finally {
                cacheLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// With sliding true the timeout runs from the last indexer read, otherwise from creation.
        /// A zero or negative timeout with sliding true never expires.
        /// </summary>
        internal void Add(Object key, Object value, TimeSpan timeout, bool sliding) {
            cacheLock.EnterWriteLock();
            try {
                entries[key] = new CacheEntry(value, timeout, sliding);
            }
            finally {
                cacheLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Both limits apply: the entry goes at absoluteExpiry even if read often, or earlier once
        /// slidingExpiration passes without a read.
        /// </summary>
        internal void Add(Object key, Object value, DateTime absoluteExpiry, TimeSpan slidingExpiration) {
            cacheLock.EnterWriteLock();
            try {
                entries[key] = new CacheEntry(value, absoluteExpiry, slidingExpiration);
            }
            finally {
                cacheLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Removing an absent key does nothing.
        /// </summary>
        internal void Remove(Object key) {
            cacheLock.EnterWriteLock();
            try {
                entries.Remove(key);
            }
            finally {
                cacheLock.ExitWriteLock();
            }
        }

        internal void Clear() {
            cacheLock.EnterWriteLock();
            try {
                entries.Clear();
            }
            finally {
                cacheLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Timer callback; state is the null passed by the constructor and is ignored.
        /// </summary>
        private void RemoveExpired(Object state) {
            cacheLock.EnterUpgradeableReadLock();
            try {
                Dictionary<object, CacheEntry> expired;
                expired = new Dictionary<object, CacheEntry>();
                DateTime now;
                now = DateTime.Now;
                // Keys are gathered first and removed after the loop, because changing a Hashtable
                // while enumerating it makes the enumerator throw.
                foreach (DictionaryEntry item in entries) {
                    CacheEntry entry;
                    entry = (CacheEntry)item.Value;
                    // Entries left at DateTime.MaxValue never match this test.
                    if (entry.AbsoluteExpiry < now) {
                        expired.Add(item.Key, entry);
                    }
                    else if (entry.SlidingExpiration.TotalMilliseconds > 0) {
                        // With a 20-minute sliding expiry, an entry last read 21 minutes ago is
                        // removed, while one read 19 minutes ago stays until a later sweep.
                        if (now.Subtract(entry.LastAccessed).TotalMilliseconds > entry.SlidingExpiration.TotalMilliseconds) {
                            expired.Add(item.Key, entry);
                        }
                    }
                }
                // The write lock is taken only when something expired, so an empty sweep never
                // blocks Count readers.
                if (expired.Count > 0) {
                    cacheLock.EnterWriteLock();
                    try {
                        foreach (KeyValuePair<object, CacheEntry> pair in expired) {
                            if (entries.ContainsKey(pair.Key)) {
                                entries.Remove(pair.Key);
                            }
                        }
                    }
                    finally {
                        cacheLock.ExitWriteLock();
                    }
                }
            }
            finally {
                cacheLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Static initializers run in textual order, so this runs before entries is assigned, and
        /// the constructor must not touch entries.
        /// </summary>
        private static CacheStore instance = new CacheStore();

        /// <summary>
        /// Static, so the table is shared across the whole process; values are CacheEntry objects.
        /// </summary>
        private static Hashtable entries = new Hashtable();
    }

    internal class CacheEntry {
        private Object cachedValue;

        internal Object Value {
            get {
                return cachedValue;
            }
            set {
                cachedValue = value;
            }
        }

        internal DateTime CreatedAt {
            get {
                return createdAt;
            }
            set {
                createdAt = value;
            }
        }

        internal DateTime AbsoluteExpiry {
            get {
                return absoluteExpiry;
            }
            set {
                absoluteExpiry = value;
            }
        }

        internal TimeSpan SlidingExpiration {
            get {
                return slidingExpiration;
            }
            set {
                slidingExpiration = value;
            }
        }

        internal DateTime LastAccessed {
            get {
                return lastAccessed;
            }
            set {
                lastAccessed = value;
            }
        }

        /// <summary>
        /// Set before any constructor body runs, so the timeout constructors add to the creation
        /// time.
        /// </summary>
        private DateTime createdAt = DateTime.Now;

        /// <summary>
        /// MaxValue means no fixed expiry.
        /// </summary>
        private DateTime absoluteExpiry = DateTime.MaxValue;

        /// <summary>
        /// Zero by default, which CacheStore treats as no sliding expiry.
        /// </summary>
        private TimeSpan slidingExpiration;

        /// <summary>
        /// Starts at creation, so a sliding entry that is never read expires one sliding period
        /// after it was added.
        /// </summary>
        private DateTime lastAccessed = DateTime.Now;

        internal CacheEntry(Object value) {
            cachedValue = value;
        }

        internal CacheEntry(Object value, DateTime absoluteExpiry)
            : this(value) {
            this.absoluteExpiry = absoluteExpiry;
        }

        internal CacheEntry(Object value, TimeSpan timeout) {
            cachedValue = value;
            absoluteExpiry = createdAt.Add(timeout);
        }

        internal CacheEntry(Object value, TimeSpan timeout, bool sliding) {
            cachedValue = value;
            if (sliding) {
                slidingExpiration = timeout;
            }
            else {
                absoluteExpiry = createdAt.Add(timeout);
            }
        }

        internal CacheEntry(Object value, DateTime absoluteExpiry, TimeSpan slidingExpiration)
            : this(value, absoluteExpiry) {
            this.slidingExpiration = slidingExpiration;
        }
    }
}
