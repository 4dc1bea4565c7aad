using System;

namespace solroRio.DataReports
{
	/// ********************************************************************************
	/// <summary>
	/// The class is the data provider from the XmlDataSource instance.
	/// </summary>
	internal class XmlDataProvider : DataProvider
	{
        /// <summary>
        /// The XmlDataSource instance corresponding to it.
        /// </summary>
        private XmlDataSource _xmlSource;

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// The constructor function.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal XmlDataProvider(jaldeRel report, à312 dp, XmlDataSource xds) : base(report, dp)
		{
            _xmlSource = xds;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Initialize the information of the columns.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override void InitializeColumns()
		{
            // à125 is called before DataFieldSchemaList is read, so that the schema is filled in
            // first.
            _xmlSource.à125();
			DataFieldSchemaList dfsl = _xmlSource.DataFieldSchemaList;
			
            for (int i = 0; i < dfsl.Count; i++)
			{
                DataFieldSchema dfs = dfsl[i];
                _fields.à2(dfs.DataFieldName, -1, dfs.TypeCode, true);
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Locate to the next row of the XmlDataSource instance and fetch the columns.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override void Fetch()
		{
			if (!_stepBack)
			{
                // The XML source decides whether the next row exists. A false result sets EOF
                // without moving the index.
                if (_xmlSource.à324(_rowIndex + 1))
                {
					_rowIndex ++; 
                    foreach (obtaDexField field in _fields)
                    {
                        field.à247();
                        if (field.à246)
                        {
                            // Values come from the source's current row through à325, looked up by
                            // field name.
                            field.à244 = _xmlSource.à325(field.Name);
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
        /// Attempt to reuse the former data provider when it is unnecessary to recreate
        /// the instance.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal override bool CanReuse(object dataSource)
        {
            // The match is on the same instance only. An equal but separate XmlDataSource gets a
            // new provider.
            if (_xmlSource != null && (object)_xmlSource == dataSource)
            {
                return true;
            }
            return false;
        }
	}
}
