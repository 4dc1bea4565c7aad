/*
 * Code-behind for a page that lets a user pick a barcode symbology and its display options, then
 * renders the barcode through a barcode web control. On the first request Page_Load fills each
 * drop-down with enum names, shows notes and sample text for the first type, and pushes the inputs
 * to the control. Changing the type shows new notes and sample text, resets the options, pushes
 * everything to the control and flags invalid data. The Generate button pushes the current inputs
 * and re-checks them. UpdateBarcode must run before DisplayCodeError, because the supplement check
 * reads the choice already copied to the control.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using solroRio.BarcodeWriter.Web;
using solroRio.BarcodeWriter;

namespace DataReportWeb {
	public class _Default : System.Web.UI.Page {
		
		/// <summary>
		/// Wires the event handlers before base.OnInit raises Init, so Page_Load is attached before
		/// the page reaches its Load stage.
		/// </summary>
		protected override void OnInit(System.EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///        Required method for Designer support - do not modify
		///        the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			((System.Web.UI.WebControls.ListControl)(this.listBarcodeType)).SelectedIndexChanged += new System.EventHandler(this.listBarcodeType_SelectedIndexChanged);
			this.cbGenerate.Click += new System.EventHandler(this.cbGenerate_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Control fields the page framework assigns by matching their names to control IDs; a
		/// renamed field no longer receives its control.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblBarcodeType;
		protected System.Web.UI.WebControls.DropDownList listBarcodeType;
		protected System.Web.UI.WebControls.Label lblCodeText;
		protected System.Web.UI.WebControls.TextBox tbxCodeText;
		protected System.Web.UI.WebControls.PlaceHolder PlaceHolder1;

		/// <summary>
		/// Renders the barcode. UpdateBarcode copies all settings into it, and DisplayCodeError
		/// asks it to validate the code and supplement text.
		/// </summary>
		protected solroRio.BarcodeWriter.Web.BarcodeWebControl barcodeWebControl1;
		protected System.Web.UI.WebControls.DropDownList listCodeTextAlignment;
		protected System.Web.UI.WebControls.DropDownList listOrientation;
		protected System.Web.UI.WebControls.DropDownList listCodeTextVisible;
		protected System.Web.UI.WebControls.TextBox tbxCaptionText;
		protected System.Web.UI.WebControls.DropDownList listUPCSupplement;
		protected System.Web.UI.WebControls.DropDownList listCaptionAlignment;
		protected System.Web.UI.WebControls.TextBox tbxUPCSupplementText;
		protected System.Web.UI.WebControls.DropDownList listCaptionType;
		protected System.Web.UI.WebControls.Label lblNotes1;
		protected System.Web.UI.WebControls.Label lblNotes2;
		/// <summary>
		/// These two error labels are only shown or hidden by DisplayCodeError; their text is never
		/// set here.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblCodeTextError;
		protected System.Web.UI.WebControls.Label lblSuppTextError;
		protected System.Web.UI.WebControls.Button cbGenerate;

		private void Page_Load(object sender, System.EventArgs e) {
			// The lists are filled only on the first request. Postbacks do not refill them and
			// rely on the items and selections the page carries across requests, and on a postback
			// the barcode changes only through the two event handlers.
			if(IsPostBack==false){
				// Each item's text is the enum member name. UpdateBarcode and DisplayCodeError
				// parse it back with Enum.Parse, and OnBarcodeTypeChanged matches it against its
				// case labels, so the two must stay spelled alike.
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.Code39.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.Code39Extended.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.Code128.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.EAN8.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.EAN13.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.EAN128.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.UPCA.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.UPCE.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.Industrial2of5.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.Matrix2of5.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.Interleaved2of5.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.Code93.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.Code93Extended.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.Codabar.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.Code11.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.MSI.ToString());
				listBarcodeType.Items.Add(solroRio.BarcodeWriter.BarCodeType.PostNet.ToString());
				// Selecting index 0 makes Code39 the first type shown; the order in which items
				// are added decides what index 0 means when ResetValue later selects it.
				listBarcodeType.SelectedIndex=0;
				
				listOrientation.Items.Add(solroRio.BarcodeWriter.Orientation.Angle0.ToString());
				listOrientation.Items.Add(solroRio.BarcodeWriter.Orientation.Angle270.ToString());
				listOrientation.Items.Add(solroRio.BarcodeWriter.Orientation.Angle90.ToString());
				listOrientation.Items.Add(solroRio.BarcodeWriter.Orientation.Angle180.ToString());
				listOrientation.SelectedIndex=0;

				listCodeTextAlignment.Items.Add(solroRio.BarcodeWriter.TextAlignment.Center.ToString());
				listCodeTextAlignment.Items.Add(solroRio.BarcodeWriter.TextAlignment.Left.ToString());
				listCodeTextAlignment.Items.Add(solroRio.BarcodeWriter.TextAlignment.Right.ToString());
				listCodeTextAlignment.SelectedIndex=0;
				
				// The items are "True" and "False" from bool.ToString, which is the form
				// Boolean.Parse reads back in UpdateBarcode.
				listCodeTextVisible.Items.Add(true.ToString());
				listCodeTextVisible.Items.Add(false.ToString());
				listCodeTextVisible.SelectedIndex=0;

				listCaptionAlignment.Items.Add(solroRio.BarcodeWriter.TextAlignment.Center.ToString());
				listCaptionAlignment.Items.Add(solroRio.BarcodeWriter.TextAlignment.Left.ToString());
				listCaptionAlignment.Items.Add(solroRio.BarcodeWriter.TextAlignment.Right.ToString());
				listCaptionAlignment.SelectedIndex=0;

				listCaptionType.Items.Add(solroRio.BarcodeWriter.CaptionType.TopAndBottom.ToString());
				listCaptionType.Items.Add(solroRio.BarcodeWriter.CaptionType.None.ToString());
				listCaptionType.Items.Add(solroRio.BarcodeWriter.CaptionType.Top.ToString());
				listCaptionType.Items.Add(solroRio.BarcodeWriter.CaptionType.Bottom.ToString());
				listCaptionType.SelectedIndex=0;

				listUPCSupplement.Items.Add(solroRio.BarcodeWriter.UPCSupplement.None.ToString());
				listUPCSupplement.Items.Add(solroRio.BarcodeWriter.UPCSupplement.Supplement_2_Digit.ToString());
				listUPCSupplement.Items.Add(solroRio.BarcodeWriter.UPCSupplement.Supplement_5_Digit.ToString());
				listUPCSupplement.SelectedIndex=0;
			
				// Sets the Code39 notes and sample text before UpdateBarcode copies that text into
				// the control, so the first page already shows a barcode.
				OnBarcodeTypeChanged();
				UpdateBarcode();
			}
		}		

		

		private void listBarcodeType_SelectedIndexChanged(object sender, System.EventArgs e) {
			// Order matters: the sample text must be set before ResetValue and UpdateBarcode so
			// the control receives the new sample, and DisplayCodeError comes last because it
			// reads the supplement choice UpdateBarcode has just stored in the control. Any code
			// text the user typed is replaced by the sample for the new type.
			OnBarcodeTypeChanged();
			ResetValue();
			UpdateBarcode();
			DisplayCodeError();
		}


		/// <summary>
		/// Shows the notes for the selected type and replaces the code text with a sample for it;
		/// for example, choosing EAN13 writes the 12-digit "978078520373", which fits its
		/// 12-or-13-digit rule. Both note labels are cleared first, so a type with no second note
		/// does not keep the previous one. A name with no matching case leaves the notes empty and
		/// the code text unchanged.
		/// </summary>
		private void OnBarcodeTypeChanged()
		{
			lblNotes1.Text="";
			lblNotes2.Text="";
			var barCodeTypesToIndex = listBarcodeType.SelectedItem.Text;
			switch (barCodeTypesToIndex)
			{ 
				case "Code39": // Code 39
				{
					lblNotes1.Text="Code 39 - Allowable characters - digits 0-9, the letters A-Z (uppercase only), and the following symbols: space, minus (-), plus (+), period (.), dollar sign ($), slash (/), and percent (%).";
					tbxCodeText.Text="CODE 39";
					break;
				}
				case "Code39Extended": // Code 39 Extended
				{
					lblNotes1.Text="Code 39 Ext - Allowable characters - digits 0-9, the letters A-Z, a-z, and the following symbols: space, minus (-), plus (+), period (.), dollar sign ($), slash (/), and percent (%).";
					tbxCodeText.Text="CODE 39 Ext";
					break;
				}
				case "Code128": // Code 128
				{
					lblNotes1.Text="Code 128 - Allowable characters - Digits, uppercase characters, standard ASCII symbols.";
					tbxCodeText.Text="Code 128";
					break;
				}
				case "EAN8": // EAN 8
				{
					lblNotes1.Text="EAN-8 - Allowable characters - Digits 0-9";          
					lblNotes2.Text="You must have 7 or 8 digits. You can also include supplemental barcode either 2 or 5 digits. To include supplemental barcode set the UPCSupplement, UPCSupplementText properties.";          
					tbxCodeText.Text="1234321";
					break;
				}
				case "EAN13": // EAN 13
				{
					lblNotes1.Text="EAN-13 - Allowable characters - Digits 0-9";
					lblNotes2.Text="You must have 12 or 13 digits. You can also include supplemental barcode either 2 or 5 digits. To include supplemental barcode set the UPCSupplement, UPCSupplementText properties.";          
					tbxCodeText.Text="978078520373";			
					break;
				}
				case "EAN128": // EAN 128
				{
					lblNotes1.Text="EAN-128 - Allowable characters - Digits, upper and lower case characters, standard ASCII symbols.";
					tbxCodeText.Text="EAN 128";
					break;
				}
				case "UPCA" : // UPC-A
				{
					lblNotes1.Text="UPC-A - Allowable characters - Digits 0-9";  
					lblNotes2.Text="You must have 11 or 12 digits. You can also include supplemental barcode either 2 or 5 digits. To include supplemental barcode set the UPCSupplement, UPCSupplementText properties.";          
					tbxCodeText.Text="01234512345";    		
					break;
				}
				case "UPCE" : // UPC-E
				{
					lblNotes1.Text="UPC-E - Allowable characters - Digits 0-9";
					lblNotes2.Text="You must have 7, 8, 11 or 12 digits. UPC-E code is the compact representation of UPC-A code. CodeText should be a UPC-E code or valid UPC-A code. For example UPC-E code 0425261 is representation of UPC-A code 04210000526 You can also include supplemental barcode either 2 or 5 digits. To include supplemental barcode set the UPCSupplement, UPCSupplementText properties.";          
					tbxCodeText.Text="0425261";
					break;
				}
				case "Industrial2of5" : // Industry 2 of 5
				{
					lblNotes1.Text="Industry 2 of 5 - Allowable characters - digits 0-9";
					tbxCodeText.Text="1456783";
					break;
				}
				case "Matrix2of5" : // Matrix 2 of 5         
				{
					lblNotes1.Text="Matrix 2 of 5 - Allowable characters - digits 0-9";
					tbxCodeText.Text="1345678";
					break;
				}
				case "Interleaved2of5" : // Interleaved 2 of 5
				{
					lblNotes1.Text="Interleaved 2 of 5 - Allowable characters - digits 0-9";
					tbxCodeText.Text="1456783";
					break;
				}
				case "Code93" : // Code 93
				{
					lblNotes1.Text="Code 93 - Allowable characters - digits 0-9, the letters A-Z (uppercase only), and the following symbols: space, minus (-), plus (+), period (.), dollar sign ($), slash (/), and percent (%).";
					tbxCodeText.Text="CODE 93";
					break;
				}				
				case "Code93Extended" : // Code 93 Extended
				{	
					lblNotes1.Text="Code 93 Ext - Allowable characters - digits 0-9, the letters A-Z, a-z, and the following symbols: space, minus (-), plus (+), period (.), dollar sign ($), slash (/), and percent (%).";
					tbxCodeText.Text="Code 93 Ext";
					break;
				}
				case "Codabar" : // Codabar
				{
					lblNotes1.Text="Codabar - Allowable characters - digits 0-9, six symbols including: minus (-), plus (+), period (.), dollar sign ($), slash (/), and colon (:), and the following start/stop characters A, B, C and D";
					lblNotes2.Text="Please note you can set the start/stop characters by setting the property StartStopPair. If you want to assign start/stop characters using Code Text then make the property StartStopPair = None and include start/stop characters in your Code Text.";          
					tbxCodeText.Text="12345-67890";
					break;
				}
				case "Code11" : // Code 11
				{
					lblNotes1.Text="Code 11 - Allowable characters - digits 0-9, the dash symbol (-)";
					lblNotes2.Text="Normally, if the length of the message to encoded is less than 10 characters only one checksum ('C') is used, whereas both 'C' and 'K' are used if the message is 10 characters or longer. You can select type of Check sum used for barcode by setting the property CheckSum. If you select Code11CheckSum.UseOnly_C only checksum ('C') is used. If you select both Code11CheckSum.UseBoth_CandK then  checksum 'C' is used  and  checksum 'K' is used if the message is 10 characters or longer.";          
					tbxCodeText.Text="12345-123456";
					break;
				}
				case "MSI" : // MSI
				{
					lblNotes1.Text="MSI - Allowable characters - digits 0-9";
					tbxCodeText.Text="12345647";
					break;
				}
				case "PostNet" : // Post Net
				{
					// The sample has 9 digits, one of the three lengths the note allows.
					lblNotes1.Text="PostNet - Allowable characters - Digits 0-9; You must have 5, 9, 11 digits.";
					tbxCodeText.Text="123456789";
					break;
				}
			}
		}

		/// <summary>
		/// Puts every option back to index 0 (Angle0, Center, True, Center, TopAndBottom, None) and
		/// empties the caption and supplement text. The code text is left alone, because
		/// OnBarcodeTypeChanged has just set the sample.
		/// </summary>
		private void ResetValue()
		{
			// Caption and supplement text are emptied so that text entered for the previous type,
			// such as a 5-digit supplement, is not sent to the control along with the new type.
			tbxCaptionText.Text="";
			tbxUPCSupplementText.Text="";

			listOrientation.SelectedIndex=0;
			listCodeTextAlignment.SelectedIndex=0;
			listCodeTextVisible.SelectedIndex=0;
			listCaptionAlignment.SelectedIndex=0;
			listCaptionType.SelectedIndex=0;
			listUPCSupplement.SelectedIndex=0;
		}

		/// <summary>
		/// Shows or hides the two error labels based on the control's validation. It reads the
		/// control's UPCSupplement, so UpdateBarcode must run first; otherwise the check uses the
		/// previous setting.
		/// </summary>
		private void DisplayCodeError()
		{
			// check barcode
			if(barcodeWebControl1.IsValidData(tbxCodeText.Text)==false)
			{ 
				lblCodeTextError.Visible=true;
			}
			else
			{ 
				lblCodeTextError.Visible=false;
			}

			// check supplement
			
			solroRio.BarcodeWriter.BarCodeType barCodeType=(solroRio.BarcodeWriter.BarCodeType)Enum.Parse(typeof(solroRio.BarcodeWriter.BarCodeType),listBarcodeType.SelectedItem.Text,true);  
			// Only EAN8, EAN13, UPCA and UPCE take a supplement. For every other type, and when
			// the supplement is None, the supplement error is hidden even if supplement text was
			// typed.
			if(barCodeType==solroRio.BarcodeWriter.BarCodeType.EAN8 || barCodeType==solroRio.BarcodeWriter.BarCodeType.EAN13 || barCodeType==solroRio.BarcodeWriter.BarCodeType.UPCA || barCodeType==solroRio.BarcodeWriter.BarCodeType.UPCE)
			{ 
				if(barcodeWebControl1.UPCSupplement!=solroRio.BarcodeWriter.UPCSupplement.None)
				{
					// Validates the textbox contents directly rather than the control's
					// UPCSupplementText; after UpdateBarcode, the two hold the same text.
					if(barcodeWebControl1.IsValidSupplement(tbxUPCSupplementText.Text)==false)
					{ 
						lblSuppTextError.Visible=true;
					}
					else
					{ 
						lblSuppTextError.Visible=false;
					}
				} 
				else
				{ 
					lblSuppTextError.Visible=false;
				}
			}
			else
			{ 
				lblSuppTextError.Visible=false;
			}
		}

		/// <summary>
		/// Copies every input onto the control, converting each drop-down text back to its enum or
		/// bool. Enum.Parse and Boolean.Parse throw if a list's text is not a valid name, which the
		/// items added in Page_Load avoid. No validation happens here, so invalid code text still
		/// reaches the control, and DisplayCodeError reports it afterwards.
		/// </summary>
		private void UpdateBarcode()
		{
			barcodeWebControl1.CodeText=tbxCodeText.Text;
			barcodeWebControl1.BarcodeType=(solroRio.BarcodeWriter.BarCodeType)Enum.Parse(typeof(solroRio.BarcodeWriter.BarCodeType),listBarcodeType.SelectedItem.Text,true);  
			barcodeWebControl1.CodeTextVisible=Boolean.Parse(listCodeTextVisible.SelectedItem.Text);
			barcodeWebControl1.CodeTextAlignment=(solroRio.BarcodeWriter.TextAlignment)Enum.Parse(typeof(solroRio.BarcodeWriter.TextAlignment),listCodeTextAlignment.SelectedItem.Text,true);  
			barcodeWebControl1.Orientation=(solroRio.BarcodeWriter.Orientation)Enum.Parse(typeof(solroRio.BarcodeWriter.Orientation),listOrientation.SelectedItem.Text,true);  
			barcodeWebControl1.UPCSupplement=(solroRio.BarcodeWriter.UPCSupplement)Enum.Parse(typeof(solroRio.BarcodeWriter.UPCSupplement),listUPCSupplement.SelectedItem.Text,true);  
			barcodeWebControl1.UPCSupplementText=tbxUPCSupplementText.Text;
			barcodeWebControl1.CaptionText=tbxCaptionText.Text; 
			barcodeWebControl1.CaptionAlignment=(solroRio.BarcodeWriter.TextAlignment)Enum.Parse(typeof(solroRio.BarcodeWriter.TextAlignment),listCaptionAlignment.SelectedItem.Text,true);
			barcodeWebControl1.CaptionType=(solroRio.BarcodeWriter.CaptionType)Enum.Parse(typeof(solroRio.BarcodeWriter.CaptionType),listCaptionType.SelectedItem.Text,true); 
		}

		private void cbGenerate_Click(object sender, System.EventArgs e) {
			// Postbacks skip Page_Load's work, so this is where typed text and option changes
			// reach the control. Validation follows so that the error labels match what was just
			// copied.
			UpdateBarcode();
			DisplayCodeError();
		}
	}
}
