using System;
using System.Xml;

namespace solroRio.DataReports
{
	/// <summary>
	/// A data source over XML: the nodes that RecordsetPattern (an XPath) selects are the rows,
	/// and a field's value is the row's attribute of that name, or else the text of the node the
	/// field name selects as an XPath relative to the row (a child element, or e.g. "Address/City").
	/// The XML is read from FileURL (a path or URL) when it is set, else from the XML text.
	/// </summary>
	public class XmlDataSource
	{
		private string fileURL;
		private string xml;
		private string recordsetPattern;
		private DataFieldSchemaList dataFieldSchemaList = new DataFieldSchemaList();
		private XmlNodeList rows;
		private XmlNode current;

		public string FileURL
		{
			get { return fileURL; }
			set { fileURL = value; }
		}

		public string XML
		{
			get { return xml; }
			set { xml = value; }
		}

		/// <summary>XPath of the row nodes; when empty, the children of the document element are the rows.</summary>
		public string RecordsetPattern
		{
			get { return recordsetPattern; }
			set { recordsetPattern = value; }
		}

		/// <summary>
		/// The fields of a row. When it is empty, CacheData fills it from the first row: its
		/// attributes, then its child elements, all as strings.
		/// </summary>
		public DataFieldSchemaList DataFieldSchemaList
		{
			get { return dataFieldSchemaList; }
		}

		/// <summary>Reads the XML again and selects its rows; no row is current until MoveTo.</summary>
		public void CacheData()
		{
			XmlDocument document = new XmlDocument();
			if (!Helper.IsNullString(fileURL))
				document.Load(fileURL);
			else
				document.LoadXml(xml);
			rows = document.SelectNodes(Helper.IsNullString(recordsetPattern) ? "/*/*" : recordsetPattern);
			current = null;
			if (dataFieldSchemaList.Count == 0 && rows.Count > 0)
			{
				XmlNode first = rows[0];
				if (first.Attributes != null)
					foreach (XmlAttribute attribute in first.Attributes)
						AddSchema(attribute.Name);
				foreach (XmlNode child in first.ChildNodes)
					if (child is XmlElement)
						AddSchema(child.Name);
			}
		}

		private void AddSchema(string name)
		{
			foreach (DataFieldSchema schema in dataFieldSchemaList)
				if (schema.DataFieldName == name)
					return;
			dataFieldSchemaList.Add(new DataFieldSchema(name, TypeCode.String));
		}

		/// <summary>Makes the row at index current; false when there is no such row.</summary>
		public bool MoveTo(int index)
		{
			if (rows == null)
				CacheData();
			if (index < 0 || index >= rows.Count)
				return false;
			current = rows[index];
			return true;
		}

		/// <summary>The named value of the current row, or null when the row has none.</summary>
		public string GetStringFieldValue(string name)
		{
			if (current == null)
				return null;
			XmlAttribute attribute = current.Attributes == null ? null : current.Attributes[name];
			if (attribute != null)
				return attribute.Value;
			XmlNode node = current.SelectSingleNode(name);
			return node == null ? null : node.InnerText;
		}
	}
}
