using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Text;
using System.Web;

using solroRio.BarcodeWriter;

namespace solroRio.BarcodeWriter.Web 
{
	/// <summary>A barcode can displayed on a HTML page with the BarcodeWebControl. </summary>
	/// <remarks>
	/// <para>By using the web control, you can add a barcode to your html page by copying the control from the toolbox. </para>
	/// </remarks>
	[ToolboxData("<{0}:BarcodeWebControl width=100 height=24 runat=server></{0}:BarcodeWebControl>")]
	[System.ComponentModel.Designer(typeof(BarcodeWebControlDesigner))]
	public class BarcodeWebControl : System.Web.UI.WebControls.WebControl
	{
		/// <summary>Creates a new instance of BarcodeWebControl.</summary>
		public BarcodeWebControl() 
		{
		}

		/// <summary>
		/// All settings live in plain fields, not in ViewState. A value set from code lasts only
		/// for the current request, while values from the page markup are applied again on every
		/// request.
		/// </summary>
		private BarCodeType m_BarCodeType = BarCodeType.Code39;
		private string m_CodeText = "Code 39";
		private System.Drawing.Imaging.ImageFormat m_ImageFormat = System.Drawing.Imaging.ImageFormat.Bmp;

		#region Bar code Properties

		private bool m_CodeTextVisible = false;
		private float m_CodeTextSpace = 0.3f;
		private bool m_CodeTextAsSymbol = false;
		private System.Drawing.Font m_CodeTextFont = BarcodeGraphics.GetDefaultFont();
		private TextAlignment m_CodeTextAlignment = TextAlignment.Center;
		private string m_CaptionText = string.Empty;
		private float m_CaptionSpace = 0.3f;
		private TextAlignment m_CaptionAlignment = TextAlignment.Center;
		private CaptionType m_CaptionType = CaptionType.None;
		private System.Drawing.Font m_CaptionFont = BarcodeGraphics.GetDefaultFont();
		private float m_TopMargin = 4f;
		private float m_LeftMargin = 4f;
		private float m_BottomMargin = 4f;
		private float m_RightMargin = 4f;
		private System.Drawing.Color m_BackColor = System.Drawing.Color.White;
		private System.Drawing.Color m_ForeColor = System.Drawing.Color.Black;
		private ImageQuality m_ImageQuality = ImageQuality.Default;
		private solroRio.BarcodeWriter.Orientation m_Orientation = solroRio.BarcodeWriter.Orientation.Angle0;
		private bool m_EnableCheckSum = true;

		/// <summary>
		/// These initial values have to match the DefaultValue attributes on the properties. The
		/// designer compares against those attributes to decide whether a value is written into the
		/// page markup. If one side changes without the other, a real default is dropped or a
		/// default is written out needlessly.
		/// </summary>
		private float m_BarHeight = 12.0f;
		private float m_Module = 0.3f;
		private System.Drawing.GraphicsUnit m_Unit = System.Drawing.GraphicsUnit.Millimeter;
		private float m_nWideNarrowRatio = 3.0f;
		private CodaBarStartStopPair m_StartStopPair = CodaBarStartStopPair.AA;
		private Code11CheckSum m_CheckSum = Code11CheckSum.UseBoth_CandK;
		private string m_FNC1Substitute = "#";
		private MSICheckSum m_MSICheckSumType = MSICheckSum.Modulo10;
		private UPCSupplement m_Supplement = UPCSupplement.None;
		private string m_UPCSupplementText = string.Empty;
		/// <summary>
		/// Sent on every request, even when UPCSupplement is None.
		/// </summary>
		private float m_SupplementLeftPad = 5;
		#endregion

		#region display properties

		/// <summary>Gets or sets the background color of the web control.</summary>
		/// <value>The default value of this property is Color.White, a System.Drawing.Color value.</value>
		[Category("Appearance"), System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "White")]
		public override System.Drawing.Color BackColor
		{
			// Stored in this control's own field and not in the base style. The colour reaches the
			// image only as a query-string value.
			get { return this.m_BackColor;}
			set { this.m_BackColor = value;}
		}

