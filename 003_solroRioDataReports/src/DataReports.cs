/*
 * Defines a report component that holds page settings, sections, data fields, a data source and
 * script settings, plus a Detail section type built on Section. Layouts come in and go out through
 * ReportXmlSerializer, and every load or save clears the generated flag so that the next Generate
 * call rebuilds the lazily created Document. Row values are read through an internal DataBinder
 * that other code assigns; until it is assigned, GetCurrentDBValue returns DBNull.Value. Lifecycle
 * events are stored in internal delegate fields, and internal Raise methods fire them and report
 * whether any handler was attached. Page-related properties forward to one PageSettings object,
 * and ShouldSerialize methods keep default values out of the saved layout.
 */
namespace solroRio.DataReports
{
    using Microsoft.CSharp;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Data.Common;
    using System.Drawing.Design;
    using System.Drawing.Printing;
    using System.IO;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    /// <summary>
    /// ToolboxItem(false) keeps this component off the designer toolbox. ISupportInitialize is
    /// implemented with empty BeginInit and EndInit, so batched initialization gets no special
    /// handling.
    /// </summary>
    [ToolboxItem(false)]
    public class jaldeRel : Component, ISupportInitialize
    {
        private string version;
        private float width;
        private bool isDirty;
        private long maxPages;
        private jaldeRel parentReport;
        private SectionCollection sections;
        private CrossSectionControlCollection crossSectionControls;
        /// <summary>
        /// These backing delegates for the public events are internal, so other types in the
        /// assembly can read or invoke them directly as well as through the Raise methods. Each
        /// field is null until a handler is added.
        /// </summary>
        internal EventHandler DataInitializeHandlers;
        internal EventHandler DataFetchHandlers;
        internal EventHandler NoDataHandlers;
        internal EventHandler ReportEndHandlers;
        internal EventHandler ReportStartHandlers;
        internal EventHandler DataSourceChangedHandlers;
        internal PageInitializeHandler PageInitializeHandlers;
        private string script;
        private ScriptLanguage scriptLanguage;
        private FieldsCollection fields;
        private DataAdapter dataAdapter;
        private object dataSource;
        private bool eof;
        private Document document;
        private bool generated;
        private DataBinder dataManager;
        private object tag;
        /// <summary>
        /// Both script reference arrays stay null until they are assigned, and they are stored by
        /// reference without being copied.
        /// </summary>
        private string[] scriptRefAssemblies;
        private string[] scriptRefNameSpaces;
        /// <summary>
        /// This object backs ReportWidth, Margins, Orientation, PaperHeight, PaperWidth and
        /// PaperKind. Replacing it through PageSetting changes all of those values at once.
        /// </summary>
        protected PageSettings pageSettings;
        /// <summary>
        /// This second field collection is separate from fields and is exposed internally as
        /// SummaryFields. ClearDataManagerRelations_ resets both collections.
        /// </summary>
        internal FieldsCollection ReportFields;
        private string clientDirectory;
        private bool rightToLeftLayout;
        private WaterMark waterMark;
        private ReportUnits reportUnits;
        private bool showGrid;
        private bool showMargin;
        private bool useRollPaper;
        internal string BookmarkHeading;
        /// <summary>
        /// Bookmark state is internal and is surfaced publicly as BookmarkTitle and
        /// BookmarkTemplates over these same two fields.
        /// </summary>
        internal List<Bookmark> BookmarkItems;
        internal bool Ready;
        private List<ParameterItem> parameterItems;

        /// <summary>
        /// These defaults match the serialization rules further down: Inch units, the grid shown,
        /// margins hidden, no roll paper and left-to-right layout. Sections, cross-section
        /// controls, the Document and the data binder stay null here; the first three are created
        /// on first access.
        /// </summary>
        public jaldeRel()
        {
            this.version = "7.5.0.0";
            this.waterMark = new WaterMark();
            this.pageSettings = new PageSettings();
            this.scriptLanguage = ScriptLanguage.CSharp;
            this.fields = new FieldsCollection();
            this.ReportFields = new FieldsCollection();
            this.eof = false;
            this.maxPages = 0L;
            this.generated = false;
            this.rightToLeftLayout = false;
            this.reportUnits = ReportUnits.Inch;
            this.showGrid = true;
            this.showMargin = false;
            this.useRollPaper = false;
            this.BookmarkHeading = string.Empty;
            this.BookmarkItems = new List<Bookmark>();
            this.Ready = false;
            this.parameterItems = new List<ParameterItem>();
        }

