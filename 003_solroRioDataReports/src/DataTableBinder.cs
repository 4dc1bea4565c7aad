/*
 * Feeds a report from a DataTable, or from the first table of a DataSet. InitializeFields adds one
 * field per column with its position. Advance copies the next row into the fields by column index,
 * then raises DataFetch and updates the summary fields.
 */
using System;
using System.Data;
using System.Data.Common;
using solroRio.DataReports;

namespace solroRio.DataReports
{
	internal class DataTableBinder : DataBinder
	{
	private DataTable dataTable;

	internal DataTableBinder(jaldeRel report, ScriptEngine engine, DataTable dataTable)
	 :base(report, engine)
	{
		this.dataTable    = dataTable;
	}

	internal DataTableBinder(jaldeRel report, ScriptEngine engine, DataSet dataSet)
	 :base(report, engine)
	{
		this.dataTable    = dataSet.Tables[0];
	}


	internal override void InitializeFields()
	{
	DataColumnCollection dataTableCollection = dataTable.Columns;
	int index = 0;
		foreach (DataColumn column in dataTableCollection)
		{
		fields.Add(column.ColumnName, index, System.Type.GetTypeCode(column.DataType), true);
		index++;
		}
	}


	internal override void Advance()
	{
		if (usePrevious == false)
		{
		DataRowCollection records = dataTable.Rows;
			// With 3 rows and rowIndex 2, the test 3 < 3 fails, so EOF is set and no field
			// changes.
			if (rowIndex+1 < records.Count)
			{
			rowIndex++;
			DataRow record = records[rowIndex];
				foreach (obtaDexField f in fields)
				{
				f.CapturePrevious();
					if (f.ColIndex != -1)
					f.CurrentDBValue = record[f.ColIndex];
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
	}
}
