/*
 * Declares handler signatures for toolbar and toolbar-item render events, each taking a sender and
 * its event arguments.
 */
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;


namespace solroRio.DataReports.Web
{
    public delegate void ToolbarRenderHandler(object sender, ToolbarRenderEventArgs e);

    public delegate void ToolbarItemRenderHandler(object sender, ToolbarItemRenderEventArgs e);

}
