/*
 * A templated WPF control that shows a generated report one page at a time. OnApplyTemplate
 * fetches the named template parts. If the ToolBox part is empty, it also builds a default toolbar
 * whose buttons and boxes call the navigation, print, find and export methods. Loading a report
 * generates it and stores its Document. GoToPage then asks ReportPageProvider for the page's XAML,
 * reads a page-info prefix into _curPageIndex and _maxPage, and shows the parsed Canvas in the
 * ScrollViewer. Each export method shows a settings dialog where needed, then a save dialog, and
 * hands the stored Document to a format-specific exporter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Markup;
using solroRio.DataReports.PDFExport;
using solroRio.DataReports;

using solroRio.DataReports.XPSExport;
using solroRio.DataReports.HTMLExport;
using solroRio.DataReports.XLSExport;
using solroRio.DataReports.Export;
using SecurityManager = solroRio.PDFWriter.SecurityManager;
using Encryption = solroRio.PDFWriter.Encryption;

namespace solroRio.DataReports.WpfViewer 
{
    public enum Printer { Auto, PDF, HTML}

    /// <summary>
    /// OnApplyTemplate casts each of these parts and uses the border, toolbox, busy indicator,
    /// header, footer and viewer without null checks, so the control template must supply all of
    /// them under these names.
    /// </summary>
    [TemplatePart(Name = TXT_OUTERBORDER, Type = typeof(System.Windows.Controls.Border))]
    [TemplatePart(Name = TXT_ROOTPANEL, Type = typeof(System.Windows.Controls.StackPanel))]
    [TemplatePart(Name = TXT_HEADER, Type = typeof(System.Windows.Controls.Canvas))]
    [TemplatePart(Name = TXT_TOOLBOX, Type = typeof(System.Windows.Controls.StackPanel))]
    [TemplatePart(Name = TXT_VIEWER, Type = typeof(System.Windows.Controls.ScrollViewer))]
    [TemplatePart(Name = TXT_FOOTER, Type = typeof(System.Windows.Controls.Canvas))]
    [TemplatePart(Name = TXT_BUSYINDICATOR, Type = typeof(BusyIndicator))]
    public class WpfViewer : Control
    {
        /// <summary>
        /// Part names passed to GetTemplateChild; they must equal the x:Name values in the control
        /// template.
        /// </summary>
        public const string TXT_OUTERBORDER = "OuterBorder";
        public const string TXT_ROOTPANEL = "RootPanel";
        public const string TXT_HEADER = "Header";
        public const string TXT_TOOLBOX = "ToolBox";
        public const string TXT_VIEWER = "Viewer";
        public const string TXT_FOOTER = "Footer";
        public const string TXT_BUSYINDICATOR = "BusyIndicator";
        #region public properties
        /// <summary>
        /// Display strings keyed by fixed names such as "FirstPage" or "of". GetText reads them
        /// while the default toolbar is built, so edits must happen before the template is applied.
        /// The one exception is "of", which is read again on every page change. A missing or empty
        /// entry falls back to the built-in English text.
        /// </summary>
        public Dictionary<string, string> Localization
        {
            get { return _localization; }
        }

        /// <summary>
        /// These part accessors stay null until OnApplyTemplate has run.
        /// </summary>
        public Canvas Header
        {
            get { return _header; }
        }
        
        public StackPanel ToolBox
        {
            get { return _toolBox; }
        }

        public ScrollViewer Viewer
        {
            get { return _viewer; }
        }

        public Canvas Footer
        {
            get { return _footer; }
        }
        #endregion

        #region private members
        /// <summary>
        /// Filled by the static constructor and used by index. Index 0 is the message box title and
        /// 1 is the image URI format. Indexes 2 to 7 are filter pieces that are joined with an
        /// extension, and 8 and 9 are complete filters. For example, [4] + ".xps" + [3] + ".xps" +
        /// [5] gives "XPS Files (.xps)|*.xps|All Files|*.*".
        /// </summary>
        static string[] _saveFileDialogOptions;

        /// <summary>
        /// Set on the first OnApplyTemplate, so parts are fetched and size handlers attached only
        /// once; later template applications keep the first references.
        /// </summary>
        bool _gotTemplateParts;

        System.Windows.Controls.Border _outterBorder;
        StackPanel _rootPanel;
        Canvas _header;
        StackPanel _toolBox;
        ScrollViewer _viewer;
        Canvas _footer;
        BusyIndicator _busyIdicator;
        /// <summary>
        /// These four controls exist only when the default toolbar is built; with a
        /// template-supplied toolbox they stay null, which is why later code checks them before
        /// use.
        /// </summary>
        TextBox tbxCurPage;
        TextBlock txtPages;
        ComboBox cbExport;
        TextBox tbxFind;
        
        /// <summary>
        /// Current page and page count, both 1-based. preprocessXml updates them from each rendered
        /// page. Until a page has been shown, _maxPage is 0, so Next and Last do nothing.
        /// </summary>
        int _curPageIndex;
        int _maxPage;
        Dictionary<string, string> _localization;

        /// <summary>
        /// Null until a LoadReport overload runs; GetPage turns a null document into an error
        /// message instead of a page.
        /// </summary>
        Document _document;
        ReportPageProvider _renderer;
        #endregion

        #region constuctors
        static WpfViewer()
        {
            // The order of these entries is fixed by the indexes used in the export methods and in
            // showErrorMessage, so inserting or moving one shifts every lookup.
            _saveFileDialogOptions = new string[] { "Data-Reports.NET WpfViewer", _imgStr, "Image Files (", ")|*", "XPS Files (", "|All Files|*.*", "Word Files (", "Excel Files (", "HTML Files (.html)|*.html|All Files|*.*", "PDF Files (.pdf)|*.pdf|All Files|*.*" };
        }

        /// <summary>
        /// DefaultStyleKey makes WPF look up the theme style, and with it the template, registered
        /// for WpfViewer.
        /// </summary>
        public WpfViewer()
        {
            this.DefaultStyleKey = typeof(WpfViewer);

            _localization = new Dictionary<string, string>();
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

            // One provider is kept for the control's lifetime and reused for every page.
            _renderer = new ReportPageProvider();
        }
        #endregion

        #region public overrides
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Runs the setup below only on the first template application.
            if (!_gotTemplateParts)
            {
                _gotTemplateParts = true;
                _outterBorder = (System.Windows.Controls.Border)GetTemplateChild(TXT_OUTERBORDER);
                _rootPanel = (StackPanel)GetTemplateChild(TXT_ROOTPANEL);
                _header = (Canvas)GetTemplateChild(TXT_HEADER);
                _toolBox = (StackPanel)GetTemplateChild(TXT_TOOLBOX);
                _viewer = (ScrollViewer)GetTemplateChild(TXT_VIEWER);
                _footer = (Canvas)GetTemplateChild(TXT_FOOTER);
                _busyIdicator = (BusyIndicator)GetTemplateChild(TXT_BUSYINDICATOR)    ;
                // Loads Images/loading.png from this assembly; the indicator starts hidden and is
                // shown only around rendering and searching.
                _busyIdicator.ImageSource = new BitmapImage(GetUri("loading"));
                _busyIdicator.Visibility = Visibility.Collapsed;
                // A template that already puts children in the ToolBox gets no default toolbar. In
                // that case, tbxCurPage, txtPages, cbExport and tbxFind stay null and page numbers
                // are not shown.
                if (_toolBox.Children.Count == 0)
                {
                    ToolBar defalutToolBar = new ToolBar("Default");
                    // One separator bitmap is shared as the source of several spacer images.
                    BitmapImage bmpSep = new BitmapImage(GetUri("separator"));
                    defalutToolBar.Items.Add(NewSpacer(new BitmapImage(GetUri("LeftSpacer"))));

                    // Each navigation button reacts to MouseLeftButtonDown and gets its tooltip
                    // text from GetText, so localized labels apply here.
                    ImageButton fisrPageImageButton = NewImageButton(CommandType.FirstPage);
                    fisrPageImageButton.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(firstPageImageButton_MouseLeftButtonDown);
                    defalutToolBar.Items.Add(fisrPageImageButton);
                    ToolTipService.SetToolTip(fisrPageImageButton, GetText("FirstPage", "First Page"));

                    ImageButton preImageButton = NewImageButton(CommandType.PreviousPage);
                    preImageButton.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(preImageButton_MouseLeftButtonDown);
                    defalutToolBar.Items.Add(preImageButton);
                    ToolTipService.SetToolTip(preImageButton, GetText("PreviousPage", "Previous Page"));

                    ImageButton nextImageButton = NewImageButton(CommandType.NextPage);
                    nextImageButton.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(nextImageButton_MouseLeftButtonDown);
                    defalutToolBar.Items.Add(nextImageButton);
                    ToolTipService.SetToolTip(nextImageButton, GetText("NextPage", "Next Page"));

                    ImageButton lastPageImage = NewImageButton(CommandType.LastPage);
                    lastPageImage.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(lastPageImage_MouseLeftButtonDown);
                    defalutToolBar.Items.Add(lastPageImage);
                    ToolTipService.SetToolTip(lastPageImage, GetText("LastPage", "Last Page"));

                    defalutToolBar.Items.Add(NewSpacer(bmpSep));

                    //txtGoTo
                    TextBlock txtBlockGoTo = new TextBlock();
                    txtBlockGoTo.Name = "txtBlockGoTo";
                    txtBlockGoTo.Height = 24;
                    txtBlockGoTo.Width = 56;
                    txtBlockGoTo.FontSize = 12;
                    txtBlockGoTo.Padding = new Thickness(2);
                    txtBlockGoTo.Text = GetText("GoTo:", "GoTo:");
                    txtBlockGoTo.TextAlignment = TextAlignment.Center;
                    defalutToolBar.Items.Add(txtBlockGoTo);

                    // The box shows the current page number, which preprocessXml writes on every
                    // page change. Pressing Enter in it jumps to the typed page.
                    tbxCurPage = new TextBox();
                    tbxCurPage.Name = "currentPage";
                    tbxCurPage.Height = 24;
                    tbxCurPage.Width = 60;
                    tbxCurPage.FontSize = 12;
                    tbxCurPage.KeyUp += new System.Windows.Input.KeyEventHandler(tbxCurPage_KeyUp);

                    defalutToolBar.Items.Add(tbxCurPage);
                    ToolTipService.SetToolTip(tbxCurPage, GetText("GoToPage", "GoTo Page"));
                    // Shows "of N" once a page has rendered; until then it holds only the
                    // localized "of".
                    txtPages = new TextBlock();
                    txtPages.Name = "txtBlockPages";
                    txtPages.Height = 24;
                    txtPages.Width = 56;
                    txtPages.FontSize = 12;
                    txtPages.Padding = new Thickness(2);
                    txtPages.Margin = new Thickness(4,0,0,0);
                    txtPages.Text = GetText("of", "of");
                    defalutToolBar.Items.Add(txtPages);

                    defalutToolBar.Items.Add(NewSpacer(bmpSep));

                    // The print and save buttons are 27 wide; the other buttons use the default of
                    // 26 from the shorter overload.
                    ImageButton printImageButton = NewImageButton(CommandType.Print, 27);
                    printImageButton.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(printImageButton_MouseLeftButtonDown);
                    defalutToolBar.Items.Add(printImageButton);
                    ToolTipService.SetToolTip(printImageButton, GetText("Print", "Print"));

                    ImageButton curPrintImageButton = NewImageButton(CommandType.PrintCurrent, 27);
                    curPrintImageButton.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(curPrintImageButton_MouseLeftButtonDown);
                    defalutToolBar.Items.Add(curPrintImageButton);
                    ToolTipService.SetToolTip(curPrintImageButton, GetText("PrintCurrent", "Print Current"));

                    defalutToolBar.Items.Add(NewSpacer(bmpSep));


                    ImageButton saveImageButton = NewImageButton(CommandType.Save, 27);
                    saveImageButton.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(saveImageButton_MouseLeftButtonDown);
                    defalutToolBar.Items.Add(saveImageButton);
                    ToolTipService.SetToolTip(saveImageButton, GetText("Save", "Save"));

                    // The item order here must match the SelectedIndex branches in
                    // saveImageButton_MouseLeftButtonDown: 0 PDF, 1 HTML, 2 Image, 3 XPS, 4 XLSX,
                    // 5 DOCX.
                    cbExport = new ComboBox();
                    cbExport.Width = 80;
                    cbExport.Height = 24;
                    cbExport.Name = "cbExport";
                    cbExport.FontSize = 12;
                    cbExport.Margin = new Thickness(4,0,4,0);
                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.Content = "PDF";
                    // Preselecting PDF makes index 0 the default, so Save exports PDF unless the
                    // user changes it.
                    cbi.IsSelected = true;
                    cbExport.Items.Add(cbi);
                    cbi = new ComboBoxItem();
                    cbi.Content = "HTML";
                    cbExport.Items.Add(cbi);
                    cbi = new ComboBoxItem();
                    cbi.Content = "Image";
                    cbExport.Items.Add(cbi);
                    cbi = new ComboBoxItem();
                    cbi.Content = "XPS";
                    cbExport.Items.Add(cbi);
                    cbi = new ComboBoxItem();
                    cbi.Content = "XLSX";
                    cbExport.Items.Add(cbi);
                    cbi = new ComboBoxItem();
                    cbi.Content = "DOCX";
                    cbExport.Items.Add(cbi);

                    defalutToolBar.Items.Add(cbExport);

                    defalutToolBar.Items.Add(NewSpacer(bmpSep));

                    //txtSearch==========================
                    TextBlock txtBlockFind = new TextBlock();
                    txtBlockFind.Name = "txtBlockFind";
                    txtBlockFind.Height = 24;
                    txtBlockFind.Width = 56;
                    txtBlockFind.FontSize = 12;
                    txtBlockFind.Padding = new Thickness(2);
                    txtBlockFind.Text = GetText("Find:", "Find:");
                    txtBlockFind.TextAlignment = TextAlignment.Center;
                    defalutToolBar.Items.Add(txtBlockFind);

                    tbxFind = new TextBox();
                    tbxFind.Name = "findText";
                    tbxFind.Height = 24;
                    tbxFind.Width = 90;
                    tbxFind.FontSize = 11;
                    tbxFind.KeyUp += new KeyEventHandler(tbxFind_KeyUp);

                    defalutToolBar.Items.Add(tbxFind);
                    ToolTipService.SetToolTip(tbxFind, GetText("Find", "Find"));
                    _toolBox.Children.Add(defalutToolBar);                    
                }
                // Whenever the outer border or the toolbox changes size, the viewer height is
                // recomputed so the viewer fills the space left over.
                _outterBorder.SizeChanged += new SizeChangedEventHandler(_outterBorder_SizeChanged);
                _toolBox.SizeChanged += new SizeChangedEventHandler(_toolBox_SizeChanged);
                // Forces a layout pass so the toolbox's ActualHeight is available to AdjustViewer.
                _toolBox.UpdateLayout();
            }
        }
        #endregion

        #region utilities
        private ImageButton NewImageButton(CommandType type)
        {
            return NewImageButton(type, 26);
        }

        /// <summary>
        /// The image is taken from Images/{name}.png, where the name is the command's enum name.
        /// For example, CommandType.NextPage loads Images/NextPage.png, so every command used needs
        /// a PNG with exactly that name.
        /// </summary>
        private ImageButton NewImageButton(CommandType type, double width)
        {
            return new ImageButton(type) { ImageSource = new BitmapImage(GetUri(type.ToString())), ImageWidth = 20, ImageHeight = 21, Width = width, Height = 26 };
        }

        private static Image NewSpacer(BitmapImage bitmap)
        {
            return new Image()
            {
                Source = bitmap,
                Stretch = Stretch.None,
                Height = 21
            };      
        }

        /// <summary>
        /// Fills the {0} slot of _imgStr with the given name, giving a pack URI to a PNG under
        /// Images in this assembly.
        /// </summary>
        private static Uri GetUri(string bmpName)
        {
            return new Uri(string.Format(_imgStr, bmpName), UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// Gives the viewer the control's Height minus the header, toolbox and footer heights,
        /// minus all their vertical margins and the viewer's own margins. The toolbox uses
        /// ActualHeight once laid out and its declared Height before that. Example with zero
        /// margins: Height 600, header 30, toolbox 30 and footer 20 give a viewer height of 520.
        /// The busy indicator top is then 520/2 + 30 + 30 - 15 = 305.
        /// </summary>
        private void AdjustViewer()
        {
            double h1, h2, h3;
            h1 = _header.Height + _header.Margin.Top + _header.Margin.Bottom;
            h2 = (_toolBox.ActualHeight > 0 ? _toolBox.ActualHeight : _toolBox.Height) + _toolBox.Margin.Top + _toolBox.Margin.Bottom;
            h3 = this.Height - h1 - _footer.Height - _footer.Margin.Top - _footer.Margin.Bottom - h2 - _viewer.Margin.Top - _viewer.Margin.Bottom;

            // The assignment and the indicator move are skipped when the height is already
            // correct.
            if (h3 != _viewer.Height)
            {
                _viewer.Height = h3;

                // Places the indicator at the viewer's vertical middle in control coordinates,
                // raised by 15.
                setWaitingLableLocation((_viewer.Height / 2 + h1 + h2 - 15));
            }
        }

        private void _outterBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustViewer();
        }

        private void _toolBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustViewer();
        }
        #endregion

        const string _imgStr = @"pack://application:,,,/solroRio.DataReports.WpfViewer;component/Images/{0}.png";

        #region viewer functions
        /// <summary>
        /// Every LoadReport overload generates the report before showing it, so the document and
        /// its page count exist when page 1 is rendered.
        /// </summary>
        public void LoadReport(ref jaldeRel report)
        {
            report.Generate();
            showDocument(report.Document);
        }

        public void LoadReport(String fileName)
        {
            jaldeRel report = new jaldeRel();
            report.LoadLayout(fileName);
            report.Generate();
            showDocument(report.Document);
        }

        public void LoadReport(Stream stream)
        {
            jaldeRel report = new jaldeRel();
            report.LoadLayout(ref stream);
            report.Generate();
            showDocument(report.Document);
        }
        
        /// <summary>
        /// _curPageIndex is set to 1 before rendering; GoToPage then replaces it and _maxPage with
        /// the values from the page-info prefix.
        /// </summary>
        private void showDocument(Document doc)
        {
            _document = doc;
            _curPageIndex = 1;
            GoToPage(1);
        }

        private void firstPageImageButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            GoToPage(1);
        }

        /// <summary>
        /// Does nothing on page 1, because p would be 0.
        /// </summary>
        private void preImageButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            int p = _curPageIndex - 1;
            if (p > 0)
            {
                GoToPage(p);
            }
        }

        /// <summary>
        /// Does nothing on the last page, or before any page has set _maxPage.
        /// </summary>
        private void nextImageButton_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            int p = _curPageIndex + 1;
            if (p <= _maxPage)
            {
                GoToPage(p);
            }
        }

        /// <summary>
        /// Skips the render when already on the last page.
        /// </summary>
        private void lastPageImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_curPageIndex < _maxPage)
            {
                GoToPage(_maxPage);
            }
        }

        /// <summary>
        /// Runs on Enter. A number from 1 to _maxPage that differs from the current page triggers
        /// navigation, and preprocessXml then rewrites the box. Any other input puts the current
        /// page back in the box. Example: with 10 pages, typing "12" or "abc" reverts the text to
        /// the current index.
        /// </summary>
        private void tbxCurPage_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                int p = -1;
                string str = tbxCurPage.Text;
                if (!Helper.IsNullString(str) && int.TryParse(str, out p))
                {
                    if (p != _curPageIndex && p > 0 && p <= _maxPage)
                    {
                        GoToPage(p);
                        return;
                    }
                }
                tbxCurPage.Text = _curPageIndex.ToString();
            }
        }

        private void curPrintImageButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            doPrint(true);
        }

        private void printImageButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            doPrint(false);
        }

        private void saveImageButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With a template-supplied toolbox cbExport is null, and Save does nothing.
            if (cbExport != null)
            {
                int i = cbExport.SelectedIndex;
                if(i == 0)
                    doPDFExport();
                else if (i == 1) 
                    doHTMLExport();
                else if (i == 2)
                    doImageExport();
                else if(i == 3)
                    doXPSExport();
                else if (i == 4)
                    doExcelExport();
                else if (i == 5)
                    doWordExport();
            }
        }

        /// <summary>
        /// Starts a search from the current page only on Enter with non-empty text.
        /// </summary>
        private void tbxFind_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && !Helper.IsNullString(tbxFind.Text))
            {
                doFind(_curPageIndex, tbxFind.Text);
                return;
            }
        }

        /// <summary>
        /// Does nothing without a document that has pages. For a current-page print, the user range
        /// option is disabled and only _curPageIndex is sent. Otherwise the dialog's range is used
        /// only when both ends are positive, From is not after To, and To does not exceed MaxPages.
        /// Any other range prints everything. Example with 8 pages: choosing 3 to 5 prints pages 3
        /// to 5, while 3 to 12 prints pages 1 to 8.
        /// </summary>
        public void doPrint(bool onlyCurPage)
        {
            if (_document == null || _document.MaxPages <= 0)
                return;
            PrintDialog dialog = new PrintDialog();
            dialog.PageRangeSelection = System.Windows.Controls.PageRangeSelection.AllPages;
            dialog.UserPageRangeEnabled = !onlyCurPage;

            if (dialog.ShowDialog() == true)
            {
                int pageInd1;
                int pageInd2;

                if (onlyCurPage)
                {
                    pageInd1 = _curPageIndex;
                    pageInd2 = _curPageIndex;
                }
                else
                {
                    int j = dialog.PageRange.PageFrom;
                    int k = dialog.PageRange.PageTo;
                    pageInd1 = 1;
                    pageInd2 = (int)_document.MaxPages;
                    if (k > 0 && j > 0)
                    {
                        if ((k <= pageInd2) && (j <= k))
                        {
                            pageInd1 = j;
                            pageInd2 = k;
                        }
                    }
                }

                // The chosen first and last page numbers go to XpsPrintPaginator, and the job
                // description passed to PrintDocument is the report's string form.
                DocumentPaginator documentPaginator = new XpsPrintPaginator(_document, pageInd1, pageInd2);

                dialog.PrintDocument(documentPaginator, _document.Report.ToString());
            }
        }

        /// <summary>
        /// Shows the busy indicator with reset false, so the current page stays visible while the
        /// new one renders. An error result has its 7-character "%ERROR%" prefix removed and the
        /// rest shown in a message box; this literal must agree with the marker the renderer
        /// prepends. Otherwise the page-info prefix is removed and the XAML is parsed. Only a
        /// Canvas root replaces the viewer content, so any other result leaves the previous page in
        /// place.
        /// </summary>
        public void GoToPage(int pageIndex)
        {
            ShowBusyIndicator(true, false);

            string rootXml = _renderer.GetPage(_document, pageIndex, true);

            if (!string.IsNullOrEmpty(rootXml))
            {
                if (rootXml.StartsWith("%ERROR%"))
                {
                    showErrorMessage(rootXml.Substring(7));
                }
                else
                {
                    rootXml = preprocessXml(ref rootXml);

                    object oContent = XamlReader.Parse(rootXml);

                    if (oContent != null && (oContent is Canvas))
                    {
                        Canvas content = (Canvas)oContent;

                        this._viewer.Content = content;
                        this._viewer.UpdateLayout();
                    }
                }            
            }
            ShowBusyIndicator(false, false);
        }

        /// <summary>
        /// Passes the current page to Document.Find by ref. When Find reports success, it navigates
        /// to the page index left in that variable, unless that is the page already shown. Every
        /// path hides the busy indicator, either directly or through GoToPage.
        /// </summary>
        public void doFind(int currentPageNo, string txtFind)
        {
            ShowBusyIndicator(true, false);
            int pageIndex = _curPageIndex;
            if (_document != null && _document.Find(txtFind, ref pageIndex))
            {
                if (_curPageIndex != pageIndex)
                {
                    GoToPage(pageIndex);
                    return;
                }
                ShowBusyIndicator(false, false);
                return;
            }               
            ShowBusyIndicator(false, false);
        }

        /// <summary>
        /// Expects the form "%PISTART%cur|max%PIEND%xaml". For
        /// "%PISTART%3|10%PIEND%&lt;Canvas…&gt;", the text between the markers is "3|10", giving
        /// current page 3 and max 10, and the method returns "&lt;Canvas…&gt;". The 9 and 7 are the
        /// lengths of the two markers. The page numbers are read only when the start marker is
        /// present and the inner text splits into exactly two parts. The prefix up to the end
        /// marker is removed whenever that marker appears after index 0. Each number is stored only
        /// if it parses.
        /// </summary>
        private string preprocessXml(ref  string rootXml)
        {
            int pie = rootXml.IndexOf("%PIEND%");
            if (pie > 0)
            {
                if (rootXml.StartsWith("%PISTART%"))
                {
                    string subs = rootXml.Substring(9, pie - 9);

                    string[] pageInfor = subs.Split(pageSplitor);

                    if (pageInfor != null && pageInfor.Length == 2)
                    {
                        int tmp = 0;

                        if (int.TryParse(pageInfor[0], out tmp))
                        {
                            _curPageIndex = tmp;

                            if (tbxCurPage != null)
                            {
                                tbxCurPage.Text = _curPageIndex.ToString();
                            }
                        }
                        tmp = 0;

                        if (int.TryParse(pageInfor[1], out tmp))
                        {
                            _maxPage = tmp;

                            if (txtPages != null)
                            {
                                txtPages.Text = GetText("of", "of") + " " + _maxPage.ToString();
                            }
                        }
                    }
                }
                rootXml = rootXml.Substring(pie + 7);
            }
            return rootXml;
        }

        /// <summary>
        /// Separates the current page from the page count inside the page-info prefix.
        /// </summary>
        private static readonly char[] pageSplitor = new char[] {'|'};

        /// <summary>
        /// Centres the indicator horizontally by placing its left edge 60 left of the viewer's
        /// middle, and sets its top to h. Each coordinate is applied only when positive. These
        /// Canvas attached values take effect only if the indicator's parent in the template is a
        /// Canvas.
        /// </summary>
        private void setWaitingLableLocation(double h)
        {
            if (_viewer != null && _busyIdicator != null)
            {
                if (_viewer.ActualWidth > 0)
                {
                    Canvas.SetLeft(_busyIdicator, _viewer.ActualWidth / 2 - 60);
                }
                if (h > 0)
                {
                    Canvas.SetTop(_busyIdicator, h);
                }

            }
        }

        /// <summary>
        /// This public form uses reset true, which also clears the viewer content when showing the
        /// indicator; the internal calls pass false to keep the page on screen.
        /// </summary>
        public void ShowBusyIndicator(bool visible)
        {
            ShowBusyIndicator(visible, true);
        }

        public void ShowBusyIndicator(bool visible, bool reset)
        {
            if (_busyIdicator != null)
            {
                if (visible)
                {
                    _busyIdicator.Visibility = Visibility.Visible;
                    if (reset)
                        _viewer.Content = null;
                }
                else
                {
                    _busyIdicator.Visibility = Visibility.Collapsed;
                }
            }
        }
        #endregion

        #region export functions

        /// <summary>
        /// Returns without a document that has pages, or if the user cancels either the PDF
        /// settings dialog or the save dialog. A SecurityManager is attached only when a user or
        /// owner password is set. The copy, edit, print and form-filling permissions are applied
        /// only together with an owner password, and any protected file uses 128-bit standard
        /// encryption.
        /// </summary>
        public void doPDFExport()
        {
            if (_document == null || _document.MaxPages <= 0)
                return;

            frmPDFExport frm = new frmPDFExport();
            frm.Owner = Window.GetWindow(this);
            frm.ShowDialog();

            if (frm.DialogResult == true)
            {
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.FileName = _document.Report.ToString() + ".pdf";
                dlg.DefaultExt = ".pdf";
                dlg.Filter = _saveFileDialogOptions[9];

                if (dlg.ShowDialog() == true)
                {
                    string fileName = dlg.FileName;
                    PDFDocument document = new PDFDocument();
                    PdfExportSettings pdfSetting = frm.pdfSettings; 
                    document.Title = pdfSetting.Title;
                    document.Compress = pdfSetting.Compress;
                    document.EmbedFont = pdfSetting.EmbedFont;

                    if (!Helper.IsNullString(pdfSetting.OwnerPassword) || !Helper.IsNullString(pdfSetting.UserPassword))
                    {
                        SecurityManager security = new SecurityManager();

                        if (!Helper.IsNullString(pdfSetting.UserPassword))
                            security.UserPassword = pdfSetting.UserPassword;

                        if (!Helper.IsNullString(pdfSetting.OwnerPassword))
                        {
                            security.OwnerPassword = pdfSetting.OwnerPassword;
                            security.AllowCopy = pdfSetting.AllowCopy;
                            security.AllowEdit = pdfSetting.AllowEdit;
                            security.AllowPrint = pdfSetting.AllowPrint;
                            security.AllowFormFilling = pdfSetting.AllowFormFilling;
                        }

                        security.Encryption = Encryption.STANDARD_128Bit;

                        document.SecurityManager = security;
                    }
                    document.Export(_document, fileName);
                }
            }
        }

        /// <summary>
        /// Requires pages on both the document and its report. The HTML margins are copied from the
        /// report's page margins, and all pages from 1 to MaxPages are exported, as one or several
        /// files depending on IsMultiPage. Exceptions thrown anywhere in this method are caught and
        /// not reported.
        /// </summary>
        public void doHTMLExport()
        {
            if (_document == null || _document.MaxPages <= 0)
                return;
            try
            {
                jaldeRel report = _document.Report;
                if (report == null)
                    return;

                if (report != null && report.MaxPages > 0)
                {
                    frmHTMLExport frm = new frmHTMLExport();
                    frm.Owner = Window.GetWindow(this);
                    frm.ShowDialog();

                    if (frm.DialogResult == true)
                    {
                        Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                        dlg.FileName = _document.Report.ToString() + ".html";
                        dlg.DefaultExt = ".html";
                        dlg.Filter = _saveFileDialogOptions[8];

                        if (dlg.ShowDialog() == true)
                        {
                            string fileName = dlg.FileName;
                            HtmlExportSettings htmlSetting = frm.htmlSettings;
                            solroRio.DataReports.HTMLExport.HTMLDocument htmlDoc = new solroRio.DataReports.HTMLExport.HTMLDocument();
                                
                            htmlDoc.Title = htmlSetting.Title;
                            htmlDoc.CharSet = htmlSetting.CharSet;
                            Margins rptMargin = report.PageSetting.Margins;
                            htmlDoc.Margins = new solroRio.DataReports.Margins(rptMargin.Left, rptMargin.Top, rptMargin.Right, rptMargin.Bottom);
                            htmlDoc.Export(fileName, _document, 1, (int)_document.MaxPages, htmlSetting.IsMultiPage);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Opens no settings dialog and does not check the page count. The save filter reads "XPS
        /// Files (.xps)|*.xps|All Files|*.*".
        /// </summary>
        public void doXPSExport()
        {
            if (_document == null)
                return;
            string defaultExt = ".xps";
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.FileName = _document.Report.ToString() + defaultExt;
            dlg.DefaultExt = defaultExt;
            dlg.Filter = _saveFileDialogOptions[4] + defaultExt + _saveFileDialogOptions[3] + defaultExt + _saveFileDialogOptions[5];

            if (dlg.ShowDialog() == true)
            {
                XPSDocument xpsDocument = new XPSDocument();
                xpsDocument.Export(_document, dlg.FileName);
            }
        }

        /// <summary>
        /// The extension comes from the chosen ImageType name in lower case, with jpeg changed to
        /// jpg and tiff to tif. For example, a Png format gives ".png" and the filter "Image Files
        /// (.png)|*.png|All Files|*.*".
        /// </summary>
        public void doImageExport()
        {
            if (_document == null || _document.MaxPages <= 0)
                return;

            frmImageExport frm = new frmImageExport();
            frm.Owner = Window.GetWindow(this);
            frm.ShowDialog();
         
            if (frm.DialogResult == true)
            {
                ImageType imageType = frm.imgSettings.Format;
                string defaultExt = imageType.ToString().ToLower();
                if (defaultExt == "jpeg")
                    defaultExt = "jpg";
                else if (defaultExt == "tiff")
                    defaultExt = "tif";

                defaultExt = "." + defaultExt;

                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.FileName =_document.Report.ToString() + defaultExt;
                dlg.DefaultExt = defaultExt;
                dlg.Filter = _saveFileDialogOptions[2] + defaultExt + _saveFileDialogOptions[3] + defaultExt + _saveFileDialogOptions[5];

                if (dlg.ShowDialog() == true)
                {
                    string strFile = dlg.FileName;
                    solroRio.DataReports.ImageExport.ImageDocument imgDocument = new solroRio.DataReports.ImageExport.ImageDocument();
                    // FileMode.Create replaces an existing file of that name. The finally block
                    // flushes and closes the stream even if the export throws.
                    FileStream fs = new FileStream(strFile, FileMode.Create, FileAccess.ReadWrite);
                    try 
	                {	        
                        // Exports every page, 1 to MaxPages, into the single stream, in the format
                        // mapped from the chosen image type.
                        imgDocument.Export(fs, ImgExportSettings.GetImageFormat(imageType), _document, 1, (int)_document.MaxPages);
                    }
                    finally
                    {
                        fs.Flush();
                        fs.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same save-dialog pattern as XPS, with the filter "Excel Files
        /// (.xlsx)|*.xlsx|All Files|*.*".
        /// </summary>
        public void doExcelExport()
        {
            if (_document == null)
                return;
            string defaultExt = ".xlsx";
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

            dlg.FileName = _document.Report.ToString() + defaultExt;
            dlg.DefaultExt = defaultExt;
            dlg.Filter = _saveFileDialogOptions[7] + defaultExt + _saveFileDialogOptions[3] + defaultExt + _saveFileDialogOptions[5];
                
            if (dlg.ShowDialog() == true)
            {
                XLSDocument xlsDocument = new XLSDocument();
                xlsDocument.Export(_document, dlg.FileName);
            }
        }

        /// <summary>
        /// Uses filter piece 6, giving "Word Files (.docx)|*.docx|All Files|*.*".
        /// </summary>
        public void doWordExport()
        {
            if (_document == null)
                return;
            string defaultExt = ".docx";
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.FileName = _document.Report.ToString() + defaultExt;
            dlg.DefaultExt = defaultExt;
            dlg.Filter = _saveFileDialogOptions[6] + defaultExt + _saveFileDialogOptions[3] + defaultExt + _saveFileDialogOptions[5];


            if (dlg.ShowDialog() == true)
            {
                MSWordDocument docDocument = new MSWordDocument();
                docDocument.Export(_document, dlg.FileName);
            }

        }
        #endregion

        #region message
        /// <summary>
        /// The dialog title comes from entry 0 of the filter table.
        /// </summary>
        private void showErrorMessage(string errMsg)
        {
            String title = _saveFileDialogOptions[0];
            MessageBox.Show(errMsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// A missing key makes the dictionary indexer throw, which is caught here; that case and an
        /// empty value both return defautText.
        /// </summary>
        private string GetText(string key, string defautText)
        {
            string text = null;
            try
            {
                text = _localization[key];
            }
            catch
            {
                text = null;
            }
            if (string.IsNullOrEmpty(text))
            {
                text = defautText;
            }

            return text;
        }
        #endregion
    }
}
