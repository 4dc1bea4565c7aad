/*
 * Sets out the contract for an export handler that receives exported bytes in OnExportStart and is
 * told of completion by OnExportCompleted. Its properties carry the format, report name, an End
 * flag and a client alert.
 */
namespace solroRio.DataReports.Web
{
    public interface IExportSystem
    {
        ExportType ExportType
        {
            get;
            set;
        }

        string ReportName
        {
            get;
            set;
        }

        bool End
        {
            get;
            set;
        }

        string ClientAlert
        {
            get;
            set;
        }

        void OnExportStart(byte[] exportData);

        void OnExportCompleted();

        void Dispose();
    }

    public delegate void PostBackHandler(object sender, PostBackEventArgs e);
}
