/*
 * Reads report rows from the IList exposed by an IListDataSource, one item per row, and takes
 * field values from each item's public properties by reflection. Fetch stores the current item in
 * _currentItem, which GetPropertyValueCore reads when it is given no owner object. Field names may
 * be dotted paths, which GetPropertyValue walks one property at a time, starting from the current
 * item.
 */
using System;
using System.Collections;
using System.Reflection;

namespace solroRio.DataReports
{
	/// ********************************************************************************
	/// <summary>
	/// The class is the data provider from the IListDataSource instance.
	/// </summary>
	internal class ListDataProvider : DataProvider
	{
        /// <summary>
        /// The current row from the data source.
        /// </summary>
        private object _currentItem;

        /// <summary>
        /// The IListDataSource instance corresponding to it.
        /// </summary>
        private IListDataSource _listSource;

		/// -----------------------------------------------------------------------------
        /// <summary>
        /// The constructor function.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal ListDataProvider(jaldeRel report, à312 dp, IListDataSource lds) : base(report, dp)
		{
			_listSource = lds;
            // _currentItem stays null until the first successful Fetch; while it is null, every
            // property lookup returns null.
            _currentItem = null;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Initialize the information of the columns.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override void InitializeColumns()
		{
			DataFieldSchemaList dfsl = _listSource.DataFieldSchemaList;
			
            for (int i = 0; i < dfsl.Count; i++)
			{
                DataFieldSchema dfs = dfsl[i];
                _fields.à2(dfs.DataFieldName, -1, dfs.TypeCode, true);
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Get the value of an given property.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal object GetPropertyValue(string propertyName)
        {
            // Example: "Customer.Address.City" splits into three names, while a name with no dot
            // is looked up directly on the current item.
            string[] names = propertyName.Split('.');
            
            if (names.Length == 1)
            {
                return GetPropertyValueCore(null, names[0], -1);
            }
            else
            {
                object px = null;
                int iLevel = 0;
                // Trace for three names: i = 0 resolves Customer and gives iLevel 1; i = 1
                // resolves Address on it, reaches iLevel 2 = Length - 1 and breaks. For two names
                // the loop breaks after the first. A null at any step returns null at once.
                for (int i = 0; i < names.Length; i++)
                {
                    px = GetPropertyValueCore(px, names[i], -1);
                    if (px == null)
                    {
                        return null;
                    }
                    iLevel++;
                    if (px != null && iLevel == names.Length - 1)
                    {
                        break;
                    }
                }
                // The last name is read from the object the loop stopped on, for example City on
                // the Address value.
                string field = names[names.Length - 1];
                if (field == null)
                {
                    return null;
                }

                if (px != null)
                {
                    return GetPropertyValueCore(px, field, -1);
                }
            }
            return null;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// To help get the value of an given property.
        /// </summary>
        /// -----------------------------------------------------------------------------
        private object GetPropertyValueCore(object owner, string propertyName, int iIndex)
        {
            // Without a current item no lookup happens, even when an owner object is passed.
            if (_currentItem != null)
            {
                object items = null;
                object values = null;
                if (owner == null)
                {
                    items = _currentItem;
                }
                else
                {
                    items = owner;
                }

                // GetProperties returns the public properties of the runtime type, instance and
                // static. Names are compared exactly and case-sensitively, and the first match
                // wins.
                PropertyInfo[] ppis = items.GetType().GetProperties();
                PropertyInfo pi = null;

                for (int i = 0, count = ppis.Length; i < count; i++)
                {
                    pi = ppis[i];
                    if (pi == null)
                    {
                        return null;
                    }
                    else
                    {
                        try
                        {
                            // Every caller here passes -1, so the lookup is by name and returns as
                            // soon as a matching property is read.
                            if (iIndex == -1)
                            {
                                if (pi.Name == propertyName)
                                {
                                    return pi.GetValue(items, null);
                                }
                            }
                            else
                            {
                                // A non-negative iIndex would instead pick the property at that
                                // position in the GetProperties array.
                                if (iIndex == i)
                                {
                                    values = pi.GetValue(items, null);
                                    break;
                                }
                            }
                        }
                        catch (TargetParameterCountException)
                        {
                            values = null;
                        }
                        catch (System.Exception)
                        {
                            values = null;
                        }
                    }
                }
                // If no property name matches, values stays null, so a missing property reads as
                // null instead of throwing.
                return values;
            }
            
            return null;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Locate to the next row of the list collection and fetch the columns.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override void Fetch()
		{
			// The list is read from the source again on every Fetch, while _rowIndex carries over
			// between calls.
			System.Collections.IList ilist = _listSource.List;

			if (!_stepBack)
			{
                // Rows run from index 0 to Count - 1. Past the end the report's EOF is set and
                // _currentItem keeps the last item.
                if (_rowIndex + 1 < ilist.Count)
                {
                    _rowIndex++;
                    _currentItem = ilist[_rowIndex];

                    foreach (obtaDexField field in _fields)
                    {
                        field.à247();
                        if (field.à246)
                        {
                            // Only fields with à246 set get a value, and each field's Name serves
                            // as the property path.
                            field.à244 = GetPropertyValue(field.Name);
                        }
                    }
					_report.à254(Msg.DataFetch);
					if (_processor.à318)
					{
						object[] args = new object[2] {_report, new EventArgs()};
						_processor.à132("Report", Methods.DataFetch, args);
					}
                    base.Fetch();
                    return;
                }
                _report.EOF = true;
            }
            else
            {
                // After a step back the item is not read again: the flag is cleared and _rowIndex
                // returns to the row whose values are still in the fields.
                _stepBack = false;
                _rowIndex++;
            }
		}
	}
}
