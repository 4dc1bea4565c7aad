using System;
using System.Data;
using solroRio.DataReports;

namespace solroRio.DataReports
{
	internal class DataReaderBinder : DataBinder
	{
	private IDataReader reader;

	internal DataReaderBinder(jaldeRel report, ScriptEngine engine, IDataReader reader)
	 :base(report, engine)
	{
		this.reader = reader;
	}


	internal override void InitializeFields()
	{
	// Schema rows come in column order, so their position is the reader ordinal.
	DataTable schema = reader.GetSchemaTable();
	int index = 0;
		foreach (DataRow row in schema.Rows)
		{
		fields.Add((string)row["ColumnName"], index, System.Type.GetTypeCode((Type)row["DataType"]), true);
		index++;
		}
	}


	internal override void Advance()
	{
		// A reader cannot go back: a replayed row is served from the fields' previous values.
		if (usePrevious == false)
		{
			if (reader.Read())
			{
			rowIndex++;
				foreach (obtaDexField f in fields)
				{
				f.CapturePrevious();
					if (f.ColIndex != -1)
					f.CurrentDBValue = reader[f.ColIndex];
				}
			report.SetFirstFetched();
				if (scriptEngine.can_invoke)
				{
				Object[] args = {report, new EventArgs()};
				scriptEngine.Invoke("Report", Methods.DataFetch, args);
				}
			base.Advance();
			}
			else
			report.EOF = true;
		}
		else
		{
		usePrevious = false;
		rowIndex++;
		}
	}


	/// <summary>
	/// Also closes the reader; one opened by BindDataSource with CloseConnection closes its
	/// connection too.
	/// </summary>
	internal override void Rewind()
	{
	base.Rewind();
		if (reader != null && !reader.IsClosed)
		reader.Close();
	}
	}
}
