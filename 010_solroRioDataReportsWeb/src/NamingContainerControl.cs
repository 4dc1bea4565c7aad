/*
 * An empty control whose INamingContainer marker gives its child controls their own ID scope.
 */
using System.Web;
using System.Web.UI;
namespace solroRio.DataReports.Web
{
    internal sealed class NamingContainerControl : Control, INamingContainer
    {
        internal NamingContainerControl()
        {
        }
    }
}
