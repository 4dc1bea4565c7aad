namespace solroRio.PDFWriter
{
	/// <summary>
	/// Annotation XML export key
	/// </summary>
	public class XmlAnnotKey
	{
		/// <summary>
		/// Holds the dictionary key matched in the export, plus the XML attribute name it is
		/// written to.
		/// </summary>
		internal string annotKeyName;
		internal string m_columnName;
		/// <summary>
		/// Returns PDF annotation dictionary key
		/// </summary>
		public string AnnotKey
		{
		    get	{ return annotKeyName; }
		}
		/// <summary>
		/// Returns column name
		/// </summary>
		public string ColumnName
		{
		   get	{ return m_columnName; }
		}
		/// <summary>
		///  PDF Annotation key search and export to XML column
		/// </summary>
		/// <param name="annotKey">Annotation PDF dictionary key name</param>
		/// <param name="columnName">Annotation XML column</param>
		public XmlAnnotKey(string annotKey, string columnName)
		{
			annotKeyName = annotKey;
			m_columnName = columnName;
		}
	}
}
