using System;
using System.Collections.Generic;
using System.Collections;

namespace solroRio.DataReports
{
    /// <summary>
    /// Parallel arrays: _columnIds[i] names _bands[i]. Only the first _currentCount ids are in use,
    /// and both arrays grow together.
    /// </summary>
    internal class NamedValueList
    {
        private string[] _columnIds = null;
        private SectionLayout[] _bands = null;
        private int _currentCount = 0;
        private float _totalWidth = 0;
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

        private int Find(string columnId)
        {
            // Ids rejected by IsNullString are never found, so every AddName call with one stores
            // another entry that SetBand cannot reach.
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
            // Duplicate ids are ignored, so each id keeps one slot.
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
                // Marks the cached total as stale. SetLimits does not do this, so new limits apply
                // only after the next SetBand.
                _changed = true;
            }
        }

        internal float GetTotal()
        {
            if (_changed == true)
            {
                _totalWidth = 0;
                // Walks every slot, not just the first _currentCount. Empty slots are null and add
                // nothing.
                foreach (SectionLayout band in _bands)
                    _totalWidth += band == null ? 0 : band.Height;
                _changed = false;
                // A total that does not fit is reported as 0. Example: border 2, padding 3,
                // available 100, band heights 40 + 60 gives 105 > 100, so 0.
                if ((_border + _totalWidth + _padding) > _availableWidth)
                    _totalWidth = 0;
            }
            return _totalWidth;
        }

        internal void Clear()
        {
            _currentCount = 0;
            _columnIds = new String[10];
            _bands = new SectionLayout[10];
        }

        private void EnsureCapacity()
        {
            // Capacity doubles when full, 10 to 20 to 40. The id and band arrays always keep the
            // same length.
            if (_currentCount < _bands.Length)
                return;

            string[] _columnKeys = new string[2 * _currentCount];
            Array.Copy(_columnIds, _columnKeys, _currentCount);
            _columnIds = _columnKeys;

            SectionLayout[] newBands = new SectionLayout[2 * _currentCount];
            Array.Copy(_bands, newBands, _currentCount);
            _bands = newBands;
        }
    }

    internal class FloatList : IEnumerable
    {
        private float[] _repeatKeys = null;
        private int _currentCount = 0;
        internal FloatList()
        {
            _repeatKeys = new float[10];
            _currentCount = 0;
        }

        internal float GetValue(int index)
        {
            return _repeatKeys[index];
        }

        internal int GetCount()
        {
            return _currentCount;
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

            // Grows by 10 slots at a time.
            float[] _newKeys = new float[_repeatKeys.Length + 10];
            Array.Copy(_repeatKeys, _newKeys, _currentCount);
            _repeatKeys = _newKeys;
        }

        public IEnumerator GetEnumerator()
        {
            // Bounded to the count, so unused slots are not enumerated. The enumerator holds the
            // current array, so a later Add that grows the list is not seen.
            return new ArrayEnumerator(_repeatKeys, _currentCount);
        }
    }

    /// <summary>
    /// Capacity is fixed by the constructor or Reset, and Add throws once it is reached.
    /// </summary>
    internal class ColumnCollection : IEnumerable
    {
        private ReportItem[] _groupings = null;
        private int _currentCount = 0;

        internal ColumnCollection(int length)
        {
            _groupings = new ReportItem[length];
            _currentCount = 0;
        }

        internal ReportItem GetItem(int index)
        {
            return _groupings[index];
        }

        internal ReportItem FindByName(string groupingName)
        {
            // Walks every slot up to the capacity. Each slot must hold an item, because
            // DisplayName is read from it. The comparison is culture-sensitive and case-sensitive.
            foreach (ReportItem _Grouping in _groupings)
            {
                if (String.Compare(groupingName, _Grouping.DisplayName) == 0)
                    return _Grouping;
            }
            return null;
        }

        internal int GetCount()
        {
            return _currentCount;
        }

        internal int GetCapacity()
        {
            return _groupings.Length;
        }

        internal void Add(ReportItem grouping)
        {
            if (_currentCount < _groupings.Length)
            {
                _groupings.SetValue(grouping, _currentCount);
                _currentCount++;
            }
            else
            {
                throw new IndexOutOfRangeException("Exceeds Capacity of fixed sized Array");
            }
        }
        internal void AddAtOffset(ReportItem grouping, int offset)
        {
            if (_currentCount < _groupings.Length)
            {
                // The slot comes from Control.Index + offset, not from the count, and must lie
                // inside the capacity. The count rises by one per call whatever slot is written.
                _groupings.SetValue(grouping, grouping.Control.Index + offset);
                _currentCount++;
            }
            else
            {
                throw new IndexOutOfRangeException("Exceeds Capacity of fixed sized Array");
            }
        }

        internal void SortByIndex()
        {
            // Only the first _currentCount slots are sorted.
            Array.Sort(_groupings, 0, _currentCount, new IndexComparer());
        }

        private class IndexComparer : IComparer
        {
            /// <summary>
            /// Orders by ascending Control.Index. Equal indices compare as 0, and Array.Sort does
            /// not keep their order.
            /// </summary>
            public int Compare(object x, object y)
            {
                int index = ((ReportItem)x).Control.Index;
                int index1 = ((ReportItem)y).Control.Index;
                int retVal = 0;
                if (index > index1)
                    retVal = 1;
                if (index < index1)
                    retVal = -1;
                return retVal;
            }
        }
        internal void TrimToCount()
        {
            ReportItem[] _newGroupings = _groupings;
            // Capacity drops to the count, so any later Add throws until Reset.
            _groupings = new ReportItem[_currentCount];
            Array.Copy(_newGroupings, _groupings, _currentCount);
        }

        internal ReportItem[] ToArray()
        {
            // When full, the internal array itself is returned, so changes by the caller show
            // through. Otherwise a copy of the used slots is returned.
            if (_groupings.Length == _currentCount)
                return _groupings;
            ReportItem[] _newGroupings = new ReportItem[_currentCount];
            Array.Copy(_groupings, _newGroupings, _currentCount);
            return _newGroupings;
        }

        internal void Reset(int length)
        {
            _groupings = new ReportItem[length];
            _currentCount = 0;
        }

        public IEnumerator GetEnumerator()
        {
            return new ArrayEnumerator(_groupings, _currentCount);
        }
    }

    internal class BandCollection : CollectionBase
    {
        internal BandCollection()
        {
        }

        internal SectionLayout GetItem(int index)
        {
            return (SectionLayout)(List[index]);
        }

        internal void AddBand(SectionLayout name)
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

        internal void RemoveBand(SectionLayout name)
        {
            List.Remove(name);
        }
    }

    public class PagesCollection : CollectionBase
    {


        /// <summary>
        /// Equals the number of pages held.
        /// </summary>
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
