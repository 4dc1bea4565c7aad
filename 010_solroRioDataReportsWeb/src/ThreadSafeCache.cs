/*
 * Process-wide in-memory cache reached through the static Instance, holding each value in a
 * CacheItem inside one static Hashtable. A ReaderWriterLockSlim guards the table. Adds, removals
 * and clears take the write lock, Count takes a read lock, and the indexer get takes an
 * upgradeable lock so it can move to the write lock when it refreshes a sliding item's
 * LastAccessed. A Timer started in the private constructor runs OnTimer every Interval, 10 seconds
 * by default, and removes items past their Expires time or idle longer than their sliding window.
 */
using System;
using System.Collections;
using System.Threading;

namespace solroRio.DataReports.Web
{
    /// <summary>线程安全类型的缓存</summary>
    internal class ThreadSafeCache
    {
        private ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        private object _intervalLock = new object();
        /// <summary>
        /// Read and written under _intervalLock, separately from the reader-writer lock that guards
        /// the items.
        /// </summary>
        private TimeSpan _interval = new TimeSpan(0, 0, 10);

        private ThreadSafeCache()
        {
            int interval = (int)this.Interval.TotalMilliseconds;
            // Due time and period are both the interval in milliseconds, so the first sweep runs
            // one interval after construction. The int cast covers intervals up to about 24 days.
            this._timer = new Timer(new TimerCallback(OnTimer), null, interval, interval);
        }

        internal TimeSpan Interval
        {
            get
            {
                TimeSpan result;
                lock (_intervalLock)
                {
                    result = _interval;
                }

                return result;
            }
            set
            {
                lock (_intervalLock)
                {
                    this._interval = value;
                }

                // The new value is read back and applied to the running timer as both due time and
                // period, so the next sweep comes one full interval after the change.
                int interval = (int)this.Interval.TotalMilliseconds;
                this._timer.Change(interval, interval);
            }
        }

        internal int Count
        {
            get
            {
                this._lock.EnterReadLock();
                try
                {
                    return _items.Count;
                }
                finally
                {
                    this._lock.ExitReadLock();
                }

            }
        }

        internal static ThreadSafeCache Instance
        {
            get
            {
                return _instance;
            }
        }

        internal object this[object key]
        {
            get
            {
                // Only one thread can hold the upgradeable lock at a time, so concurrent reads
                // pass through here one by one and also wait for any sweep in OnTimer.
                this._lock.EnterUpgradeableReadLock();
                try
                {
                    CacheItem item = (CacheItem)_items[key];
                    if (item != null)
                    {
                        // A positive sliding window means a read counts as use. LastAccessed is
                        // refreshed under the write lock, so the sweep measures idle time from
                        // this read.
                        if (item.SlidingExpiration.TotalMilliseconds > 0)
                        {
                            //this is a sliding expiration, so we need to wake up the lock
                            // and check
                            this._lock.EnterWriteLock();
                            try
                            {
                                item.LastAccessed = System.DateTime.Now;
                            }
                            finally
                            {
                                this._lock.ExitWriteLock();
                            }

                        }
                        return item.Value;
                    }

                    // A missing key and a stored null value both return null.
                    return null;
                }
                finally
                {
                    this._lock.ExitUpgradeableReadLock();
                }

            }
            set
            {
                this._lock.EnterWriteLock();
                try
                {
                    // Replaces any entry under the key, and the new item has no expiry, so it
                    // stays until it is removed or the table is cleared.
                    _items[key] = new CacheItem(value);
                }
                finally
                {
                    this._lock.ExitWriteLock();
                }

            }
        }

        internal void Add(object key, object value)
        {
            this._lock.EnterWriteLock();
            try
            {
                // Assigning through the indexer instead of Hashtable.Add means an existing key is
                // overwritten rather than throwing.
                _items[key] = new CacheItem(value);
            }
            finally
            {
                this._lock.ExitWriteLock();
            }

        }

