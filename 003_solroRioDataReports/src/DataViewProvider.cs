/*
 * Feeds report fields from a DataView, taking column definitions from the view's underlying table
 * and row values from the view's own order. InitializeColumns registers each table column with its
 * position and type. Each Fetch moves to the next view row, copies values into the fields, signals
 * the fetch step and then runs the base Fetch.
 */
using System;
using System.Data;

namespace solroRio.DataReports
{
	/// ********************************************************************************
	/// <summary>
	/// The class is the data provider from the DataView instance.
	/// </summary>
	internal class DataViewProvider : DataProvider
	{
        /// <summary>
        /// The DataView instance corresponding to it.
        /// </summary>
		private DataView _view;

        /// -----------------------------------------------------------------------------
		/// <summary>
		/// The constructor function.
		/// </summary>
		/// -----------------------------------------------------------------------------
		internal DataViewProvider(jaldeRel report, à312 dp, DataView dv) : base(report, dp)
		{
			_view = dv;
		}

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Initialize the information of the columns.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override void InitializeColumns() 
		{
            // A view without a Table registers no columns.
            if (_view.Table != null)
            {
                DataColumnCollection dcc = _view.Table.Columns;
                int i = 0;
                foreach (DataColumn dc in dcc)
                {
                    _fields.à2(dc.ColumnName, i, System.Type.GetTypeCode(dc.DataType), true);
                    i++;
                }			
            }
		}

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Locate to the next row of the table row collection and fetch the columns.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override void Fetch()
        {
            if (!_stepBack)
            {
                // _rowIndex counts rows of the view, so its sort and filter decide which rows are
                // fetched. Once _rowIndex + 1 reaches _view.Count the report's EOF is set and no
                // field changes.
                if (_rowIndex + 1 < _view.Count)
                {
                    _rowIndex++;
                    DataRowView rowView = _view[_rowIndex];
                    foreach (obtaDexField field in _fields)
                    {
                        field.à247();
                        if (field.à246)
                        {
                            // Values are read by field name rather than by column position, and
                            // only for fields whose à246 is set; other fields keep only what à247
                            // left them.
                            field.à244 = rowView[field.Name];
                        }
                    }
                    _report.à254(Msg.DataFetch);
                    if (_processor.à318)
                    {
                        object[] args = new object[2] { _report, new EventArgs() };
                        _processor.à132("Report", Methods.DataFetch, args);
                    }
                    base.Fetch();
                    return;
                }
                _report.EOF = true;
            }
            else
            {
                // After a step back, no row is read: the flag is cleared and _rowIndex moves
                // forward to the row already held in the fields.
                _stepBack = false;
                _rowIndex++;
            }
		}
	}
}
