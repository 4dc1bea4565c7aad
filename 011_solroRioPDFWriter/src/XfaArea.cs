/*
 * Represents an XFA container node that keeps its child fields, areas, exclusion groups, subforms
 * and subform sets in separate lists, and writes itself out as XML. WriteXml emits an opening tag
 * and then asks each child to write itself, grouped by kind in a fixed order: fields, areas,
 * exclusion groups, subforms, subform sets. It then closes the tag. Children of one kind therefore
 * always appear together, whatever order they were added in.
 */
namespace solroRio.PDFWriter
{
	public class XfaArea : XfaElement
	{
		internal XfaFieldList FieldItems;
		internal XfaAreaList AreaItems;
		internal XfaExclGroupList ExclGroupItems;
		internal XfaSubFormList SubFormItems;
		internal XfaSubFormSetList SubFormSetItems;
		/// <summary>
		/// All five lists are created here, so a freshly built area returns empty lists rather than
		/// null from the getters below.
		/// </summary>
		internal XfaArea(string id, string name, XfaElement parent) : base(id, name, parent)
		{
			this.FieldItems = new XfaFieldList();
			this.AreaItems = new XfaAreaList();
			this.ExclGroupItems = new XfaExclGroupList();
			this.SubFormItems = new XfaSubFormList();
			this.SubFormSetItems = new XfaSubFormSetList();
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
		public XfaSubFormSetList SubFormSets
		{
			get
			{
				return this.SubFormSetItems;
			}
		}
		internal override void WriteXml(ref MemoryStreamWriter writer)
		{
			// When Id is null or empty the attribute text is empty but the separating space stays,
			// giving for example "<area >"; otherwise the tag is "<area id="x">".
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
			if (this.SubFormItems.Count > 0)
			{
				int count = this.SubFormItems.Count;
				for (int i = 0; i < count; i++)
				{
					this.SubFormItems[i].WriteXml(ref writer);
				}
			}
			if (this.SubFormSetItems.Count > 0)
			{
				int count = this.SubFormSetItems.Count;
				for (int i = 0; i < count; i++)
				{
					this.SubFormSetItems[i].WriteXml(ref writer);
				}
			}
			writer.Write(string.Format("</{0}>", this.Name));
		}
	}
}
