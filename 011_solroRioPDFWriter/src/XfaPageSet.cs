/*
 * XFA page set holding nested page sets and page areas, and writing itself as an XML element that
 * wraps its children.
 */
namespace solroRio.PDFWriter
{
    public class XfaPageSet : XfaElement
    {
        internal XfaPageSetList PageSetItems;
        internal XfaPageAreaList PageAreaItems;

        internal XfaPageSet(string id, string name, XfaElement parent) : base(id, name, parent)
        {
            this.PageSetItems = new XfaPageSetList();
            this.PageAreaItems = new XfaPageAreaList();
        }

        public XfaPageSetList PageSets
        {
            get
            {
                return this.PageSetItems;
            }
        }

        public XfaPageAreaList PageAreas
        {
            get
            {
                return this.PageAreaItems;
            }
        }

        internal override void WriteXml(ref MemoryStreamWriter writer)
        {
            // Adds id only when Id is non-empty: Name pageSet with Id p1 writes <pageSet id="p1">,
            // and with no Id it writes <pageSet > with a trailing space.
            writer.Write(string.Format("<{0} {1}>", this.Name, !Helper.IsNullOrEmpty(this.Id) ? ("id=\"" + this.Id + "\"") : string.Empty));
            // All nested page sets are written before any page area, whatever order they were
            // added in, and each nested set recurses into its own children.
            if (this.PageSetItems.Count > 0)
            {
                int num = this.PageSetItems.Count;
                for (int i = 0; i < num; i++)
                {
                    this.PageSetItems[i].WriteXml(ref writer);
                }
            }
            if (this.PageAreaItems.Count > 0)
            {
                int num2 = this.PageAreaItems.Count;
                for (int j = 0; j < num2; j++)
                {
                    this.PageAreaItems[j].WriteXml(ref writer);
                }
            }
            writer.Write(string.Format("</{0}>", this.Name));
        }
    }
}
