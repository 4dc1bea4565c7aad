using System.Data.Common;

namespace solroRio.DataReports
{
    /// ********************************************************************************
	/// <summary>
	/// Helper class for dispatching events.
	/// </summary>
	/// ********************************************************************************
	internal class EventDispatcher
	{
		/// <summary>
		/// The context is static and shared, so SetContext must be called before each Raise. A
		/// later SetContext from any caller replaces it.
		/// </summary>
		private static à39 _report;
        private static à96 _providerInfo;
		private static object _extraType;
		private static object _extra;
		
		/// -----------------------------------------------------------------------------
		/// <summary>
		/// Assigns for private static properties.
		/// </summary>
		/// <param name="report"></param>
		/// <param name="providerInfo"></param>
		/// <param name="extraType"></param>
		/// <param name="extra"></param>
		/// -----------------------------------------------------------------------------
		internal static void SetContext(à39 report, à96 providerInfo, object extraType, object extra)
		{ 
			_report = report;
			_providerInfo = providerInfo;
			_extraType = extraType;
			_extra = extra;
		}
			
		/// -----------------------------------------------------------------------------
		/// <summary>
		/// Invokes the handler with the assigned properties.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="handler"></param>
		/// -----------------------------------------------------------------------------
		internal static void Raise(object sender, à37 handler)
		{
			// With no handler, nothing is allocated and nothing is raised.
			if (handler != null)
			{
				// A new args object is made on each call from the context set most recently by
				// SetContext.
				ReportEventArgs args = new ReportEventArgs(_report, _providerInfo, _extraType, _extra);
				handler( sender, args );
			}
		}
	}
}
