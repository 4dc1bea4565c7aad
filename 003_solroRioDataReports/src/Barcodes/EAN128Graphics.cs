/*
 * Extends the Code 128 generator for EAN-128 codes. Before encoding, each occurrence of a settable
 * substitute string (default "#") in the bar code value is replaced with the FNC1 symbol
 * character, then the base substitution runs. Ean128 only adds a setter method for that
 * substitute.
 */
namespace solroRio.DataReports.Barcodes
{
    #region Using directives

    using System;

    #endregion

    internal class EAN128Graphics : Code128Graphics
    {
        #region Variables

        private String fNC1Char;
        private static String FNC1Code;

        #endregion

        #region Static Constructor
        static EAN128Graphics()
        {
            // Built once from the base symbol table and shared by all instances.
            FNC1Code = new String( Code128Graphics.SymbolChars[102], 1 );
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        internal EAN128Graphics()
        {
            fNC1Char = "#";
        }

        #endregion

        #region Properties

        internal override BarCodeType BarcodeType
        {
            get { return BarCodeType.EAN128; }
        }

        #endregion
        internal override void ApplyFnc1Substitution()
        {
            //Change FNC1Substitute with FNC1
            if (fNC1Char != null && fNC1Char != String.Empty)
            {
                // Example: with the default substitute, "#0101" becomes FNC1 followed by "0101".
                // The guard above matters because String.Replace throws on a null or empty old
                // value.
                barcodeValue = barcodeValue.Replace(fNC1Char, FNC1Code);
            }

            // Runs after the replacement, so the base step already sees the inserted FNC1
            // characters.
            base.ApplyFnc1Substitution();
        }

        #region Substitute

        ///<summary>
        /// Gets or sets the character that will be replaced by the FNC1 code.
        ///</summary>
        /// <value>The FNC1 substitute.</value>
        [PropertyKey("FNC1Substitute")]
        [System.ComponentModel.Category("Bar"),
        System.ComponentModel.DefaultValue(typeof(String), "#")]
        internal String FNC1Substitute
        {
            get { return fNC1Char; }
            set { fNC1Char = value; }
        }
        #endregion
    }
}
namespace solroRio.DataReports.Barcodes
{
    internal class Ean128 : EAN128Graphics
    {
        internal void SetFNC1Substitute(string substitute)
        {
            // A null or empty substitute turns the replacement off.
            FNC1Substitute = substitute;
        }
    }
}
