/*
 * Supplies designer descriptions for barcode properties. The attribute is built with a short key,
 * usually the property name. On the first read of Description, that key is looked up in a static
 * table of longer texts, and the stored value is replaced when a match exists. The table is filled
 * once in the static constructor, and keys with no entry keep their original text.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// Represents the description of barcode property shown in the Properties Window.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal class BarcodeDescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		/// <summary>
		/// Set on the first Description read, so the table lookup runs at most once per attribute
		/// instance and later reads return the stored DescriptionValue.
		/// </summary>
		private bool replaced;
		/// <summary>
		/// Maps a property name to its display text and is shared by every instance of the
		/// attribute.
		/// </summary>
		private static Hashtable table;

		/// <summary>
		/// Entries such as BottomMargin or TopMargin map to the same text as their key, so lookups
		/// for them leave the description unchanged.
		/// </summary>
		static BarcodeDescriptionAttribute()
		{
			table = new  Hashtable();
			table["AutoSize"] = "Indicates whether to adjust control size to fit the barcode.";
			table["BarCodeType"] = "Gets or Sets value indicating type of Barcode.";
			table["BarHeight"] = "Height of the bars";
			table["BorderColor"] = "Gets or Sets the line color of border.";
			table["BorderStyle"] = "Gets or Sets the line style of border.";
			table["BottomMargin"] = "BottomMargin";
			table["CaptionAlignment"] = "Indicates the alignment of caption text.";
			table["CaptionFont"] = "Font used to draw the caption.";
			table["CaptionSpace"] = "Indicates the space between caption text and bar.";
			table["CaptionText"] = "Indicates the caption text.";
			table["CaptionType"] = "Indicates the type of caption.";
			table["CheckSum"] = "Indicates type of checksum for the barcode.";
			table["CodaBarStartStopPair"] = "CodaBarStartStopPair";
			table["CodeText"] = "Get or Sets Data to be encoded in barcode." ;
			table["CodeTextAlignment"] = "Indicates the alignment of code text.";
			table["CodeTextAsSymbol"] = "Indicates whether checksum character should be shown in the barcode text.";
			table["CodeTextFont"] = "Font used to draw the code text.";
			table["CodeTextSpace"] = "Amount of space between code text and barcode.";
			table["CodeTextVisible"] = "Indicates whether the value of the code text should be displayed along with the barcode image.";
			table["EnableCheckSum"] = "Indicates whether to add checksum for the barcode.";
			table["FNC1Substitute"] = "Gets or sets the symbol (or set of symbols) in the EAN 128 barcode's text which will be replaced with the FNC1 functional character when the barcode's bars are drawn.";
			table["ImageFormat"] = "Specifies the format of barcode image.";
			table["ImageQuality"] = "Get or Sets the image quality of the created barcode.";
			table["LeftMargin"] = "LeftMargin";
			table["Module"] = "Width of the narrowest bar or space.";
			table["MSICheckSum"] = "Gets or sets the checksum type for the MSI barcode.";
			table["Orientation"] = "Orientation of the barcode.";
			table["RightMargin"] = "RightMargin";
			table["SupplementLeftPad"] = "Gets or sets the padding between the Main barcode and UPCSupplement barcode.";
			table["TopMargin"] = "TopMargin";
			table["Unit"] = "Units in which size parameters are specified.";
			table["UPCSupplement"] = "Gets or sets the type UPCSupplement.";
			table["UPCSupplementText"] = "Gets or sets the UPCSupplement text.";
			table["WideNarrowRatio"] = "Gets or sets the value which specifies the density of barcode's bars.";
		}

		/// <summary>
		/// Returns the table text for the key or, when there is none, the key itself. For example,
		/// "Module" becomes "Width of the narrowest bar or space." while an unlisted "Foo" comes
		/// back as "Foo".
		/// </summary>
		private static string Replace(string defaultValue)
		{
			if (table == null)
			{
				table = new  Hashtable();
			}

			object replaceValue = table[defaultValue];

			if (replaceValue != null)
			{
				return (string)replaceValue;
			}

			return defaultValue;
		}

		/// <summary>
		/// The string passed here serves as the lookup key and is the description until the first
		/// read of Description replaces it.
		/// </summary>
		internal BarcodeDescriptionAttribute(string description)
			: base(description)
		{
			replaced = false;
		}

		/// <summary>
		/// Retrieves the description of the property.
		/// </summary>
		/// <remarks>
		///When Overridden in a derived class, returns the description displayed in a visual designer.
		/// </remarks>
		public override string Description
		{
			get
			{
				if (!replaced)
				{
					replaced = true;
					// DescriptionValue is the protected backing value of DescriptionAttribute, so
					// assigning it here makes base.Description return the replaced text on this
					// and every later read.
					DescriptionValue = Replace(base.Description);
				}

				return base.Description;
			}
		}
	}
}
