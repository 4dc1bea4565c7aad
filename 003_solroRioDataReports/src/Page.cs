/*
 * Represents one report page: its index, the section rows placed on it, optional page header and
 * footer layouts, and a watermark flag that starts true. The public lookup methods bind a caller's
 * SectionContext to the header, the footer or a row, and return whether one was found. When
 * nothing is found, the context is left untouched.
 */
using System;

namespace solroRio.DataReports
{
    public class Page
    {
        private int pageIndex;
        private ChildSectionList myPageRows;
        internal bool showWaterMark;
        internal SectionLayout pageHeader;
        internal SectionLayout pageFooter;

        /// <summary>
        /// pageNumber is stored as given; nothing here checks or renumbers it.
        /// </summary>
        internal Page(int pageNumber)
        {
            myPageRows = new ChildSectionList();
            pageIndex = pageNumber;
            showWaterMark = true;
        }

        /// <summary>
        /// Provides public sequence number for the page
        /// </summary>
        public int PageIndex {
            get { return pageIndex; }
        }


        internal ChildSectionList PageRows {
            get { return myPageRows; }
        }


        internal int CountPageRow {
            get { return myPageRows.Count; }
        }

        internal void AddRow(SectionLayout row)
        {
            this.myPageRows.Add(row);
        }

        public bool ShowWaterMark => showWaterMark;

        public int SectionCount => myPageRows.Count;

        public bool PageHeaderContext(ref SectionContext context)
        {
            if (this.pageHeader != null) {
                context.Bind(this.pageHeader);
                return true;
            }
            return false;
        }
        public bool PageFooterContext(ref SectionContext context)
        {
            if (this.pageFooter != null) {
                context.Bind(this.pageFooter);
                return true;
            }
            return false;
        }
        public bool SectionContext(ref SectionContext context, int index)
        {
            // Out-of-range indexes, including negative ones, return false instead of throwing.
            if (index > -1 && index < this.PageRows.Count) {
                context.Bind(this.PageRows.GetAt(index));
                return true;
            }
            return false;
        }
        /// <summary>
        /// Binds the first row whose SectionName matches by Helper.StringsEqual. Null rows are
        /// skipped, and duplicates after the first match are never reached.
        /// </summary>
        public bool SectionContext(ref SectionContext context, string name)
        {
            int count = this.PageRows.Count;
            for (int i = 0; i < count; i++) {
                SectionLayout sc = this.PageRows.GetAt(i);
                if (sc != null && Helper.StringsEqual(sc.Info.SectionName, name, true)) {
                    context.Bind(sc);
                    return true;
                }
            }

            return false;
        }
    }

}
