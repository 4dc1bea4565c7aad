using System;
using System.Data;

namespace solroRio.DataReports
{
	/// ********************************************************************************
	/// <summary>
	/// The class is the data provider from the IDataReader instance.
	/// </summary>
	internal class DataReaderProvider : DataProvider
	{
        /// <summary>
        /// The IDataReader instance corresponding to it.
        /// </summary>
		private IDataReader _reader;

        /// -----------------------------------------------------------------------------
		/// <summary>
		/// The constructor function.
		/// </summary>
		/// -----------------------------------------------------------------------------
		internal DataReaderProvider(jaldeRel report, à312 dp, IDataReader dr) : base(report, dp)
		{
			_reader = dr;
		}

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Initialize the information of the columns.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override void InitializeColumns()
		{
			// Each schema row describes one result column in order, so its position gives the
			// reader ordinal used in Fetch.
			DataTable dt = _reader.GetSchemaTable();
			DataRowCollection drc = dt.Rows;
			int i = 0;

			foreach (DataRow dr in drc)
			{
                _fields.à2((string)dr["ColumnName"], i, System.Type.GetTypeCode((Type)dr["DataType"]), true);
                i++;
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Locate to the next row of the IDataReader instance and fetch the columns.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override void Fetch()
		{
			if (!_stepBack)
			{
                // Read() moves the reader forward, and the reader cannot go back. That is why a
                // stepped-back row is served from à245 instead of being read again.
                if (_reader.Read())
                {
					_rowIndex ++; 
                    foreach (obtaDexField field in _fields)
                    {
                        field.à247();
						if (field.ColIndex != -1)
						{
							field.à244 = _reader[field.ColIndex];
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
                _stepBack = false;
                _rowIndex++;
            }
		}

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Close the data provider.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override void Close()
        {
            // The fields and EOF are reset first. The reader is then closed, and if it was opened
            // with CloseConnection, its connection closes too.
            base.Close();
            if (_reader != null && !_reader.IsClosed)
            {
                _reader.Close();
            }
        }
	}
}
