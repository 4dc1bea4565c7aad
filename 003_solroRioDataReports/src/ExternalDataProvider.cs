/*
 * Drives report fields whose column list comes from an ExternalDataSource schema but whose values
 * are not read from any source here. Fetch applies à247 to each field, signals the fetch step and
 * runs the base Fetch, then advances _rowIndex. This Fetch never sets the report's EOF, so the end
 * of the data is not decided in this class.
 */
using System;

namespace solroRio.DataReports
{
	/// ********************************************************************************
	/// <summary>
	/// The class is the data provider from the ExternalDataSource instance.
	/// </summary>
	internal class ExternalDataProvider : DataProvider
	{
        /// <summary>
        /// The ExternalDataSource instance corresponding to it.
        /// </summary>
		private ExternalDataSource _externalSource;

        /// -----------------------------------------------------------------------------
		/// <summary>
		/// The constructor function.
		/// </summary>
		/// -----------------------------------------------------------------------------
        internal ExternalDataProvider(jaldeRel report, à312 dp, ExternalDataSource eds) : base(report, dp)
		{
			_externalSource = eds;
		}

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Initialize the information of the columns.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override void InitializeColumns()
        {
            DataFieldSchemaList dfsl = _externalSource.DataFieldSchemaList;
            DataFieldSchema dfs = null;
            
            for (int i = 0; i < dfsl.Count; i++)
            {
                dfs = dfsl[i];
                // Fields are added with column index -1 and false as the last argument, where the
                // list and XML providers pass true.
                _fields.à2(dfs.DataFieldName, -1, dfs.TypeCode, false);
            }
		}

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Fetch the datat from its datasource.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override void Fetch()
		{
			if (!_stepBack)
			{
                foreach (obtaDexField field in _fields)
                {
                    field.à247();
                }
				_report.à254(Msg.DataFetch);
				if (_processor.à318)
				{
					object[] args = new object[2] {_report, new EventArgs()};
					_processor.à132("Report", Methods.DataFetch, args);
				}
                base.Fetch();
                // _rowIndex is incremented after the fetch step and base Fetch, so handlers of
                // that step still see the previous index. Starting from -1, the first call ends at
                // 0.
                _rowIndex++;
            }
            else
            {
                // A stepped-back fetch only clears the flag and restores the index; no field is
                // touched and no step is signalled.
                _stepBack = false;
                _rowIndex++;
            }
		}
	}
}