        internal void Add(object key, object value, DateTime expires)
        {
            this._lock.EnterWriteLock();
            try
            {
                _items[key] = new CacheItem(value, expires);
            }
            finally
            {
                this._lock.ExitWriteLock();
            }

        }

        internal void Add(object key, object value, TimeSpan timeout)
        {

            this._lock.EnterWriteLock();
            try
            {
                // The deadline is creation time plus timeout. For example, a 5-minute timeout
                // added at 10:00:00 expires after 10:05:00, and the item leaves on the next sweep
                // after that.
                _items[key] = new CacheItem(value, timeout);
            }
            finally
            {
                this._lock.ExitWriteLock();
            }

        }

        internal void Add(object key, object value, TimeSpan timeout, bool isSliding)
        {
            this._lock.EnterWriteLock();
            try
            {
                _items[key] = new CacheItem(value, timeout, isSliding);
            }
            finally
            {
                this._lock.ExitWriteLock();
            }
        }

        internal void Add(object key, object value, DateTime expires, TimeSpan slidingExpiration)
        {

            this._lock.EnterWriteLock();
            try
            {
                _items[key] = new CacheItem(value, expires, slidingExpiration);
            }
            finally
            {
                this._lock.ExitWriteLock();
            }
        }

        internal void Remove(object key)
        {
            this._lock.EnterWriteLock();
            try
            {
                // Removing a key that is not present does nothing.
                _items.Remove(key);
            }
            finally
            {
                this._lock.ExitWriteLock();
            }

        }

        internal void Clear()
        {
            this._lock.EnterWriteLock();
            try
            {
                _items.Clear();
            }
            finally
            {
                this._lock.ExitWriteLock();
            }

        }

        private void OnTimer(object state)
        {
            this._lock.EnterUpgradeableReadLock();
            try
            {
                // Expired keys are collected first and removed afterwards, because the Hashtable
                // cannot be changed while it is being enumerated.
                System.Collections.Generic.Dictionary<object, CacheItem> expired = new System.Collections.Generic.Dictionary<object, CacheItem>();

                DateTime now = System.DateTime.Now;
                foreach (DictionaryEntry entry in _items)
                {
                    CacheItem item = (CacheItem)entry.Value;
                    // An item leaves when its deadline has passed or, for sliding items, when its
                    // idle time exceeds the window. With 5 minutes sliding and LastAccessed at
                    // 10:00:00, a sweep at 10:05:10 removes it, while one at 10:04:50 keeps it.
                    if (item.Expires < now)
                    {
                        expired.Add(entry.Key, item);
                    }
                    else if (item.SlidingExpiration.TotalMilliseconds > 0)
                    {
                        if (now.Subtract(item.LastAccessed).TotalMilliseconds > item.SlidingExpiration.TotalMilliseconds)
                        {
                            expired.Add(entry.Key, item);
                        }
                    }
                }

                if (expired.Count > 0)
                {
                    // The upgradeable lock held here allows the write lock to be taken without
                    // releasing it, and while it is held no other thread can write, so the table
                    // cannot change between collecting keys and removing them.
                    this._lock.EnterWriteLock();
                    try
                    {
                        foreach (System.Collections.Generic.KeyValuePair<object, CacheItem> pair in expired)
                        {
                            //check remove
                            if (_items.ContainsKey(pair.Key))
                                _items.Remove(pair.Key);
                        }
                    }
                    finally
                    {
                        this._lock.ExitWriteLock();
                    }

                }
            }
            finally
            {
                this._lock.ExitUpgradeableReadLock();
            }
        }

        private System.Threading.Timer _timer;

        private static ThreadSafeCache _instance = new ThreadSafeCache();
        /// <summary>
        /// Static, so the table is shared by the single instance and lives for the whole process.
        /// </summary>
        private static Hashtable _items = new Hashtable();

    }
}
