/*
 * Small growable containers used during layout: a name-keyed list of band layouts whose summed
 * heights are cached, a list of float break positions, a key-sorted list of report items, and
 * typed CollectionBase wrappers for child sections and pages. The array-backed lists keep a fill
 * count apart from their capacity and hand that count to ArrayEnumerator, so enumeration stops at
 * the last added entry rather than at the end of the array. In NamedValueList the two arrays are
 * parallel: an id's slot in _columnIds is the slot of its band in _bands.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace solroRio.DataReports
{
    /// <summary>
    /// AddName reserves a slot for an id, and SetBand fills the band for an id already added, so
    /// SetBand with an id that was never added does nothing.
    /// </summary>
    internal class NamedValueList
    {
        private string[] _columnIds = null;
        private SectionLayout[] _bands = null;
        private int _currentCount = 0;
        private float _totalWidth = 0;
        /// <summary>
        /// Only SetBand sets this flag, and GetTotal recomputes only when it is set, so new limits
        /// from SetLimits take effect after the next SetBand.
        /// </summary>
        private bool _changed = false;
        private float _border = 0;
        private float _availableWidth = 0;
        private float _padding = 0;
        internal NamedValueList()
        {
            _currentCount = 0;
            _columnIds = new String[10];
            _bands = new SectionLayout[10];
        }

        internal SectionLayout GetValue(int index)
        {
            return _bands[index];
        }

        internal int GetCount()
        {
            return _currentCount;
        }

        internal void SetLimits(float Border, float AvailableWidth, float Padding)
        {
            _border = Border;
            _availableWidth = AvailableWidth;
            _padding = Padding;
        }

        /// <summary>
        /// Linear, ordinal search over the filled slots only; it returns -1 for ids that
        /// Helper.IsNullString reports and for ids not yet added.
        /// </summary>
        private int Find(string columnId)
        {
            if (solroRio.DataReports.Helper.IsNullString(columnId))
                return -1;
            for (int i = 0; i < _currentCount; i++)
            {
                if (columnId == _columnIds[i])
                    return i;
            }
            return -1;
        }
        internal void AddName(string columnId)
        {
            // A duplicate id is ignored, so each id keeps a single slot.
            if (Find(columnId) == -1)
            {
                EnsureCapacity();
                _columnIds[_currentCount] = columnId;
                _currentCount++;
            }
        }

        internal void SetBand(string columnId, SectionLayout value)
        {
            int pos = Find(columnId);
            if (pos > -1)
            {
                _bands[pos] = value;
                _changed = true;
            }
        }

        internal float GetTotal()
        {
            if (_changed == true)
            {
                _totalWidth = 0;
                // Scans the whole band array, including empty slots past the count, which add 0.
                // Example: border 2, band heights 10 and 15, padding 3 gives 30; with an available
                // width of 28 the total is reported as 0, meaning the bands do not fit.
                foreach (SectionLayout band in _bands)
                    _totalWidth += band == null ? 0 : band.Height;
                _changed = false;
                if ((_border + _totalWidth + _padding) > _availableWidth)
                    _totalWidth = 0;
            }
            return _totalWidth;
        }

        /// <summary>
        /// Drops every id and band by allocating fresh 10-slot arrays; the cached total and the
        /// limits are left as they were.
        /// </summary>
        internal void Clear()
        {
            _currentCount = 0;
            _columnIds = new String[10];
            _bands = new SectionLayout[10];
        }

        private void EnsureCapacity()
        {
            if (_currentCount < _bands.Length)
                return;

            // This runs only when the arrays are full, so doubling the count doubles their size:
            // 10 slots grow to 20, then 40.
            string[] _columnKeys = new string[2 * _currentCount];
            Array.Copy(_columnIds, _columnKeys, _currentCount);
            _columnIds = _columnKeys;

            SectionLayout[] newBands = new SectionLayout[2 * _currentCount];
            Array.Copy(_bands, newBands, _currentCount);
            _bands = newBands;
        }
    }

    /// <summary>
    /// Page-break positions inside a band, relative to the band top, in the order added.
    /// </summary>
    internal class LayoutCursor : IEnumerable
    {
        private float[] _repeatKeys = null;
        private int _currentCount = 0;
        internal LayoutCursor()
        {
            _repeatKeys = new float[10];
            _currentCount = 0;
        }

        internal float this[int index]
        {
            get { return _repeatKeys[index]; }
        }

        internal int Count
        {
            get { return _currentCount; }
        }

        internal void Add(float value)
        {
            EnsureCapacity();
            _repeatKeys.SetValue(value, _currentCount);
            _currentCount++;
        }

        private void EnsureCapacity()
        {
            if (_currentCount < _repeatKeys.Length)
                return;

            // Grows by a fixed 10 slots and copies only the filled part.
            float[] _newKeys = new float[_repeatKeys.Length + 10];
            Array.Copy(_repeatKeys, _newKeys, _currentCount);
            _repeatKeys = _newKeys;
        }

        public IEnumerator GetEnumerator()
        {
            // Passing the count makes enumeration stop at the last added value, not at the end of
            // the array.
            return new ArrayEnumerator(_repeatKeys, _currentCount);
        }
    }

    /// <summary>
    /// The report items of a laid-out band. Each entry keeps an order key, its control's Index
    /// plus the base index it was added with, so a band laid out over several pages keeps one
    /// block of keys per page. The list grows as needed.
    /// </summary>
    internal class ControlList : IEnumerable
    {
        private ReportItem[] _items;
        private int[] _keys;
        private int _currentCount = 0;

        /// <summary>
        /// A length of 0 is allowed; the first add then grows the arrays to 4 slots.
        /// </summary>
        internal ControlList(int length)
        {
            _items = new ReportItem[length];
            _keys = new int[length];
        }

        internal ReportItem this[int index]
        {
            get { return _items[index]; }
        }

        internal int Count
        {
            get { return _currentCount; }
        }

        internal ReportItem b(int index)
        {
            return _items[index];
        }

        internal int e()
        {
            return _currentCount;
        }

        /// <summary>
        /// Capacity: the size a clone of the band starts with.
        /// </summary>
        internal int d()
        {
            return _items.Length;
        }

        internal void Add(ReportItem item)
        {
            a(item, 0);
        }

        /// <summary>
        /// Sets the capacity, keeping the entries held.
        /// </summary>
        internal void Resize(int length)
        {
            // Capacity never drops below the held entries: Resize(2) with 5 entries keeps 5 slots.
            // The key array always follows the item array's new length.
            Array.Resize(ref _items, Math.Max(length, _currentCount));
            Array.Resize(ref _keys, _items.Length);
        }

        internal void a(ReportItem item, int baseIndex)
        {
            if (_currentCount == _items.Length)
            {
                // The 2n + 4 growth also works from an empty array: capacity goes 0, 4, 12, 28.
                Array.Resize(ref _items, 2 * _currentCount + 4);
                Array.Resize(ref _keys, _items.Length);
            }
            _items[_currentCount] = item;
            // Example: a control with Index 3 added with baseIndex 100 gets key 103, so after c
            // sorts the list it falls after every key built from base 0 with a smaller Index sum.
            _keys[_currentCount] = item.Control.Index + baseIndex;
            _currentCount++;
        }

        /// <summary>
        /// Orders the entries by their keys. Entries with equal keys keep no particular order.
        /// </summary>
        internal void c()
        {
            // Sorts the key array and moves each item along with its key; slots past the count
            // take no part.
            Array.Sort(_keys, _items, 0, _currentCount);
        }

        public IEnumerator GetEnumerator()
        {
            return new ArrayEnumerator(_items, _currentCount);
        }
    }

    /// <summary>
    /// Typed wrapper over CollectionBase's list of section layouts; index errors come from the
    /// underlying list.
    /// </summary>
    internal class ChildSectionList : CollectionBase
    {
        internal ChildSectionList()
        {
        }

        internal SectionLayout GetAt(int index)
        {
            return (SectionLayout)(List[index]);
        }

        internal SectionLayout this[int index]
        {
            get { return GetAt(index); }
        }

        internal void Add(SectionLayout name)
        {
            List.Add(name);
        }

        internal int IndexOfBand(SectionLayout name)
        {
            return List.IndexOf(name);
        }

        internal void InsertBand(int index, SectionLayout name)
        {
            List.Insert(index, name);
        }

        internal void RemoveBandAt(int index)
        {
            List.RemoveAt(index);
        }

        internal void Remove(SectionLayout name)
        {
            List.Remove(name);
        }
    }

    /// <summary>
    /// Typed wrapper over CollectionBase's list of pages. MaxPages is just the entry count, and
    /// AddPage(index, page) and Insert perform the same insertion.
    /// </summary>
    public class PagesCollection : CollectionBase
    {


        public int MaxPages
        {
            get
            {
                return this.Count;
            }
        }

        public int IndexOf(Page value)
        {
            return base.List.IndexOf(value);
        }
        public Page GetPage(int index)
        {
            return (Page)base.List[index];
        }
        public void AddPage(Page page)
        {
            base.List.Add(page);
        }
        public void AddPage(int index, Page page)
        {
            base.List.Insert(index, page);
        }
        public void Insert(int index, Page value)
        {
            base.List.Insert(index, value);
        }
        public void Remove(int index)
        {
            base.List.RemoveAt(index);
        }

        public void Remove(Page value)
        {
            base.List.Remove(value);
        }
    }

}
