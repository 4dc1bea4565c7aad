namespace solroRio.DataReports.Web
{
	/// <summary>
	///	枚举不同的 类型 的事件
	/// </summary>
	internal enum ScriptEventType {
        /// <summary>
        /// Member names match the lowercase HTML event attribute names.
        /// </summary>
        onclick,
        onchange,
        onkeypress,
	}
}
