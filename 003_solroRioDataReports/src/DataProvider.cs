/*
 * Holds the row-cursor state shared by every report data provider, plus the factory that picks a
 * concrete provider for a report. Create closes any provider already in report.à150 and signals
 * the data-initialize step. It then tests report.DataSource and report.DataAdapter in a fixed
 * order and stores the new or reused provider back in report.à150. The subclasses shown advance
 * _rowIndex in Fetch and write field.à244, while GetValue reads à244, or à245 while stepped back.
 * Close resets the cursor and the report's EOF flag so the same provider can start again.
 */
using System;
using System.Data;
using System.Data.Common;

namespace solroRio.DataReports
{
	/// ********************************************************************************
	/// <summary>
	/// The class is the base class of all data providers.
	/// </summary>
	internal class DataProvider
	{
        /// <summary>
        /// The report instance corresponding to it.
        /// </summary>
        protected jaldeRel _report;

        /// <summary>
        /// The collection of fields(columns) in the report from the data source.
        /// </summary>
        protected FieldsCollection _fields;

        /// <summary>
        /// The definition information processor corresponding to it.
        /// </summary>
        protected à312 _processor;

        /// <summary>
        /// The index of the current row of the data source.
        /// </summary>
        protected int _rowIndex;

        /// <summary>
        /// Whether the current row was stepped back to be fetched again.
        /// </summary>
        protected bool _stepBack;

        /// <summary>
        /// The 'hidden' fields collection.
        /// </summary>
        private FieldsCollection _hiddenFields;

