/*
 * Names three client-side event attributes: click, change and key press.
 */
using System.Web.UI;
namespace solroRio.DataReports.Web
{
    internal enum ClientEvent
    {
        onclick,
        onchange,
        onkeypress
    }
}
