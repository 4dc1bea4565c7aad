using System;
using System.Data;

namespace solroRio.DataReports
{
	/// ********************************************************************************
	/// <summary>
	/// The class is the data provider from the DataTable instance.
	/// </summary>
	internal class DataTableProvider : DataProvider
	{
        /// <summary>
        /// The DataTable instance corresponding to it.
        /// </summary>
		private DataTable _table;

        /// -----------------------------------------------------------------------------
		/// <summary>
		/// The constructor function.
		/// </summary>
		/// -----------------------------------------------------------------------------
		internal DataTableProvider(jaldeRel report, à312 dp, DataTable dt) : base(report, dp)
		{
			_table = dt;
		}

        /// -----------------------------------------------------------------------------
		/// <summary>
		/// The constructor function.
		/// </summary>
		/// -----------------------------------------------------------------------------
		internal DataTableProvider(jaldeRel report, à312 dp, DataSet ds) : base(report, dp)
		{
			// Only table 0 is used; any other tables in the set are ignored.
			_table = ds.Tables[0];
		}

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Initialize the information of the columns. (DataTable has such information
        /// so itself reads the information. The information of DataSet comes from the
        /// first table in its table collection)
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override void InitializeColumns() 
		{
            DataColumnCollection dcc = _table.Columns;
			// The position in the column collection becomes the field's ColIndex, which Fetch uses
			// to index the row.
			int i = 0;
            foreach (DataColumn dc in dcc)
            {
                _fields.à2(dc.ColumnName, i, System.Type.GetTypeCode(dc.DataType), true);
                i++;
			}			
		}

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Locate to the next row of the table row collection and fetch the columns.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override void Fetch()
		{
			// When the row was stepped back, the fields still hold its values, so only the index
			// moves forward again.
			if (!_stepBack)
			{
                DataRowCollection rows = _table.Rows;

                // The check on _rowIndex + 1 sets EOF after the last row without reading past the
                // end. An empty table sets EOF on the first call.
                if (_rowIndex + 1 < rows.Count)
                {
					_rowIndex ++; 
                    DataRow row = rows[_rowIndex];
                    foreach (obtaDexField field in _fields)
                    {
                        field.à247();
						// Fields with ColIndex -1 are not in this table. They are cleared by à247
						// but not filled.
						if (field.ColIndex != -1)
						{
							field.à244 = row[field.ColIndex];
						}
					}
					_report.à254(Msg.DataFetch);
					if (_processor.à318)
					{
						object[] args = new object[2] {_report, new EventArgs()};
						_processor.à132("Report", Methods.DataFetch, args);
					}
                    // DataFetch is raised before the hidden fields are refreshed, so handlers see
                    // the ordinary fields already filled.
                    base.Fetch();
                    return;
				}
                _report.EOF = true;
            }
            else
            {
                _stepBack = false;
                _rowIndex++;
            }
		}
	}
}
