namespace solroRio.PDFWriter
{
	/// <summary>
	/// Annotation Excel export key
	/// </summary>
	public class XlsAnnotKey
	{
		/// <summary>
		/// The key to look up, the heading of the spreadsheet column, and the column width measured
		/// in characters.
		/// </summary>
		internal string annotKey;
		internal string columnName;
		internal float columnWidth;
		/// <summary>
		/// Returns PDF annotation dictionary key
		/// </summary>
		public string AnnotKey
		{
		    get	{ return annotKey; }
		}
		/// <summary>
		/// Returns column name
		/// </summary>
		public string ColumnName
		{
		   get	{ return columnName; }
		}
        /// <summary>
        /// Returns column width
        /// </summary>
        public float ColumnWidth
		{
            get { return columnWidth; }
		}

		/// <summary>
		///  PDF Annotation key search and export to Excel column
		/// </summary>
		/// <param name="annotKey">Annotation PDF dictionary key name</param>
		/// <param name="columnName">Annotation Excel column</param>
		/// <param name="columnWidth">Excel Column width (Character width)</param>
		public XlsAnnotKey(string annotKey, string columnName, float columnWidth)
		{
			this.annotKey = annotKey;
			this.columnName = columnName;
			this.columnWidth = columnWidth;
		}
	}
}
