/*
 * Feeds a report from a DataView in the same way, but columns come from the view's table and
 * Advance fills fields flagged IsDBValue by column name, so rows come in the view's own order.
 */
using System;
using System.Data;
using System.Data.Common;
using solroRio.DataReports;

namespace solroRio.DataReports
{
	internal class DataViewBinder : DataBinder
	{
	private DataView dataView;

	internal DataViewBinder(jaldeRel report, ScriptEngine engine, DataView dataView)
	 :base(report, engine)
	{
		this.dataView    = dataView;
	}


	internal override void InitializeFields()
	{
		// A view with no table adds no fields.
		if (dataView.Table != null)
		{
		DataColumnCollection dataTableCollection = dataView.Table.Columns;
		int index = 0;
			foreach (DataColumn column in dataTableCollection)
			{
			fields.Add(column.ColumnName, index, System.Type.GetTypeCode(column.DataType), true);
			index++;
			}
		}
	}


	internal override void Advance()
	{
		if (usePrevious == false)
		{
			if (rowIndex+1 < dataView.Count)
			{
			rowIndex++;
			DataRowView record = dataView[rowIndex];
				foreach (obtaDexField field in fields)
				{
				field.CapturePrevious();
					if ( field.IsDBValue == true)
					field.CurrentDBValue = record[field.Name];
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
		rowIndex ++;
		}
	}
	}
}
