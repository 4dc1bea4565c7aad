/*
 * Extends the standard description attribute so that the text given to the constructor acts as a
 * lookup key into a built-in table of property descriptions. The table is a static Hashtable
 * filled on the first lookup and shared by all instances. Each attribute instance resolves its own
 * text once, the first time Description is read, and caches the result in the base class's
 * DescriptionValue. A key with no entry falls back to the key itself, so an unknown key shows as
 * its own name.
 */
namespace solroRio.DataReports.Barcodes
{
   using System;
   using System.ComponentModel;

   [AttributeUsage(AttributeTargets.All)]
   internal class BarcodeDescriptionAttribute : DescriptionAttribute
   {
      #region Private Fields
      /// <summary>
      /// Starts false so that the first read of Description does the lookup; after that the stored
      /// text is returned without touching the table.
      /// </summary>
      private bool _descriptionResolved = false;
      private static System.Collections.Hashtable _descriptions;
      /// <summary>
      /// Builds the table on the first call, then maps a key to its text. Example: "Module" yields
      /// "Width of the narrowest bar or space.", while a key absent from the table, such as "Foo",
      /// comes back unchanged as "Foo".
      /// </summary>
      private static string GetDescription(string key)
      {
         if (_descriptions == null)
         {
            _descriptions = new System.Collections.Hashtable();
            _descriptions["AutoSize"] = "Indicates whether to adjust control size to fit the barcode.";
            _descriptions["BarCodeType"] = "Gets or Sets value indicating type of Barcode.";
            _descriptions["BarHeight"] = "Height of the bars";
            _descriptions["BorderColor"] = "Gets or Sets the line color of border.";
            _descriptions["BorderStyle"] = "Gets or Sets the line style of border.";
            _descriptions["BottomMargin"] = "BottomMargin";
            _descriptions["CaptionAlignment"] = "Indicates the alignment of caption text.";
            _descriptions["CaptionFont"] = "Font used to draw the caption.";
            _descriptions["CaptionSpace"] = "Indicates the space between caption text and bar.";
            _descriptions["CaptionText"] = "Indicates the caption text.";
            _descriptions["CaptionType"] = "Indicates the type of caption.";
            _descriptions["CheckSum"] = "Indicates type of checksum for the barcode.";
            _descriptions["CodaBarStartStopPair"] = "CodaBarStartStopPair";
            _descriptions["CodeText"] = "Get or Sets Data to be encoded in barcode.";
            _descriptions["CodeTextAlignment"] = "Indicates the alignment of code text.";
            _descriptions["CodeTextAsSymbol"] = "Indicates whether checksum character should be shown in the barcode text.";
            _descriptions["CodeTextFont"] = "Font used to draw the code text.";
            _descriptions["CodeTextSpace"] = "Amount of space between code text and barcode.";
            _descriptions["CodeTextVisible"] = "Indicates whether the value of the code text should be displayed along with the barcode image.";
            _descriptions["EnableCheckSum"] = "Indicates whether to add checksum for the barcode.";
            _descriptions["FNC1Substitute"] = "Gets or sets the symbol (or set of symbols) in the EAN 128 barcode's text which will be replaced with the FNC1 functional character when the barcode's bars are drawn.";
            _descriptions["ImageFormat"] = "Specifies the format of barcode image.";
            _descriptions["ImageQuality"] = "Get or Sets the image quality of the created barcode.";
            _descriptions["LeftMargin"] = "LeftMargin";
            _descriptions["Module"] = "Width of the narrowest bar or space.";
            _descriptions["MSICheckSum"] = "Gets or sets the checksum type for the MSI barcode.";
            _descriptions["Orientation"] = "Orientation of the barcode.";
            _descriptions["RightMargin"] = "RightMargin";
            _descriptions["SupplementLeftPad"] = "Gets or sets the padding between the Main barcode and UPCSupplement barcode.";
            _descriptions["TopMargin"] = "TopMargin";
            _descriptions["Unit"] = "Units in which size parameters are specified.";
            _descriptions["UPCSupplement"] = "Gets or sets the type UPCSupplement.";
            _descriptions["UPCSupplementText"] = "Gets or sets the UPCSupplement text.";
            _descriptions["WideNarrowRatio"] = "Gets or sets the value which specifies the density of barcode's bars.";
         }
         Object description = _descriptions[key];
         // A missing key gives null from the Hashtable indexer, which is why the cast comes only
         // after the null check.
         if (description != null) return (string)description;
         return key;
      }
      #endregion
      internal BarcodeDescriptionAttribute(String description) : base(description)
      {
         _descriptionResolved = false;
      }
      /// <summary>
      /// The base class first stores the key passed to the constructor, and this getter replaces
      /// that key with the resolved text in place.
      /// </summary>
      public override string Description
      {
         get
         {
            if (_descriptionResolved == false)
            {
               // The flag is set before the lookup, and the result overwrites DescriptionValue, so
               // base.Description then holds the resolved text rather than the key.
               _descriptionResolved = true;
               DescriptionValue = GetDescription(base.Description);
            }
            return base.Description;
         }
      }
   }
}
