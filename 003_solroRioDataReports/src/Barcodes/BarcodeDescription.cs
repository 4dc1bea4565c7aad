/*
 * Supplies English designer descriptions for barcode properties. Each attribute is constructed
 * with a property name as its key. The first read of Description swaps that key for the matching
 * text from a static table, and the first lookup by any instance builds that table. Keys absent
 * from the table stay as the description, so an unknown name such as Foo shows as Foo.
 */
using System;
using System.ComponentModel;
using System.Collections;

namespace solroRio.DataReports.Barcodes
{
      [AttributeUsage(AttributeTargets.All)]
      internal class BarcodeDescription : DescriptionAttribute
      {
            /// <summary>
            /// Set on the first Description read so the lookup runs once per attribute instance;
            /// later reads return the already stored text.
            /// </summary>
            private bool _translated;
            /// <summary>
            /// Maps property name to description text and is shared by all instances; it stays null
            /// until the first Lookup fills it.
            /// </summary>
            private static Hashtable _descriptions;
            /// <summary>
            /// Returns the table entry for key, or key itself when the table has none. Hashtable's
            /// indexer gives null for a missing key, and that null selects the fallback.
            /// </summary>
            private static string Lookup(string key)
            {
                  if (_descriptions == null)
                  {
                        _descriptions = new Hashtable();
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
                  object obj = _descriptions[key];
                  if (obj != null)
                  {
                        return (string)obj;
                  }
                  return key;
            }

            /// <summary>
            /// Stores the key as the raw description; no lookup happens until Description is read.
            /// </summary>
            internal BarcodeDescription(string key)
                  : base(key)
            {
                  _translated = false;
            }

            public override string Description
            {
                  get
                  {
                        if (!_translated)
                        {
                              _translated = true;
                              // base.Description still holds the key at this point, so it serves
                              // as the lookup key; writing DescriptionValue replaces the key for
                              // every later read.
                              DescriptionValue = Lookup(base.Description);
                        }
                        return base.Description;
                  }
            }
      }
}
