namespace solroRio.DataReports
{
	/// <summary>
	/// Script events. ScriptEngine.Invoke calls the handler named "objectName_Event", e.g.
	/// Report_DataFetch or Detail_Initialize.
	/// </summary>
	public enum Methods
	{
		Start,
		DataInitialize,
		DataFetch,
		NoData,
		Initialize,
		End
	}
}
