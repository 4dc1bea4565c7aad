using System;

namespace solroRio.DataReports
{
	/// ********************************************************************************
	/// <summary>
	/// The event data carrying the report, the provider information and extra data.
	/// </summary>
	/// ********************************************************************************
    internal class ReportEventArgs : EventArgs
    {
        /// <summary>
        /// These are public-style fields, not properties, so handlers may change them.
        /// </summary>
        internal à39 Report;
        internal à96 ProviderInfo;
        internal object ExtraType;
        internal object Extra;

        internal ReportEventArgs(à39 rp, à96 dpi, object extraType, object extra)
        {
            Report = rp;
            ProviderInfo = dpi;
            ExtraType = extraType;
            Extra = extra;
        }
    }
}
