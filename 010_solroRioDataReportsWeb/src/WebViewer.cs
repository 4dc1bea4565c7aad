/*
 * Renders an ASP.NET server control that shows a generated report in an iframe below an HTML
 * toolbar. It carries the report's cache token, page number and page count across postbacks in
 * hidden inputs. OnInit captures the client ID, and LoadPostData restores the token and page state
 * from the posted form. OnPreRender then generates the report or finds it in the application-wide
 * ReportSource, and registers a script include and a startup call. Render writes any script that
 * could not be registered, then the hidden inputs, toolbar, frame and busy indicator. A type
 * converter in the second namespace walks the Visual Studio code model to list project classes
 * derived from the report base type.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;

namespace solroRio.DataReports.Web
{

	/// <summary>
	/// Server control with designer and CodeDom serializer hooks. INamingContainer scopes child
	/// IDs. IPostBackDataHandler lets LoadPostData read the hidden inputs. IPostBackEventHandler
	/// routes toolbar postbacks to the PostBack event.
	/// </summary>
	[Designer(typeof(Design.WebViewerDesigner))]
	[ToolboxData("<{0}:WebViewer width=345 height=46 runat=server></{0}:WebViewer>")]
	[DesignerSerializer(typeof(Design.WebViewerCodeDomSerializer), typeof(CodeDomSerializer))]
	public class WebViewer : WebControl, INamingContainer, IPostBackDataHandler, IPostBackEventHandler
	{
		#region Static Strings ***********************************************

		/// <summary>
		/// HTML and script fragments that the code refers to only by position as strings[n], with
		/// the index shown in each trailing comment. Inserting or removing an entry shifts every
		/// later index and corrupts the markup. Entries with {0}-style placeholders go through
		/// String.Format; the rest are concatenated as they stand.
		/// </summary>
		static string[] strings = new string[]
		{	
			"\r\n<script id=\"drScript_5920140812\" type=\"text/javascript\" src=\"{0}?dr_ver={1}\"></script>\r\n", // 0
			"<div style=\"height: {0}; width: {1};\" class=\"drWebViewer\">", // 1
			"a12('{0}','{1}','{2}','{3}');", // 2
			"\" title=\"", // 3
			"\" value=\"\" {0}/></span>", // 4
			"\" class=\"", // 5
			"\" name=\"", // 6
			"<select name=\"{0}\" id=\"{0}\" class=\"drSave_Option\"><option value=\"PDF\" selected=\"selected\">PDF</option><option value=\"HTML\">HTML</option><option value=\"MHT\">MHT</option>{1}{2}</select>", // 7
			" OnMouseOver=\"a13(this)\" OnMouseOut=\"a14(this)\" ", // 8
			"<input id=\"{0}_ReportToken\" name=\"{0}_ReportToken\" type=\"hidden\" value=\"{1}\"/>", // 9
			"<span title=\"", // 10
			"\" type=\"text\" class=\"drPageOfPages_Input\" title=\"", // 11
			"\"><span class=\"drFind_Label\">", // 12
			",this,event", // 13
			"a2('{0}','{1}');", // 14
			"\" type=\"text\" class=\"drFind_Input\" title=\"", // 15
			"\" unselectable='on' />", // 16
			"{0}?dr_Tool={1}", // 17
			"\" alt=\"\" src=\"", // 18
			"<input id=\"{0}_PageCount\" name=\"{0}_PageCount\" type=\"hidden\" value=\"{1}\"/>", // 19
			"<input id=\"{0}_PageNo\" name=\"{0}_PageNo\" type=\"hidden\" value=\"{1}\"/>", // 20
			"drScript", // 21
			"<img alt=\"\" src=\"", // 22
			"<script type=\"text/javascript\" src=\"{0}?dr_Tool={1}&dr_ver={2}\"></script>\r\n", // 23
			"\" value=\"{0}\" {1}/></span><span class=\"drPageOfPages_Label\"> of {2}</span>", // 24
			"</div>", // 25
			"\"><span class=\"drPageOfPages_Label\">", // 26
			"<div id=\"{0}\" name=\"{0}\" style=\"width: 100px; height:30px; position: relative; top: -{1}px; left: {2}px; display:none; background-color: #ffffff\">", // 27
			"=\"rteDoEvents('", // 28
			"<iframe id=\"{0}\" name=\"{0}\" class=\"drPageFrame\" style=\"height: {1}px;\" frameborder=\"0\" scrolling=\"yes\"></iframe>", // 29
			"<div class=\"drToolbar\" style=\"width: 100%; height: ", // 30
			"<iframe id=\"{0}\" src=\"\" frameborder=\"0\" style=\"display: none; width: 1px; height: 1px\"></iframe>", // 31
			"</span><input id=\"", // 32
			"<img id=\"", // 33
			"\" width=\"", // 34
			"scripts/script.js", // 35
			"rteDisabled='0' />", // 36
			"<table style=\"width:100%; height:100%;\"><tr valign=\"middle\"><td class=\"drLoading\">{0}</td><td><img src=\"{1}\"/></td></tr></table>", // 37
			"drStartup", // 38
			"\" height=\"" // 39
		};

		#endregion

		bool autoSize;
		solroRio.DataReports.jaldeRel report;
		string reportToken;
		TimeSpan slidingExpirationInterval;
		TimeSpan maximumProcessingTime;
		int pageNo;
		int pageCount;
		/// <summary>
		/// Set only by the PageNo setter: it equals the new page number when trackPageCount is
		/// false, and the current pageCount otherwise.
		/// </summary>
		int pageCountPNLastPostback;
		bool trackPageCount;
		HtmlCharacterSet characterSet;
		string _clientID;
		ToolBarList _toolBars;
		ToolBarContainer _toolBarService;
		/// <summary>
		/// True when SetToolBarManager finds a ScriptManager on the page. It switches every script
		/// registration helper to the ScriptManager methods and makes OnPreRender skip
		/// RegisterRequiresPostBack.
		/// </summary>
		bool ReportApply;
		Dictionary<string, string> localizationStrings;
		Printer _printer;
		bool useClientDirectoryOverride;
		/// <summary>
		/// Message from a failed report run or ReportSource lookup. When it is non-empty,
		/// OnPreRender registers the error call instead of the viewer start call.
		/// </summary>
		string generalError;

		/// <summary>
		/// Script text that OnPreRender could not confirm as registered. Render writes whatever is
		/// left here inline, and confirmed registration empties it so the script is not emitted
		/// twice.
		/// </summary>
		string wConnectionScriptInclude = string.Empty;
		string wConnectionScriptStartup = string.Empty;  
		#region Constructor 

		/// <summary>
		/// Defaults are auto size on, a 20 minute sliding cache expiration, a 10 second run limit,
		/// no page-count tracking and no report. The ShouldSerialize methods compare against these
		/// same values, so changing a default here needs the matching change there.
		/// </summary>
		public WebViewer()
		{

			autoSize = true;
			slidingExpirationInterval = TimeSpan.FromMinutes(20);
			maximumProcessingTime = TimeSpan.FromSeconds(10);
			trackPageCount = false;
			report = null;
			characterSet = HtmlCharacterSet.UserDefined;
			ReportApply = false; 

			//Initialize ToolBarService
			_toolBarService = new ToolBarContainer();
            // Making the toolbar container a child control puts it in this control's naming scope;
            // the ToolBarList and the default toolbar are both built over it.
            Controls.Add(_toolBarService);
			_toolBars = new ToolBarList(_toolBarService);

			// Keys are the IDs passed to LocalizeString and may be replaced through the
			// Localization property. An ID missing from this table, such as Loading..., falls back
			// to the caller's default text.
			localizationStrings = new Dictionary<string, string>();
			localizationStrings.Add("FirstPage", "First Page");
			localizationStrings.Add("PreviousPage", "Previous Page");
			localizationStrings.Add("NextPage", "Next Page");
			localizationStrings.Add("LastPage", "Last Page"); 
			localizationStrings.Add("GoTo:", "GoTo:");
			localizationStrings.Add("of", "of"); 
			localizationStrings.Add("Print", "Print");
			localizationStrings.Add("PrintCurrent", "Print Current");
			localizationStrings.Add("Save", "Save");
			localizationStrings.Add("Find:", "Find:");
			localizationStrings.Add("Find", "Find");
			localizationStrings.Add("GoToPage", "GoTo Page");
			localizationStrings.Add("Export", "Export");

			_printer = Printer.Auto;
			useClientDirectoryOverride = false;
			generalError = null;

			//Set the context to support running without a valid report datasource
			ViewerUtilities.InitBinDirectory(Context);
		}

		#endregion

		#region Public Properties ********************************************
		
		/// <summary>
		/// Gets the localized strings used by the toolbar.
		/// </summary>
		[Browsable(false)]
		public Dictionary<string, string> Localization 
		{
			get { return localizationStrings; }
		}



		/// <summary>
		/// The chosen value is formatted into the third argument of the startup call that
		/// OnPreRender registers.
		/// </summary>
		[Category("Setup")]
		[DefaultValue("Printer.Auto")]
		[Description("Printer Engine used for generating output for print.")]
		[PersistenceMode(PersistenceMode.Attribute)]
		public Printer Printer
		{
			get { return _printer; }
			set { _printer = value; }
		}

		/// <summary>
		/// Stored in ViewState so it round-trips with the page, and it returns the app-relative
		/// default when unset. GetClientDirectory resolves it into a usable path or URL.
		/// </summary>
		[Category("Setup")]
		[DefaultValue("~/DataReports_Client/")]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.Attribute)]
		[Bindable(true)]
		[Description("Include directory.")]
		public string ClientDirectory
		{
			get 
			{
				object directory = this.ViewState["ClientDirectory"];
				if (directory != null) { return directory.ToString(); }
				else { return "~/DataReports_Client/"; }

			}
			set
			{
				this.ViewState["ClientDirectory"] = value;
			}
		}


		/// <summary>
		/// Names a folder under Themes/ in the client directory; GetThemePath turns the default
		/// into the resolved client directory followed by Themes/Default/.
		/// </summary>
		[Category("Display")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[Description("Theme applied to the editor style.")]
		[DefaultValue("Default")]
		public string Theme
		{
			get 
			{
				if (this.ViewState["Theme"] == null) { return "Default"; }
				else { return this.ViewState["Theme"].ToString(); }
			}
			set
			{
				this.ViewState["Theme"] = value;
			}
		}

		/// <summary>
		/// Gets or Sets the Toolbars property of the WebViewer.
		/// </summary>
		[Browsable(false)]
		public ToolBarList Toolbars
		{
			get { return _toolBars; }
			set { _toolBars = value; }
		}

		/// <summary>
		/// Shadows the inherited DesignMode inside this class. It returns true when either this
		/// control's site or the page's site reports design mode, and false when neither is sited.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		private bool DesignMode
		{
			get
			{
				if ( ((Site == null) || (!Site.DesignMode)) &&
					 ( (Page == null) || (Page.Site == null) || (!Page.Site.DesignMode) ) )
				{
					return false;
				}

				return true;
			}
		}

		#endregion Public Properties

		#region Public Interface *********************************************

		/// <summary>
		/// Gets or sets the maximum processing time of a report.
		/// The default value is 10 seconds.
		/// </summary>
		[Category("DataReports")]
		[Browsable(true)]
		[PersistenceMode(PersistenceMode.Attribute)]
		public TimeSpan MaxRunTime
		{
			get { return maximumProcessingTime; }
			set { maximumProcessingTime = value; }
		}

		/// <summary>
		/// Persists MaxRunTime only when it differs from the 10 second constructor default.
		/// </summary>
		public bool ShouldSerializeMaxRunTime()
		{
			return (MaxRunTime != TimeSpan.FromSeconds(10));
		}

		/// <summary>
		/// Gets or sets the sliding expiration interval of the report view in cache. 
		/// The default value is 20 minutes.
		/// </summary>
		[Category("DataReports")]
		[Browsable(true)]
		[PersistenceMode(PersistenceMode.Attribute)]
		public TimeSpan SlidingExpirationInterval
		{
			get { return slidingExpirationInterval; }
			set { slidingExpirationInterval = value; }
		}

		public bool ShouldSerializeSlidingExpirationInterval()
		{
			return (SlidingExpirationInterval != TimeSpan.FromMinutes(20));
		}

		/// <summary>
		/// Gets or sets the character set html attribute of the rendered content.
		/// </summary>
		[Browsable(true)]
		[Category("DataReports")]
		public HtmlCharacterSet CharSet
		{
			get { return characterSet; }
			set { characterSet = value; }
		}

		public bool ShouldSerializeCharSet()
		{
			return (CharSet != HtmlCharacterSet.UserDefined);
		}

		/// <summary>
		/// Gets or sets the Autosize property of the WebViewer
		/// </summary>
        [Browsable(false)]
		[DefaultValue(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		public bool AutoSize
		{
			get { return autoSize; }
			set { autoSize = value; }
		}

		/// <summary>
		/// The getter returns an explicitly assigned report first. Otherwise, outside design mode,
		/// it looks up the cached report under reportToken. Setting a report clears the token and
		/// page state so the next GenerateReport registers and runs it afresh.
		/// </summary>
		[Category("DataReports")]
		[Browsable(true)]
		public solroRio.DataReports.jaldeRel Report
		{
			get 
			{
				if (report != null) { return report; }
				if ((Site == null) || (!Site.DesignMode))
				{
					if (ReportSource.ContainsKey(reportToken)) { return ReportSource.GetReport(reportToken); }
				}
				return null;

			}
			set
			{
				report = value;
				ClearReportCache();
			}
		}

		/// <summary>
		/// ViewState-backed value passed to ReportSource.WasAdded along with the report; it is
		/// empty when unset.
		/// </summary>
		[Category("Setup")]
		[DefaultValue("")]
		[Description("")]
		public string IExportSystem
		{
			get 
			{
				object report = this.ViewState["IExportSystem"];
				if (report == null) { return string.Empty; }
				return report.ToString();
			}
			set { this.ViewState["IExportSystem"] = value; }
		}

		internal string ReportToken
		{
			get { return reportToken; }
			set { reportToken = value; }
		}

		/// <summary>
		/// Besides storing the page, the setter updates pageCountPNLastPostback from either the new
		/// page or the current count, depending on trackPageCount.
		/// </summary>
		internal int PageNo
		{
			get { return pageNo; }
			set 
			{ 
				pageNo = value;
                if (!trackPageCount)
                {
                    pageCountPNLastPostback = pageNo;
                } 
                else
                {
                    pageCountPNLastPostback = pageCount;
                }
            }
		}

		internal int PageCount
		{
			get { return pageCount; }
		}

		/// <summary>
		/// Emptying the token makes GenerateReport treat the report as uncached on the next
		/// pre-render; the page number and count go back to 1.
		/// </summary>
		public void ClearReportCache()
		{
			reportToken = "";
			pageNo = 1;
			pageCount = 1;
		}

		#endregion

		#region Private Methods **********************************************

		/// <summary>
		/// Work is done only when the token is empty or no longer held by ReportSource; otherwise
		/// the cached report and the posted page values are kept. A new report is registered for a
		/// token before Generate runs, so the token exists even if execution fails. An exception
		/// from Generate becomes generalError instead of propagating.
		/// </summary>
		private void GenerateReport()
		{
			generalError = null;

			if ((ViewerUtilities.IsEmptyString(reportToken)) || (!ReportSource.ContainsKey(reportToken)))
			{
				//clear pageno
				PageNo = 1;
				pageCount = 1;

				if (report != null)
				{
					// initialize the report
					reportToken = ReportSource.WasAdded(report, IExportSystem);
                    report.ClientDirectory = GetClientDirectory(true);

					try
					{
						report.Generate();
					}
					catch
					{
						generalError = "Report execution failed.";
					}
					// MaxPages is read even after a failed Generate; the check below lifts
					// anything under 1.
					pageCount = (int)report.MaxPages;
				}

				// Guarantees at least one page; for example, a MaxPages of 0 becomes 1.
				if (pageCount < 1) { pageCount = 1; }
			}
			
		}

		/// <summary>
		/// Returns instance of ReportSource  (this determines where the reports are being kept)
		/// </summary>
		/// <returns></returns>
		private ReportSource ReportSource
		{
			// Reads the shared ReportSource from application state under its ApplicationStateName.
			// If it is absent, InitializeApplication runs with this control's expiration and
			// run-time settings, and the lookup is retried. Lookup exceptions are swallowed, and a
			// null result sets generalError.
			get 
			{
				// Runs on every access, so each use of this property clears any message an earlier
				// access left.
				generalError = null;
				ReportSource  cacheService = null;
				try
				{
					cacheService = (ReportSource)this.Context.Application[ReportSource.ApplicationStateName];
				}
				catch
				{
				}

				if (cacheService == null)
				{
					ReportSource.InitializeApplication(this.Context, this.slidingExpirationInterval, this.maximumProcessingTime);
					try
					{
						cacheService = (ReportSource)this.Context.Application[ReportSource.ApplicationStateName];
					}
					catch
					{
					}
					
				}
				if (cacheService == null)
				{
					generalError = "Could Not Load ReportSource";
				}
				return cacheService;
			}
		}
		
		/// <summary>
		/// Overrides OnPreRender of Control class
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPreRender(EventArgs e)
		{
			//Ensure blank strings.
			wConnectionScriptInclude = String.Empty;
			// Clearing at the start of each pre-render keeps Render from writing script from an
			// earlier pass. The steps below are ordered. The report is generated first so
			// reportToken and generalError are known. useClientDirectoryOverride is set before any
			// script or image URL is built. SetToolBarManager sets ReportApply before the
			// registration helpers read it.
			wConnectionScriptStartup = String.Empty;

			//Generate or grab the report
			GenerateReport();

			//Call original controls OnPreRender
			base.OnPreRender (e);

			//Use the local client directory when it exists
			useClientDirectoryOverride = (System.IO.Directory.Exists(GetClientDirectory(true)));

			//Sets the ToolBarManger that will be used by UpdatePanel
			SetToolBarManager();

			//Ensure called on PostBack
			if (!ReportApply) { this.Page.RegisterRequiresPostBack(this); }

            string temp;

            #region Register Script
            // Key strings[21] marks the include block, which is registered once per page on the
            // Page.ClientScript path. With a ScriptManager, IsClientScriptBlockRegistered returns
            // false, so the block is rebuilt and registered on each pre-render.
            if (!IsClientScriptBlockRegistered(strings[21]))
			{
                // Sent as the dr_ver query parameter, so a different value gives a different
                // script URL.
                string WV_REPORTSHOWER_VERSION = "6220140915";
				if (useClientDirectoryOverride)
				{
					// A local client directory exists, so the script is loaded from
					// scripts/script.js under it.
					wConnectionScriptInclude = String.Format(strings[0], GetClientDirectory(false) + (strings[35]), WV_REPORTSHOWER_VERSION);
				}
				else
				{
					// Without a local directory, the script is requested from
					// CacheDataHandler.HandlerPath with dr_Tool=script.js.
					wConnectionScriptInclude = String.Format(strings[23], CacheDataHandler.HandlerPath, "script.js", WV_REPORTSHOWER_VERSION);
				}

				RegisterClientScriptBlock(strings[21], wConnectionScriptInclude, false);
				// The text is cleared only when the page confirms the block. On the ScriptManager
				// path this check returns false, so Render also writes the include inline.
				if (IsClientScriptBlockRegistered(strings[21]))
				{
					wConnectionScriptInclude = string.Empty;
				}
			}
			
			// Appending the client ID's hash code to strings[38] gives each viewer on a page its
			// own startup key.
			temp = strings[38] + _clientID.GetHashCode();
			if (!IsStartupScriptRegistered(temp))
			{
				// An error from generation or from the ReportSource lookup replaces the viewer
				// start call with a call that carries the client ID and the JavaScript-encoded
				// message.
				if (!ViewerUtilities.IsEmptyString(generalError))
				{
					wConnectionScriptStartup = String.Format(strings[14], _clientID, HttpUtility.JavaScriptStringEncode(generalError));
					RegisterStartupScript(temp, wConnectionScriptStartup, true);
				}
				else
				{
					// The whole run time is passed as a count of seconds.
					wConnectionScriptStartup = String.Format(strings[2], _clientID, HttpUtility.JavaScriptStringEncode(reportToken), _printer, (int)maximumProcessingTime.TotalSeconds);
					// Example: the default MaxRunTime of 10 seconds gives 10, and because the cast
					// truncates, 2.5 seconds would give 2.
					RegisterStartupScript(temp, wConnectionScriptStartup, true);
				}

				//clear out wConnectionScriptStartup since we've already registered the script
				if (IsStartupScriptRegistered(temp))
				{
					wConnectionScriptStartup = string.Empty;
				}
			}
			#endregion Register Script
		
		}

		/// <summary>
		/// Applies all of the client-includes
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			// _clientID is captured after base initialization, and OnPreRender, RenderControl and
			// the toolbar builders all use it. It stays null when there is no HttpContext.
			base.OnInit (e);
			//Setup the ID for including scripts correctly
            if (HttpContext.Current != null) { _clientID = ClientID.Trim(); }
		}

		protected override void OnLoad(EventArgs e)
		{
			// Registering for post data makes the page call LoadPostData on postbacks even though
			// no form field carries this control's exact name. The postback reference's return
			// value is discarded; the call is made so the page emits its postback script.
			Page.RegisterRequiresPostBack(this);
			Page.ClientScript.GetPostBackEventReference(this, "");

			base.OnLoad(e);
		}

		/// <summary>
		/// Renders the Report Shower Control to the page
		/// </summary>
		/// <param name="writer"></param>
		protected override void Render(HtmlTextWriter writer)
		{
            // Nothing is written without an HttpContext. Leftover include text goes before the
            // body and leftover startup text after it, so the include is in place before the
            // startup call.
            if (HttpContext.Current != null)
            {
                //These get registered in the OnPreRender
                if (!ViewerUtilities.IsEmptyString(wConnectionScriptInclude))
                {
                    writer.Write(wConnectionScriptInclude);
                }

                RenderControl(writer);

                if (!ViewerUtilities.IsEmptyString(wConnectionScriptStartup))
                {
                    // The startup text was built without script tags, so they are added here.
                    writer.Write(string.Format("<script type=\"text/javascript\">{0}</script>\r\n", wConnectionScriptStartup));
                }
            }
		}

		#region Control Render *****************************************************************

		/// <summary>
		/// Does the rendering of the control
		/// </summary>
		/// <param name="writer"></param>
		private void RenderControl(HtmlTextWriter writer)
		{
			// The default toolbar is created only if none was added. The hidden token, page number
			// and page count inputs come first; their names are the client ID plus a suffix, and
			// LoadPostData reads them back.
			LoadDefaultToolbar();
			string basePath = GetThemePath(); 
			StringBuilder wToolbar = new StringBuilder();

			// The token is attribute-encoded because LoadPostData may have taken it straight from
			// the posted form.
			writer.Write(String.Format(strings[9],	this._clientID, HttpUtility.HtmlAttributeEncode(reportToken)));

			writer.Write(String.Format(strings[20], this._clientID, pageNo));
			writer.WriteLine(String.Format(strings[19], this._clientID, pageCount));
			
			// The toolbar is built before the outer div is written because its total height is
			// needed to size the frame.
			int wToolbar_Height = ConstructToolbar(basePath, ref wToolbar);

			// The frame gets the control height minus all toolbar heights minus 20; for example,
			// Height 500 with one 30 pixel toolbar gives 450.
			int wPageFrameHeight = (int)Height.Value - wToolbar_Height - 20;
			string FrameID = _clientID + "_PageFrame";
			writer.WriteLine(String.Format(strings[1], Height, Width));
            writer.WriteLine(wToolbar.ToString());
            writer.WriteLine(String.Format(strings[29], FrameID, wPageFrameHeight));
			// The 100 by 30 busy indicator is offset toward the centre: Height 500 and Width 400
			// give top -235 and left 150.
			writer.WriteLine(String.Format(strings[27], _clientID + "_BusyIndicator", Height.Value / 2 - 15, Width.Value / 2 - 50));
			writer.WriteLine(String.Format(strings[37], LocalizeString("Loading...", "Loading..."), GetImageSrcName(basePath, "loading1.gif")));
			// These two closing tags end the busy indicator div opened by strings[27] and then the
			// outer viewer div opened by strings[1].
			writer.WriteLine(strings[25]);
			writer.WriteLine(strings[25]);
            // Hidden 1 by 1 iframe with the id suffix _drLoader.
            writer.WriteLine(string.Format(strings[31], _clientID + "_drLoader"));
		}

		/// <summary>
		/// Builds the Toolbar from the pieces in the private member _toolBars
		/// </summary>
		/// <param name="_basePath"></param>
		/// <returns></returns>
		private int ConstructToolbar(string _basePath, ref StringBuilder _processedToolbar)
		{
            // Browsers whose user agent reports MSIE 4, 5 or 6 get the IE6 variants of the button
            // classes.
            bool _useGoodCSS = UseGoodCSS(this.Page);
            string _buttonOut = _useGoodCSS ? "drButtonOut" : "drButtonOutIE6";
            string _buttonOutDisabled = _useGoodCSS ? "drButtonDisabled" : "drButtonDisabledIE6";
            string _tmp;
            bool _controlEnabled;
			// Sums the Height of every toolbar, visible or not, and returns the total for frame
			// sizing.
			int _toolbarHeight = 0;

            for (int _toolbarIndex = 0; _toolbarIndex < _toolBars.Count; _toolbarIndex++)
            {
                ToolBar ToolbarGetItem = _toolBars[_toolbarIndex];
                // Render handlers run before Enabled, Height and Visible are read, so a handler
                // can still change them for this pass.
                OnToolbarRender(ToolbarGetItem);

                // The toolbar's Enabled flag is combined below with each button's own flag.
                _controlEnabled = ToolbarGetItem.Enabled;
                _toolbarHeight += ToolbarGetItem.Height;

                if (ToolbarGetItem.Visible)
                {
                    _processedToolbar.Append(strings[30] + ToolbarGetItem.Height.ToString() + "px; \">");

					for (int _itemIndex = 0; _itemIndex < ToolbarGetItem.Count; _itemIndex++)
					{
						ToolBarItem ToolbarGetSubItem = ToolbarGetItem[_itemIndex];
						// The item event fires even for items that are then skipped as invisible.
						// WebControl items write their own HTML into the shared builder further
						// down.
						OnToolbarItemRender(ToolbarGetSubItem);

						MenuImage _imageItem = ToolbarGetSubItem.MenuImage;
						if (!ToolbarGetSubItem.Visible) { continue; }

						#region ToolButton *****************************************************************
						if (ToolbarGetSubItem.ButtonType == ButtonType.Button)
						{
							ToolButton ToolItemOpaqueResult = (ToolButton)ToolbarGetSubItem;
							CommandType _toolButtonType = ToolItemOpaqueResult.CommandType;
							
							if (_toolButtonType == CommandType.PageOfPages)
							{
								string _goToPageString = LocalizeString("GoToPage", "GoToPage");
								string _defaultPage = "";
								string _defaultPageCount = "";
								// When pageCount is 0 or less, the input value and the count after
								// "of" are both left empty.
								if (pageCount > 0) 
								{ 
									_defaultPage = pageNo.ToString(); 
									_defaultPageCount = pageCount.ToString();
								}

								_processedToolbar.Append(string.Concat(
									strings[10],					// <span title="
									_goToPageString,				// GoToPage
									strings[26],					// "><span class="drPageOfPages_Label">
									LocalizeString("GoTo:", "GoTo:"),	// GoTo:
									strings[32],					// </span><input id="
									this._clientID, "_GoTo",		// _CONTROLID_GoTo
									strings[6],						// " name="
									this._clientID, "_GoTo",		// _CONTROLID_GoTo
									strings[11],					// " type="text" class="drPageOfPages_Input" title="
									_goToPageString,				// GoToPage
									String.Format(strings[24],		// " value="{page}" {onkeypress}/></span><span class="drPageOfPages_Label"> of {count}</span>
										_defaultPage, GetOnClickString(ToolItemOpaqueResult, ScriptType.onkeypress), _defaultPageCount)));
							}
							else if (_toolButtonType == CommandType.Find)
							{
								string _findString = LocalizeString("Find", "Find");
								_processedToolbar.Append(string.Concat(strings[10],	// <span title="
									_findString,					// Find
									strings[12],					// "><span class="drFind_Label">
									LocalizeString("Find:", "Find:"),	// Find:
									strings[32],					// </span><input id="
									this._clientID, "_Find",		// _CONTROLID_Find
									strings[6],						// " name="
									this._clientID, "_Find",		// _CONTROLID_Find
									strings[15],					// " type="text" class="drFind_Input" title="
									_findString,					// Find
									String.Format(strings[4], GetOnClickString(ToolItemOpaqueResult, ScriptType.onkeypress))));
							}
							else
							{
								// The command name serves as both the localization key and the
								// title; External buttons use their Title instead. For example,
								// NextPage maps to the text "Next Page".
								_tmp = ToolItemOpaqueResult.CommandType.ToString();
								
								if (ToolItemOpaqueResult.CommandType == CommandType.External) { _tmp = ToolItemOpaqueResult.Title; }
                                // The img tag is left open here and closed by one of the three
                                // branches below. The normal class is used only when both the
                                // button and its toolbar are enabled.
                                _processedToolbar.Append(string.Concat(
                                    strings[33],					                                // <img id="
                                    this._clientID + ToolItemOpaqueResult.ID,                       // _CONTROLID_ToolItemOpaqueResult.ID
                                    strings[5],						                                // " class="
                                    ToolItemOpaqueResult.Enabled ? _controlEnabled ? _buttonOut : _buttonOutDisabled : _buttonOutDisabled,	// drButtonOut...  
                                    strings[18],					                                // " alt="" src="
                                    GetImageSrcName(_basePath, _imageItem.FileName),                // Path to the image
                                    strings[3],						                                // " title="
                                    LocalizeString(_tmp, _tmp),
                                    strings[34],					                                // " width="
                                    _imageItem.Width.ToString(),
                                    strings[39] + _imageItem.Height.ToString() + "\""               // " height="
                                    ));

								// Hover handlers and click script are attached only when both
								// flags are true. An enabled button on a disabled toolbar is
								// closed with no handlers, and a disabled button gets the
								// rteDisabled attribute.
								if (_controlEnabled && ToolItemOpaqueResult.Enabled)
								{
									_processedToolbar.Append(string.Concat(
										GetImageOnClickFunction(),			// " OnMouseOver="a13(this)" OnMouseOut="a14(this)" 
										GetOnClickString(ToolItemOpaqueResult, ScriptType.onclick),			// onclick="rteDoEvents('_CONTROLID','a21',this,event,...)"
										"/>"));
								}
								else if (ToolItemOpaqueResult.Enabled)
								{
									_processedToolbar.Append("/>");
								}
								else
								{
									_processedToolbar.Append(strings[36]);							// rteDisabled='0' />
								}

								//ensure inline script is added when Save is selected
								if (_toolButtonType == CommandType.Save)
								{
									// The Save dropdown lists PDF, HTML and MHT first, then XPS,
									// then XLSX and DOCX, with PDF preselected.
									string _defaultTypes = "<option value=\"XPS\">XPS</option>";
									string _extraTypes = "<option value=\"XLSX\">XLSX</option><option value=\"DOCX\">DOCX</option>";

									_processedToolbar.Append(string.Format(strings[7], this._clientID + "_SaveOption", _defaultTypes, _extraTypes));
								}
							}	//else
						}	// if (ToolbarGetSubItem.Button is ToolButton)
						#endregion 

						else if (ToolbarGetSubItem.ButtonType == ButtonType.Seperator)
						{
							// Separators render as plain images with the normal button class and
							// unselectable set, and they carry no click script.
							_processedToolbar.Append(string.Concat(strings[22],

								GetImageSrcName(_basePath, _imageItem.FileName), 
								strings[5], 
								_buttonOut,
								strings[16]));
						}
						else if (ToolbarGetSubItem.ButtonType  == ButtonType.WebControl)
						{
							((ToolWebControl)ToolbarGetSubItem).RenderHtml(ref _processedToolbar);
						}
					}
					// Closes the div opened for each visible toolbar. Invisible toolbars add no
					// markup but still count toward the height.
					_processedToolbar.Append("</div>");
				}
			}
			return _toolbarHeight;
		}

		/// <summary>
		/// Determines of the results should be read from the local directory, or directly from the embedded resources
		/// </summary>
		/// <param name="_fileName"></param>
		/// <returns></returns>
		private string GetImageSrcName(string _path, string _fileName)
		{
			// Example: with a local directory, loading1.gif becomes the theme path followed by
			// images/loading1.gif. Without one, it becomes HandlerPath?dr_Tool=loading1.gif.
			if (useClientDirectoryOverride)
			{
				return (_path + "images/" + _fileName);
			}
			else
			{
                return (String.Format(strings[17], CacheDataHandler.HandlerPath, _fileName));
			}
		}

		/// <summary>
		/// Loads the default toolbar if no toolbar has been added
		/// </summary>
		public void LoadDefaultToolbar()
		{
			// Returns early when any toolbar exists, so a custom toolbar list fully replaces the
			// default. The default is a single toolbar holding a left spacer, the four paging
			// buttons, a page-of-pages input, print, print current, save and find, divided by
			// separator images. PageOfPages and Find get no image because ConstructToolbar renders
			// them as text inputs.
			if (_toolBars.Count > 0) { return; }

			ToolBar defaultToolBar = new ToolBar(_toolBarService);

			ToolSeperator sep1 = new ToolSeperator("leftspacer");
			sep1.menuImage.FileName = "leftspacer.gif";
			defaultToolBar.Add(sep1);

            ToolButton _firstButton = new ToolButton("FirstPage", CommandType.FirstPage);
            _firstButton.menuImage.FileName = "firstpage.gif";
			defaultToolBar.Add(_firstButton);

            ToolButton _previousButton = new ToolButton("PreviousPage", CommandType.PreviousPage);
            _previousButton.menuImage.FileName = "previouspage.gif";
			defaultToolBar.Add(_previousButton);

            ToolButton _nextButton = new ToolButton("NextPage", CommandType.NextPage);
            _nextButton.menuImage.FileName = "nextpage.gif";
			defaultToolBar.Add(_nextButton);

            ToolButton _lastButton = new ToolButton("LastPage", CommandType.LastPage);
            _lastButton.menuImage.FileName = "lastpage.gif";
			defaultToolBar.Add(_lastButton);

			ToolSeperator _seperator1 = new ToolSeperator("Seperator1");
            _seperator1.menuImage.FileName = "separator.gif";
			defaultToolBar.Add(_seperator1);

            ToolButton _gotoPage = new ToolButton("PageOfPages", CommandType.PageOfPages);
            defaultToolBar.Add(_gotoPage);

			ToolSeperator _seperator2 = new ToolSeperator("Seperator2");
            _seperator2.menuImage.FileName = "separator.gif";
			defaultToolBar.Add(_seperator2);
				
            ToolButton _printButton = new ToolButton("Print", CommandType.Print);
            _printButton.menuImage.FileName = "print.gif";
			defaultToolBar.Add(_printButton);

            ToolButton _printCurrentButton = new ToolButton("PrintCurrent", CommandType.PrintCurrent);
            _printCurrentButton.menuImage.FileName = "printcurrent.gif";
			defaultToolBar.Add(_printCurrentButton);

			ToolSeperator _seperator3 = new ToolSeperator("Seperator3");
            _seperator3.menuImage.FileName = "separator.gif";
			defaultToolBar.Add(_seperator3);

            ToolButton _saveButton = new ToolButton("Save", CommandType.Save);
            _saveButton.menuImage.FileName = "save.gif";
			defaultToolBar.Add(_saveButton);

			ToolSeperator _seperator4 = new ToolSeperator("Seperator4");
            _seperator4.menuImage.FileName = "separator.gif";
			defaultToolBar.Add(_seperator4);

			ToolButton _findButton = new ToolButton("Find", CommandType.Find);
			defaultToolBar.Add(_findButton);

			_toolBars.Add(defaultToolBar);
		}

		/// <summary>
		/// Hover attributes added only to enabled buttons on enabled toolbars.
		/// </summary>
		private static string GetImageOnClickFunction()
		{
			return strings[8];
		}

		/// <summary>
		/// Default onclick scripts for the buttons
		/// </summary>
		/// <param name="_toolButton"></param>
		/// <param name="_scriptType"></param>
		/// <returns></returns>
		private string GetOnClickString(ToolButton _toolButton, ScriptType _scriptType)
		{
			// Builds an attribute such as
			// onclick="rteDoEvents('ID','a17',this,event,'before','after')". When PostBack is set,
			// one more quoted argument carries PostbackArgs. The ScriptType name becomes the
			// attribute name, so the text inputs use onkeypress.
			string script = _scriptType.ToString()
                            + strings[28]
				            + this._clientID + "','"
				            + GetCommandString(_toolButton.CommandType) + "'"
				            + strings[13];
			

			// Single quotes are escaped by Replace so the function text stays inside its quoted
			// argument. Text that Helper.IsNullString flags is written as an empty argument.
			string _beforeClickFunction = Replace(_toolButton.ClientOnBeforeClickFunction);
			if (Helper.IsNullString(_beforeClickFunction))
			{
				_beforeClickFunction = "";
			}
			script += ",'" + _beforeClickFunction + "'";
			

			_beforeClickFunction = Replace(_toolButton.ClientOnAfterClickFunction);
			if (Helper.IsNullString(_beforeClickFunction))
			{
				_beforeClickFunction = "";
			}
			script += ",'" + _beforeClickFunction + "'";

			if (_toolButton.PostBack)
			{
				_beforeClickFunction = _toolButton.PostbackArgs;
				// A null PostbackArgs is written as an empty argument.
				if (_beforeClickFunction == null) { _beforeClickFunction = ""; }

				script += ",'" + _beforeClickFunction + "'";
			}
			script += ")\"";
			return script;
		}

		/// <summary>
		/// Maps each built-in command to the client function name passed to rteDoEvents; External
		/// and any other value get an empty name.
		/// </summary>
		private string GetCommandString(CommandType _commandType)
		{
            switch (_commandType)
			{
                case CommandType.FirstPage:
                    return "a15";
                case CommandType.PreviousPage:
                    return "a16";
                case CommandType.NextPage:
                    return "a17";
                case CommandType.LastPage:
                    return "a18";
				case CommandType.Print:
					return "a19";
                case CommandType.PrintCurrent:
					return "a20";
                case CommandType.Save:
					return "a21";
                case CommandType.Find:
					return "a22";
				case CommandType.PageOfPages:
                    return "a23";
				default:
					return "";
			}
		}
        #endregion 

        /// <summary>
        /// Localize Localizes the specified string. 
        /// </summary>
        /// <param name="_StringID">The string ID.</param>
        /// <param name="_defaultString">The default string.</param>
        /// <returns>System.String.</returns>
        private string LocalizeString(string _StringID, string _defaultString)
		{
			// The indexer throws for a missing key, and the catch turns that into the fallback. A
			// value that Helper.IsNullString flags also falls back to the default string.
			string _results = null;
			try	{	_results = localizationStrings[_StringID];	}	catch { _results = null; }

			if (Helper.IsNullString(_results))
			{
				_results = _defaultString;
			}
			return _results;
		}
		/// <summary>
		/// Determines whether the requesting browser supports the standard stylesheet.
		/// </summary>
		/// <param name="page">The page.</param>
		/// <returns>System.Boolean.</returns>
		private static bool UseGoodCSS(System.Web.UI.Page page)
		{
			// Only user agents containing msie 4, msie 5 or msie 6, compared in lower case, return
			// false. A missing page, request or user agent returns true; for example, "MSIE 6.0"
			// lowercases to a match and returns false.
			if (page != null && page.Request != null)
			{
				string _userAgentLower = page.Request.UserAgent;
				if (!Helper.IsNullString(_userAgentLower))
				{
					_userAgentLower = _userAgentLower.ToLower();
					if ((_userAgentLower.IndexOf("msie") != -1))
					{
						if ((_userAgentLower.IndexOf("msie 4") != -1) ||
							(_userAgentLower.IndexOf("msie 5") != -1) || 
							(_userAgentLower.IndexOf("msie 6") != -1))
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		#endregion 

		#region Control Events	*******************************************************************

		/// <summary>
		/// PostBack is raised from RaisePostBackEvent; ToolbarRender and ToolbarItemRender are
		/// raised from ConstructToolbar once per toolbar and once per item.
		/// </summary>
		public event PostBackHandler PostBack;
		public event ToolbarRenderHandler ToolbarRender;
		public event ToolbarItemRenderHandler ToolbarItemRender;

		/// <summary>
		/// A toolbar button with PostBack set posts the page back to this control with its PostbackArgs.
		/// </summary>
		public void RaisePostBackEvent(string eventArgument)
		{
			// The argument is passed on unchanged, and with no subscribers the postback has no
			// effect here.
			if (PostBack != null) { PostBack(this, new PostBackEventArgs(eventArgument)); }
		}

		private void OnToolbarRender(ToolBar _toolBar)
		{
			if (ToolbarRender != null) { ToolbarRender(this, new ToolbarRenderEventArgs(_toolBar)); }
		}

		private void OnToolbarItemRender(ToolBarItem _toolBarItem)
		{
			if (ToolbarItemRender != null) { ToolbarItemRender(this, new ToolbarItemRenderEventArgs(_toolBarItem)); }
		}

		#endregion

		#region Implementation of IPostBackDataHandler ***********************************************

		/// <summary>
		/// Never triggered, because LoadPostData returns false.
		/// </summary>
		public void RaisePostDataChangedEvent() {}

		/// <summary>
		/// Handles the Postback data for the clientid. Gets all of the Postback values for this ReportShower instance.
		/// </summary>
		/// <param name="postDataKey"></param>
		/// <param name="postCollection"></param>
		/// <returns></returns>
		public bool LoadPostData(String postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
		{
			// Reads the three hidden inputs under postDataKey plus _ReportToken, _PageCount and
			// _PageNo. A posted token replaces the current one. Missing or non-numeric page values
			// become 0; for example, a page number of "abc" sets PageNo to 0.
			string _value = postCollection[postDataKey + "_ReportToken"];
			if (_value != null) { reportToken = _value; }

			try
			{
				_value = postCollection[postDataKey + "_PageCount"];
				if (_value == null) { _value = "0"; }

				pageCount = Int32.Parse(_value);
			}
			catch (Exception)
			{
				pageCount = 0;
			}

			try
			{
				_value = postCollection[postDataKey + "_PageNo"];
				if (_value == null) { _value = "0"; }

				// pageCount is parsed first, so the PageNo setter sees the posted count when
				// trackPageCount is true.
				PageNo = Int32.Parse(_value);
			}
			catch (Exception)
			{
				PageNo = 0;
			}

            // Returning false tells the page that no change event is needed.
            return false;
		}

		#endregion

		#region Private Methods **********************************************************************

        /// <summary>
        /// Obtains the path of the current theme inside the client directory. 
        /// </summary>
        /// <returns></returns>
        private string GetThemePath()
		{
			// Uses the unforced client directory, so the theme URL is the resolved directory
			// followed by Themes/, the Theme name and a slash.
			return GetClientDirectory(false) + "Themes/" + Theme + "/";
		}

		private string GetClientDirectory(bool _considerOverride)
		{
			// GenerateReport and the Directory.Exists check in OnPreRender pass true; the script
			// and theme URLs pass false.
			return (ViewerUtilities.ResolveUrl(ClientDirectory, true, _considerOverride));
		}

		static private string Replace(string _source)
		{
			// Escapes single quotes as \' for use inside single-quoted JavaScript arguments; null
			// passes through unchanged.
			if (_source != null) { return _source.Replace("'", "\\'"); }
			return _source;
		}

		private void SetToolBarManager()
		{
			// GetCurrent gives null when the page has no ScriptManager. That case and any
			// exception both leave ReportApply false, so the Page.ClientScript path is used.
			try
			{
				//Check to see if we were included inside of a ScriptManager
				ScriptManager _scriptManager = ScriptManager.GetCurrent(this.Page);
				if (_scriptManager != null)
				{
					//This control needs to be registered explicitly, otherwise events on it won't fire
					_scriptManager.RegisterAsyncPostBackControl(this);
					ReportApply = true;
				}
				else
				{
					ReportApply = false;
				}
			}
			catch
			{
				ReportApply = false;
			}
		}
		//RegisterStartupScript replacement that abstracts current support for Async Calls.
		private void RegisterStartupScript(string _key, string _script, bool _addScriptTags)
		{
			if (ReportApply)
			{
				// The static ScriptManager overloads are used so the script also reaches the
				// browser on partial-page updates.
				ScriptManager.RegisterStartupScript(this, typeof(WebViewer), _key, _script, _addScriptTags);
			}
			else
			{
				this.Page.ClientScript.RegisterStartupScript(typeof(WebViewer), _key, _script, _addScriptTags);
			}
		}

		private bool IsStartupScriptRegistered(string _key)
		{
			// With a ScriptManager this reports false, so callers re-register on each pre-render.
			if (ReportApply) { return false; }
			return this.Page.ClientScript.IsStartupScriptRegistered(typeof(WebViewer), _key);
		}

		private void RegisterClientScriptBlock(string _key, string _script, bool _addScriptTags)
		{
			if (ReportApply)
			{
				ScriptManager.RegisterClientScriptBlock(this, typeof(WebViewer), _key, _script, _addScriptTags);
			}
			else
			{
				this.Page.ClientScript.RegisterClientScriptBlock(typeof(WebViewer), _key, _script, _addScriptTags);
			}
		}

		private bool IsClientScriptBlockRegistered(string _key)
		{
			if (ReportApply) { return false; }
			return this.Page.ClientScript.IsClientScriptBlockRegistered(typeof(WebViewer), _key);
		}

		#endregion
	
	}

}
namespace solroRio.DataReports.Web.Design
{
	
	/// <summary>
	/// Offers, as standard values in the property grid, the full names of classes in the current
	/// project that derive from the report base type.
	/// </summary>
	public class ReportTypeConverter : StringConverter
	{
		static string reportBaseName;
		
		static ReportTypeConverter()
		{
			// Full name that IsType passes to the code model's derivation check.
			reportBaseName = "solroRio.DataReports.jaldeRel";
		}
	
		public ReportTypeConverter()
		{
		}
	
		/// <summary>
		/// Reports every target type as supported; ConvertTo returns the value's string form, or an
		/// empty string for null, whatever the target.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return true;
		}
	
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (value == null) { return string.Empty; }
			return value.ToString();
		}
	
	
		/// <summary>
		/// Exceptions from the code-model walk are written to the console and give null, which is
		/// also returned when no classes are found.
		/// </summary>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			string[] _return = null;
			try
			{
				_return = GetValues(context);
				if (_return != null)
				{
					return new TypeConverter.StandardValuesCollection((System.Collections.ICollection)_return);
				}
			}
			catch(Exception e)
			{
				System.Console.WriteLine(e.ToString());
			}
			return null;
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	
		private static string[] GetValues(ITypeDescriptorContext DESIGNER)
		{
			System.Collections.ArrayList results = new System.Collections.ArrayList();
	
			// The designer context supplies the current ProjectItem, and the walk covers every
			// item of its containing project.
			EnvDTE.ProjectItem projectItem = (EnvDTE.ProjectItem)DESIGNER.GetService(typeof(EnvDTE.ProjectItem));
			CollectProjectItems(projectItem.ContainingProject.ProjectItems,ref results);
			// An empty result becomes null, so GetStandardValues also returns null.
			if (results.Count < 1) { return null; }
			

			string[] item = new string[results.Count];
			EnvDTE.CodeElement codeElement = null;
			for (int i = 0; i < results.Count; i++)
			{
				codeElement = results[i] as EnvDTE.CodeElement;
				if (codeElement != null) { item[i] = codeElement.FullName; }
			}
			return item;
		}


		internal static void CollectProjectItems(EnvDTE.ProjectItems projectItems, ref System.Collections.ArrayList list)
		{
			EnvDTE.ProjectItem projectItem = null;
			EnvDTE.CodeElements codeClass = null;
			EnvDTE.FileCodeModel codeModel = null;
			EnvDTE.ProjectItems projectChildItems = null;
			
			// EnvDTE collections are 1-based, so the loop runs from 1 to Count inclusive.
			for (int i = 1; i <= projectItems.Count; i++)
			{
				projectItem = projectItems.Item(i);

				// Items without a file code model are not scanned themselves, but their child
				// items are still walked below.
				codeModel = projectItem.FileCodeModel;
				if (codeModel != null)
				{
					codeClass = codeModel.CodeElements;
					if (codeClass != null)
					{
						Iterate(codeClass, ref list);
					}
				}
				projectChildItems = projectItem.ProjectItems;
				if (projectChildItems != null)
				{
					CollectProjectItems(projectChildItems, ref list);
				}
			}
			
			
		}

		private static void Iterate(EnvDTE.CodeElements codeElements, ref System.Collections.ArrayList list)
		{
			EnvDTE.CodeElements children = null;
			// Depth-first over code elements: namespaces recurse into Members and other elements
			// into Children, so nested classes are found as well.
			for (int i = 1; i <= codeElements.Count; i++)
			{
				EnvDTE.CodeElement codeElement = codeElements.Item(i);
				// A matching class is added before its children are scanned, so an outer class
				// precedes its nested classes in the list.
				if ((codeElement != null) && (IsType(codeElement))) { list.Add(codeElement); }

				try
				{
					EnvDTE.CodeNamespace ns = codeElement as EnvDTE.CodeNamespace;
					if (ns != null)
					{
						children = ns.Members;
					}
					else
					{
						children = codeElement.Children;
					}
				}
				catch (Exception)
				{
				}
				if (children != null)
				{
					Iterate(children, ref list);
				}
			}
		}
	
		/// <summary>
		/// The &amp;&amp; stops before the cast for non-class elements, so only classes are cast to
		/// CodeClass and tested against reportBaseName.
		/// </summary>
		private static bool IsType(EnvDTE.CodeElement codeElement)
		{
			return (codeElement.Kind == EnvDTE.vsCMElement.vsCMElementClass)  
				&& ((EnvDTE.CodeClass)codeElement).get_IsDerivedFrom(reportBaseName);
		}
	
	}
}
