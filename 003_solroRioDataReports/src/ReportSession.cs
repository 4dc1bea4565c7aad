/*
 * Drives one subreport. Run loads the subreport's layout (from the report already attached to it,
 * or from a file), compiles its script, passes the parent report's current values into the query
 * parameters and binds the data source. After that, the row, field and stepping methods work
 * through the DataBinder that Run obtains. Run must be called before those methods, since binder
 * stays null until then. The loaded report is cached on SubReport.Report, so later runs reuse it
 * and reload only when that reference changes.
 */
using System;
using System.Configuration;
using System.Data.Common;
using System.IO;
namespace solroRio.DataReports
{
    internal class ReportSession
    {
        private DataBinder binder;
        /// <summary>
        /// Set true only by a Run that loaded the report anew. A later Run that reuses the report
        /// resets it to false.
        /// </summary>
        private bool loaded;
        internal SectionCollection Sections;
        internal FieldSnapshot[] FieldSnapshots;
        internal jaldeRel Report;
        internal ScriptEngine Script;
        internal obtaDexSubReport SubReport;
        internal ReportSectionCollection LayoutCache;
        internal ReportSection PendingLayout;
        internal ReportSection CachedLayout;
        internal ReportSection SavedLayout;
        internal ReportSection BaseLayout;
        internal ReportSession(ref obtaDexSubReport subReport)
        {
            FieldSnapshots = null;
            SubReport = subReport;
        }
        internal bool IsLoaded()
        {
            return loaded;
        }
        internal bool HasRows()
        {
            return binder.IsEndOfFile();
        }
        internal int RowCount()
        {
            return binder.GetRowIndex();
        }
        internal FieldsCollection Fields()
        {
            return binder.GetFields();
        }
        internal bool IsBound()
        {
            return binder != null;
        }
        /// <summary>
        /// Returns the report already attached to SubReport when there is one. Otherwise it loads a
        /// layout and attaches the result, so later calls skip the load.
        /// </summary>
        private jaldeRel LoadReport(obtaDexSubReport subReport)
        {
            if (SubReport.Report != null)
            {
                return SubReport.Report;
            }
            jaldeRel report = new jaldeRel();
            string folder = ConfigurationManager.AppSettings["drReportFolder"];
            string password = ConfigurationManager.AppSettings["drReportPassword"];
            string url = SubReport.ReportUrl;
            // A path beginning with "~/" is resolved against the drReportFolder app setting, so
            // "~/folder/name" becomes that folder combined with "folder/name".
            if (!string.IsNullOrEmpty(url) && url.StartsWith("~/"))
            {
                url = Path.Combine(folder, url.Substring(2));
            }
            // When the file is missing, the new report is still attached with nothing loaded, so
            // no load is retried until SubReport.Report changes.
            if (File.Exists(url))
            {
                report.LoadLayout(url, password);
            }
            SubReport.Report = report;
            return report;
        }
        internal void Run(jaldeRel parentReport)
        {
            loaded = false;
            // Reloads only when nothing is loaded yet or when the subreport now points at a
            // different report.
            if (Report == null || SubReport.Report != Report)
            {
                Report = LoadReport(SubReport);
                Sections = Report.Sections;
                LayoutCache = new ReportSectionCollection(Sections.Count);
                Script = new ScriptEngine();
                CompileScript();
                loaded = true;
                int index = 0;
                // Gives each section its position in collection order, starting at 0.
                foreach (Section section in Report.Sections)
                {
                    section.i = index++;
                }
                foreach (object control in Report.CrossSectionControls)
                {
                    ((obtaDexControl)control).a215();
                }
            }
            // Runs the script's Start handler for "Report", passing the report and empty event
            // arguments, when both guard flags allow it.
            if (!Report.e() && Script.vf)
            {
                object[] varObj = new object[]
                {
                    Report,
                    EventArgs.Empty
                };
                Script.Invoke("Report", Methods.Start, varObj);
            }
            // Query parameters are handled only when the subreport has bindings, the report
            // declares parameters and its adapter is a DbDataAdapter.
            if (0 < SubReport.ParameterBinding.Count && 0 < Report.ParameterItems.Count && Report.DataAdapter is DbDataAdapter)
            {
                DbCommand selectCommand = ((DbDataAdapter)Report.DataAdapter).SelectCommand;
                // Parameters are created only when the select command has none, so later runs keep
                // them and only set new values.
                if (0 == selectCommand.Parameters.Count)
                {
                    foreach (ParameterItem parameterItem in Report.ParameterItems)
                    {
                        DbParameter dbParameter = selectCommand.CreateParameter();
                        dbParameter.ParameterName = parameterItem.Name;
                        // Maps each declared data type to a DbType, for example Integer to Int32.
                        // Any other type falls back to String.
                        switch (parameterItem.DataType)
                        {
                            case DataType.String:
                                dbParameter.DbType = System.Data.DbType.String;
                                break;
                            case DataType.Integer:
                                dbParameter.DbType = System.Data.DbType.Int32;
                                break;
                            case DataType.Float:
                                dbParameter.DbType = System.Data.DbType.Single;
                                break;
                            case DataType.Double:
                                dbParameter.DbType = System.Data.DbType.Double;
                                break;
                            case DataType.Decimal:
                                dbParameter.DbType = System.Data.DbType.Decimal;
                                break;
                            case DataType.Boolean:
                                dbParameter.DbType = System.Data.DbType.Boolean;
                                break;
                            default:
                                dbParameter.DbType = System.Data.DbType.String;
                                break;
                        }
                        selectCommand.Parameters.Add(dbParameter);
                    }
                }
                // Each binding copies the parent report's current value for its Binding into the
                // parameter of the same name. Bindings with no such parameter are skipped.
                foreach (ParameterBinding parameterBinding in SubReport.ParameterBinding)
                {
                    object currentDBValue = parentReport.GetCurrentDBValue(parameterBinding.Binding);
                    DbParameter dbParameter2 = selectCommand.Parameters.Contains(parameterBinding.ParameterName) ? selectCommand.Parameters[parameterBinding.ParameterName] : null;
                    if (dbParameter2 != null)
                    {
                        dbParameter2.Value = currentDBValue;
                    }
                }
            }
            // Binding runs on every Run, after the parameter values are set.
            DataBinder.BindDataSource(Report, Script);
            binder = Report.DataManager;
            // binder is null when the report has no DataManager, and the members that use binder
            // need it to be set.
            if (binder != null)
            {
                binder.InitializeFields();
            }
        }
        /// <summary>
        /// The language and reference settings are applied before Compile, and compilation happens
        /// only when IsValid accepts the report's script source.
        /// </summary>
        private void CompileScript()
        {
            Script.Source = Report.Script;
            if (Script.IsValid())
            {
                Script.Language = Report.ScriptLanguage;
                Script.ScriptRefAssemblies = Report.ScriptRefAssemblies;
                Script.ScriptRefNameSpaces = Report.ScriptRefNameSpaces;
                Script.Compile(true);
            }
        }
        internal void Refresh()
        {
            binder.Advance();
        }
        internal void Fetch()
        {
            binder.SetUsePrevious(true);
        }
        internal void Close()
        {
            binder.Rewind();
        }
    }
}
