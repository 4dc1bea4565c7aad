/*
 * Collects PDF names in static string fields so code that builds or reads PdfDictionary objects
 * refers to them in one place. Each value is the bare name with no leading slash. Mask, Indexed,
 * DecodeParms, BitsPerComponent, Predictor, Columns, Colors, ColorSpace and Intent are internal
 * and readonly. Every other field is public and can be assigned.
 */
using System;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Provides a collection of well known Pdf keys that are used in pdf specification; This is not a complete list. These are public instead of embedding raw strings
	/// all over the code to manipulate PdfDictionary objects.
	/// </summary>
	public class PdfKey
	{
		/// <summary>
		/// Key for the resource dictionary of a page or form, which maps fonts, images and colour
		/// spaces to the names that content streams use.
		/// </summary>
		public static string Resources = "Resources";

		public static string Encrypt = "Encrypt";

		public static string XFA = "XFA";

		public static string Parent = "Parent";

		public static string AcroForm = "AcroForm";

		/// <summary>
		/// These fields are the page boundary rectangles, from MediaBox, the full medium, down
		/// through CropBox, BleedBox, TrimBox and ArtBox.
		/// </summary>
		public static string MediaBox = "MediaBox";

		public static string CropBox = "CropBox";

		public static string BleedBox = "BleedBox";

		public static string TrimBox = "TrimBox";

		public static string ArtBox = "ArtBox";

		public static string Rotate = "Rotate";

		/// <summary>
		/// Prev and XRefStm are trailer keys that locate earlier cross-reference data in
		/// incrementally updated or hybrid files.
		/// </summary>
		public static string Prev = "Prev";

		public static string XRefStm = "XRefStm";

		public static string Crypt = "Crypt";

		public static string Type = "Type";

		public static string Annots = "Annots";

		public static string Font = "Font";

		/// <summary>
		/// These names are the device colour spaces, used as values rather than as keys.
		/// </summary>
		public static string DeviceGray = "DeviceGray";

		public static string DeviceRGB = "DeviceRGB";

		public static string DeviceCMYK = "DeviceCMYK";

		public static string Count = "Count";

		public static string First = "First";

		public static string Last = "Last";

		public static string Next = "Next";

		public static string Outlines = "Outlines";

		public static string PageMode = "PageMode";

		public static string ViewerPreferences = "ViewerPreferences";

		/// <summary>
		/// The flags from HideToolbar to DisplayDocTitle are boolean entries of the viewer
		/// preferences dictionary.
		/// </summary>
		public static string HideToolbar = "HideToolbar";

		public static string HideMenubar = "HideMenubar";

		public static string HideWindowUI = "HideWindowUI";

		public static string FitWindow = "FitWindow";

		public static string CenterWindow = "CenterWindow";

		public static string DisplayDocTitle = "DisplayDocTitle";

		public static string NonFullScreenPageMode = "NonFullScreenPageMode";

		/// <summary>
		/// Title through ModDate are entries of the document information dictionary.
		/// </summary>
		public static string Title = "Title";

		public static string Author = "Author";

		public static string Subject = "Subject";

		public static string Keywords = "Keywords";

		public static string Producer = "Producer";

		public static string Creator = "Creator";

		public static string CreationDate = "CreationDate";

		public static string ModDate = "ModDate";

		public static string Kids = "Kids";

		public static string Fields = "Fields";

		public static string P = "P";

		/// <summary>
		/// Tx, Ch, Btn and Sig are the form field type names for text, choice, button and signature
		/// fields.
		/// </summary>
		public static string Tx = "Tx";

		public static string Ch = "Ch";

		public static string Btn = "Btn";

		public static string Sig = "Sig";

		public static string FT = "FT";

		public static string T = "T";

		public static string DV = "DV";

		public static string RV = "RV";

		public static string DS = "DS";

		public static string V = "V";

		public static string TU = "TU";

		public static string Rect = "Rect";

		public static string DA = "DA";

		public static string AP = "AP";

		public static string N = "N";

		public static string Ff = "Ff";

		public static string Q = "Q";

		/// <summary>
		/// MaxLen is the maximum character count of a text field.
		/// </summary>
		public static string MaxLen = "MaxLen";

		/// <summary>
		/// On, Yes and Off serve as appearance state names for check boxes and radio buttons.
		/// </summary>
		public static string On = "On";

		public static string Yes = "Yes";

		public static string Off = "Off";

		public static string AS = "AS";

		public static string Opt = "Opt";

		public static string I = "I";

		internal static readonly string Mask = "Mask";

		public static string DR = "DR";

		public static string BS = "BS";

		public static string W = "W";

		public static string S = "S";

		public static string D = "D";

		public static string B = "B";

		public static string U = "U";

		public static string MK = "MK";

		public static string R = "R";

		public static string BC = "BC";

		public static string BG = "BG";

		internal static readonly string Indexed = "Indexed";

		/// <summary>
		/// DecodeParms holds filter parameters, such as Predictor, Colors, BitsPerComponent and
		/// Columns, for predictor-based decoding.
		/// </summary>
		internal static readonly string DecodeParms = "DecodeParms";

		internal static readonly string BitsPerComponent = "BitsPerComponent";

		internal static readonly string Predictor = "Predictor";

		internal static readonly string Columns = "Columns";

		internal static readonly string Colors = "Colors";

		internal static readonly string ColorSpace = "ColorSpace";

		internal static readonly string Intent = "Intent";

		public static string Name = "Name";

		/// <summary>
		/// PieceInfo, LastModified and Private belong to page-piece dictionaries that hold private
		/// application data.
		/// </summary>
		public static string PieceInfo = "PieceInfo";

		public static string LastModified = "LastModified";

		public static string Private = "Private";

		/// <summary>
		/// OutputIntent through DestOutputProfile describe output intent dictionaries and their
		/// colour profile.
		/// </summary>
		public static string OutputIntent = "OutputIntent";

		public static string OutputCondition = "OutputCondition";

		public static string OutputConditionIdentifier = "OutputConditionIdentifier";

		public static string RegistryName = "RegistryName";

		public static string Info = "Info";

		public static string DestOutputProfile = "DestOutputProfile";

		/// <summary>
		/// GTS_PDFX, GTS_PDFA1 and ISO_PDFE1 are the output intent subtypes for PDF/X, PDF/A and
		/// PDF/E.
		/// </summary>
		public static string GTS_PDFX = "GTS_PDFX";

		public static string GTS_PDFA1 = "GTS_PDFA1";

		public static string ISO_PDFE1 = "ISO_PDFE1";

		/// <summary>
		/// Metadata is the key of an XMP stream, which carries Type Metadata and Subtype XML.
		/// </summary>
		public static string Metadata = "Metadata";

		/// <summary>
		/// This holds the text "Subtype" with a lowercase t, exactly as written here.
		/// </summary>
		public static string SubType = "Subtype";

		public static string XML = "XML";

		/// <summary>
		/// StructTreeRoot points to the logical structure tree of a tagged PDF.
		/// </summary>
		public static string StructTreeRoot = "StructTreeRoot";

		public static string K = "K";

		/// <summary>
		/// JavaScript is the name used for JavaScript name trees and action types, with the script
		/// itself stored under JS.
		/// </summary>
		public static string JAVASCRIPT = "JavaScript";

		public static string JS = "JS";

		public static string AA = "AA";
	}
}
