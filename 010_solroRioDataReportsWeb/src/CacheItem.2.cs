/*
 * Holds one cached value with its timestamps: an absolute expiry time and an optional sliding
 * window measured from the last read. Created and LastAccessed start at construction time, Expires
 * defaults to DateTime.MaxValue so an item given no expiry never expires absolutely, and a zero
 * SlidingExpiration means no sliding window. ItemCache's timer compares these fields with the
 * current time to decide removal, and its indexer refreshes LastAccessed for sliding items.
 */
using System;
namespace solroRio.DataReports.Web
{
    internal sealed class CacheItem
    {
        private object _value;
        private DateTime _created = DateTime.Now;
        private DateTime _expires = DateTime.MaxValue;
        private TimeSpan _slidingExpiration = default(TimeSpan);
        private DateTime _lastAccessed = DateTime.Now;
        internal object Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }
        internal DateTime Created
        {
            get
            {
                return this._created;
            }
            set
            {
                this._created = value;
            }
        }
        internal DateTime Expires
        {
            get
            {
                return this._expires;
            }
            set
            {
                this._expires = value;
            }
        }
        internal TimeSpan SlidingExpiration
        {
            get
            {
                return this._slidingExpiration;
            }
            set
            {
                this._slidingExpiration = value;
            }
        }
        internal DateTime LastAccessed
        {
            get
            {
                return this._lastAccessed;
            }
            set
            {
                this._lastAccessed = value;
            }
        }
        internal CacheItem(object itemValue)
        {
            this._value = itemValue;
        }
        internal CacheItem(object itemValue, DateTime expires)
            : this(itemValue)
        {
            this._expires = expires;
        }
        /// <summary>
        /// The expiry is counted from _created, so an item built at 10:00:00 with a five-minute
        /// duration gets Expires 10:05:00.
        /// </summary>
        internal CacheItem(object itemValue, TimeSpan duration)
        {
            this._value = itemValue;
            this._expires = this._created.Add(duration);
        }
        internal CacheItem(object itemValue, TimeSpan duration, bool isSliding)
        {
            this._value = itemValue;
            // A sliding item keeps Expires at DateTime.MaxValue, so only a read-free gap longer
            // than the window removes it.
            if (isSliding)
            {
                this._slidingExpiration = duration;
                return;
            }
            this._expires = this._created.Add(duration);
        }
        /// <summary>
        /// Both limits apply, and the item goes at whichever is reached first.
        /// </summary>
        internal CacheItem(object itemValue, DateTime expires, TimeSpan slidingExpiration)
            : this(itemValue, expires)
        {
            this._slidingExpiration = slidingExpiration;
        }
    }
}
