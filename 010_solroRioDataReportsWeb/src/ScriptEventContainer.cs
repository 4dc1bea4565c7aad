using System.Web.UI;

namespace solroRio.DataReports.Web
{
	/// <summary>用于绑定 JavaScript 事件的容器 </summary>
    internal class ScriptEventContainer:Control,INamingContainer {
		/// <summary>
		/// Acts as a naming container so child control IDs are made unique inside it.
		/// </summary>
		internal ScriptEventContainer() {
		}
	}
}
