/*
 * Produces the HTML and startup script for a report viewer inside a Razor view, and as
 * IHtmlContent it can be written straight into the page. The constructor takes IReportCacheService
 * and DRHostEnvironment from the request services of the given IHtmlHelper. Bind asks the cache
 * service for a fresh ReportCache entry and keeps its token and page count. RenderHtml emits
 * hidden fields, the toolbar markup, a page iframe, a busy indicator and a loader iframe.
 * RenderScripts emits the client start call, or an error call when binding failed. Both append to
 * one shared HtmlContentBuilder that WriteTo outputs, so call order decides markup order, and Bind
 * must come first to fill in the token and page values.
 */
namespace solroRio.DataReports.Web
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Text;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Html;
    using System.Text.Encodings.Web;
    using System.IO;
    using Microsoft.Extensions.DependencyInjection;

    /// <summary>
    /// WebViwer编译器
    /// </summary>
    public class WebViewerBuilder : IHtmlContent
    {
        #region Fields
        /// <summary>
        /// Virtual client path; GetClientDirectory passes it through FormatHostPath with the
        /// content root to build both the report's client directory and the theme path.
        /// </summary>
        private string _clientDirectory = "~/DataReports_Client/";
        /// <summary>
        /// The constructor overwrites this with "Theme", so that value is in effect unless the
        /// Theme property is set.
        /// </summary>
        private string _theme = "Default";


        private string _instanceName;
        private string textString;
        /// <summary>
        /// Set by Bind from the cached entry's token and written both into a hidden field and into
        /// the startup script.
        /// </summary>
        private string _reportToken;

        /// <summary>
        /// Passed to GetReport in Bind as the cache entry's sliding expiration.
        /// </summary>
        private TimeSpan _slidingExpiration;
        private TimeSpan _maxRunTime;

        /// <summary>
        /// _intMaxPages holds the bound report's page count and _intRenderPage the current page (1
        /// after Bind); the PageNo setter keeps _requestPage in step with them.
        /// </summary>
        private int _intMaxPages = 0;
        private int _intRenderPage = 0;
        private int _requestPage = 0;
        private int _width;
        private int _height;
        private bool _IsRenderAllPages = false;
        private HtmlCharacterSet _charSet;
        private string _IExportSystem;

        private ToolBarList _toolbars;
        private Dictionary<string, string> _localization;
        private Printer _printer;

        private bool _isMobileDevice;
        /// <summary>
        /// A non-empty value makes RenderScripts emit the error call instead of the start call.
        /// </summary>
        private string _error;

        /// <summary>
        /// Single accumulator shared by RenderHtml, RenderScripts and WriteTo; calling a render
        /// method twice appends its markup twice.
        /// </summary>
        private HtmlContentBuilder _watchParts = new HtmlContentBuilder();

        private readonly IReportCacheService _reportCacheService;

        private ReportCache CurReport;
        private readonly IHtmlHelper _html;
        private string _handlerUri = "drCacheData.axd";
        /// <summary>
        /// Taken from DRHostEnvironment, or set to empty when that is unavailable, so
        /// GetClientDirectory never receives null.
        /// </summary>
        private string _HostEnvironment_ContentRootPath;
        #endregion

        #region .ctor
        /// <summary>
        /// WebViwer编译器
        /// </summary>
        public WebViewerBuilder(IHtmlHelper htmlHelper, string name)
        {
            // Ten minutes, matching ReportCacheService's default sliding expiration.
            _slidingExpiration = TimeSpan.FromMinutes(10);
            // The whole run time is emitted to the script as a count of seconds.
            _maxRunTime = TimeSpan.FromSeconds(10);

            _IsRenderAllPages = false;
            _charSet = HtmlCharacterSet.URLEncode;
            _instanceName = name;
            _toolbars = new ToolBarList();
            _localization = new Dictionary<string, string>();

            // Default English labels. GetLocaleString looks keys up here and falls back to its
            // default when a key is missing, and callers can replace entries through Localization
            // before rendering.
            _localization.Add("FirstPage", "First Page");
            _localization.Add("PreviousPage", "Previous Page");
            _localization.Add("NextPage", "Next Page");
            _localization.Add("LastPage", "Last Page");
            _localization.Add("GoTo:", "GoTo:");
            _localization.Add("of", "of");
            _localization.Add("Print", "Print");
            _localization.Add("PrintCurrent", "Print Current");
            _localization.Add("Save", "Save");
            _localization.Add("Find:", "Find:");
            _localization.Add("Find", "Find");
            _localization.Add("GoToPage", "GoTo Page");
            _localization.Add("Export", "Export");

            _printer = Printer.Auto;

            _isMobileDevice = false;
            _error = null;

            _clientDirectory = "~/DataReports_Client/";
            _theme = "Theme";

            textString = name;

            _html = htmlHelper;
            // Services come from the current request's RequestServices. Bind depends on the cache
            // service, so AddDataReportServices must have registered it.
            var provider = ServiceProvider;
            if (provider != null)
            {
                _reportCacheService = provider.GetService<IReportCacheService>();
                var dRHostEnvironment = provider.GetService<DRHostEnvironment>();
                if (dRHostEnvironment != null)
                {
                    _HostEnvironment_ContentRootPath = dRHostEnvironment.ContentRootPath;
                }
            }
            // Guarantees a non-null content root for later path formatting.
            if (_HostEnvironment_ContentRootPath == null)
            {
                _HostEnvironment_ContentRootPath = string.Empty;
            }
        }

        /// <summary>
        /// 获取 Http请求实例服务
        /// </summary>
        protected IServiceProvider ServiceProvider
        {
            get
            {
                // Without a helper there is no request, and the constructor then skips service
                // lookup.
                if (_html == null)
                {
                    return null;
                }
                return _html.ViewContext.HttpContext.RequestServices;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// 视图高度
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }
        /// <summary>
        /// 视图宽度
        /// </summary>
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// 报表处理的URI
        /// </summary>
        public string HandlerUri
        {
            get => _handlerUri;
            set => _handlerUri = value;
        }


        /// <summary>
        /// 本地化
        /// </summary>
        public Dictionary<string, string> Localization =>
            _localization;


        /// <summary>
        /// 打印管理器
        /// </summary>
        public Printer Printer
        {
            get => _printer;
            set => _printer = value;
        }

        /// <summary>
        /// 客户端目录
        /// </summary>
        public string ClientDirectory
        {
            get { return _clientDirectory; }

            set { _clientDirectory = value; }

        }

        /// <summary>
        /// 显示主题
        /// </summary>
        [Category("Display")]
        [DefaultValue("Default")]
        [Description("Theme applied to the editor style.")]
        public string Theme
        {
            get { return _theme; }
            set { _theme = value; }

        }
        /// <summary>
        /// 工具栏列表
        /// </summary>
        [Browsable(false)]
        public ToolBarList Toolbars
        {
            get { return _toolbars; }

            set { _toolbars = value; }
        }

        /// <summary>
        /// 报表最大运行时间
        /// </summary>
        [Category("DataReports")]
        [Browsable(true)]
        public TimeSpan MaxRunTime
        {
            // Emitted to the script as whole seconds, truncated: 10.9 seconds becomes 10.
            get { return _maxRunTime; }
            set { _maxRunTime = value; }
        }

        /// <summary>
        /// 缓存过期时间
        /// </summary>
        [Browsable(true)]
        [Category("DataReports")]
        public TimeSpan SlidingExpirationInterval
        {
            get { return _slidingExpiration; }
            set { _slidingExpiration = value; }
        }

        /// <summary>
        /// 报表编码
        /// </summary>
        [Category("DataReports")]
        [Browsable(true)]
        public HtmlCharacterSet CharSet
        {
            get { return _charSet; }
            set { _charSet = value; }
        }

        /// <summary>
        /// 导出管理器
        /// </summary>
        [Category("Setup")]
        [Description("")]
        [DefaultValue("")]
        public string IExportSystem
        {
            // Read only in Bind, so it must be set before Bind to reach the cache entry.
            get { return _IExportSystem; }
            set { _IExportSystem = value; }
        }

        #endregion

        /// <summary>
        /// 当前报表的页码
        /// </summary>
        internal int PageNo
        {
            get => _intRenderPage;
            set
            {
                _intRenderPage = value;
                // With all pages rendered, the requested page is the page count; otherwise it is
                // the page just set. For example, with 5 pages and PageNo = 2 it is 5 or 2.
                _requestPage = _IsRenderAllPages ? _intMaxPages : _intRenderPage;
            }
        }

        /// <summary>
        /// 报表页数
        /// </summary>
        internal int PageCount { get { return _intMaxPages; } }

        #region Methods
        /// <summary>
        /// 绑定报表
        /// </summary>
        /// <param name="reportName"></param>
        /// <returns></returns>
        public WebViewerBuilder Bind(string reportName)
        {
            // The empty cache key forces a new resolve and token on every Bind, so each rendering
            // of the view gets its own cache entry.
            CurReport = _reportCacheService.GetReport(string.Empty, reportName, _IExportSystem, _slidingExpiration);
            if (CurReport != null)
            {
                // The report receives the absolute form of the client directory; the theme path
                // uses the other form.
                CurReport.Report.ClientDirectory = GetClientDirectory(true);
                _reportToken = CurReport.Token;
                // Page count is cast to int and the viewer starts on page 1.
                _intMaxPages = (int)CurReport.Report.MaxPages;
                _intRenderPage = 1;
            }
            else
            {
                // A null entry means the resolver did not supply the report; RenderScripts then
                // shows this message.
                _error = "No Report Specified.";
            }
            return this;
        }

        /// <summary>
        /// 渲染html
        /// </summary>
        /// <returns></returns>
        public HtmlContentBuilder RenderScripts()
        {
            _watchParts.AppendHtmlLine("<script type=\"text/javascript\">");
            if (!string.IsNullOrEmpty(_error))
            {
                // The error text goes through Helper.JsEncode before being placed in a
                // single-quoted argument.
                _watchParts.AppendHtmlLine($"a2('{_instanceName}','{Helper.JsEncode(_error)}');");
            }
            else
            {
                // Arguments are the instance name, report token, printer enum name and the run
                // time in whole seconds, e.g. 'viewer1','<token>','Auto','10' with the defaults.
                _watchParts.AppendHtmlLine($"a12('{_instanceName}','{_reportToken}','{_printer}','{(int)_maxRunTime.TotalSeconds}');");
            }
            _watchParts.AppendHtmlLine("</script>");
            return _watchParts;
        }

        /// <summary>
        /// 渲染Html
        /// </summary>
        /// <returns></returns>
        public HtmlContentBuilder RenderHtml()
        {
            // Adds the default toolbar only when none has been configured.
            LoadDefaultToolbar();

            // The client directory in its non-absolute form, followed by the theme name and a
            // slash.
            string themeVirPath = GetThemeVirPath();
            StringBuilder toolbarHtmlContent = new StringBuilder();

            // Hidden fields carry the token, current page and page count to the client; before
            // Bind they hold an empty token and 0 for the page fields.
            _watchParts.AppendHtmlLine($"<input id=\"{_instanceName}_ReportToken\" name=\"{_instanceName}_ReportToken\" type=\"hidden\" value=\"{_reportToken}\"/>");
            _watchParts.AppendHtmlLine($"<input id=\"{_instanceName}_PageNo\" name=\"{_instanceName}_PageNo\" type=\"hidden\" value=\"{PageNo}\"/>");
            _watchParts.AppendHtmlLine($"<input id=\"{_instanceName}_PageCount\" name=\"{_instanceName}_PageCount\" type=\"hidden\" value=\"{_intMaxPages}\"/>");
            // Returns the summed height of all toolbars, hidden ones included.
            int toolBarHeight = GetToolBarHtml(themeVirPath, ref toolbarHtmlContent);

            // Leaves room for toolbars plus 20 px; e.g. Height 600 with one 30 px toolbar gives a
            // 550 px frame.
            int myPageFrameHeight = Height - toolBarHeight - 20;
            string frameName = _instanceName + "_PageFrame";
            _watchParts.AppendHtmlLine($"<div style=\"height: {_height}px; width: {_width}px;\" class=\"drWebViewer\">");
            _watchParts.AppendHtmlLine(toolbarHtmlContent.ToString());
            // second, the actual pages
            _watchParts.AppendHtmlLine($"<iframe id=\"{frameName}\" name=\"{frameName}\" class=\"drPageFrame\" style=\"height: {myPageFrameHeight}px;\" frameborder=\"0\" scrolling=\"yes\"></iframe>");
            // Moves the 100x30 box up by half the viewer height minus 15 and right by half the
            // width minus 50 to centre it. For a 600x800 viewer that is top -285px and left 350px,
            // using integer division.
            _watchParts.AppendHtmlLine($"<div id=\"{_instanceName + "_BusyIndicator"}\" name=\"{_instanceName + "_BusyIndicator"}\" style=\"width: 100px; height:30px; position: relative; top: -{Height / 2 - 15}px; left: {Width / 2 - 50}px; display:none; background-color: #ffffff\">");

            // No "Loading..." entry exists by default, so the fallback text is shown unless one is
            // added to Localization.
            _watchParts.AppendHtmlLine($"<table style=\"width:100%; height:100%;\"><tr valign=\"middle\"><td class=\"drLoading\">{GetLocaleString("Loading...", "Loading...")}</td><td><img src=\"{GetButtonImagePath(themeVirPath, "loading1.gif")}\"/></td></tr></table>");
            _watchParts.AppendHtmlLine("</div>");

            _watchParts.AppendHtmlLine("</div>");
            _watchParts.AppendHtmlLine($"<iframe id=\"{_instanceName + "_drLoader"}\" src=\"\" frameborder=\"0\" style=\"display: none; width: 1px; height: 1px\"></iframe>");

            return _watchParts;
        }

        /// <summary>
        /// Writes html starting by this object to the specified <paramref name="writer" />
        /// and encoding unsafe characters with the given <paramref name="encoder" />.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.IO.TextWriter" /> to which the content is written.</param>
        /// <param name="encoder">The <see cref="T:System.Text.Encodings.Web.HtmlEncoder" /> which encodes the content to be written.</param>
        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Writes only what has been appended so far; the render methods must be called first
            // or nothing is output.
            _watchParts.WriteTo(writer, encoder);
        }

        /// <summary>
        /// Appends the markup for every visible toolbar to sb and returns the total toolbar height
        /// used for sizing the page frame.
        /// </summary>
        private int GetToolBarHtml(string themeVirPath, ref StringBuilder sb)
        {
            bool ie6 = true;
            bool safari = true;
            string buttonClass = (ie6 ? "drButtonOut" : "drButtonOutIE6");
            string buttonDisabledClass = (safari ? "drButtonDisabled" : "drButtonDisabledIE6");
            var toolBarHeight = 0;
            for (var i = 0; i < _toolbars.Count; i++)
            {
                ToolBar toolbar = _toolbars[i];
                var toolbarEnabled = toolbar.Enabled;
                // Height is added before the visibility check, so hidden toolbars still reduce the
                // page frame height.
                toolBarHeight += toolbar.Height;
                if (!toolbar.Visible)
                {
                    continue;
                }
                sb.Append("<div class=\"drToolbar\" style=\"width: 100%; height: " + toolbar.Height + "px; \">");
                for (var j = 0; j < toolbar.Count; j++)
                {
                    var item = toolbar[j];
                    var menuImage = item.MenuImage;
                    if (!item.Visible)
                    {
                        continue;
                    }
                    if (item.ButtonType == ButtonType.Button)
                    {
                        var toolButton = (ToolButton)item;
                        CommandType commandType = toolButton.CommandType;
                        // PageOfPages renders a GoTo text box with a keypress handler instead of
                        // an image; the page numbers stay blank when the report has no pages.
                        if (commandType == CommandType.PageOfPages)
                        {
                            string goToTitle = GetLocaleString("GoToPage", "GoToPage");
                            var pageText = string.Empty;
                            var pageCountText = string.Empty;
                            if (_intMaxPages > 0)
                            {
                                pageText = _intRenderPage.ToString();
                                pageCountText = _intMaxPages.ToString();
                            }
                            sb.Append("<span title=\"" + goToTitle + "\"><span class=\"drPageOfPages_Label\">" + GetLocaleString("GoTo:", "GoTo:") + "</span><input id=\"" + _instanceName + "_GoTo\" name=\"" + _instanceName + "_GoTo\" type=\"text\" class=\"drPageOfPages_Input\" title=\"" + goToTitle + "\" value=\"" + pageText + "\" " + GetButtonJavaScriptString(toolButton, ScriptType.onkeypress) + "/></span><span class=\"drPageOfPages_Label\"> of " + pageCountText + "</span>");
                        }
                        else if (commandType == CommandType.Find)
                        {
                            string findTitle = GetLocaleString("Find", "Find");
                            // Find also renders as a text input, with its keypress handler running
                            // the Find command.
                            sb.Append("<span title=\"" + findTitle + "\"><span class=\"drFind_Label\">" + GetLocaleString("Find:", "Find:") + "</span><input id=\"" + _instanceName + "_Find\" name=\"" + _instanceName + "_Find\" type=\"text\" class=\"drFind_Input\" title=\"" + findTitle + "\" value=\"\" " + GetButtonJavaScriptString(toolButton, ScriptType.onkeypress) + "/></span>");
                        }
                        else
                        {
                            // The title is the command name looked up in Localization, except for
                            // External buttons, which use their own Title.
                            string title = toolButton.CommandType.ToString();
                            if (toolButton.CommandType == CommandType.External)
                            {
                                title = toolButton.Title;
                            }
                            // An enabled button on an enabled toolbar gets the normal class; any
                            // other combination gets the disabled class.
                            sb.Append("<img id=\"" + _instanceName + toolButton.ID + "\" class=\"" + (toolButton.Enabled ? (toolbarEnabled ? buttonClass : buttonDisabledClass) : buttonDisabledClass) + "\" alt=\"\" src=\"" + GetButtonImagePath(themeVirPath, menuImage.FileName) + "\" title=\"" + GetLocaleString(title, title) + "\" width=\"" + menuImage.Width + "\" height=\"" + menuImage.Height + "\"");
                            // Only enabled buttons on enabled toolbars get hover and click
                            // handlers. An enabled button on a disabled toolbar gets none, and a
                            // disabled button gets the rteDisabled attribute.
                            if (toolbarEnabled && toolButton.Enabled)
                            {
                                sb.Append(GetButtonJavaScriptString() + GetButtonJavaScriptString(toolButton, ScriptType.onclick) + "/>");
                            }
                            else if (toolButton.Enabled)
                            {
                                sb.Append("/>");
                            }
                            else
                            {
                                sb.Append("rteDisabled='0' />");
                            }
                            // Save adds a format drop-down after its icon, with PDF selected.
                            if (commandType == CommandType.Save)
                            {
                                string saveFormats = "<option value=\"XLSX\">XLSX</option><option value=\"DOCX\">DOCX</option>";
                                sb.Append($"<select name=\"{_instanceName}_SaveOption\" id=\"{_instanceName}_SaveOption\" class=\"drSave_Option\"><option value=\"PDF\" selected=\"selected\">PDF</option><option value=\"HTML\">HTML</option><option value=\"MHT\">MHT</option>{saveFormats}</select>");
                            }
                        }
                    }
                    else if (item.ButtonType == ButtonType.Seperator)
                    {
                        // Separators are plain images with no handlers.
                        sb.Append("<img alt=\"\" src=\"" + GetButtonImagePath(themeVirPath, menuImage.FileName) + "\" class=\"" + buttonClass + "\" unselectable='on' />");
                    }
                }
                sb.Append("</div>");
            }
            return toolBarHeight;
        }

        private string GetButtonImagePath(string clientDirectory, string btnImage)
        {
            // Mobile mode uses files under the theme's images folder; otherwise images come
            // through the handler, e.g. "drCacheData.axd?dr_Tool=print.gif" with the default
            // HandlerUri.
            if (_isMobileDevice)
            {
                return clientDirectory + "images/" + btnImage;
            }
            return string.Format("{0}?dr_Tool={1}", HandlerUri, btnImage);
        }

        /// <summary>
        /// 加载默认工具列表
        /// </summary>
        public void LoadDefaultToolbar()
        {
            // Any existing toolbar, even an empty one, suppresses the default.
            if (_toolbars.Count > 0)
            {
                return;
            }

            var toolBar = new ToolBar();

            var leftSpacer = new ToolSeperator("leftspacer");
            leftSpacer.MenuImage.FileName = "leftspacer.gif";
            toolBar.Add(leftSpacer);
            var firstPage = new ToolButton("FirstPage", CommandType.FirstPage);
            firstPage.MenuImage.FileName = "firstpage.gif";
            toolBar.Add(firstPage);
            var previousPage = new ToolButton("PreviousPage", CommandType.PreviousPage);
            previousPage.MenuImage.FileName = "previouspage.gif";
            toolBar.Add(previousPage);
            var nextPage = new ToolButton("NextPage", CommandType.NextPage);
            nextPage.MenuImage.FileName = "nextpage.gif";
            toolBar.Add(nextPage);
            var lastPage = new ToolButton("LastPage", CommandType.LastPage);
            lastPage.MenuImage.FileName = "lastpage.gif";
            toolBar.Add(lastPage);
            var seperator1 = new ToolSeperator("Seperator1");
            seperator1.MenuImage.FileName = "separator.gif";
            toolBar.Add(seperator1);

            // PageOfPages and Find get no image file because they render as text inputs.
            var gotoPagen = new ToolButton("PageOfPages", CommandType.PageOfPages);
            toolBar.Add(gotoPagen);
            var seperator2 = new ToolSeperator("Seperator2");
            seperator2.MenuImage.FileName = "separator.gif";
            toolBar.Add(seperator2);
            var print = new ToolButton("Print", CommandType.Print);
            print.MenuImage.FileName = "print.gif";
            toolBar.Add(print);

            var printCurrent = new ToolButton("PrintCurrent", CommandType.PrintCurrent);
            printCurrent.MenuImage.FileName = "printcurrent.gif";
            toolBar.Add(printCurrent);
            var seperator3 = new ToolSeperator("Seperator3");
            seperator3.MenuImage.FileName = "separator.gif";
            toolBar.Add(seperator3);

            var save = new ToolButton("Save", CommandType.Save);
            save.MenuImage.FileName = "save.gif";
            toolBar.Add(save);
            var seperator4 = new ToolSeperator("Seperator4");
            seperator4.MenuImage.FileName = "separator.gif";
            toolBar.Add(seperator4);

            var find = new ToolButton("Find", CommandType.Find);
            toolBar.Add(find);

            _toolbars.Add(toolBar);
        }

        /// <summary>
        /// Hover handlers added only to enabled buttons on enabled toolbars.
        /// </summary>
        private static string GetButtonJavaScriptString()
        {
            return " OnMouseOver=\"a13(this)\" OnMouseOut=\"a14(this)\" ";
        }

        private string GetButtonJavaScriptString(ToolButton currentButton, ScriptType EventType)
        {
            // For instance "viewer1" and FirstPage this starts
            // onclick="rteDoEvents('viewer1','a15',this,event and ends up as
            // onclick="rteDoEvents('viewer1','a15',this,event,'','')" when no before or after
            // functions are set.
            string script = EventType.ToString() + "=\"rteDoEvents('" + _instanceName + "','" + GetRTECmd(currentButton.CommandType) + "',this,event";
            string value = JsEncode(currentButton.ClientOnBeforeClickFunction);
            // Values that Helper.IsNullString flags become empty strings, so the argument is
            // always present.
            if (Helper.IsNullString(value))
            {
                value = "";
            }
            script = script + ",'" + value + "'";
            value = JsEncode(currentButton.ClientOnAfterClickFunction);
            if (Helper.IsNullString(value))
            {
                value = "";
            }
            script = script + ",'" + value + "'";
            // A postback argument is added only when PostBack is set, giving one more quoted
            // argument.
            if (currentButton.PostBack)
            {
                value = currentButton.PostbackArgs;
                if (value == null)
                {
                    value = "";
                }
                script = script + ",'" + value + "'";
            }
            script += ")\"";
            return script;
        }

        private string GetRTECmd(CommandType cmdType)
        {
            // Maps each built-in command to its client command name; External and any other
            // unlisted command get an empty string.
            switch (cmdType)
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

        private string GetLocaleString(string localeName, string defaultString)
        {
            var localized = (string)null;
            try
            {
                // A missing key throws KeyNotFoundException, which is caught and treated as
                // absent; values Helper.IsNullString flags also fall back to defaultString.
                localized = _localization[localeName];
            }
            catch
            {
                localized = null;
            }
            if (Helper.IsNullString(localized))
            {
                localized = defaultString;
            }

            return localized;
        }

        private string GetThemeVirPath()
        {
            return GetClientDirectory(false) + Theme + "/";
        }

        private string GetClientDirectory(bool absolutePath)
        {
            // absolutePath selects the form FormatHostPath returns, and the content root is passed
            // in for it.
            return _clientDirectory.FormatHostPath(true, absolutePath, _HostEnvironment_ContentRootPath);
        }

        private static string JsEncode(string value)
        {
            if (value != null)
            {
                // Backslash-escapes single quotes only, e.g. it's becomes it\'s; null is returned
                // unchanged.
                return value.Replace("'", "\\'");
            }
            return value;
        }
        #endregion
    }

}
