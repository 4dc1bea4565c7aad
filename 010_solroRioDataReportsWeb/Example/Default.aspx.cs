using System;

namespace solroRio.DataReports.Web.Example
{
    /// <summary>
    /// The viewer's page: the report is handed to the viewer on the first request; postbacks find it again by the
    /// token the page posts back.
    /// </summary>
    public class Default : System.Web.UI.Page
    {
        protected WebViewer WebViewer1;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
                WebViewer1.Report = new SalesReport();
        }
    }
}
