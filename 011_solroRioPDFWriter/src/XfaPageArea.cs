/*
 * Works like the area container but for a page area. Four child lists (fields, areas, exclusion
 * groups, subforms) are created empty in the constructor. WriteXml wraps the children in an
 * element named by Name with an optional id attribute, writing them kind by kind in that order.
 */
namespace solroRio.PDFWriter
{
	public class XfaPageArea : XfaElement
	{
		internal XfaFieldList FieldItems;
		internal XfaAreaList AreaItems;
		internal XfaExclGroupList ExclGroupItems;
		internal XfaSubFormList SubFormItems;
		internal XfaPageArea(string id, string name, XfaElement parent) : base(id, name, parent)
		{
			this.FieldItems = new XfaFieldList();
			this.AreaItems = new XfaAreaList();
			this.ExclGroupItems = new XfaExclGroupList();
			this.SubFormItems = new XfaSubFormList();
		}
		public override XfaFieldList Fields
		{
			get
			{
				return this.FieldItems;
			}
		}
		public XfaAreaList Areas
		{
			get
			{
				return this.AreaItems;
			}
		}
		public XfaExclGroupList XFAExclGroups
		{
			get
			{
				return this.ExclGroupItems;
			}
		}
		public XfaSubFormList SubForms
		{
			get
			{
				return this.SubFormItems;
			}
		}
		internal override void WriteXml(ref MemoryStreamWriter writer)
		{
			// A null or empty Id yields no attribute but keeps the space, so the tag reads "<name
			// >".
			writer.Write(string.Format("<{0} {1}>", this.Name, Helper.IsNullOrEmpty(this.Id) ? string.Empty : "id=\"" + this.Id + "\""));
			if (this.FieldItems.Count > 0)
			{
				int count = this.FieldItems.Count;
				for (int i = 0; i < count; i++)
				{
					this.FieldItems[i].WriteXml(ref writer);
				}
			}
			if (this.AreaItems.Count > 0)
			{
				int count = this.AreaItems.Count;
				for (int i = 0; i < count; i++)
				{
					this.AreaItems[i].WriteXml(ref writer);
				}
			}
			if (this.ExclGroupItems.Count > 0)
			{
				int count = this.ExclGroupItems.Count;
				for (int i = 0; i < count; i++)
				{
					this.ExclGroupItems[i].WriteXml(ref writer);
				}
			}
			// Subforms are written last, and this element has no subform-set list, so none are
			// written.
			if (this.SubFormItems.Count > 0)
			{
				int count = this.SubFormItems.Count;
				for (int i = 0; i < count; i++)
				{
					this.SubFormItems[i].WriteXml(ref writer);
				}
			}
			writer.Write(string.Format("</{0}>", this.Name));
		}
	}
}
