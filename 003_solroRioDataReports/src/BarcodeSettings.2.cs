namespace solroRio.DataReports
{
    using Barcodes;
    using System.Drawing;

    /// <summary>
    /// Snapshot of the bar code's layout settings. Fields are read once in the constructor, and
    /// nothing here keeps them in step with later changes to the bar code.
    /// </summary>
    internal class BarcodeSettings
    {
        #region Variables

        internal bool AutoSize;
        internal BarCodeType BarType;
        internal Orientation Orientation;
        internal GraphicsUnit Unit;
        internal float DpiX;
        internal float DpiY;

        #endregion

        #region Constructor

        /// <summary>
        /// Records the value of all properties of the given bar code.
        /// </summary>
        /// <param name="bc">The bar code.</param>
        internal BarcodeSettings(ref obtaDexBarcode bc)
        {
            AutoSize = bc.AutoSize;
            BarType = bc.BarcodeType;
            Orientation = bc.Orientation;
            Unit = bc.Unit;
            DpiX = bc.DpiX;
            DpiY = bc.DpiY;
        }

        #endregion
    }
}