        /// <summary>
        /// The setter replaces the list reference itself and does not check it, so a null list can
        /// be stored.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public List<ParameterItem> ParameterItems
        {
            get
            {
                return this.parameterItems;
            }
            set
            {
                this.parameterItems = value;
            }
        }

        /// <summary>
        /// The property is read-only and returns the string the constructor set.
        /// </summary>
        [Category("Design"), Description("Indicates Version of Report")]
        public string Version
        {
            get
            {
                return this.version;
            }
        }

        [Category("Design"), Description("Indicates Script Language Used by End-User-Designer Based Reports.")]
        public ScriptLanguage ScriptLanguage
        {
            get
            {
                return this.scriptLanguage;
            }
            set
            {
                this.scriptLanguage = value;
            }
        }

        /// <summary>
        /// Editing the array from the property grid goes through UITypeEditorList.
        /// </summary>
        [Category("Design"), Description("Indicates Script Referenced Assemblies Used by End-User-Designer Based Reports."), Editor(typeof(UITypeEditorList), typeof(UITypeEditor))]
        public string[] ScriptRefAssemblies
        {
            get
            {
                return this.scriptRefAssemblies;
            }
            set
            {
                this.scriptRefAssemblies = value;
            }
        }

        [Category("Design"), Description("Indicates Script Referenced NameSpaces Used by End-User-Designer Based Reports."), Editor(typeof(UITypeEditorList), typeof(UITypeEditor))]
        public string[] ScriptRefNameSpaces
        {
            get
            {
                return this.scriptRefNameSpaces;
            }
            set
            {
                this.scriptRefNameSpaces = value;
            }
        }

        [DefaultValue(true), Description("Indicates whether to Draw Grid at Design Time."), Category("Design")]
        public bool ShowGrid
        {
            get
            {
                return this.showGrid;
            }
            set
            {
                this.showGrid = value;
            }
        }

