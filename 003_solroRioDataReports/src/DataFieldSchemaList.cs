using System.Collections.Generic;

namespace solroRio.DataReports
{
	/// <summary>The fields a list, XML or external data source offers, in order.</summary>
	public class DataFieldSchemaList : List<DataFieldSchema>
	{
	}
}
