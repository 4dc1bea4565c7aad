using System.Collections;

namespace solroRio.DataReports
{
	/// <summary>
	/// A data source over a list of objects: each item is a row, and each field named in the
	/// schema is read from the item's public property of that name ("A.B" walks nested properties).
	/// </summary>
	public interface IListDataSource
	{
		IList List { get; }

		DataFieldSchemaList DataFieldSchemaList { get; }
	}
}
