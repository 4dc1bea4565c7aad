/*
 * Copies a barcode's bar height, checksum options, FNC1 substitute, module, start/stop pair and
 * wide-to-narrow ratio into plain fields, once, in the constructor. Later edits to the barcode are
 * not reflected in an existing instance.
 */
using solroRio.DataReports.Barcodes;
namespace solroRio.DataReports
{
    internal class BarcodeSettings
    {
        internal float BarHeight;
        internal Code11CheckSum Code11CheckSum;
        internal bool EnableCheckSum;
        internal string Fnc1Substitute;
        internal float Module;
        internal MSICheckSum MsiCheckSum;
        internal CodaBarStartStopPair StartStopPair;
        internal float WideNarrowRatio;
        /// <summary>
        /// The barcode is passed by ref but only read. The caller's reference is never replaced.
        /// </summary>
        internal BarcodeSettings(ref obtaDexBarcode barcode)
        {
            BarHeight = barcode.BarHeight;
            Code11CheckSum = barcode.Code11CheckSumType;
            EnableCheckSum = barcode.EnableCheckSum;
            Fnc1Substitute = barcode.FNC1Substitute;
            Module = barcode.Module;
            MsiCheckSum = barcode.MSICheckSumType;
            StartStopPair = barcode.StartStopPair;
            WideNarrowRatio = barcode.WideNarrowRatio;
        }
    }
}
