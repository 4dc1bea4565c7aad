/*
 * Growable, name-searchable list of page sets behind XfaPageSet.PageSets, kept in a typed array
 * shared with the base list.
 */
namespace solroRio.PDFWriter
{
    using System;

    public class XfaPageSetList : GenericList
    {
        private XfaPageSet[] items = new XfaPageSet[10];

        internal XfaPageSetList()
        {
        }

        public XfaPageSet this[int index]
        {
            get
            {
                // No check against Count here, only the array bounds; an index at or past capacity
                // throws IndexOutOfRangeException.
                return this.items[index];
            }
        }

        public XfaPageSet this[string name]
        {
            get
            {
                int num = base.Count;
                // Ordinal name comparison over the first Count items; the first match wins, else
                // null.
                for (int i = 0; i < num; i++)
                {
                    XfaPageSet set = this.items[i];
                    if ((set != null) && (set.Name == name))
                    {
                        return set;
                    }
                }
                return null;
            }
        }

        protected override object[] Items
        {
            get
            {
                // Array covariance passes the same array to the base list without copying.
                object[] array = this.items;
                return array;
            }
        }

        protected override void EnsureCapacity()
        {
            if (this.ItemCount >= this.items.Length)
            {
                // Capacity doubles when the used count reaches it, e.g. 20 to 40, and only the
                // ItemCount used slots are copied.
                XfaPageSet[] larger = new XfaPageSet[2 * this.items.Length];
                Array.Copy(this.items, larger, this.ItemCount);
                this.items = larger;
            }
        }

        internal void AddPageSet(XfaPageSet pageSet)
        {
            base.Add(pageSet);
        }

        internal void InsertPageSet(int index, XfaPageSet pageSet)
        {
            base.Insert(index, pageSet);
        }

        public int IndexOf(XfaPageSet xfaPageSet)
        {
            return base.IndexOf(xfaPageSet);
        }
    }
}
