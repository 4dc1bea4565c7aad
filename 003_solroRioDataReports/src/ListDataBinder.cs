using System;
using System.Collections;
using System.Reflection;
using solroRio.DataReports;

namespace solroRio.DataReports
{
	internal class ListDataBinder : DataBinder
	{
	private IListDataSource listSource;
	private object currentItem;

	internal ListDataBinder(jaldeRel report, ScriptEngine engine, IListDataSource listSource)
	 :base(report, engine)
	{
		this.listSource = listSource;
	}


	internal override void InitializeFields()
	{
	DataFieldSchemaList schemas = listSource.DataFieldSchemaList;
		// List fields have no column position: Advance fills them by property name.
		for (int i=0; i<schemas.Count; i++)
		fields.Add(schemas[i].DataFieldName, -1, schemas[i].TypeCode, true);
	}


	/// <summary>
	/// Reads the public property of the current item named by the field; "A.B" reads B of A. A
	/// missing property, a null on the way or a getter that throws gives null.
	/// </summary>
	private object GetPropertyValue(string name)
	{
	object value = currentItem;
		foreach (string part in name.Split('.'))
		{
			if (value == null)
			return null;
		PropertyInfo property = value.GetType().GetProperty(part);
			if (property == null || property.GetIndexParameters().Length != 0)
			return null;
			try
			{
			value = property.GetValue(value, null);
			}
			catch (TargetInvocationException)
			{
			return null;
			}
		}
	return value;
	}


	internal override void Advance()
	{
		if (usePrevious == false)
		{
		// The list is read on every step, so items added between steps are seen.
		IList list = listSource.List;
			if (list != null && rowIndex+1 < list.Count)
			{
			rowIndex++;
			currentItem = list[rowIndex];
				foreach (obtaDexField field in fields)
				{
				field.CapturePrevious();
					if (field.IsDBValue == true)
					field.CurrentDBValue = GetPropertyValue(field.Name);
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