		/// <summary>Gets or sets the foreground color (typically the color of the text) of the web control.</summary>
		/// <value>The default value of this property is Color.Black, a System.Drawing.Color value.</value>
		[Category("Appearance"), System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Black")]
		public override System.Drawing.Color ForeColor
		{
			get { return this.m_ForeColor;}
			set { this.m_ForeColor = value;}
		}

		#endregion

		#region Barcode Properties

		/// <summary>Gets or sets the type of barcode that will be generated.</summary>
		/// <value>The default value is BarCodeType.Code39.</value>
		/// <seealso cref="solroRio.BarcodeWriter.BarCodeType" />
		[Category("General"),BarcodeDescription("BarCodeType")]
		public BarCodeType BarcodeType
		{
			get { return m_BarCodeType;}
			set { m_BarCodeType = value;}
		}

		/// <summary>Gets or sets the text that will be encoded to the barcode.</summary>
		/// <value>The default value is translated to the specific barcode type when the barcode is generated.</value>
		[Category("Bar"),BarcodeDescription("CodeText")]
		public string CodeText
		{
			// Null and empty are accepted. Either way, no data key is sent with the image request.
			get { return m_CodeText;}
			set { m_CodeText = value;}
		}

		/// <summary>Gets or sets the image format of the generated barcode.</summary>
		/// <value>The default value is ImageFormat.Bmp.</value>
		/// <seealso cref="System.Drawing.Imaging.ImageFormat" />
		[Category("General"),DefaultValue(typeof(ImageFormat), "Bmp"),BarcodeDescription("ImageFormat")]
		public ImageFormat ImageFormat
		{
			get { return this.m_ImageFormat;}
			set { this.m_ImageFormat = value;}
		}

		/// <summary>Gets or sets the graphics unit of the barcode image.</summary>
		/// <value>a System.Draw.GraphicsUnit value.</value>
		[Category("General"),DefaultValue(typeof(GraphicsUnit), "Millimeter"),BarcodeDescription("Unit")]
		public System.Drawing.GraphicsUnit Unit
		{
			get { return this.m_Unit;}
			set { this.m_Unit = value;}
		}

		/// <summary>Sets or gets the quality of the image. </summary>
		/// <value>The value of this property is an ImageQuality Enum.</value>
		[Category("General"),DefaultValue(typeof(ImageQuality), "Default"),BarcodeDescription("ImageQuality")]
		public ImageQuality ImageQuality
		{
			get { return this.m_ImageQuality;}
			set { this.m_ImageQuality = value;}
		}

		/// <summary>Set and gets the orientation of the generated barcode image.</summary>
		/// <value>The value of this property is an Orientation Enum.</value>
		[Category("General"),BarcodeDescription("Orientation"),DefaultValue(typeof(solroRio.BarcodeWriter.Orientation), "Angle0")]
		public solroRio.BarcodeWriter.Orientation Orientation
		{
			get { return m_Orientation;}
			set { m_Orientation = value;}
		}

		/// <summary>Gets or sets the height of the bars on the barcode.</summary>
		/// <remarks>This is a property of the barcodes background.</remarks>
		/// <value>The default value is a float value of 12</value>
		[Category("Bar"),DefaultValue(typeof(float), "12"),BarcodeDescription("BarHeight")]
		public float BarHeight
		{
			get { return this.m_BarHeight;}
			set { this.m_BarHeight = value;}
		}

		/// <summary>Sets or gets the width of the module</summary>
		/// <remarks>This is a property of the barcode's background.</remarks>
		/// <value>The default value is a float value of 0.3</value>
		[Category("Bar"),DefaultValue(typeof(float), "0.3"),BarcodeDescription("Module")]
		public float Module
		{
			get { return this.m_Module;}
			set { this.m_Module = value;}
		}

		/// <summary>Gets or sets the "wide to narrow" ratio of thin and fat bars in some barcodes (Codabar, EAN-128, etc)</summary>
		/// <remarks>This is a property of some barcodes background.</remarks>
		/// <value>The default value is a float value of 3</value>
		[Category("Bar"),DefaultValue(typeof(float), "3"),BarcodeDescription("WideNarrowRatio")]
		public float WideNarrowRatio
		{
			get{return this.m_nWideNarrowRatio;}
			set{this.m_nWideNarrowRatio = value;}
		}

		/// <summary>Gets or sets a value that determines whether the barcode is printed with the check sum (when available).</summary>
		/// <remarks>This is a property of the barcode's background.</remarks>
		/// <value>The default value is true.</value>
		[Category("Bar"),DefaultValue(true),BarcodeDescription("EnableCheckSum")]
		public virtual bool EnableCheckSum
		{
			get{return this.m_EnableCheckSum;}
			set{this.m_EnableCheckSum = value;}
		}

		//Code 11
		/// <summary>Gets or sets whether how the barcodes checksum is calculated.</summary>
		/// <remarks>This is a property of the barcodes background.</remarks>
		/// <value>The default value is Code11CheckSum.UseBoth_CandK.</value>
		/// <seealso cref="solroRio.BarcodeWriter.Code11CheckSum" />
		[Category("Bar"),DefaultValue(typeof(Code11CheckSum), "UseBoth_CandK"),BarcodeDescription("Code11CheckSum")]
		public Code11CheckSum Code11CheckSumType
		{
			get { return this.m_CheckSum;}
			set { this.m_CheckSum = value;}
		}
		
		//EAN128
		/// <summary>Gets or sets what character represents the FNC1 character in the barocode data.</summary>
		/// <remarks>This is a property of the barcodes background.</remarks>
		/// <value>The default value is the hash character.</value>
		[Category("Bar"),DefaultValue(typeof(string), "#"),BarcodeDescription("FNC1Substitute")]
		public string FNC1Substitute
		{
			get{return this.m_FNC1Substitute;}
			set{this.m_FNC1Substitute = value;}
		}
		
		//MSI
		/// <summary>Gets or sets how the barcodes checksum is calculated.</summary>
		/// <remarks>This is a property of the barcodes background.</remarks>
		/// <value>The default value is MSICheckSum.Modulo10.</value>
		/// <seealso cref="solroRio.BarcodeWriter.MSICheckSum" />
		[Category("Bar"),DefaultValue(typeof(MSICheckSum), "Modulo10"),BarcodeDescription("MSICheckSum")]
		public MSICheckSum MSICheckSumType
		{
			get { return this.m_MSICheckSumType;}
			set { this.m_MSICheckSumType = value;}
		}
		
		//UPC
		/// <summary>Sets and gets how the barcode's data interprets as UPC Supplemental bars. </summary>
		/// <remarks>This is a property of the barcodes background.</remarks>
		/// <value>The value of this property is an UPCSupplement Enum.</value>
		/// <seealso cref="solroRio.BarcodeWriter.UPCSupplement" />
		[Category("UPCSupplement"),DefaultValue(typeof(UPCSupplement), "None"),BarcodeDescription("UPCSupplement")]
		public UPCSupplement UPCSupplement
		{
			get { return this.m_Supplement;}
			set { this.m_Supplement = value;}
		}
		
		/// <summary>Gets or sets the text to be displayed in place of the barcode's supplement data.</summary>
		/// <remarks>This is a property of the barcodes background.</remarks>
		/// <value>The default value is string.Empty</value>
		/// <seealso cref="solroRio.BarcodeWriter.UPCSupplement" />
		[Category("UPCSupplement"),BarcodeDescription("UPCSupplementText")]
		public string UPCSupplementText
		{
			get { return this.m_UPCSupplementText;}
			set { this.m_UPCSupplementText = value;}
		}
		
		/// <summary>Gets or sets the the width of the space between the barcode's data and the barcode's supplement data.</summary>
		/// <remarks>This is a property of the barcodes background.</remarks>
		/// <value>The default value is a float value of 5</value>
		[Category("UPCSupplement"),DefaultValue(typeof(float), "5"),BarcodeDescription("SupplementLeftPad")]
		public float SupplementLeftPad
		{
			get { return this.m_SupplementLeftPad;}
			set { this.m_SupplementLeftPad = value;}
		}
		
		//CodaBar
		/// <summary>Gets or sets the which Start Stop pair of characters will be used at the beginning and the end of the barcode data.</summary>
		/// <remarks>This is a property of the barcodes background.</remarks>
		/// <value>The default value is the CodaBarStartStopPair.AA</value>
		/// <seealso cref="solroRio.BarcodeWriter.CodaBarStartStopPair" />
		[Category("Bar"),DefaultValue(typeof(CodaBarStartStopPair), "AA"),NotifyParentProperty(true),BarcodeDescription("CodaBarStartStopPair")]
		public CodaBarStartStopPair StartStopPair
		{
			get{return this.m_StartStopPair;}
			set{this.m_StartStopPair = value;}
		}
		
		#endregion

		#region code text properties

		/// <summary>Gets or sets whether to display the barcode data below the barcode</summary>
		/// <remarks>
		/// <para>This is a property of the barcode's code text.</para>
		/// </remarks>
		/// <value> true if code text is visible, otherwise false. </value>
		[Category("CodeText"),DefaultValue(false),BarcodeDescription("CodeTextVisible")]
		public bool CodeTextVisible
		{
			get { return this.m_CodeTextVisible;}
			set { this.m_CodeTextVisible = value;}
		}
		
		/// <summary>Gets or sets the space between the barcode and the display text</summary>
		/// <remarks>
		/// <para>This is a property of the barcode's code text.</para>
		/// </remarks>
		/// <value>The default value is a float of 0.3.</value>
		[Category("CodeText"),DefaultValue(typeof(float), "0.3"),BarcodeDescription("CodeTextSpace")]
		public float CodeTextSpace
		{
			get { return this.m_CodeTextSpace;}
			set { this.m_CodeTextSpace = value;}
		}
		
		/// <exclude />
		/// <remarks>
		/// <para>This is a property of the barcode's code text.</para>
		/// </remarks>
		[Category("CodeText"),DefaultValue(false),BarcodeDescription("CodeTextAsSymbol")]
		public bool CodeTextAsSymbol
		{
			get { return this.m_CodeTextAsSymbol;}
			set { this.m_CodeTextAsSymbol = value;}
		}
		
		/// <summary>Gets or sets the font of the barcode's code text.</summary>
		/// <remarks>
		/// <para>This is a property of the barcode's code text.</para>
		/// </remarks>
		/// <value>The default value is generic Courier New 3mm by the barcodes background.</value>
		[Category("CodeText"),BarcodeDescription("CodeTextFont")]
		public System.Drawing.Font CodeTextFont
		{
			get { return this.m_CodeTextFont;}
			set { this.m_CodeTextFont = value;
				
			}
		}

		/// <summary>Gets or sets the alignment of the code text in the barcode.</summary>
		/// <remarks>
		/// <para>This is a property of the barcode's code text.</para>
		/// </remarks>
		/// <value>The default value is a TextAlignment.Center</value>
		/// <seealso cref="solroRio.BarcodeWriter.TextAlignment" />
		[Category("CodeText"),DefaultValue(typeof(TextAlignment), "Center"),BarcodeDescription("CodeTextAlignment")]
		public TextAlignment CodeTextAlignment
		{
			get { return this.m_CodeTextAlignment;}
			set { this.m_CodeTextAlignment = value;}
		}

		#endregion

		#region caption properties
		
		/// <summary>Gets or sets the text for the barcode's caption.</summary>
		/// <remarks>
		/// <para>This is a property of the barcode's caption.</para>
		/// </remarks>
		/// <value>
		/// <para>The default value is string.Empty.</para> 
		///</value>
		[Category("Caption"),BarcodeDescription("CaptionText")]
		public string CaptionText
		{
			get { return this.m_CaptionText;}
			set { this.m_CaptionText = value;}
		}

		/// <summary>Gets or sets the space form barcode to the caption.</summary>
		/// <remarks>
		/// <para>This is a property of the barcode's caption.</para>
		/// </remarks>
		/// <value>The default value is a float value of 0.3.</value>

		[Category("Caption"),DefaultValue(typeof(float), "0.3"),BarcodeDescription("CaptionSpace")]
		public float CaptionSpace
		{
			get { return this.m_CaptionSpace;}
			set { this.m_CaptionSpace = value;}
		}

		/// <summary>Gets or sets the position fo the caption.</summary>
		/// <remarks>
		/// <para>This is a property of the barcode's caption.</para>
		/// </remarks>
		/// <value>The default value is a TextAlignment.Center</value>
		/// <seealso cref="solroRio.BarcodeWriter.TextAlignment" />
		[Category("Caption"),DefaultValue(typeof(TextAlignment), "Center"),BarcodeDescription("CaptionAlignment")]
		public TextAlignment CaptionAlignment
		{
			get { return this.m_CaptionAlignment;}
			set { this.m_CaptionAlignment = value;}
		}

		/// <summary>Gets or sets the type of caption on the barcode.</summary>
		/// <remarks>
		/// <para>This is a property of the barcode's caption.</para>
		/// </remarks>
		/// <value>
		/// <para>The default value is a CaptionType.None.</para>
		/// <seealso cref="solroRio.BarcodeWriter.CaptionType" />
		/// </value>
		[Category("Caption"),DefaultValue(typeof(CaptionType), "None"),BarcodeDescription("CaptionType")]
		public CaptionType CaptionType
		{
			get { return this.m_CaptionType;}
			set { this.m_CaptionType = value;}
		}

		/// <summary>Gets or sets the font of the barcode's caption.</summary>
		/// <remarks>
		/// <para>This is a property of the barcode's caption.</para>
		/// </remarks>
		/// <value>The default value is generic Courier New 3mm.</value>
		[Category("Caption"),DefaultValue(typeof(System.Drawing.Font),"Courier New, 3mm"),BarcodeDescription("CaptionFont")]
		public System.Drawing.Font CaptionFont
		{
			get { return this.m_CaptionFont;}
			set
			{
				this.m_CaptionFont = value;
			}
		}

		#endregion

		#region margin properties
		
		/// <summary>Gets or sets the height of the padding above the top of the barcode. </summary>
		/// <remarks>
		/// <para>This is a property of the barcode's marign.</para>
		/// </remarks>
		/// <value>The default value is a float value of 4</value>
		[Category("Margin"),DefaultValue(typeof(float), "4"),BarcodeDescription("TopMargin")]
		public float TopMargin
		{
			get { return this.m_TopMargin;}
			set { this.m_TopMargin = value;}
		}
		
		/// <summary>Gets or sets the width of the left padding of the barcode.</summary>
		/// <remarks>
		/// <para>This is a property of the barcode's marign.</para>
		/// </remarks>
		/// <value>The default value is a float value of 4</value>
		[Category("Margin"),DefaultValue(typeof(float), "4"),BarcodeDescription("LeftMargin")]
		public float LeftMargin
		{
			get { return this.m_LeftMargin;}
			set { this.m_LeftMargin = value;}
		}
		
		/// <summary>Gets or sets the height of the padding below the bottom of the barcode.</summary>
		/// <remarks>
		/// <para>This is a property of the barcode's marign.</para>
		/// </remarks>
		/// <value>The default value is a float value of 4</value>
		[Category("Margin"),DefaultValue(typeof(float), "4"),BarcodeDescription("BottomMargin")]
		public float BottomMargin
		{
			get { return this.m_BottomMargin;}
			set { this.m_BottomMargin = value;}
		}
		
		/// <summary>Gets or sets the width of the right padding of the barcode.</summary>
		/// <remarks>
		/// <para>This is a property of the barcode's marign.</para>
		/// </remarks>
		/// <value>The default value is a float value of 4</value>
		[Category("Margin"),DefaultValue(typeof(float), "4"),BarcodeDescription("RightMargin")]
		public float RightMargin
		{
			get { return this.m_RightMargin;}
			set { this.m_RightMargin = value;}
		}

		#endregion

		/// <summary>
		/// Hidden from the property grid and from IntelliSense. Render writes only the img tag, so
		/// this setting has no effect on the output. The same holds for the other hidden overrides
		/// below.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override System.Web.UI.WebControls.BorderStyle BorderStyle
		{
			get{return base.BorderStyle;}
			set{base.BorderStyle = value;}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override string AccessKey
		{
			get{return base.AccessKey;}
			set{base.AccessKey = value;}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override string CssClass
		{
			get{return base.CssClass;}
			set{base.CssClass = value;}
		}

		/// <summary>
		/// Hiding this does not change how the barcode settings are kept, since they are plain
		/// fields and never in ViewState.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override bool EnableViewState
		{
			get{return base.EnableViewState;}
			set{base.EnableViewState = value;}
		}


		/// <summary>
		/// The toolbox markup still sets width and height, and the values land here, but Render
		/// does not write them. The image size comes from the barcode settings in the query string.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Unit Height
		{
			get{return base.Height;}
			set{ base.Height = value;}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToolTip
		{
			get{ return base.ToolTip;}
			set{base.ToolTip = value;}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override Unit Width
		{
			get{return base.Width;}
			set{ base.Width = value;}
		}

		/// <summary>Determines whether data is valid for the selected UPC supplement (and Enabled by the control)</summary>
		/// <param name="data">The string to parse.</param>
		/// <returns>True if no parsing errors were encountered, or the selected UPCVersion is UPCSupplement.None</returns>
		/// <seealso cref="solroRio.BarcodeWriter.UPCSupplement" />
		public bool IsValidSupplement(string data)
		{
			// The result depends on the current UPCSupplement setting, so set that property before
			// validating supplement data.
			return EAN13Graphics.IsValidSupplement(this.m_Supplement,data);
		}

		/// <summary>Determines whether data is valid for the selected bar code type.</summary>
		/// <param name="data">The string to parse.</param>
		/// <returns>True if no parsing errors were encountered.</returns>
		/// <seealso cref="solroRio.BarcodeWriter.BarCodeType" />
		public bool IsValidData(string data)
		{
			// Picks a graphics object for the current barcode type only to check the data. A new
			// one is created on every call, and it is not used for drawing.
			BarcodeGraphics bc = null;
			
			if (m_BarCodeType == BarCodeType.Codabar)
			{
				bc = new CodaBarGraphics();
			}
			else if (m_BarCodeType == BarCodeType.Code11)
			{
				bc = new Code11Graphics();
			}
			else if (m_BarCodeType == BarCodeType.Code128)
			{
				bc = new Code128Graphics();
			}
			else if (m_BarCodeType == BarCodeType.Code39)
			{
				bc = new Code39Graphics();
			}
			else if (m_BarCodeType == BarCodeType.Code39Extended)
			{
				bc = new Code39ExtendedGraphics();
			}
			else if (m_BarCodeType == BarCodeType.Code93)
			{
				bc = new Code93Graphics();
			}
			else if (m_BarCodeType == BarCodeType.Code93Extended)
			{
				bc = new Code93ExtendedGraphics();
			}
			else if (m_BarCodeType == BarCodeType.EAN128)
			{
				bc = new EAN128Graphics();
			}
			else if (m_BarCodeType == BarCodeType.EAN13)
			{
				bc  = new EAN13Graphics();
			}
			else if (m_BarCodeType == BarCodeType.EAN8)
			{
				bc = new EAN8Graphics();
			}
			else if (m_BarCodeType == BarCodeType.Industrial2of5)
			{
				bc = new Industrial2of5Graphics();
			}
			else if (m_BarCodeType == BarCodeType.Interleaved2of5)
			{
				bc = new Interleaved2of5Graphics();
			}
			else if (m_BarCodeType == BarCodeType.Matrix2of5)
			{
				bc = new Matrix2of5Graphics();
			}
			else if (m_BarCodeType == BarCodeType.MSI)
			{
				bc = new MSIGraphics();
			}
			else if (m_BarCodeType == BarCodeType.PostNet)
			{
				bc = new PostNetGraphics();
			}
			else if (m_BarCodeType == BarCodeType.UPCA)
			{
				bc = new UPCAGraphics();
			}
			else if (m_BarCodeType == BarCodeType.UPCE)
			{
				bc = new UPCEGraphics();
			}

			// A barcode type with no branch above leaves bc null, so its data is always rejected
			// instead of throwing. A new BarCodeType member needs its own branch here.
			return bc != null && bc.IsValidData(data);
		}

		/// <exclude />
		protected override void Render(HtmlTextWriter output)
		{
			// The URL is relative, so the browser resolves it against the directory of the page
			// that holds the control. Nothing else of the base WebControl is written: no id,
			// style, size or CSS class reaches the page, only this single img tag.
			string str = "<img src=\"bcwCacheData.axd?";
			str += HttpUtility.HtmlAttributeEncode(this.CreateParamString());
			str += "\" >";
			output.Write(str);
		}

		/// <summary>
		/// Builds the query string for the image request as key=value pairs. The first pair has no
		/// leading separator and every later pair starts with '&amp;', so the type pair must stay
		/// first or the string would begin with '&amp;'. Every setting goes into the string,
		/// including those that only matter to one barcode type.
		/// </summary>
		private string CreateParamString()
		{
			FontConverter FontToStringConverter = new FontConverter();
			ColorConverter ColorToStringConverter = new ColorConverter();
			StringBuilder paramStr = new StringBuilder();
			char cQuery = '&';

			// Always written and always first, so every later Append can start with cQuery.
			paramStr.Append(CacheDataHandler.TypeKey + '=' + BarcodeType.ToString());

			// Null or empty text is left out altogether, so the request then carries no data key.
			// Text values go through CacheDataHandler.EncodeText, while numbers, booleans and enum
			// names are appended as they are.
			if (m_CodeText != null && m_CodeText.Length > 0)
				paramStr.Append(cQuery + CacheDataHandler.DataKey + '=' + CacheDataHandler.EncodeText(m_CodeText));

			// bool.ToString() gives "True" or "False".
			paramStr.Append(cQuery + CacheDataHandler.CodeTextVisibleKey + '=' + m_CodeTextVisible.ToString());
			// float.ToString() uses the current thread culture. Under a culture with a comma
			// decimal separator, 0.3 is written as "0,3", so whoever reads these values has to
			// parse them with the same culture. The same rule applies to every margin, space,
			// height, module, ratio and pad value below.
			paramStr.Append(cQuery + CacheDataHandler.CodeTextSpaceKey + '=' + m_CodeTextSpace.ToString());
			paramStr.Append(cQuery + CacheDataHandler.CodeTextAsSymbolKey + '=' + m_CodeTextAsSymbol.ToString());
			// Skipped when no font is set. The font travels as the string FontConverter makes of
			// it, not through EncodeText.
			if (m_CodeTextFont != null)
				paramStr.Append(cQuery + CacheDataHandler.CodeTextFontKey + '=' + FontToStringConverter.ConvertToString(m_CodeTextFont));
			// Enum values travel as their member names, so renaming a member of TextAlignment,
			// CaptionType, Orientation or the other enums changes the text sent in the request.
			paramStr.Append(cQuery + CacheDataHandler.CodeTextAlignmentKey + '=' + m_CodeTextAlignment.ToString());

			if (m_CaptionText != null && m_CaptionText.Length > 0)
				paramStr.Append(cQuery + CacheDataHandler.CaptionTextKey + '=' + CacheDataHandler.EncodeText(m_CaptionText));

			paramStr.Append(cQuery + CacheDataHandler.CaptionSpaceKey + '=' + m_CaptionSpace.ToString());
			paramStr.Append(cQuery + CacheDataHandler.CaptionAlignmentKey + '=' + m_CaptionAlignment.ToString());
			paramStr.Append(cQuery + CacheDataHandler.CaptionTypeKey + '=' + m_CaptionType.ToString());
			if (m_CaptionFont != null)
				paramStr.Append(cQuery + CacheDataHandler.CaptionFontKey + '=' + FontToStringConverter.ConvertToString(m_CaptionFont));

			paramStr.Append(cQuery + CacheDataHandler.TopMarginKey + '=' + m_TopMargin.ToString());
			paramStr.Append(cQuery + CacheDataHandler.BottomMarginKey + '=' + m_BottomMargin.ToString());
			paramStr.Append(cQuery + CacheDataHandler.LeftMarginKey + '=' + m_LeftMargin.ToString());
			paramStr.Append(cQuery + CacheDataHandler.RightMarginKey + '=' + m_RightMargin.ToString());
			// Colours are always written, as the string ColorConverter makes of them.
			paramStr.Append(cQuery + CacheDataHandler.BackColorKey + '=' + ColorToStringConverter.ConvertToString(m_BackColor));
			paramStr.Append(cQuery + CacheDataHandler.ForeColorKey + '=' + ColorToStringConverter.ConvertToString(m_ForeColor));

			paramStr.Append(cQuery + CacheDataHandler.ImageQualityKey + '=' + m_ImageQuality.ToString());

			paramStr.Append(cQuery + CacheDataHandler.OrientationKey + '=' + m_Orientation.ToString());
			paramStr.Append(cQuery + CacheDataHandler.EnableCheckSumKey + '=' + m_EnableCheckSum.ToString());
			paramStr.Append(cQuery + CacheDataHandler.BarHeightKey + '=' + m_BarHeight.ToString());
			paramStr.Append(cQuery + CacheDataHandler.ModuleKey + '=' + m_Module.ToString());
			paramStr.Append(cQuery + CacheDataHandler.UnitKey + '=' + m_Unit.ToString());
			paramStr.Append(cQuery + CacheDataHandler.WideNarrowRatioKey + '=' + m_nWideNarrowRatio.ToString());

			// The Codabar pair, the Code 11 check sum and the MSI check sum are sent whatever the
			// barcode type is.
			paramStr.Append(cQuery + CacheDataHandler.StartStopPairKey + '=' + m_StartStopPair.ToString());

			// The Code 11 setting goes under CheckSumKey and the MSI setting under
			// CheckSumTypeKey. These two keys must stay distinct, or one value would overwrite the
			// other.
			paramStr.Append(cQuery + CacheDataHandler.CheckSumKey + '=' + m_CheckSum.ToString());

			// Same rule as the other text values: null or empty is omitted, anything else is
			// encoded.
			if (m_FNC1Substitute != null && m_FNC1Substitute.Length > 0)
				paramStr.Append(cQuery + CacheDataHandler.FNC1SubstituteKey + '=' + CacheDataHandler.EncodeText(m_FNC1Substitute));

			paramStr.Append(cQuery + CacheDataHandler.CheckSumTypeKey + '=' + m_MSICheckSumType.ToString());

			paramStr.Append(cQuery + CacheDataHandler.UPCSupplementKey + '=' + m_Supplement.ToString());

			if (m_UPCSupplementText != null && m_UPCSupplementText.Length > 0)
				paramStr.Append(cQuery + CacheDataHandler.UPCSupplementTextKey + '=' + CacheDataHandler.EncodeText(m_UPCSupplementText));

			paramStr.Append(cQuery + CacheDataHandler.SupplementLeftPadKey + '=' + m_SupplementLeftPad.ToString());
			// For the built-in formats ImageFormat.ToString() gives the format name, for example
			// "Bmp" for the default.
			paramStr.Append(cQuery + CacheDataHandler.FormatKey + '=' + m_ImageFormat.ToString());

			return paramStr.ToString();

		}
	}
}
