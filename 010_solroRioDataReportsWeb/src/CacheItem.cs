/*
 * Wraps one cached value with the timing data that ThreadSafeCache's sweep reads: an absolute
 * Expires time and an optional SlidingExpiration measured from LastAccessed. Expires defaults to
 * DateTime.MaxValue and SlidingExpiration to zero, so an item built from the value alone never
 * expires. Each constructor sets only the expiry rules it is given.
 */
using System;

namespace solroRio.DataReports.Web
{
    /// <summary>Container class for an instance of a cached item.</summary>
    internal class CacheItem
    {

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
            _value = itemValue;
        }

        internal CacheItem(object itemValue, DateTime expires)
            : this(itemValue)
        {
            _expires = expires;
        }

        internal CacheItem(object itemValue, TimeSpan timeout)
        {
            _value = itemValue;
            // _created already holds DateTime.Now from its field initializer, which runs before
            // this body, so a 30-second timeout made at 10:00:00 gives Expires 10:00:30.
            _expires = _created.Add(timeout);
        }

        internal CacheItem(object itemValue, TimeSpan timeout, bool isSliding)
        {
            _value = itemValue;
            // A sliding timeout leaves Expires at MaxValue, so only idle time since LastAccessed
            // can expire the item; otherwise the timeout becomes a fixed deadline counted from
            // creation.
            if (isSliding)
                _slidingExpiration = timeout;
            else
                _expires = _created.Add(timeout);
        }

        internal CacheItem(object itemValue, DateTime expires, TimeSpan slidingExpiration)
            : this(itemValue, expires)
        {
            // With both set, the item is swept when either the deadline passes or it sits idle
            // longer than the sliding window, whichever comes first.
            _slidingExpiration = slidingExpiration;
        }

        private object _value;
        private DateTime _created = System.DateTime.Now;
        private DateTime _expires = System.DateTime.MaxValue;
        private TimeSpan _slidingExpiration;
        private DateTime _lastAccessed = System.DateTime.Now;
    }
}
