/*
 * Holds a barcode control together with its field and BarcodeSection; only the barcode is set on
 * construction, and the other two start null.
 */
#region Imports

using System.Drawing.Printing;
using System.Windows.Forms;

#endregion
#region <<  USINGS >>

using solroRio.DataReports;
#endregion
namespace solroRio.DataReports
{
    internal class BarcodeBinding
    {
        internal obtaDexField Field;
        internal obtaDexBarcode Barcode;
        internal BarcodeSection Item;

        internal BarcodeBinding(ref obtaDexBarcode barcode)
        {
            this.Barcode = barcode;
        }
    }
}
