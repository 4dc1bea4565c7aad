/*
 * Keeps exclusion groups in a typed array that starts with ten slots and doubles when full; the
 * Items and EnsureCapacity overrides give GenericList that array and its growth, and GenericList's
 * count bounds the name search.
 */
namespace solroRio.PDFWriter
{
    using System;

    /// <summary>
    /// Growable array of exclusion groups, indexed by position or by name.
    /// </summary>
    public class XfaExclGroupList : GenericList
    {
        private XfaExclGroup[] items = new XfaExclGroup[10];

        internal XfaExclGroupList()
        {
        }

        public XfaExclGroup this[int index]
        {
            get
            {
                return this.items[index];
            }
        }

        public XfaExclGroup this[string name]
        {
            get
            {
                // Only the first base.Count slots are searched, and null slots are skipped. When
                // two groups share a name, the earlier one is returned; no match gives null.
                int num = base.Count;
                for (int i = 0; i < num; i++)
                {
                    XfaExclGroup exclGroup = this.items[i];
                    if ((exclGroup != null) && (exclGroup.Name == name))
                    {
                        return exclGroup;
                    }
                }
                return null;
            }
        }

        protected override object[] Items
        {
            get
            {
                object[] array = this.items;
                return array;
            }
        }

        protected override void EnsureCapacity()
        {
            if (this.ItemCount >= this.items.Length)
            {
                // When ItemCount reaches the array's length, for example 10 of 10, a 20-slot array
                // replaces it and keeps those ten entries.
                XfaExclGroup[] larger = new XfaExclGroup[2 * this.items.Length];
                Array.Copy(this.items, larger, this.ItemCount);
                this.items = larger;
            }
        }

        internal void AddExclGroup(XfaExclGroup exclGroup)
        {
            base.Add(exclGroup);
        }
    }
}
