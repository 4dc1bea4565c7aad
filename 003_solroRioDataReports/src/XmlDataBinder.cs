using System;
using System.Globalization;
using solroRio.DataReports;

namespace solroRio.DataReports
{
	internal class XmlDataBinder : DataBinder
	{
	private XmlDataSource xmlSource;

	internal XmlDataBinder(jaldeRel report, ScriptEngine engine, XmlDataSource xmlSource)
	 :base(report, engine)
	{
		this.xmlSource = xmlSource;
	}


	internal override void InitializeFields()
	{
	// The XML is read first, so a schema taken from the first row is there to be added.
	xmlSource.CacheData();
	DataFieldSchemaList schemas = xmlSource.DataFieldSchemaList;
		for (int i=0; i<schemas.Count; i++)
		fields.Add(schemas[i].DataFieldName, -1, schemas[i].TypeCode, true);
	}


	internal override void Advance()
	{
		if (usePrevious == false)
		{
			if (xmlSource.MoveTo(rowIndex+1))
			{
			rowIndex++;
				foreach (obtaDexField field in fields)
				{
				field.CapturePrevious();
					if (field.IsDBValue == true)
					{
					// XML holds text: it is converted to the field's type (invariant culture), and a
					// missing value becomes DBNull.
					string text = xmlSource.GetStringFieldValue(field.Name);
						if (text == null)
						field.CurrentDBValue = DBNull.Value;
						else if (field.Typecode == TypeCode.Empty || field.Typecode == TypeCode.DBNull)
						field.CurrentDBValue = text;
						else
						field.CurrentDBValue = Convert.ChangeType(text, field.Typecode, CultureInfo.InvariantCulture);
					}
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


	/// <summary>The binder is kept only for the same XmlDataSource instance.</summary>
	internal override bool CanReuseSource(Object source)
	{
	return xmlSource != null && (object)xmlSource == source;
	}
	}
}