        /// -----------------------------------------------------------------------------
		/// <summary>
		/// The constructor function.
		/// </summary>
        /// <param name="report">The report instance.</param>
        /// <param name="processor">The definition information processor.</param>
		/// -----------------------------------------------------------------------------
        internal DataProvider(jaldeRel report, à312 processor)
		{
            // _rowIndex starts at -1 so that the table, view, list and XML providers, which test
            // _rowIndex + 1 before moving, land on row 0 at the first Fetch.
            _rowIndex = -1;
            _report = report;
            // The fields collection and report.à329 are read once here, so if the report later
            // replaces either one, this provider will not see the change.
            _fields = report.Fields;
            _stepBack = false;
            _processor = processor;
            _hiddenFields = report.à329;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// The field instance corresponding the specified column index.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal obtaDexField this[int index]
        {
            get { return _fields[index]; }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// The field instance corresponding the specified column name.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal obtaDexField this[string name]
        {
            get { return _fields[name]; }
        }

        /// -----------------------------------------------------------------------------
		/// <summary>
		/// It is if the data source's end.
		/// </summary>
		/// -----------------------------------------------------------------------------
		internal bool IsEOF
		{
            // EOF is kept on the report, not the provider: the subclasses' Fetch sets it when rows
            // run out, and Close clears it.
            get { return _report.EOF; }
		}

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// The current index of the data source.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal int CurrentIndex
        {
            get { return _rowIndex; }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// The fields collection from the data source.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal FieldsCollection Fields
        {
            get { return _fields; }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Whether the current row is stepped back, so that the next fetch returns it again.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal bool StepBack
        {
            // Setting true also moves _rowIndex back by one. The next Fetch then clears the flag
            // and increments without reading the source. Example: at row 4, StepBack = true gives
            // 3, and the next Fetch brings it back to 4 with the same field values. Setting false
            // leaves _rowIndex unchanged.
            get { return _stepBack; }
            set
            {
                _stepBack = value;
                if (value)
                {
                    _rowIndex--;
                }
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Initialize the information of the columns.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal virtual void InitializeColumns()
        {
            
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Get a field's value using its column index.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal object GetValue(int index)
        {
            // With no fields collection, the loop is skipped and DBNull.Value is returned.
            if (_fields != null)
            {
                foreach (obtaDexField field in _fields)
                {
                    // Fields are searched in order and the first with a matching ColIndex wins;
                    // fields whose ColIndex is -1 are skipped, so index -1 never matches.
                    if (field.ColIndex != -1 && field.ColIndex == index)
                    {
                        // While stepped back the value comes from à245 rather than à244, the
                        // member the subclasses' Fetch writes for the new row.
                        return ((!_stepBack) ? field.à244 : field.à245);
                    }
                }
            }
            // A missing column gives DBNull.Value rather than null, so callers can treat it like a
            // database null.
            return DBNull.Value;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Get a field's value using its column name.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal object GetValue(string name)
        {
            if (_fields != null)
            {
                // The name lookup goes through the collection's own indexer; a null result falls
                // through to DBNull.Value below.
                obtaDexField field = _fields[name];
                if (field != null)
                {
                    return ((!_stepBack) ? field.à244 : field.à245);
                }
            }
            return DBNull.Value;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Fetch the columns of the 'hidden' fields collection. This function means that
        /// fetcing data is from the hidden band.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal virtual void Fetch()
        {
            // Subclasses call this after loading their own fields and signalling the fetch step.
            // Each à329 field gets à247 and then à241 once per fetched row, and neither _rowIndex
            // nor EOF is touched here.
            if (_hiddenFields != null)
            {
                foreach (obtaDexField field in _hiddenFields)
                {
                    field.à247();
                    field.à241();
                }
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// Close the data provider.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal virtual void Close()
        {
            // Clearing the report's EOF, the row index and the step-back flag lets a provider that
            // Create keeps through CanReuse start again from the first row.
            _report.EOF = false;
            _rowIndex = -1;
            _stepBack = false;

            // Each field in both collections gets à7; the Count checks make an empty or null
            // collection a no-op.
            if (_fields != null && _fields.Count > 0)
            {
                for (int i = 0; i < _fields.Count; i++)
                {
                    _fields[i].à7();
                }
            }
            if (_hiddenFields != null && _hiddenFields.Count > 0)
            {
                for (int i = 0; i < _hiddenFields.Count; i++)
                {
                    _hiddenFields[i].à7();
                }
            }
        }

        /// -----------------------------------------------------------------------------
		/// <summary>
		/// Attempt to reuse the former data provider when it is unnecessary to recreate
		/// the instance.
		/// </summary>
		/// -----------------------------------------------------------------------------
		internal virtual bool CanReuse(object dataSource)
		{
			// The base answer is false, so Create builds a new provider unless a subclass
			// overrides this. Only the list, XML and external branches ask.
			return false;
		}

        /// ------------------------------------------------------------------
        /// <summary>
        /// Get the data from the datasource. It will recreate the instance except
        /// when the former data provider can be reused.
        /// </summary>
        /// ------------------------------------------------------------------
        internal static void Create(jaldeRel report, à312 processor)
        {
            // This flag records whether any branch stored a provider; if none did, the no-data
            // path at the end runs.
            bool bSuccessCreated = false;

            // The previous provider is closed before anything else. This resets EOF and its cursor
            // even when the provider is later kept by CanReuse.
            if (report.à150 != null)
            {
                report.à150.Close();
            }
            // The data-initialize step is signalled before the source type is inspected.
            report.à254(Msg.DataInitialize);

            // The same step reaches the processor as a call on "Report" with the report and an
            // empty EventArgs, but only when à318 is true.
            if (processor.à318)
            {
                object[] args = new object[2] { report, new EventArgs() };
                processor.à132("Report", Methods.DataInitialize, args);
            }

            // DataSource kinds are tested before adapter kinds, except ExternalDataSource, which
            // is tested after every adapter. So a report holding an ExternalDataSource and a
            // SqlDataAdapter is read through the adapter.
            if (report.DataAdapter != null || report.DataSource != null)
            {
                if (report.DataSource is DataSet)
                {
                    // A DataSet goes to DataTableProvider, which uses only its first table.
                    report.à150 = new DataTableProvider(report, processor, (DataSet)report.DataSource);
                    bSuccessCreated = true;
                }
                else if (report.DataSource is DataTable)
                {
                    report.à150 = new DataTableProvider(report, processor, (DataTable)report.DataSource);
                    bSuccessCreated = true;
                }
                else if (report.DataSource is DataView)
                {
                    report.à150 = new DataViewProvider(report, processor, (DataView)report.DataSource);
                    bSuccessCreated = true;
                }
                else if (report.DataSource is IListDataSource)
                {
                    // List, XML and external sources keep the existing provider when its CanReuse
                    // accepts this source object; the kept provider was already closed above.
                    if (report.à150 == null || !report.à150.CanReuse(report.DataSource))
                    {
                        report.à150 = new ListDataProvider(report, processor, (IListDataSource)report.DataSource);
                    }
                    bSuccessCreated = true;
                }
                else if (report.DataSource is XmlDataSource)
                {
                    if (report.à150 == null || !report.à150.CanReuse(report.DataSource))
                    {
                        report.à150 = new XmlDataProvider(report, processor, (XmlDataSource)report.DataSource);
                    }
                    bSuccessCreated = true;
                }
                else if (report.DataSource is IDataReader)
                {
                    // A reader given directly is wrapped as it is, and closing the provider later
                    // closes that reader.
                    report.à150 = new DataReaderProvider(report, processor, (IDataReader)report.DataSource);
                    bSuccessCreated = true;
                }
                else if (report.DataAdapter is System.Data.OleDb.OleDbDataAdapter)
                {
                    System.Data.OleDb.OleDbDataAdapter dataAdapter = (System.Data.OleDb.OleDbDataAdapter)report.DataAdapter;
                    System.Data.OleDb.OleDbCommand command = dataAdapter.SelectCommand;

                    // A SelectCommand or Connection that is null stores nothing here, so the
                    // no-data path runs.
                    if (command != null && command.Connection != null)
                    {
                        IDataReader dataReader;
                        // A closed connection is opened here, and the reader gets
                        // CommandBehavior.CloseConnection, so DataReaderProvider.Close also closes
                        // the connection. An already open connection is left open for its owner.
                        if (command.Connection.State == ConnectionState.Closed)
                        {
                            command.Connection.Open();
                            dataReader = dataAdapter.SelectCommand.ExecuteReader(CommandBehavior.CloseConnection);
                        }
                        else
                        {
                            dataReader = dataAdapter.SelectCommand.ExecuteReader();
                        }
                        if (dataReader != null)
                        {
                            report.à150 = new DataReaderProvider(report, processor, dataReader);
                            bSuccessCreated = true;
                        }
                    }                    
                }
                else if (report.DataAdapter is System.Data.Odbc.OdbcDataAdapter)
                {
                    // The ODBC branch follows the same open-and-read steps as the OleDb branch
                    // above.
                    System.Data.Odbc.OdbcDataAdapter dataAdapter = (System.Data.Odbc.OdbcDataAdapter)report.DataAdapter;
                    System.Data.Odbc.OdbcCommand command = dataAdapter.SelectCommand;

                    if (command != null && command.Connection != null)
                    {
                        IDataReader dataReader;
                        if (command.Connection.State == ConnectionState.Closed)
                        {
                            command.Connection.Open();
                            dataReader = dataAdapter.SelectCommand.ExecuteReader(CommandBehavior.CloseConnection);
                        }
                        else
                        {
                            dataReader = dataAdapter.SelectCommand.ExecuteReader();
                        }
                        if (dataReader != null)
                        {
                            report.à150 = new DataReaderProvider(report, processor, dataReader);
                            bSuccessCreated = true;
                        }
                    }                    
                }
                else if (report.DataAdapter is System.Data.SqlClient.SqlDataAdapter)
                {
                    // The SQL Server branch repeats the same steps; a closed connection is opened
                    // and tied to the reader's lifetime.
                    System.Data.SqlClient.SqlDataAdapter dataAdapter = (System.Data.SqlClient.SqlDataAdapter)report.DataAdapter;
                    System.Data.SqlClient.SqlCommand command = dataAdapter.SelectCommand;

                    if (command != null && command.Connection != null)
                    {
                        IDataReader dataReader;
                        if (command.Connection.State == ConnectionState.Closed)
                        {
                            command.Connection.Open();
                            dataReader = dataAdapter.SelectCommand.ExecuteReader(CommandBehavior.CloseConnection);
                        }
                        else
                        {
                            dataReader = dataAdapter.SelectCommand.ExecuteReader();
                        }
                        if (dataReader != null)
                        {
                            report.à150 = new DataReaderProvider(report, processor, dataReader);
                            bSuccessCreated = true;
                        }
                    }
                }
                else if (report.DataAdapter is System.Data.OracleClient.OracleDataAdapter)
                {
                    // The Oracle branch repeats the same steps with the OracleClient types.
                    System.Data.OracleClient.OracleDataAdapter dataAdapter = (System.Data.OracleClient.OracleDataAdapter)report.DataAdapter;
                    System.Data.OracleClient.OracleCommand command = dataAdapter.SelectCommand;

                    if (command != null && command.Connection != null)
                    {
                        IDataReader dataReader;
                        if (command.Connection.State == ConnectionState.Closed)
                        {
                            command.Connection.Open();
                            dataReader = dataAdapter.SelectCommand.ExecuteReader(CommandBehavior.CloseConnection);
                        }
                        else
                        {
                            dataReader = dataAdapter.SelectCommand.ExecuteReader();
                        }
                        if (dataReader != null)
                        {
                            report.à150 = new DataReaderProvider(report, processor, dataReader);
                            bSuccessCreated = true;
                        }
                    }
                }
                else if (report.DataSource is ExternalDataSource)
                {
                    if (report.à150 == null || !report.à150.CanReuse(report.DataSource))
                    {
                        report.à150 = new ExternalDataProvider(report, processor, (ExternalDataSource)report.DataSource);
                    }
                    bSuccessCreated = true;
                }
            }
            // Reached when no source or adapter matched, or when an adapter had no usable command.
            // The stale provider reference is cleared, and the no-data step is signalled the same
            // two ways as data-initialize.
            if (!bSuccessCreated)
            {
                report.à150 = null;
                report.à254(Msg.NoData);
                if (processor.à318)
                {
                    object[] args = new object[2] { report, new EventArgs() };
                    processor.à132("Report", Methods.NoData, args);
                }
            }
        }

        /// <summary>
        /// The function is to create instance of datasource object according to specified type string.
        /// </summary>
        public static DataAdapter CreateDataAdapter(string type, string cmdText, string cnnText)
        {
            // OleDb
            if (type == "1")
            {
                // Code "1" builds an OleDb adapter from the command text and connection string;
                // nothing is opened or executed here.
                return new System.Data.OleDb.OleDbDataAdapter(cmdText, cnnText);
            }
            // MsSql
            else if (type == "2")
            {
                // Code "2" gives a SQL Server adapter built the same way.
                return new System.Data.SqlClient.SqlDataAdapter(cmdText, cnnText);
            }
            // Oracle
            else if (type == "3")
            {
                // Code "3" gives an Oracle adapter built the same way.
                return new System.Data.OracleClient.OracleDataAdapter(cmdText, cnnText);
            }
            // ODBC
            else if (type == "4")
            {
                // Code "4" gives an ODBC adapter built the same way.
                return new System.Data.Odbc.OdbcDataAdapter(cmdText, cnnText);
            }

            // Any other code, including null or a code with spaces, returns null, since the
            // comparison is an exact string match.
            return null;
        }
	}
}
