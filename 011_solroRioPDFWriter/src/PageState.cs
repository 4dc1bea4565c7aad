/*
 * Holds per-page writing state and a three-level lookup of page content builders: a PageTable maps
 * int keys to SectionTables, each SectionTable maps float keys to LayerTables, and each LayerTable
 * maps float keys to ItemLists of PageContentBuilder entries. PageState bundles the current page,
 * two graphics lists, an enabled flag and one PageTable. Reset on a PageTable walks the levels
 * top-down, emptying every nested table or list before clearing its own dictionary.
 */
using System.Collections.Generic;

namespace solroRio.PDFWriter
{
    internal class PageState
    {
        /// <summary>
        /// The ref parameters are only read. Each field gets the object the caller's variable
        /// refers to when the constructor runs, so reassigning that variable later does not change
        /// this state, while changes to the shared list or table objects are seen by both sides.
        /// </summary>
        internal PageState(ref PDFWriter.Page A_0,
            ref System.Collections.Generic.List<PDFWriter.PageGraphicsInfo> A_1,
            bool A_2,
            ref PageTable A_3,
            ref System.Collections.Generic.List<solroRio.PDFWriter.PageGraphicsInfo> A_4)
        {
            this.CurrentPage = A_0;
            this.GraphicsInfos = A_1;
            this.IsEnabled = A_2;
            this.ContentTable = A_3;
            this.PendingGraphics = A_4;
        }

        internal solroRio.PDFWriter.Page CurrentPage;

        internal System.Collections.Generic.List<solroRio.PDFWriter.PageGraphicsInfo> GraphicsInfos;

        internal bool IsEnabled;

        internal solroRio.PDFWriter.PageTable ContentTable;

        internal System.Collections.Generic.List<solroRio.PDFWriter.PageGraphicsInfo> PendingGraphics;
    }

    internal class PageTable
    {
        internal System.Collections.Generic.Dictionary<int, solroRio.PDFWriter.SectionTable> Sections;
        internal PageTable()
        {
            this.Sections = new System.Collections.Generic.Dictionary<int, solroRio.PDFWriter.SectionTable>();
        }
        internal void Reset()
        {
            foreach (int current in this.Sections.Keys)
            {
                this.Sections[current].Reset();
            }
            // Clear runs only after the loop because removing entries while enumerating Keys would
            // make the enumerator throw.
            this.Sections.Clear();
        }
    }

    internal class SectionTable
    {
        internal System.Collections.Generic.Dictionary<float, solroRio.PDFWriter.LayerTable> Layers;
        internal SectionTable()
        {
            this.Layers = new System.Collections.Generic.Dictionary<float, solroRio.PDFWriter.LayerTable>();
        }
        internal void Reset()
        {
            foreach (float current in this.Layers.Keys)
            {
                this.Layers[current].Reset();
            }
            this.Layers.Clear();
        }
    }

    internal class LayerTable
    {
        internal System.Collections.Generic.Dictionary<float, solroRio.PDFWriter.ItemList> Rows;
        internal LayerTable()
        {
            this.Rows = new System.Collections.Generic.Dictionary<float, solroRio.PDFWriter.ItemList>();
        }
        internal void Reset()
        {
            foreach (float current in this.Rows.Keys)
            {
                this.Rows[current].Clear();
            }
            this.Rows.Clear();
        }
    }

    internal class ItemList
    {
        internal System.Collections.Generic.List<solroRio.PDFWriter.PageContentBuilder> Entries;
        internal ItemList()
        {
            this.Entries = new System.Collections.Generic.List<solroRio.PDFWriter.PageContentBuilder>();
        }
        internal void Clear()
        {
            this.Entries.Clear();
        }
    }
}
