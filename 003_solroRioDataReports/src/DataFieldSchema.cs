using System;

namespace solroRio.DataReports
{
	/// <summary>
	/// One field of a list, XML or external data source: the binders add a report field of this
	/// name and type.
	/// </summary>
	public class DataFieldSchema
	{
		private string dataFieldName;
		private TypeCode typeCode;

		public DataFieldSchema(string dataFieldName, TypeCode typeCode)
		{
			this.dataFieldName = dataFieldName;
			this.typeCode = typeCode;
		}

		public string DataFieldName
		{
			get { return dataFieldName; }
			set { dataFieldName = value; }
		}

		public TypeCode TypeCode
		{
			get { return typeCode; }
			set { typeCode = value; }
		}
	}
}
