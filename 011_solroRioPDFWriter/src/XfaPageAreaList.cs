/*
 * Keeps page areas in a typed array that starts at ten slots. EnsureCapacity doubles the array
 * once it is full, and GenericList sees the array through Items and finds a page area by name with
 * a search bounded by its count.
 */
namespace solroRio.PDFWriter
{
    using System;

    /// <summary>
    /// Growable array of page areas, indexed by position or by name.
    /// </summary>
    public class XfaPageAreaList : GenericList
    {
        private XfaPageArea[] items = new XfaPageArea[10];

        internal XfaPageAreaList()
        {
        }

        public XfaPageArea this[int index]
        {
            get
            {
                return this.items[index];
            }
        }

        public XfaPageArea this[string name]
        {
            get
            {
                int num = base.Count;
                for (int i = 0; i < num; i++)
                {
                    // A null slot below the count is passed over rather than compared. An absent
                    // name falls through to null instead of throwing.
                    XfaPageArea pageArea = this.items[i];
                    if ((pageArea != null) && (pageArea.Name == name))
                    {
                        return pageArea;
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
                // Doubling from 10 slots gives 20, then 40. Only the ItemCount filled entries are
                // copied, and the rest of the new array stays null.
                XfaPageArea[] larger = new XfaPageArea[2 * this.items.Length];
                Array.Copy(this.items, larger, this.ItemCount);
                this.items = larger;
            }
        }

        /// <summary>
        /// The page area is handed to GenericList's Add, which keeps the count the name search
        /// uses.
        /// </summary>
        internal void AddPageArea(XfaPageArea pageArea)
        {
            base.Add(pageArea);
        }
    }
}
