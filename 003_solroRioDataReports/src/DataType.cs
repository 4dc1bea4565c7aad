namespace solroRio.DataReports
{
	/// <summary>Type of a report parameter; ReportSession maps it to the DbType of the command parameter.</summary>
	public enum DataType
	{
		String,
		Integer,
		Float,
		Double,
		Decimal,
		Boolean
	}
}
