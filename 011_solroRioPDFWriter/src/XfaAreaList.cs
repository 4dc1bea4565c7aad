/*
 * Growable list of XFA areas on a typed array that the shared base list reaches through the Items
 * and EnsureCapacity overrides.
 */
namespace solroRio.PDFWriter
{
    using System;

    public class XfaAreaList : GenericList
    {
        private XfaArea[] items = new XfaArea[10];

        internal XfaAreaList()
        {
        }

        public XfaArea this[int index]
        {
            get
            {
                // Reads the raw array, so the index is bounded by capacity, not Count.
                return this.items[index];
            }
        }

        public XfaArea this[string name]
        {
            get
            {
                int num = base.Count;
                // Scans the first Count slots; with duplicate names the earliest wins, and null
                // means no match.
                for (int i = 0; i < num; i++)
                {
                    XfaArea area = this.items[i];
                    if ((area != null) && (area.Name == name))
                    {
                        return area;
                    }
                }
                return null;
            }
        }

        protected override object[] Items
        {
            get
            {
                // Array covariance hands the base list this same array, not a copy.
                object[] array = this.items;
                return array;
            }
        }

        protected override void EnsureCapacity()
        {
            if (this.ItemCount >= this.items.Length)
            {
                // When full, capacity doubles: 10 slots become 20, keeping the first 10 items.
                XfaArea[] larger = new XfaArea[2 * this.items.Length];
                Array.Copy(this.items, larger, this.ItemCount);
                this.items = larger;
            }
        }

        internal void AddArea(XfaArea area)
        {
            base.Add(area);
        }

        internal void InsertArea(int index, XfaArea area)
        {
            base.Insert(index, area);
        }

        public int IndexOf(XfaArea xfaArea)
        {
            return base.IndexOf(xfaArea);
        }
    }
}
