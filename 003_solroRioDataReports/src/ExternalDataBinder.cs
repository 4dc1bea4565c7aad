using System;
using solroRio.DataReports;

namespace solroRio.DataReports
{
	internal class ExternalDataBinder : DataBinder
	{
	private ExternalDataSource externalSource;

	internal ExternalDataBinder(jaldeRel report, ScriptEngine engine, ExternalDataSource externalSource)
	 :base(report, engine)
	{
		this.externalSource = externalSource;
	}


	internal override void InitializeFields()
	{
	DataFieldSchemaList schemas = externalSource.DataFieldSchemaList;
		// Not DB values: whatever the DataFetch code assigns to Value is the field's current value.
		for (int i=0; i<schemas.Count; i++)
		fields.Add(schemas[i].DataFieldName, -1, schemas[i].TypeCode, false);
	}


	/// <summary>
	/// Nothing is read here: the DataFetch event and script set the field values and set EOF when
	/// there are no more rows; a step that ends with EOF set is no row.
	/// </summary>
	internal override void Advance()
	{
		if (usePrevious == false)
		{
			foreach (obtaDexField field in fields)
			field.CapturePrevious();
		report.SetFirstFetched();
			if (scriptEngine.can_invoke)
			{
			Object[] args = {report, new EventArgs()};
			scriptEngine.Invoke("Report", Methods.DataFetch, args);
			}
			if (report.EOF == false)
			{
			rowIndex++;
			base.Advance();
			}
		}
		else
		{
		usePrevious = false;
		rowIndex++;
		}
	}
	}
}
