/*
 * Growable subform list in a typed array, searchable by position or name, built on the shared base
 * list.
 */
namespace solroRio.PDFWriter
{
    using System;

    public class XfaSubFormList : GenericList
    {
        private XfaSubForm[] items = new XfaSubForm[10];

        internal XfaSubFormList()
        {
        }

        public XfaSubForm this[int index]
        {
            get
            {
                // The index is not compared with Count; only the array's bounds apply.
                return this.items[index];
            }
        }

        public XfaSubForm this[string name]
        {
            get
            {
                int num = base.Count;
                // Null slots are skipped, and when several subforms share a name only the
                // lowest-indexed one can be found this way.
                for (int i = 0; i < num; i++)
                {
                    XfaSubForm form = this.items[i];
                    if ((form != null) && (form.Name == name))
                    {
                        return form;
                    }
                }
                return null;
            }
        }

        protected override object[] Items
        {
            get
            {
                // Covariance gives the base list this very array, not a copy.
                object[] array = this.items;
                return array;
            }
        }

        protected override void EnsureCapacity()
        {
            if (this.ItemCount >= this.items.Length)
            {
                // Full at 10 slots, the array grows to 20; ItemCount entries move across and the
                // old array is dropped.
                XfaSubForm[] larger = new XfaSubForm[2 * this.items.Length];
                Array.Copy(this.items, larger, this.ItemCount);
                this.items = larger;
            }
        }

        internal void AddSubForm(XfaSubForm subForm)
        {
            base.Add(subForm);
        }

        internal void InsertSubForm(int index, XfaSubForm subForm)
        {
            base.Insert(index, subForm);
        }

        public int IndexOf(XfaSubForm xfaSubForm)
        {
            return base.IndexOf(xfaSubForm);
        }
    }
}
