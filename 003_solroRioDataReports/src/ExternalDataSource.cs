namespace solroRio.DataReports
{
	/// <summary>
	/// An unbound data source: the report gets the fields declared in DataFieldSchemaList, and the
	/// DataFetch event or script handler sets their values for each row and sets the report's EOF
	/// when there are no more rows.
	/// </summary>
	public class ExternalDataSource
	{
		private DataFieldSchemaList dataFieldSchemaList = new DataFieldSchemaList();

		public DataFieldSchemaList DataFieldSchemaList
		{
			get { return dataFieldSchemaList; }
		}
	}
}