        [DefaultValue(false), Category("Design"), Description("Indicates whether to Draw Margins at Design Time."), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowMargin
        {
            get
            {
                return this.showMargin;
            }
            set
            {
                this.showMargin = value;
            }
        }

        [Category("Design"), Description("Specifies units of measurement used.")]
        public ReportUnits ReportUnits
        {
            get
            {
                return this.reportUnits;
            }
            set
            {
                this.reportUnits = value;
            }
        }

        /// <summary>
        /// The designer calls ShouldSerializeX to decide whether to write property X. Inch is the
        /// constructor default, so it is written only when the units differ.
        /// </summary>
        public bool ShouldSerializeReportUnits()
        {
            return (this.ReportUnits != ReportUnits.Inch);
        }

        [Browsable(false)]
        public string Script
        {
            get
            {
                return this.script;
            }
            set
            {
                this.script = value;
            }
        }

        /// <summary>
        /// This returns the live BookmarkItems list, so callers that add or remove items change the
        /// report's bookmarks directly.
        /// </summary>
        [Browsable(false)]
        public List<Bookmark> BookmarkTemplates
        {
            get
            {
                return this.BookmarkItems;
            }
        }

        [Browsable(false)]
        public string BookmarkTitle
        {
            get
            {
                return this.BookmarkHeading;
            }
            set
            {
                this.BookmarkHeading = value;
            }
        }

        /// <summary>
        /// The value is hidden from designer serialization and is read from the page settings, so
        /// assigning it has no effect on what the getter returns.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public float ReportWidth
        {
            get
            {
                return this.pageSettings.b();
            }
            set
            {
            }
        }

        [Browsable(false)]
        public bool IsDirty
        {
            get
            {
                return this.isDirty;
            }
            set
            {
                this.isDirty = value;
            }
        }

        /// <summary>
        /// EOF is hidden from serialization, and Reset_ sets it back to false when a new binding
        /// starts.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool EOF
        {
            get
            {
                return this.eof;
            }
            set
            {
                this.eof = value;
            }
        }

        [Browsable(false)]
        public long MaxPages
        {
            get
            {
                return this.maxPages;
            }
            set
            {
                this.maxPages = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public PageSettings PageSetting
        {
            get
            {
                return this.pageSettings;
            }
            set
            {
                this.pageSettings = value;
            }
        }

        /// <summary>
        /// The setter accepts any report without checks, including null.
        /// </summary>
        [Browsable(false)]
        public jaldeRel ParentReport
        {
            get
            {
                return this.parentReport;
            }
            set
            {
                this.parentReport = value;
            }
        }

        /// <summary>
        /// The collection is created on first read. Content visibility makes the designer serialize
        /// the sections inside it rather than assigning a new collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
        public SectionCollection Sections
        {
            get
            {
                if (this.sections == null)
                {
                    this.sections = new SectionCollection();
                }
                return this.sections;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
        public CrossSectionControlCollection CrossSectionControls
        {
            get
            {
                if (this.crossSectionControls == null)
                {
                    this.crossSectionControls = new CrossSectionControlCollection();
                }
                return this.crossSectionControls;
            }
        }

        [Browsable(false)]
        public FieldsCollection Fields
        {
            get
            {
                return this.fields;
            }
        }

        /// <summary>
        /// DataSourceChanged fires only when the reference changes, and its sender is the new
        /// adapter rather than the report. For example, assigning the same adapter twice raises the
        /// event once, and assigning null afterwards raises it with a null sender.
        /// </summary>
        [Description(""), Category("Data")]
        public DataAdapter DataAdapter
        {
            get
            {
                return this.dataAdapter;
            }
            set
            {
                if (this.dataAdapter != value)
                {
                    this.dataAdapter = value;
                    if (this.DataSourceChangedHandlers != null)
                    {
                        this.DataSourceChangedHandlers(this.dataAdapter, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// The != test on object compares references, so assigning a different but equal object
        /// still raises DataSourceChanged. Its sender is the new data source, which may be null.
        /// </summary>
        [Category("Data"), Description(""), TypeConverter(typeof(DataSourceReferenceConverter))]
        public object DataSource
        {
            get
            {
                return this.dataSource;
            }
            set
            {
                if (this.dataSource != value)
                {
                    this.dataSource = value;
                    if (this.DataSourceChangedHandlers != null)
                    {
                        this.DataSourceChangedHandlers(this.dataSource, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// The Document is created once, with this report as its owner, and the same instance is
        /// kept afterwards. Generate works through this property, so the Document exists before its
        /// build step runs.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Document Document
        {
            get
            {
                if (this.document == null)
                {
                    this.document = new Document(this);
                }
                return this.document;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string ClientDirectory
        {
            get
            {
                return this.clientDirectory;
            }
            set
            {
                this.clientDirectory = value;
            }
        }

        /// <summary>
        /// GetCurrentDBValue depends on this binder; while it is null, both overloads return
        /// DBNull.Value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal DataBinder DataManager
        {
            get
            {
                return this.dataManager;
            }
            set
            {
                this.dataManager = value;
            }
        }

        /// <summary>
        /// The watermark is read-only and built in the constructor. Content visibility makes the
        /// designer write its inner properties instead of replacing the object.
        /// </summary>
        [Description(""), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public WaterMark WaterMark
        {
            get
            {
                return this.waterMark;
            }
        }

        [Category("Appearance"), DefaultValue(false), Description("Indicates whether report layout is right to left.")]
        public bool RightToLeftLayout
        {
            get
            {
                return this.rightToLeftLayout;
            }
            set
            {
                this.rightToLeftLayout = value;
            }
        }

        /// <summary>
        /// The setter replaces the Margins object held by the page settings.
        /// </summary>
        [Description("Get or Set the Margins of the Report."), Category("PageSettings")]
        public Margins Margins
        {
            get
            {
                return this.pageSettings.Margins;
            }
            set
            {
                this.pageSettings.Margins = value;
            }
        }

        /// <summary>
        /// This returns true unless all four margins equal 1. For example, Top 1, Right 1, Bottom 1
        /// and Left 2 gives true, so the margins are written; all four at 1 gives false.
        /// </summary>
        public bool ShouldSerializeMargins()
        {
            return ((((this.Margins.Top != 1f) || (this.Margins.Right != 1f)) || (this.Margins.Bottom != 1f)) || (this.Margins.Left != 1f));
        }

        [Description("Get or Set the Orientation of the Report."), Category("PageSettings")]
        public PageOrientation Orientation
        {
            get
            {
                return this.pageSettings.Orientation;
            }
            set
            {
                this.pageSettings.Orientation = value;
            }
        }

        /// <summary>
        /// Portrait is treated as the default, so only other orientations are serialized.
        /// </summary>
        public bool ShouldSerializeOrientation()
        {
            return (this.Orientation != PageOrientation.Portrait);
        }

        [Description(""), TypeConverter(typeof(PercentageConverter)), Category("PageSettings")]
        public float PaperHeight
        {
            get
            {
                return this.pageSettings.PaperHeight;
            }
            set
            {
                this.pageSettings.PaperHeight = value;
            }
        }

        /// <summary>
        /// PaperHeight is written only when PaperKind is Custom; for every other paper kind the
        /// height is left out of the saved layout. PaperWidth below follows the same rule.
        /// </summary>
        public bool ShouldSerializePaperHeight()
        {
            return (this.pageSettings.PaperKind == PaperKind.Custom);
        }

        [Description(""), TypeConverter(typeof(PercentageConverter)), Category("PageSettings")]
        public float PaperWidth
        {
            get
            {
                return this.pageSettings.PaperWidth;
            }
            set
            {
                this.pageSettings.PaperWidth = value;
            }
        }

        public bool ShouldSerializePaperWidth()
        {
            return (this.pageSettings.PaperKind == PaperKind.Custom);
        }

        /// <summary>
        /// RefreshProperties.All makes the property grid re-read every property after this one
        /// changes, so the grid picks up which paper dimensions are now serialized. The setter
        /// writes to the page settings only when the value actually differs.
        /// </summary>
        [Category("PageSettings"), RefreshProperties(RefreshProperties.All), Description("")]
        public PaperKind PaperKind
        {
            get
            {
                return this.pageSettings.PaperKind;
            }
            set
            {
                if (this.pageSettings.PaperKind != value)
                {
                    this.pageSettings.PaperKind = value;
                }
            }
        }

        /// <summary>
        /// A4 is treated as the default paper kind here. The constructor does not set one, so the
        /// starting value comes from the PageSettings object.
        /// </summary>
        public bool ShouldSerializePaperKind()
        {
            return (this.pageSettings.PaperKind != PaperKind.A4);
        }

        [DefaultValue(false), Category("PageSettings"), Description("Indicates whether to use RollPaper for report.")]
        public bool UseRollPaper
        {
            get
            {
                return this.useRollPaper;
            }
            set
            {
                this.useRollPaper = value;
            }
        }

        /// <summary>
        /// The event is hidden from the property grid and from IntelliSense, but DataAdapter and
        /// DataSource still raise it.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler DataSourceChanged
        {
            add
            {
                this.DataSourceChangedHandlers += value;
            }
            remove
            {
                this.DataSourceChangedHandlers -= value;
            }
        }

        [Category("Events"), Description("")]
        public event EventHandler ReportStart
        {
            add
            {
                this.ReportStartHandlers += value;
            }
            remove
            {
                this.ReportStartHandlers -= value;
            }
        }

        [Category("Events"), Description("")]
        public event EventHandler DataInitialize
        {
            add
            {
                this.DataInitializeHandlers += value;
            }
            remove
            {
                this.DataInitializeHandlers -= value;
            }
        }

        [Category("Events"), Description("")]
        public event EventHandler DataFetch
        {
            add
            {
                this.DataFetchHandlers += value;
            }
            remove
            {
                this.DataFetchHandlers -= value;
            }
        }

        [Description(""), Category("Events")]
        public event EventHandler NoData
        {
            add
            {
                this.NoDataHandlers += value;
            }
            remove
            {
                this.NoDataHandlers -= value;
            }
        }

        [Description(""), Category("Events")]
        public event EventHandler ReportEnd
        {
            add
            {
                this.ReportEndHandlers += value;
            }
            remove
            {
                this.ReportEndHandlers -= value;
            }
        }

        /// <summary>
        /// PageInitializeHandler is a custom delegate type, so add and remove call Delegate.Combine
        /// and Delegate.Remove and cast the result back. The effect is the same as += and -=.
        /// </summary>
        [Category("Events"), Description("")]
        public event PageInitializeHandler PageInitialize
        {
            add
            {
                this.PageInitializeHandlers = (PageInitializeHandler)Delegate.Combine(this.PageInitializeHandlers, value);
            }
            remove
            {
                this.PageInitializeHandlers = (PageInitializeHandler)Delegate.Remove(this.PageInitializeHandlers, value);
            }
        }

        /// <summary>
        /// The build runs only while the flag is false, so repeated calls do nothing until a
        /// LoadLayout or SaveLayout overload clears it. The flag is set after Document.d returns,
        /// so if that call throws, the next Generate tries again.
        /// </summary>
        public void Generate()
        {
            if (!this.generated)
            {
                this.Document.d();
                this.generated = true;
            }
        }

        /// <summary>
        /// With no binder assigned, this returns DBNull.Value rather than null, so callers should
        /// test for DBNull.
        /// </summary>
        public object GetCurrentDBValue(string columnname)
        {
            if (this.dataManager != null)
            {
                return this.dataManager.GetValueByName(columnname);
            }
            return DBNull.Value;
        }

        /// <summary>
        /// The index overload follows the same rule: it returns DBNull.Value when there is no
        /// binder and otherwise hands the index to the binder unchanged.
        /// </summary>
        public object GetCurrentDBValue(int columnindex)
        {
            if (this.dataManager != null)
            {
                return this.dataManager.GetValueByIndex(columnindex);
            }
            return DBNull.Value;
        }

        /// <summary>
        /// The resource is looked up in the assembly that defines type, and the name must match the
        /// manifest resource name exactly. Only this overload starts from a new, empty
        /// SectionCollection before loading.
        /// </summary>
        public void LoadLayout(Type type, string Resource)
        {
            Stream manifestResourceStream = Assembly.GetAssembly(type).GetManifestResourceStream(Resource);
            this.sections = new SectionCollection();
            ReportXmlSerializer.LoadFromStream(manifestResourceStream, this, null);
            this.generated = false;
        }

        /// <summary>
        /// The password-less overloads pass string.Empty as the password.
        /// </summary>
        public void LoadLayout(string fileName)
        {
            this.LoadLayout(fileName, string.Empty);
        }

        public void LoadLayout(string fileName, string password)
        {
            ReportXmlSerializer.LoadFromFile(fileName, this, password);
            this.generated = false;
        }

        /// <summary>
        /// The stream arrives by ref, but LoadFromStream receives it by value, so loading does not
        /// replace the caller's stream variable.
        /// </summary>
        public void LoadLayout(ref Stream stream)
        {
            this.LoadLayout(ref stream, string.Empty);
        }

        public void LoadLayout(ref Stream stream, string password)
        {
            ReportXmlSerializer.LoadFromStream(stream, this, password);
            this.generated = false;
        }

        public void LoadLayout(string fileName, IDesignerHost host)
        {
            this.LoadLayout(fileName, host, string.Empty);
        }

        /// <summary>
        /// The host overloads pass the IDesignerHost to the serializer. Like every other load, they
        /// clear the generated flag afterwards.
        /// </summary>
        public void LoadLayout(string fileName, IDesignerHost host, string password)
        {
            ReportXmlSerializer.LoadFromFileWithHost(fileName, this, host, password);
            this.generated = false;
        }

        public void LoadLayout(ref Stream stream, IDesignerHost host)
        {
            this.LoadLayout(ref stream, host, string.Empty);
        }

        public void LoadLayout(ref Stream stream, IDesignerHost host, string password)
        {
            ReportXmlSerializer.LoadFromStreamWithHost(stream, this, host, password);
            this.generated = false;
        }

        public void SaveLayout(ref Stream stream)
        {
            this.SaveLayout(ref stream, string.Empty);
        }

        /// <summary>
        /// SaveToStream receives the stream by ref, so the serializer may hand back a different
        /// stream in the caller's variable. Saving also clears the generated flag, so Generate
        /// rebuilds after a save.
        /// </summary>
        public void SaveLayout(ref Stream stream, string password)
        {
            ReportXmlSerializer.SaveToStream(ref stream, this, password);
            this.generated = false;
        }

        public void SaveLayout(string fileName)
        {
            this.SaveLayout(fileName, string.Empty);
        }

        /// <summary>
        /// Saving to a file also clears the generated flag.
        /// </summary>
        public void SaveLayout(string fileName, string password)
        {
            ReportXmlSerializer.SaveToFile(fileName, this, password);
            this.generated = false;
        }

        /// <summary>
        /// Each Raise method passes the report as sender and returns true only when at least one
        /// handler is attached. Exceptions thrown by handlers propagate to the caller.
        /// </summary>
        internal bool RaiseReportStart()
        {
            if (this.ReportStartHandlers != null)
            {
                this.ReportStartHandlers(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        internal bool RaiseDataInitialize()
        {
            if (this.DataInitializeHandlers != null)
            {
                this.DataInitializeHandlers(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        internal bool RaiseDataFetch()
        {
            if (this.DataFetchHandlers != null)
            {
                this.DataFetchHandlers(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        internal bool RaiseNoData()
        {
            if (this.NoDataHandlers != null)
            {
                this.NoDataHandlers(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        internal bool RaiseReportEnd()
        {
            if (this.ReportEndHandlers != null)
            {
                this.ReportEndHandlers(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The args object supplied by the caller is passed unchanged to the PageInitialize
        /// handlers.
        /// </summary>
        internal bool RaisePageInitialize(PageInitializeArgs args)
        {
            if (this.PageInitializeHandlers != null)
            {
                this.PageInitializeHandlers(this, args);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Raises ReportStart; true when a handler took it, so the script's Start is skipped.
        /// </summary>
        internal bool e()
        {
            // Any exception from a ReportStart handler propagates out of this call.
            return this.RaiseReportStart();
        }

        /// <summary>
        /// Raises ReportEnd; true when a handler took it, so the script's End is skipped.
        /// </summary>
        internal bool ScriptSuppressed()
        {
            // Any exception from a ReportEnd handler propagates out of this call.
            return this.RaiseReportEnd();
        }

        /// <summary>
        /// Raises DataFetch once a binder has loaded a row into the fields.
        /// </summary>
        internal void SetFirstFetched()
        {
            // The result of RaiseDataFetch is discarded here, unlike e and ScriptSuppressed, which
            // return it.
            this.RaiseDataFetch();
        }

        /// <summary>
        /// The per-control copies of the data fields that ReportLayouter.BuildBands binds; the data
        /// binder carries each row into them.
        /// </summary>
        internal FieldsCollection SummaryFields
        {
            get
            {
                // This returns the same ReportFields instance, not a copy.
                return this.ReportFields;
            }
        }

        /// <summary>
        /// A new binding starts before the end of the data.
        /// </summary>
        internal void Reset_()
        {
            // Only the end-of-data flag is cleared here; field values and the binder are left as
            // they are.
            this.eof = false;
        }

        /// <summary>
        /// With no data source bound, the fields and their per-control copies drop the values of an
        /// earlier run.
        /// </summary>
        internal void ClearDataManagerRelations_()
        {
            // Each item is cast to obtaDexField by the foreach, so an item of another type would
            // throw InvalidCastException. The binder reference itself is not cleared here.
            foreach (obtaDexField field in this.fields)
            {
                field.Reset();
            }
            foreach (obtaDexField field in this.ReportFields)
            {
                field.Reset();
            }
        }

        /// <summary>
        /// BeginInit and EndInit are empty, so property setters take effect immediately even inside
        /// an initialization block.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// ToolboxItemFilter with Prevent keeps this section type out of toolbox filtering for the
    /// solroRio.DataReports designer, and ToolboxItem(false) also keeps it off the toolbox.
    /// </summary>
    [ToolboxItem(false), ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Prevent)]
    public class Detail : Section
    {
        /// <summary>
        /// Each Detail gets its own MultiColumn in either constructor, and the property only
        /// exposes it for reading.
        /// </summary>
        private MultiColumn multiColumn;

        /// <summary>
        /// The parameterless form stores the fixed text "Detail" where the other constructor stores
        /// the caller's name. Both mark the section type as Detail.
        /// </summary>
        public Detail()
        {
            this._a244 = "Detail";
            this._a243 = SectionType.Detail;
            this.multiColumn = new MultiColumn();
        }

        public Detail(string name)
        {
            this._a244 = name;
            this._a243 = SectionType.Detail;
            this.multiColumn = new MultiColumn();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Gets object that specifies settings for Multi-Column Layout."), Category("Appearance")]
        public MultiColumn MultiColumn
        {
            get
            {
                return this.multiColumn;
            }
        }

        /// <summary>
        /// The value lives in the inherited _a274 field. DefaultValue(false) means only true is
        /// serialized.
        /// </summary>
        [PropertyMode(EditMode.Editable), DefaultValue(false), Description("Determines whether the section should be printed on a single page"), Category("Appearance")]
        public bool KeepTogether
        {
            get
            {
                return this._a274;
            }
            set
            {
                this._a274 = value;
            }
        }

        /// <summary>
        /// NewPage has no DefaultValue attribute, so ShouldSerializeNewPage decides whether it is
        /// written: only values other than None are saved.
        /// </summary>
        [Category("Appearance"), PropertyMode(EditMode.Editable), Description("Determines whether a new page should be inserted befor and/or after printing the section")]
        public NewPage NewPage
        {
            get
            {
                return this._a275;
            }
            set
            {
                this._a275 = value;
            }
        }

        public bool ShouldSerializeNewPage()
        {
            return (this.NewPage != NewPage.None);
        }
    }
}
