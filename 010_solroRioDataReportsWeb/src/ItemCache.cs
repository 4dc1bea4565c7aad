/*
 * Keeps objects in one static hashtable, reached through the single Instance, with each entry
 * wrapped in a CacheItem that carries its expiry settings. A ReaderWriterLockSlim guards every
 * read and write of the table, while a separate monitor guards the cleanup interval. A timer fires
 * every interval, ten seconds by default, gathers entries whose absolute expiry has passed or
 * whose sliding window has elapsed since their last read, and removes them under the write lock.
 * Reads through the indexer refresh LastAccessed for sliding items, which is what keeps those
 * items alive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
namespace solroRio.DataReports.Web
{
    internal sealed class ItemCache
    {
        /// <summary>
        /// Guards _items; upgradeable read mode is used where a reader may have to write.
        /// </summary>
        private ReaderWriterLockSlim _lock;
        private Timer _timer;
        private object _intervalLock;
        private TimeSpan _interval;
        private static ItemCache _instance = new ItemCache();
        private static Hashtable _items = new Hashtable();
        internal TimeSpan CleanupInterval
        {
            get
            {
                TimeSpan interval;
                lock (this._intervalLock)
                {
                    interval = this._interval;
                }
                return interval;
            }
            // Updating the field alone would not change the timer, so the timer is reprogrammed
            // with the new value as both due time and period; ten seconds becomes 10000 ms for
            // each.
            set
            {
                lock (this._intervalLock)
                {
                    this._interval = value;
                }
                int milliseconds = (int)this.CleanupInterval.TotalMilliseconds;
                this._timer.Change(milliseconds, milliseconds);
            }
        }
        internal static ItemCache Instance
        {
            get
            {
                return ItemCache._instance;
            }
        }
        internal int Count
        {
            get
            {
                this._lock.EnterReadLock();
                int result;
                try
                {
                    result = ItemCache._items.Count;
                }
                finally
                {
                    this._lock.ExitReadLock();
                }
                return result;
            }
        }
        /// <summary>
        /// _intervalLock has to exist before the CleanupInterval getter is read below. With the
        /// default ten seconds the first cleanup runs 10000 ms after construction and then every
        /// 10000 ms on a thread-pool thread.
        /// </summary>
        private ItemCache()
        {
            this._lock = new ReaderWriterLockSlim();
            this._intervalLock = new object();
            this._interval = new TimeSpan(0, 0, 10);
            int milliseconds = (int)this.CleanupInterval.TotalMilliseconds;
            this._timer = new Timer(new TimerCallback(this.OnTimer), null, milliseconds, milliseconds);
        }
        internal object this[object key]
        {
            get
            {
                // Only one thread can hold upgradeable mode at once, so indexer reads run one at a
                // time with each other and with OnTimer, but this lets the getter take the write
                // lock only when it must touch LastAccessed.
                this._lock.EnterUpgradeableReadLock();
                object result;
                try
                {
                    CacheItem item = (CacheItem)ItemCache._items[key];
                    if (item != null)
                    {
                        // Items without a sliding window are read without any write.
                        if (item.SlidingExpiration.TotalMilliseconds > 0.0)
                        {
                            this._lock.EnterWriteLock();
                            try
                            {
                                item.LastAccessed = DateTime.Now;
                            }
                            finally
                            {
                                this._lock.ExitWriteLock();
                            }
                        }
                        result = item.Value;
                    }
                    else
                    {
                        // A missing key and a stored null value both give null, so a caller cannot
                        // tell them apart here.
                        result = null;
                    }
                }
                finally
                {
                    this._lock.ExitUpgradeableReadLock();
                }
                return result;
            }
            // Assignment replaces any existing entry with one that has no expiry, dropping earlier
            // expiry settings; it stays until removed or cleared.
            set
            {
                this._lock.EnterWriteLock();
                try
                {
                    ItemCache._items[key] = new CacheItem(value);
                }
                finally
                {
                    this._lock.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Every Add overload assigns through the indexer, so a duplicate key overwrites the old
        /// entry instead of throwing.
        /// </summary>
        internal void Add(object key, object value)
        {
            this._lock.EnterWriteLock();
            try
            {
                ItemCache._items[key] = new CacheItem(value);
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
                ItemCache._items[key] = new CacheItem(value, expires);
            }
            finally
            {
                this._lock.ExitWriteLock();
            }
        }
        /// <summary>
        /// The duration counts from the moment the CacheItem is built, inside the write lock.
        /// </summary>
        internal void Add(object key, object value, TimeSpan duration)
        {
            this._lock.EnterWriteLock();
            try
            {
                ItemCache._items[key] = new CacheItem(value, duration);
            }
            finally
            {
                this._lock.ExitWriteLock();
            }
        }
        internal void Add(object key, object value, TimeSpan duration, bool isSliding)
        {
            this._lock.EnterWriteLock();
            try
            {
                ItemCache._items[key] = new CacheItem(value, duration, isSliding);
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
                ItemCache._items[key] = new CacheItem(value, expires, slidingExpiration);
            }
            finally
            {
                this._lock.ExitWriteLock();
            }
        }
        /// <summary>
        /// Removing a key that is not present does nothing.
        /// </summary>
        internal void Remove(object key)
        {
            this._lock.EnterWriteLock();
            try
            {
                ItemCache._items.Remove(key);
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
                ItemCache._items.Clear();
            }
            finally
            {
                this._lock.ExitWriteLock();
            }
        }
        /// <summary>
        /// Runs in two phases because a Hashtable cannot be changed while it is being enumerated:
        /// candidates are gathered under the upgradeable read lock, then removed after upgrading to
        /// the write lock.
        /// </summary>
        private void OnTimer(object state)
        {
            this._lock.EnterUpgradeableReadLock();
            try
            {
                Dictionary<object, CacheItem> dictionary = new Dictionary<object, CacheItem>();
                DateTime now = DateTime.Now;
                foreach (DictionaryEntry dictionaryEntry in ItemCache._items)
                {
                    CacheItem item = (CacheItem)dictionaryEntry.Value;
                    // Items left at DateTime.MaxValue never pass this test.
                    if (item.Expires < now)
                    {
                        dictionary.Add(dictionaryEntry.Key, item);
                    }
                    else
                    {
                        TimeSpan slidingExpiration = item.SlidingExpiration;
                        if (slidingExpiration.TotalMilliseconds > 0.0)
                        {
                            // With a five-minute window, a last read at 10:00 and a timer tick at
                            // 10:06, the six-minute gap exceeds the window and the item is
                            // removed.
                            TimeSpan t = now.Subtract(item.LastAccessed);
                            if (t.TotalMilliseconds > item.SlidingExpiration.TotalMilliseconds)
                            {
                                dictionary.Add(dictionaryEntry.Key, item);
                            }
                        }
                    }
                }
                if (dictionary.Count > 0)
                {
                    this._lock.EnterWriteLock();
                    try
                    {
                        foreach (KeyValuePair<object, CacheItem> keyValuePair in dictionary)
                        {
                            if (ItemCache._items.ContainsKey(keyValuePair.Key))
                            {
                                ItemCache._items.Remove(keyValuePair.Key);
                            }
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
    }
}
