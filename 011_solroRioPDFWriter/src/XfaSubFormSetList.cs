/*
 * Growable subform-set list in a typed array, looked up by position or name.
 */
namespace solroRio.PDFWriter
{
    using System;

    public class XfaSubFormSetList : GenericList
    {
        private XfaSubFormSet[] items = new XfaSubFormSet[10];

        internal XfaSubFormSetList()
        {
        }

        public XfaSubFormSet this[int index]
        {
            get
            {
                // Bounds come from the array length rather than Count, so slots past Count but
                // inside capacity are not rejected.
                return this.items[index];
            }
        }

        public XfaSubFormSet this[string name]
        {
            get
            {
                // Stops at the first set whose Name matches ordinally; a null name finds only a
                // set whose Name is also null.
                int num = base.Count;
                for (int i = 0; i < num; i++)
                {
                    XfaSubFormSet set = this.items[i];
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
                // Returned as object[] by covariance, so the base list and this class share one
                // array.
                object[] array = this.items;
                return array;
            }
        }

        protected override void EnsureCapacity()
        {
            // Grows only when ItemCount reaches the length, doubling it: 10 becomes 20.
            if (this.ItemCount >= this.items.Length)
            {
                XfaSubFormSet[] larger = new XfaSubFormSet[2 * this.items.Length];
                Array.Copy(this.items, larger, this.ItemCount);
                this.items = larger;
            }
        }

        internal void AddSubFormSet(XfaSubFormSet subFormSet)
        {
            base.Add(subFormSet);
        }

        internal void InsertSubFormSet(int index, XfaSubFormSet subFormSet)
        {
            base.Insert(index, subFormSet);
        }

        public int IndexOf(XfaSubFormSet xfaSubFormSet)
        {
            return base.IndexOf(xfaSubFormSet);
        }
    }
}
