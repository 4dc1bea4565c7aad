/*
 * Holds the chosen value of an XFA exclusion group along with the item values passed in at
 * construction, and writes the value as a single XML element.
 */
namespace solroRio.PDFWriter
{
	public class XfaExclGroup : XfaElement
	{
		private string value;
		private DataNodeWrapper dataNode;
		private string[] itemValues;
		internal XfaExclGroup(string id, string name, string[] itemValues, XfaElement parent) : base(id, name, parent)
		{
			this.itemValues = itemValues;
		}
		public override string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				// Flagged is raised only when the new value differs from the current one.
				// Assigning the same value leaves it unchanged, and nothing here ever clears it.
				if (this.value != value)
				{
					this.Flagged = true;
				}
				this.value = value;
			}
		}
		internal override DataNodeWrapper DataNode
		{
			get
			{
				return this.dataNode;
			}
			set
			{
				this.dataNode = value;
			}
		}
		internal override string[] NameParts
		{
			get
			{
				return this.itemValues;
			}
		}
		internal override void WriteXml(ref MemoryStreamWriter writer)
		{
			string idAttribute = Helper.IsNullOrEmpty(this.Id) ? string.Empty : "id=\"" + this.Id + "\"";
			writer.Write(string.Format("<{0} {1}>{2}</{0}>", this.Name, idAttribute, Helper.IsNullOrEmpty(this.Value) ? string.Empty : Helper.EscapeXml(this.Value)));
		}
	}
}
