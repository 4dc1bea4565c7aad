/*
 * Models one interactive form field of a PDF document and turns its settings into the dictionary
 * entries and appearance streams a viewer draws. A new field keeps its settings in private fields
 * until Close hands it to Write. A field loaded from an existing object has property setters that
 * edit the shared dictionary directly and raise IsModified up the parent chain. On Close, a loaded
 * and modified field runs _InternalWriteObject, which rebuilds /Ff, /Q and /DA, lets the subclass
 * produce its appearance and links it under /AP /N. Static helpers parse and write colors, border
 * styles and default-appearance strings, and pick the subclass for a field type.
 */
using System;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using solroRio.PDFWriter.Actions;
using solroRio.PDFWriter.Graphics;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter.Form
{
    /// <summary>
    /// The PDFField class is a base class for creating and managing form fields.
    /// </summary>
    public abstract class PdfField : PdfAnnotBase
	{
		#region Class variables

        /// <summary>
        /// Masks for bits of the /Ff field-flags entry, where bit n has the value 1 &lt;&lt; (n -
        /// 1); for bit 13, Multiline, that is 1 &lt;&lt; 12 = 0x1000. _readInfo tests a loaded /Ff
        /// against these masks, and CreateField uses them to choose a subclass.
        /// </summary>
        internal static int FlagComb = 0x01000000; // Bit 25
        internal static int FlagCombo = 0x00020000; // Bit 18
        internal static int FlagCommitOnSelectionChange = 0x04000000; // Bit 27
        internal static int NoFlags = 0;
        internal static int FlagDoNotScroll = 0x00800000; // Bit 24
        internal static int FlagDoNotSpellCheck = 0x00400000; // Bit 23
        internal static int FlagEdit = 0x00040000; // Bit 19
        internal static int FlagFileSelect = 0x00100000; // Bit 21
        internal static int FlagMultiline = 0x00001000; // Bit 13
        internal static int FlagMultiSelect = 0x00200000; // Bit 22
        internal static int FlagNoExport = 0x00000004; // Bit 3
        internal static int FlagNoToggleToOff = 0x00004000; // Bit 15
        internal static int FlagPassword = 0x00002000; // Bit 14
        internal static int FlagPushbutton = 0x00010000; // Bit 17
        internal static int FlagRadio = 0x00008000; // Bit 16
        internal static int FlagRichText = 0x02000000; // Bit 26
        internal static int FlagReadOnly = 0x00000001; // Bit 1
        internal static int FlagRequired = 0x00000002; // Bit 2
        internal static int FlagRadioInUnison = 0x02000000; // Bit 26
        internal static int FlagSort = 0x00080000; // Bit 20

        /// <summary>
        /// Shared name objects for the On, Yes and Off appearance-state names; SetAppearanceState
        /// writes OffName into /AS whenever the requested state is not found.
        /// </summary>
        internal static PdfName OnName = new PdfName(PdfKey.On);
        internal static PdfName YesName = new PdfName(PdfKey.Yes);
        internal static PdfName OffName = new PdfName(PdfKey.Off);
		
		/// <summary>
		/// Hold the default value, tool tip and value of a new field; for a loaded field the
		/// properties go to the dictionary instead, and _setModified clears these caches.
		/// </summary>
		private string m_szDefaultValue, m_szToolTip, m_szValue;
        /// <summary>
        /// Field name read from /T with unescaping in the constructor and in _setModified, or set
        /// through Name.
        /// </summary>
        internal string m_szTitle;
        /// <summary>
        /// Bounds of a new field; a loaded field reads /Rect, so this value only serves when /Rect
        /// is missing or not an array.
        /// </summary>
        private RectangleF m_BoundingRect;
        private PDFColor m_oForecolor, m_oBackcolor, m_oBorderColor;
        private FieldBorderStyle m_oBorderStyle;
        private int m_nBorderWidth;
        private int[] m_anBorderDashArray;
        internal Page page;
        private AdditionalActions m_oAddActions;
        /// <summary>
        /// Export, ReadOnly and Required toggle single bits here, _readInfo ORs in bits decoded
        /// from /Ff, and _generateField writes the whole value back as /Ff.
        /// </summary>
        internal FieldFlags flags;
        /// <summary>
        /// Child fields, created empty by the constructor for both new and loaded fields and
        /// rebuilt by CopyTo.
        /// </summary>
        internal PdfFields kids;
        internal string fieldName;
		internal int fieldIndex;
		internal TextAlignment alignment;
		internal bool rightToLeft;
		internal PDFFont font;
		internal float fontSize;
		/// <summary>
		/// Set by CreateFieldCopy to the template; IsModified walks this chain upward and marks
		/// every ancestor.
		/// </summary>
		internal PdfField parentField;
		/// <summary>
		/// The PdfObject this field was loaded from, or null for a new field; IsModified marks it
		/// as well.
		/// </summary>
		internal PdfObject sourceObject;
		internal bool isRefreshed;
		/// <summary>
		/// Distance from the field edge to the text, starting at 1; EnsurePadding raises it to fit
		/// the border before any appearance is built.
		/// </summary>
		private float m_fltPad;
        private float m_fltLineSpace;
        private float m_fltCharSpace;
        private PageRotate m_oRotation;
		/// <summary>
		/// Set when a change needs a new appearance; a field that was loaded and still has isDirty
		/// false skips _InternalWriteObject entirely.
		/// </summary>
		internal bool isDirty;
        /// <summary>
        /// Optional image and its placement relative to the caption, used by
        /// BuildIconTextAppearance, WriteAppearanceCharacteristics and WriteXObject.
        /// </summary>
        internal IconTextLayout iconLayout;
        internal PDFImage icon;
        /// <summary>
        /// Resource name under which DrawIcon paints the icon and WriteXObject declares it in
        /// /XObject resources; both must use the same name.
        /// </summary>
        internal const string IconResourceName = "XICON";
        /// <summary>
        /// -1 means no icon object; WriteAppearanceCharacteristics emits /I only for a positive
        /// number.
        /// </summary>
        internal int iconObjectNumber = -1;

		#endregion

		#region Abstract members

        internal abstract string FieldType { get; }

        /// <summary>
        /// Gets or sets the font of the field's text.
        /// </summary>
        public abstract PDFFont Font { get; set; }

        /// <summary>
        /// Gets or sets the font size of the field's text.
        /// </summary>
        public abstract float FontSize { get; set; }

        /// <summary>
        /// _InternalWriteObject calls _generateContent first and then _writeAppearance with an
        /// object number it has just allocated, so appearance writing follows content generation.
        /// </summary>
        internal abstract void _generateContent();

        internal abstract void _writeAppearance(int nRefNum, PdfEncryption encryption, ref PdfStreamWriter oWriter);

		#endregion

		#region Constructor

        /// <summary>
        /// Defaults are black text, transparent background, an inset border of width 1 and pad 1.
        /// With a source object the field adopts its document, dictionary, object ids and /T and is
        /// marked as not new; without one it is new and gets a light gray border of (240, 240,
        /// 240).
        /// </summary>
        internal PdfField(Page A_0, DocumentBase A_1, PdfObject A_2)
        {
            this.page = A_0;
            this.document = A_1;
            this.m_oForecolor = PDFColor.Black;
            this.m_oBackcolor = PDFColor.Transparent;
            this.m_oBorderStyle = FieldBorderStyle.Inset;
            this.m_nBorderWidth = 1;
            this.m_oAddActions = new AdditionalActions();
            if (A_2 != null)
            {
                // isNew false makes every property setter write straight into the loaded
                // dictionary instead of the private fields.
                isNew = false;
                this.document = A_2.document;
                this.dictionary = A_2.dictionary;
                this.pendingOffset = A_2.pendingOffset;
                // The source's object and generation numbers are carried over, so Register keeps
                // them, since it only allocates when ObjectNumber is not positive.
                base.SetObjectIds(A_2.ObjectNumber, A_2.generation);
                this.sourceObject = A_2;
                this.m_szTitle = GetString(PdfKey.T, true);
                // Border color starts null for a loaded field, so no /BC is written unless
                // _readInfo later finds one in /MK or BorderColor is set.
                this.m_oBorderColor = null;
            }
            else
            {
                isNew = true;
                this.m_oBorderColor = new RGBColor(240, 240, 240);
            }
            kids = new PdfFields(this);
            this.m_fltPad = 1f;
            this.m_fltLineSpace = 0f;
            this.rightToLeft = false;
        }

		#endregion

		#region Overridables


        /// <summary>
        /// Refreshes cached state after the dictionary may have changed. A new field only gets
        /// isRefreshed; a loaded field drops its cached default value, tool tip and value, so the
        /// next Value read goes back to /V, then reloads /T and everything _readInfo parses.
        /// </summary>
        internal virtual void _setModified()
        {
            this.isRefreshed = true;

            if (this.isNew)
            {
                return;
            }

            this.m_szDefaultValue = null;
            this.m_szToolTip = null;
            this.m_szValue = null;

            m_szTitle = GetString(PdfKey.T, true);
            this._readInfo();
        }

        /// <summary>
        /// Raises Pad so text clears the border: the bevel factor is 2 for Inset and Beveled and 1
        /// otherwise, and the required pad is width × factor + 1. A width-1 inset border needs 3,
        /// so the default pad 1 becomes 3, while a larger Pad is kept. Nothing changes when the
        /// border color is null or transparent, the width is not positive or the style is None.
        /// </summary>
        internal void EnsurePadding()
        {
            if (this.m_oBorderColor != null && 
                this.m_oBorderColor != PDFColor.Transparent && 
                this.m_nBorderWidth > 0 && 
                this.m_oBorderStyle != FieldBorderStyle.None)
            {
                int nBevel = (m_oBorderStyle == FieldBorderStyle.Inset || m_oBorderStyle == FieldBorderStyle.Beveled) ? 2 : 1;
                float fltRequiredPad = ((m_nBorderWidth * nBevel) + 1);
                if (m_fltPad < fltRequiredPad)
                    m_fltPad = fltRequiredPad;//Default to border width + 1 pixel.
            }
        }
		#endregion

		#region C# property 

        /// <summary>
        /// Gets or sets the default value for the field. 
        /// </summary>
        /// <remarks>This property represents the field's initial value.</remarks>
        public string DefaultValue
        {
            // A loaded field reads /DV on every call; a new field returns its cached value or an
            // empty string, never null.
            get
            {
                if (!this.isNew)
                    return GetString(PdfKey.DV, true);
                else if (m_szDefaultValue != null)
                    return m_szDefaultValue;
                else
                    return string.Empty;
            }

            // A loaded field writes /DV and sets isDirty so the next _InternalWriteObject rebuilds
            // its appearance; a new field only caches the value.
            set
            {
                if (!this.isNew)
                {
                    SetString(PdfKey.DV, value, true);
                    isDirty = true;
                }
                else
                    m_szDefaultValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the field's name (/T).
        /// </summary>
        public string Name
        {
            // A null title reads as an empty string.
            get { return m_szTitle ?? string.Empty; }
            // The cached title changes for both kinds of field; only a loaded field also writes /T
            // and raises IsModified, which also marks its source object and ancestors.
            set
            {
                m_szTitle = value;
                if (!this.isNew)
                {
                    SetString(PdfKey.T, value, true);
                    IsModified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the field's tool-tip.
        /// </summary>
        public string ToolTip
        {
            // Same pattern as DefaultValue, using /TU for a loaded field.
            get
            {
                if (!isNew)
                    return GetString(PdfKey.TU, true);
                else if (m_szToolTip != null)
                    return m_szToolTip;
                else
                    return string.Empty;
            }

            set
            {
                if (!isNew)
                    SetString(PdfKey.TU, value, true);
                else
                    m_szToolTip = value;
            }
        }

        /// <summary>
        /// Gets or sets the field to be exported or not.
        /// </summary>
        public bool Export
        {
            // NoExport is stored inverted: Export is true while the NoExport bit is clear, and
            // setting it false sets that bit.
            get { return (flags & FieldFlags.NoExport) == 0; }

            set
            {
                if (!value) //not export
                    flags |= FieldFlags.NoExport;
                else
                    flags &= ~FieldFlags.NoExport;

                // A new field is written whole when closed, so only a loaded field needs the
                // modified mark to be written again.
                if (!isNew)
                    IsModified = true;
            }
        }

        /// <summary>
        /// Gets or sets the field to read-only.
        /// </summary>
        /// <remarks>Set this property to true and the field can't be edited any more.</remarks>
        public bool ReadOnly
        {
            get { return (flags & FieldFlags.ReadOnly) != 0; }

            set
            {
                // Same bit toggle as Export, but not inverted; Required below works the same way
                // with its own bit.
                if (value)
                    flags |= FieldFlags.ReadOnly;
                else
                    flags &= ~FieldFlags.ReadOnly;

                if (!isNew)
                    IsModified = true;
            }
        }

        /// <summary>
        /// Gets or sets the field to be required.
        /// </summary>
        public bool Required
        {
            get { return (flags & FieldFlags.Required) != 0; }

            set
            {
                if (value)
                    flags |= FieldFlags.Required;
                else
                    flags &= ~FieldFlags.Required;

                if (!isNew)
                    IsModified = true;
            }
        }

        /// <summary>
        /// Gets or sets the field's text flow direction.
        /// </summary>
        /// <remarks>The value is set to false in default. It means the text flows from left to
        /// right.</remarks>
        public bool RightToLeft
        {
            // Forces right-to-left layout; the Build methods also switch to it when
            // GraphicsElement._isRTL detects it in the value text itself.
            get { return rightToLeft; }
            set
            {
                this.rightToLeft = value;
                if (!this.isNew)
                    IsModified = true;
            }
        }

        /// <summary>
        /// Gets or sets the field's background color.
        /// </summary>
        public PDFColor Backcolor
        {
            get { return m_oBackcolor; }
            // A loaded field also updates /BG inside /MK through _setBackColor and sets isDirty; a
            // new field keeps the color in memory until WriteAppearanceCharacteristics writes it.
            set
            {
                this.m_oBackcolor = value;
                if (!IsNew)
                {
                    _setBackColor(this, value);
                    isDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the field's text color.
        /// </summary>
        public PDFColor Forecolor
        {
            get { return m_oForecolor; }

            // Sets isDirty for every field, since the color goes into both /DA and the appearance
            // stream.
            set
            {
                this.m_oForecolor = value;
                isDirty = true;
            }
        }

        /// <summary>
        /// Gets this field's additional actions.
        /// </summary>
        /// <remarks>When the status changes, these actions will be fired.</remarks>
        public AdditionalActions AdditionalActions { get { return m_oAddActions; } }

        /// <summary>
        /// Gets or sets the padding setting for this control.
        /// </summary>
        /// <remarks>While exporting PDF, the text in the form field starts at where the value this
        /// property is away from the border.</remarks>
        public float Pad
        {
            // No validation here; EnsurePadding may raise the value later when a visible border is
            // present.
            get { return m_fltPad; }
            set { m_fltPad = value; }
        }

        /// <summary>
        /// Gets or sets the spacing between each single line if the text takes more than one line when
        /// exporting to PDF.
        /// </summary>
        public float LineSpace
        {
            // Extra gap added to the font size between baselines; with size 10 and LineSpace 2
            // each line is drawn 12 units below the one before.
            get { return m_fltLineSpace; }
            set { m_fltLineSpace = value; }
        }

        /// <summary>
        /// Gets or sets the spacing between each single character if the value is larger than 0.
        /// </summary>
        public float CharSpace
        {
            // Written as the Tc operator only when positive, and added once per gap between
            // characters into the measured width of aligned text.
            get { return m_fltCharSpace; }
            set { m_fltCharSpace = value; }
        }

        /// <summary>
        /// Gets all the childs of this field.
        /// </summary>
        public PdfFields Kids
        {
            get { return kids; }
        }

        /// <summary>
        /// Gets or sets the field's rotation angle.
        /// </summary>
        public PageRotate Rotation
        {
            get { return m_oRotation; }

            // A loaded field writes /R in /MK through _setRotation; unlike the border setters this
            // does not set isDirty.
            set
            {
                this.m_oRotation = value;
                if (!IsNew)
                {
                    _setRotation(this, value);
                }
            }
        }

        /// <summary>
        /// Gets the page setting this field.
        /// </summary>
        public Page Page
        {
            get { return page; }
        }

        /// <summary>
        /// Gets or sets the field's value.
        /// </summary>
        /// <remarks>The value might be text, number, or index or something, depending on the field type.</remarks>
        public virtual string Value
        {
            // For a loaded field /V is read once and cached in m_szValue; later reads return the
            // cache until the setter or _setModified replaces it. Null becomes an empty string.
            get
            {
                if ((!isNew) && (m_szValue == null))
                    m_szValue = GetString(PdfKey.V, true);

                if (m_szValue == null)
                    m_szValue = string.Empty;

                return m_szValue;
            }

            // Both kinds of field update the cache; only a loaded field also writes /V and sets
            // isDirty.
            set
            {
                if (!this.isNew)
                {
                    SetString(PdfKey.V, value, true);
                    isDirty = true;
                }
                m_szValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the field's bounds.
        /// </summary>
        public virtual RectangleF Bounds
        {
            // A loaded field reads /Rect and passes its Y through page.InvertY; a missing or
            // non-array /Rect falls back to m_BoundingRect, and an empty rectangle or a null page
            // skips the inversion.
            get
            {
                if (!this.isNew)
                {
                    PdfData oData = GetDictionaryItem(PdfKey.Rect);
                    if (oData != null && oData.DataType == PdfDataType.Array)
                    {
                        RectangleF oRect = Helper.GetRectangle((PdfArray)oData);
                        if (oRect != RectangleF.Empty && this.page != null)
                            oRect.Y = this.page.InvertY(oRect.Y);

                        return oRect;
                    }
                    else
                        return m_BoundingRect;
                }
                else
                    return m_BoundingRect;
            }

            // Mirrors the getter: Y goes through page.InvertY before being stored in /Rect. An
            // empty rectangle is ignored for a loaded field, while a new field simply stores the
            // value.
            set
            {
                if (!this.isNew)
                {
                    if (value != RectangleF.Empty)
                    {
                        value.Y = this.page.InvertY(value.Y);
                        SetDictionaryItem(PdfKey.Rect, Helper.ToPdfArray(value));
                        IsModified = true;
                    }
                }
                else
                    m_BoundingRect = value;
            }
        }

        /// <summary>
        /// Gets or sets the border style of the field.
        /// </summary>
        /// <remarks>You can set the border to none, solid lines, dashed lines, beveled style, inset style or underline.</remarks>
        public virtual FieldBorderStyle BorderStyle
        {
            get { return m_oBorderStyle; }

            // As with the other border setters, the value is kept in memory for both kinds; a
            // loaded field also gets its /BS entry updated and isDirty set.
            set
            {
                this.m_oBorderStyle = value;
                if (!IsNew)
                {
                    _setBorderStyle(this, value);
                    this.isDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of border of the field.
        /// </summary>
        /// <remarks>Setting it to null then no border is shown.</remarks>
        public virtual PDFColor BorderColor
        {
            get { return m_oBorderColor; }

            // Null here means no /BC is written and WriteBorderStyle reduces the border to width
            // 0; a loaded field also edits /BC in /MK.
            set
            {
                this.m_oBorderColor = value;
                if (!IsNew)
                {
                    _setBorderColor(this, value);
                    this.isDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the widget's border, defaulted to 1.
        /// </summary>
        public virtual int BorderWidth
        {
            get { return m_nBorderWidth; }

            // A loaded field writes the new width as /W in /BS through _setBorderWidth.
            set
            {
                this.m_nBorderWidth = value;
                if (!IsNew)
                {
                    _setBorderWidth(this, value);
                    this.isDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the border dash style of this field.
        /// </summary>
        public virtual int[] BorderDashArray
        {
            get { return m_anBorderDashArray; }

            // A loaded field writes /D in /BS; null or empty removes it there.
            set
            {
                this.m_anBorderDashArray = value;
                if (!IsNew)
                {
                    _setDashStyle(this, value);
                    this.isDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text alignment of the field.
        /// </summary>
        public virtual TextAlignment TextAlign
        {
            // Stored only in memory; _generateField writes it as /Q through GetAlignmentCode for a
            // loaded field.
            get { return alignment; }
            set { alignment = value; }
        }

        /// <summary>
        /// Binds the field to the document and allocates an object number only if none is set, so a
        /// loaded field keeps its existing number and a repeated call allocates nothing new.
        /// </summary>
        internal override void Register(DocumentBase doc)
        {
            SetDocument(doc);
            if (ObjectNumber > 0)
                return;
            ObjectNumber = document.AllocateObjectNumber();
        }

        /// <summary>
        /// Whether this widget is modified or not.
        /// </summary>
        public override bool IsModified
        {
            // Setting false is ignored, so the flag can only be raised. Setting true marks this
            // field, its source object and every parentField up the chain, so a change in a kid
            // makes each ancestor pass the IsModified check in Close too.
            get { return modified; }

            set
            {
                if (value)
                {
                    modified = value;
                    if (this.sourceObject != null)
                        sourceObject.IsModified = value;

                    PdfField oParent = this.parentField;
                    while (oParent != null)
                    {
                        oParent.IsModified = true;
                        oParent = oParent.parentField;
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per field. EnsurePadding comes first so Pad fits the border for whichever
        /// writer follows; a new field is then written whole, while a loaded field writes only when
        /// IsModified is true. An unmodified loaded field writes nothing and its kids are not
        /// visited.
        /// </summary>
        public override void Close(ref PdfStreamWriter oWriter)
        {
            if (this.IsClosed)
                return;

            this.EnsurePadding();
            if (this.isNew)
                Write(ref oWriter);
            else
            {
                if (this.IsModified)
                {
                    // Kids are closed after the parent's own object has been written, in their
                    // list order.
                    _InternalWriteObject(ref oWriter);
                    for (int i = 0; i < kids.Size; i++)
                        kids[i].Close(ref oWriter);
                }
            }

            this.closed = true;
        }

        /// <summary>
        /// Does nothing unless oGraphics.à596.isIncremental is true. The Form structure element is
        /// created once with the given title and passed to AttachStructElement, and the result is
        /// added to the parent tree only while cacheIndex is -1, so repeated calls do not add it
        /// twice.
        /// </summary>
        internal void SetStructureElement(ref à88 oGraphics, string szTitle)
        {
            if (oGraphics.à596.isIncremental)
            {
                if (StructElement == null)
                {
                    this.StructElement = new PdfStructElement();
                    this.StructElement.StructType = "Form";
                    this.StructElement.Title = szTitle;
                }

                StructElement = oGraphics.AttachStructElement(this, StructElement, true);
                if (StructElement != null && this.cacheIndex == -1)
                    this.cacheIndex = oGraphics.à596.StructTreeRoot.AddToParentTree(StructElement);
            }
        }

        /// <summary>
        /// Writes the /MK dictionary. /BG is left out when the background is null or transparent,
        /// so no fill color is stored.
        /// </summary>
        internal void WriteAppearanceCharacteristics(ref PdfStreamWriter oWriter, PdfEncryption encryption)
        {
            oWriter.Write(string.Format("/{0} <<", PdfKey.MK));
            if (m_oBackcolor != null && m_oBackcolor != PDFColor.Transparent)
            {
                oWriter.Write(string.Format("/{0} ", PdfKey.BG));
                ToColorArray(m_oBackcolor).Write(ref oWriter, ref encryption);
            }

            // A transparent border is still written, as /BC [0 0 0], whereas a null border omits
            // /BC entirely.
            if (m_oBorderColor != null)
            {
                oWriter.Write(string.Format("/{0} ", PdfKey.BC));
                if (m_oBorderColor == PDFColor.Transparent)
                    oWriter.Write("[0 0 0]");
                else
                    ToColorArray(m_oBorderColor).Write(ref oWriter, ref encryption);
            }

            // Rotation becomes /R 90, 180 or 270; Angle0 writes no /R.
            if (m_oRotation != PageRotate.Angle0)
            {
                if (m_oRotation == PageRotate.Angle90)
                    oWriter.Write(" /R 90");
                else if (m_oRotation == PageRotate.Angle180)
                    oWriter.Write(" /R 180");
            }
            if (m_oRotation == PageRotate.Angle270)
                oWriter.Write(" /R 270");

            // With an icon object, /I references it, /TP holds iconLayout cast to an integer and
            // /IF is an empty dictionary.
            if (this.iconObjectNumber > 0)
            {
                oWriter.Write(string.Format(" /I {0} 0 R /TP {1} /IF<<>>",
                    this.iconObjectNumber, (int)this.iconLayout));
            }
            // A push button's caption.
            PdfButton button = this as PdfButton;
            // Only a PdfButton with a non-empty caption gets /CA, and the caption goes through
            // PdfString.WriteString with the same encryption as the rest of the object.
            if (button != null && button.Caption.Length > 0)
            {
                oWriter.Write(" /CA ");
                PdfString.WriteString(ref oWriter, button.Caption, encryption);
            }

            oWriter.WriteLine(">>");
        }

        /// <summary>
        /// Writes /BS. For a visible border it writes /W, /S from _getBorderStyleKey and, when a
        /// dash array is set, /D with a space after each number, so {3, 2} becomes /D [3 2 ].
        /// </summary>
        internal void WriteBorderStyle(ref PdfStreamWriter oWriter, PdfEncryption encryption)
        {
            oWriter.Write(string.Format("/{0} <<", PdfKey.BS));

            // A null border color, style None or width 0 all reduce the entry to /W 0, with no
            // style and no dash.
            if (m_oBorderColor == null || this.m_oBorderStyle == FieldBorderStyle.None || this.m_nBorderWidth == 0)
                oWriter.Write(string.Format("/{0} 0 ", PdfKey.W));
            else
            {
                oWriter.Write(string.Format("/{0} {1} ", PdfKey.W, this.m_nBorderWidth));
                oWriter.Write(string.Format("/{0} /{1} ", PdfKey.S, _getBorderStyleKey(this.m_oBorderStyle)));
                if (this.m_anBorderDashArray != null && this.m_anBorderDashArray.Length > 0)
                {
                    oWriter.Write(string.Format("/{0} [", PdfKey.D));
                    for (int i = 0; i < this.m_anBorderDashArray.Length; i++)
                        oWriter.Write(PdfNumberFormat.Format(this.m_anBorderDashArray[i]) + " ");

                    oWriter.Write("]");
                }
            }
            oWriter.WriteLine(">>");
        }

        /// <summary>
        /// Builds the /AA entry as text, such as /AA &lt;&lt; /X 12 0 R &gt;&gt; for one action of
        /// type X stored as object 12. Null slots are skipped, and null is returned when the list
        /// is empty; the action objects themselves are written by WriteAdditionalActions.
        /// </summary>
        internal string GetAdditionalActionsEntry()
        {
            if (this.m_oAddActions.Count > 0)
            {
                StringBuilder oSB = new StringBuilder();
                oSB.Append("/AA << ");
                int nCount = this.m_oAddActions.Count;
                AdditionalAction oAdditional;
                for (int i = 0; i < nCount; i++)
                {
                    oAdditional = this.m_oAddActions[i];
                    if (oAdditional != null)
                    {
                        // Each action is bound to this document before its ObjectNumber is read
                        // for the reference.
                        oAdditional.AssignDocumentBase(document);
                        oSB.Append(string.Format("/{0} {1} 0 R ", oAdditional.Type, oAdditional.Action.ObjectNumber));
                    }
                }
                oSB.Append(">>");
                return oSB.ToString();
            }
            return null;
        }

        /// <summary>
        /// Writes the action objects that GetAdditionalActionsEntry references, skipping null slots
        /// in the same way.
        /// </summary>
        internal void WriteAdditionalActions(ref PdfStreamWriter oWriter)
        {
            int nCount = this.m_oAddActions.Count;
            AdditionalAction oAdditionalAction;
            for (int i = 0; i < nCount; i++)
            {
                oAdditionalAction = this.m_oAddActions[i];
                if (oAdditionalAction != null)
                {
                    oAdditionalAction.WriteObj(ref oWriter);
                }
            }
        }

        /// <summary>
        /// Returns the font-selection text followed by CRLF and the fill color operator for
        /// Forecolor. The chosen font is stored in this.font and registered in the form's /DR
        /// fonts.
        /// </summary>
        internal string GetAppearanceText(ref à88 oGraphics)
        {
            StringBuilder szTmp = new StringBuilder();
            // SelectFont may return a different font instance, and it replaces the field's font.
            this.font = GraphicsElement.SelectFont(this.font, this.fontSize, ref oGraphics, ref szTmp);
            this.RegisterFont(this.font);
            szTmp.Append("\r\n");
            szTmp.Append(this.Forecolor.GetColorOperator(false));
            return szTmp.ToString();
        }

        /// <summary>
        /// Draws the field frame inside q and Q, so color, line width and dash changes stay local
        /// to it. The background is painted only when it is neither null nor transparent. The
        /// border is drawn only when its style is not None, its width is not 0 and its color is
        /// neither null nor transparent.
        /// </summary>
        internal static void DrawBackgroundAndBorder(ref à14 oWriter, PdfField field, RectangleF rect)
        {
            PDFColor backcolor = field.m_oBackcolor;
            PDFColor borderColor = field.m_oBorderColor;
            FieldBorderStyle border = field.m_oBorderStyle;
            int borderWidth = field.m_nBorderWidth;
            int[] arrDashArray = field.m_anBorderDashArray;
            oWriter.WriteLine("q ");
            
            // The rectangle is moved to the origin because the appearance stream has its own
            // coordinates, with /BBox starting at 0 0 in WriteXObject.
            rect.X = 0;
            rect.Y = 0;

            RectangleF ownerRect = rect;
            if (backcolor != null && backcolor != PDFColor.Transparent)
            {
                backcolor._toPdfString(ref oWriter, false);
                GraphicsElement.à273(oWriter, ownerRect.X, ownerRect.Height, ownerRect.Width, ownerRect.Height);
                GraphicsElement.à393(oWriter, GraphicsMode.fill, false);
            }

            if (border != FieldBorderStyle.None && borderWidth != 0)
            {
                if ((borderColor != null) && (borderColor != PDFColor.Transparent))
                {
                    // The underline sits at y = width / 2 so the whole stroke stays inside the
                    // box; width 2 puts it at y = 1 across the full width.
                    if (border == FieldBorderStyle.Underline)
                    {
                        oWriter.WriteLine(string.Format("{0} w", PdfNumberFormat.Format(borderWidth)));
                        borderColor._toPdfString(ref oWriter, true);
                        GraphicsElement.à17(oWriter, rect.X, borderWidth * 0.5f);
                        GraphicsElement.à18(oWriter, rect.X + rect.Width, borderWidth * 0.5f);
                        GraphicsElement.à393(oWriter, GraphicsMode.stroke, false);
                    }
                    else
                    {
                        if (border == FieldBorderStyle.Dashed)
                        {
                            // A dashed border without a dash array uses the pattern [3].
                            GraphicsElement._setDash(ref oWriter, (arrDashArray == null) ? new int[] { 3 } : arrDashArray);
                        }
                        // The line width is set before the color and geometry and stays in effect
                        // until the closing Q.
                        oWriter.WriteLine(string.Format("{0} w", PdfNumberFormat.Format(borderWidth)));
                        // Coordinates are inset by half the width because a stroke spreads equally
                        // on both sides of its path; width 2 on a 100 × 20 box passes 1, 19, 98
                        // and 18.
                        float fltBWidth = borderWidth * 0.5f;
                        borderColor._toPdfString(ref oWriter, true);
                        GraphicsElement.à273(oWriter, fltBWidth, ownerRect.Height - fltBWidth, ownerRect.Width - borderWidth, ownerRect.Height - borderWidth);
                        GraphicsElement.à393(oWriter, GraphicsMode.stroke, false);
                        // Beveled pairs a white band with the background darkened by
                        // DarkenColor(0.7f), or darkened white when there is no background; Inset
                        // uses gray 0.5 and the lighter gray 0.7.
                        if (border == FieldBorderStyle.Beveled)
                        {
                            PDFColor secClr = new Grayscale(1f);
                            PDFColor thrClr = (backcolor != null) ? backcolor : PDFColor.White;
                            thrClr = thrClr.DarkenColor(0.7f);
                            _draw3DEffect(ref oWriter, rect, borderWidth, secClr, thrClr);
                        }
                        else if (border == FieldBorderStyle.Inset)
                        {
                            PDFColor secClr = new Grayscale(0.5f);
                            PDFColor thrClr = new Grayscale(0.7f);
                            _draw3DEffect(ref oWriter, rect, borderWidth, secClr, thrClr);
                        }
                    }
                }
            }
            oWriter.WriteLine("Q");
        }

        /// <summary>
        /// Fills two bands just inside the stroked border, each one border width wide. The first
        /// point list, filled in secondaryClr, runs from (w, w) up the left edge and along the top
        /// to (W − w, H − w), then back along the inner edge at 2w. The second, in thirdClr, covers
        /// the bottom and right edges the same way. With w = 1 on a 100 × 20 box, the bands lie
        /// between 1 and 2 units from each edge.
        /// </summary>
        private static void _draw3DEffect(ref à14 oWriter, RectangleF rect, float fltBorderWidth, PDFColor secondaryClr, PDFColor thirdClr)
        {
            secondaryClr._toPdfString(ref oWriter, false);
            GraphicsElement.à17(oWriter, fltBorderWidth, fltBorderWidth);
            GraphicsElement.à18(oWriter, fltBorderWidth, rect.Height - fltBorderWidth);
            GraphicsElement.à18(oWriter, rect.Width - fltBorderWidth, rect.Height - fltBorderWidth);
            GraphicsElement.à18(oWriter, rect.Width - fltBorderWidth * 2, rect.Height - fltBorderWidth * 2);
            GraphicsElement.à18(oWriter, fltBorderWidth * 2, rect.Height - fltBorderWidth * 2);
            GraphicsElement.à18(oWriter, fltBorderWidth * 2, fltBorderWidth * 2);
            GraphicsElement.à18(oWriter, fltBorderWidth, fltBorderWidth);
            GraphicsElement.à393(oWriter, GraphicsMode.fill, true);

            thirdClr._toPdfString(ref oWriter, false);
            GraphicsElement.à17(oWriter, fltBorderWidth, fltBorderWidth);
            GraphicsElement.à18(oWriter, rect.Width - fltBorderWidth, fltBorderWidth);
            GraphicsElement.à18(oWriter, rect.Width - fltBorderWidth, rect.Height - fltBorderWidth);
            GraphicsElement.à18(oWriter, rect.Width - fltBorderWidth * 2, rect.Height - fltBorderWidth * 2);
            GraphicsElement.à18(oWriter, rect.Width - fltBorderWidth * 2, fltBorderWidth * 2);
            GraphicsElement.à18(oWriter, fltBorderWidth * 2, fltBorderWidth * 2);
            GraphicsElement.à18(oWriter, fltBorderWidth, fltBorderWidth);
            GraphicsElement.à393(oWriter, GraphicsMode.fill, true);
        }

        /// <summary>
        /// Swaps width and height for quarter turns; the position is left unchanged.
        /// </summary>
        private static RectangleF _getRotatedRect(RectangleF rect)
        {
            float fltTmp = rect.Height;
            rect.Height = rect.Width;
            rect.Width = fltTmp;
            return rect;
        }

        /// <summary>
        /// Writes a cm matrix that rotates the content so it can be laid out in an unrotated box,
        /// and returns that box. For a 100 × 20 field at 90° the box becomes 20 × 100 and the
        /// matrix is 0 1 -1 0 100 0, which maps x in 0..20 and y in 0..100 back onto 0..100 by
        /// 0..20. 180° keeps the size and translates by both sides; 270° swaps and translates by
        /// the new width.
        /// </summary>
        internal static RectangleF ApplyRotation(ref à14 oWriter, PageRotate nRotation, RectangleF rect)
        {
            switch (nRotation)
            {
                case PageRotate.Angle90:
                    rect = _getRotatedRect(rect);
                    oWriter.WriteLine(string.Format("0 1 -1 0 {0} 0 cm", PdfNumberFormat.Format(rect.Height, false)));
                    break;
                case PageRotate.Angle180:
                    oWriter.WriteLine(string.Format("-1 0 0 -1 {0} {1} cm", PdfNumberFormat.Format(rect.Width, false), PdfNumberFormat.Format(rect.Height, false)));
                    break;
                case PageRotate.Angle270:
                    rect = _getRotatedRect(rect);
                    oWriter.WriteLine(string.Format("0 -1 1 0 0 {0} cm", PdfNumberFormat.Format(rect.Width, false)));
                    break;
                case PageRotate.Angle0:
                    break;
            }
            return rect;
        }

        /// <summary>
        /// Builds the normal appearance of a text field in a new stream: rotation, then frame, then
        /// the text, clipped to the box inside a marked-content block tagged /Tx. bPassword masks
        /// each line with asterisks, bComb lays the value out through LineComposer, and
        /// bHideToolTip moves the starting baseline toward the vertical middle.
        /// </summary>
        internal static à14 BuildTextAppearance(PdfField field, string szValue, bool bPassword, bool bComb, bool bHideToolTip)
        {
            field.EnsurePadding();
            RectangleF fieldRect = field.Bounds;
            PDFFont Font = field.font;
            float fltFontSize = field.fontSize;
            PDFColor color = field.Forecolor;
            // A whitespace-only value is treated as empty.
            szValue = (!string.IsNullOrWhiteSpace(szValue)) ? szValue : string.Empty;
            string[] arrValues = Helper.SplitLines(szValue);
            à14 oWriter = new à14();
            // Rotation must be written before anything is drawn so the frame and text share the
            // rotated coordinates; later steps use the returned, possibly swapped, size.
            fieldRect = ApplyRotation(ref oWriter, field.m_oRotation, fieldRect);
            DrawBackgroundAndBorder(ref oWriter, field, fieldRect);
            oWriter.WriteLine("/Tx BMC ");
            oWriter.WriteLine("q ");
            // Clipping with re W n cuts off text wider or taller than the field at its edges.
            oWriter.WriteLine(string.Format("0 0 {0} {1} re W n ", PdfNumberFormat.Format(fieldRect.Width, false), PdfNumberFormat.Format(fieldRect.Height, false)));
            oWriter.WriteLine(string.Format("/{0} {1} Tf ", Font.ObjectName, PdfNumberFormat.Format(fltFontSize, false)));
            if (field.CharSpace > 0)
                oWriter.WriteLine(string.Format("{0} Tc", PdfNumberFormat.Format(field.CharSpace, false)));
            oWriter.WriteLine(color.GetColorOperator(false));
            // Right-to-left layout applies when the field asks for it or when the value itself is
            // detected as right-to-left.
            bool bRtlText = (field.rightToLeft) || GraphicsElement._isRTL(szValue);
            float fltXTm = field.Pad;
            // This is the starting baseline: field height minus the font's ascent at this size
            // minus Pad. If the height is 20, GetAscent returns 8 and Pad is 3, the first line
            // sits at y = 9.
            float fltTmpW = fieldRect.Height - Font.GetAscent(fltFontSize) - field.Pad;
            // Comb text is handed to LineComposer with the width less Pad on both sides and drawn
            // by DrawLinesWithin, so the per-line Tm loop below is not used.
            if (bComb)
            {
                float fltPadX = field.Pad;

                AnnotationList oChunks = new AnnotationList();
                TextStyle style = new TextStyle(Font, fltFontSize, color);
                oChunks.Add(new TextContent(szValue, style, bRtlText));
                LineComposer oComposer = new LineComposer(oChunks, 0, 0, 0, 0, field.alignment, bRtlText);
                oComposer.Compose(fieldRect.Width - 2 * fltPadX, style, false, true);
                PageList oLines = oComposer.Lines;
                LineComposer.DrawLinesWithin(ref oWriter, ref Font, fieldRect.Height, oLines, 0, oLines.GetCount(), fltPadX, fltPadX, bRtlText);
            }
            else
            {
                oWriter.WriteLine("BT");
                // Continuing the example, with an absolute descent of 2 the baseline becomes 9 −
                // (9 − 2 − 3) / 2 = 7. This applies only when the field is taller than the font
                // size and the result stays positive.
                if (bHideToolTip && !bComb)
                {
                    if (fieldRect.Height > fltFontSize)
                    {
                        float fltTmp = fltTmpW - (fltTmpW - Math.Abs(Font.GetDescent(fltFontSize)) - field.Pad) / 2;
                        if (fltTmp > 0)
                            fltTmpW = fltTmp;
                    }
                }

                string szPartialValue, szPart;
                for (int i = 0; i < arrValues.Length; i++)
                {
                    // Each later line moves down by font size plus LineSpace.
                    if (i > 0)
                        fltTmpW -= (fltFontSize + field.m_fltLineSpace);
                    
                    szPart = arrValues[i];
                    szPartialValue = szPart;
                    // A blank line writes () Tj, an empty string operand, and the next line still
                    // moves down by one line.
                    if (string.IsNullOrWhiteSpace(szPartialValue))
                        szPartialValue = "()";
                    else
                    {
                        // Password text becomes one asterisk per character; otherwise
                        // right-to-left text passes through GraphicsElement.à121 first. Either
                        // result is then converted by the font, or wrapped in parentheses when
                        // there is no font.
                        if (bPassword)
                            szPartialValue = new string('*', szPart.Length);
                        else if (bRtlText)
                            szPartialValue = GraphicsElement.à121(ref szPartialValue);

                        if (Font != null)
                            szPartialValue = Font.ConvertString(szPartialValue);
                        else
                            szPartialValue = "(" + szPartialValue + ")";
                    }

                    // Left and Justify start at Pad. Right places the line at width − text width −
                    // Pad and Center at (width − text width) / 2. With width 100, text width 40
                    // and Pad 3, Right gives 57 and Center 30; a result below Pad or beyond the
                    // width, as with an overlong line, falls back to Pad.
                    if (Font != null && field.alignment != TextAlignment.Left && field.alignment != TextAlignment.Justify)
                    {
                        float fltTmpX = field.Pad;
                        float fltTextLineWidth = Font.GetTextWidth(szPart, fltFontSize) + (field.CharSpace * (szPart.Length - 1));
                        float fltWidth = fieldRect.Width;

                        if (field.alignment == TextAlignment.Right)
                            fltTmpX = fltWidth - fltTextLineWidth - field.Pad;
                        else if (field.alignment == TextAlignment.Center)
                            fltTmpX = ((fltWidth - fltTextLineWidth) / 2f);

                        if (fltTmpX < field.Pad || fltTmpX > fltWidth)
                            fltTmpX = field.Pad;

                        fltXTm = fltTmpX;
                    }
                    else
                        fltXTm = field.Pad;

                    // Each line gets an absolute text matrix, 1 0 0 1 x y, so its position does
                    // not depend on the line before.
                    oWriter.WriteLine(string.Format("1 0 0 1 {0} {1} Tm", PdfNumberFormat.Format(fltXTm, false), PdfNumberFormat.Format(fltTmpW, false)));
                    oWriter.WriteLine(string.Format("{0} Tj", szPartialValue));
                }
                oWriter.WriteLine("ET");
            }
            // Q and EMC close the q and /Tx BMC opened above, and the two pairs must stay
            // balanced.
            oWriter.WriteLine("Q");
            oWriter.WriteLine("EMC");
            oWriter.WriteLine();
            return oWriter;
        }

        /// <summary>
        /// Same pipeline as BuildTextAppearance, with an icon placed before the text. When icon is
        /// set and iconLayout is not None, the box is split: the text needs ascent plus descent
        /// plus twice Pad, and the icon gets the rest, but never less than half the height. The
        /// text block is skipped entirely when the layout is IconOnly or the value is blank.
        /// </summary>
        internal static à14 BuildIconTextAppearance(PdfField field, string szValue, bool bPassword, bool bComb, bool bHideToolTip)
        {
            field.EnsurePadding();
            RectangleF fieldRect = field.Bounds;
            PDFFont Font = field.font;
            float fltFontSize = field.fontSize;
            PDFColor color = field.Forecolor;
            szValue = (!string.IsNullOrWhiteSpace(szValue)) ? szValue : string.Empty;
            string[] arrValues = Helper.SplitLines(szValue);
            à14 oWriter = new à14();
            fieldRect = ApplyRotation(ref oWriter, field.m_oRotation, fieldRect);
            DrawBackgroundAndBorder(ref oWriter, field, fieldRect);

            IconTextLayout iconLayout = field.iconLayout;
            bool bTextRelatedToIcon = (field.icon != null && field.iconLayout != IconTextLayout.None);
            RectangleF iconRect = fieldRect, textRect = new RectangleF(0, 0, fieldRect.Width, fieldRect.Height);
            if (bTextRelatedToIcon)
            {                
                // If GetAscent and GetDescent add up to 12 and Pad is 2, the text needs 16; a
                // 60-high field leaves 44 for the icon, while a 20-high field gives the icon 10,
                // half its height, instead of 4.
                float fltTotalLineSpace = Font.GetDescent(fltFontSize) + Font.GetAscent(fltFontSize) + 2 * field.Pad;
                float fltTmpH = fieldRect.Height - fltTotalLineSpace;
                if (fltTmpH < fieldRect.Height / 2)
                    fltTmpH = fieldRect.Height / 2;
                // A blank value or IconOnly gives the icon the whole box.
                if (iconLayout == IconTextLayout.IconOnly || string.IsNullOrWhiteSpace(szValue))
                    iconRect = new RectangleF(0, 0, fieldRect.Width, fieldRect.Height);
                else if (iconLayout == IconTextLayout.TextBelowIcon)
                {
                    // These rectangles are measured from the top: for the 60-high example the icon
                    // takes 0..44 and the text 44..60. Both split layouts turn bComb off so the
                    // text goes through the line loop.
                    iconRect = new RectangleF(0, 0, fieldRect.Width, fltTmpH);
                    textRect = new RectangleF(0, fieldRect.Height - fltTotalLineSpace, fieldRect.Width, fltTotalLineSpace);
                    bComb = false;
                }
                else if (iconLayout == IconTextLayout.TextAboveIcon)
                {
                    // TextAboveIcon mirrors the split, with the text in 0..16 and the icon in
                    // 16..60 for the same example.
                    textRect = new RectangleF(0, 0, fieldRect.Width, fltTotalLineSpace);
                    iconRect = new RectangleF(0, fieldRect.Height - fltTmpH, fieldRect.Width, fltTmpH);
                    bComb = false;
                }
                else
                {
                    // Any other layout overlays text and icon on the full box.
                    textRect = new RectangleF(0, 0, fieldRect.Width, fieldRect.Height);
                    iconRect = textRect;
                }

            }

            if (bTextRelatedToIcon)
            {
                DrawIcon(field.icon, iconRect, fieldRect.Height, field.Pad, ref oWriter);
            }

            // The text block repeats the clip, font, spacing and line loop of BuildTextAppearance,
            // with the baseline moved by textRect.
            if (iconLayout != IconTextLayout.IconOnly && !string.IsNullOrWhiteSpace(szValue))
            {
                oWriter.WriteLine("/Tx BMC ");
                oWriter.WriteLine("q ");
                oWriter.WriteLine(string.Format("0 0 {0} {1} re W n ", PdfNumberFormat.Format(fieldRect.Width, false), PdfNumberFormat.Format(fieldRect.Height, false)));
                oWriter.WriteLine(string.Format("/{0} {1} Tf ", Font.ObjectName, PdfNumberFormat.Format(fltFontSize, false)));
                if (field.CharSpace > 0)
                    oWriter.WriteLine(string.Format("{0} Tc", PdfNumberFormat.Format(field.CharSpace, false)));
                oWriter.WriteLine(color.GetColorOperator(false));
                bool bRtlText = (field.rightToLeft) || GraphicsElement._isRTL(szValue);
                float fltXTm = field.Pad;
                // The baseline is counted from the top of textRect, and Pad is subtracted only
                // when the text starts at the top. For text below the icon with ascent 8, 60 − 8 −
                // 44 gives 8.
                float fltTmpW = fieldRect.Height - Font.GetAscent(fltFontSize) - (textRect.Top > 0 ? 0 : field.Pad) - textRect.Top;
                if (bComb)
                {
                    float fltPadX = field.Pad;

                    AnnotationList oChunks = new AnnotationList();
                    TextStyle style = new TextStyle(Font, fltFontSize, color);
                    oChunks.Add(new TextContent(szValue, style, bRtlText));
                    LineComposer oComposer = new LineComposer(oChunks, 0, 0, 0, 0, field.alignment, bRtlText);
                    oComposer.Compose(fieldRect.Width - 2 * fltPadX, style, false, true);
                    PageList oLines = oComposer.Lines;
                    LineComposer.DrawLinesWithin(ref oWriter, ref Font, fieldRect.Height, oLines, 0, oLines.GetCount(), fltPadX, fltPadX, bRtlText);
                }
                else
                {
                    oWriter.WriteLine("BT");

                    string szPartialValue, szPart;
                    for (int i = 0; i < arrValues.Length; i++)
                    {
                        if (i > 0)
                            fltTmpW -= (fltFontSize + field.m_fltLineSpace);

                        szPart = arrValues[i];
                        szPartialValue = szPart;
                        if (string.IsNullOrWhiteSpace(szPartialValue))
                            szPartialValue = "()";
                        else
                        {
                            if (bPassword)
                                szPartialValue = new string('*', szPart.Length);
                            else if (bRtlText)
                                szPartialValue = GraphicsElement.à121(ref szPartialValue);

                            if (Font != null)
                                szPartialValue = Font.ConvertString(szPartialValue);
                            else
                                szPartialValue = "(" + szPartialValue + ")";
                        }

                        if (Font != null && field.alignment != TextAlignment.Left && field.alignment != TextAlignment.Justify)
                        {

                            float fltTmpX = field.Pad;
                            float fltTextLineWidth = Font.GetTextWidth(szPart, fltFontSize) + (field.CharSpace * (szPart.Length - 1));
                            float fltWidth = fieldRect.Width;

                            if (field.alignment == TextAlignment.Right)
                                fltTmpX = fltWidth - fltTextLineWidth - field.Pad;
                            else if (field.alignment == TextAlignment.Center)
                                fltTmpX = ((fltWidth - fltTextLineWidth) / 2f);

                            if (fltTmpX < field.Pad || fltTmpX > fltWidth)
                                fltTmpX = field.Pad;

                            fltXTm = fltTmpX;
                        }
                        else
                            fltXTm = field.Pad;

                        oWriter.WriteLine(string.Format("1 0 0 1 {0} {1} Tm", PdfNumberFormat.Format(fltXTm, false), PdfNumberFormat.Format(fltTmpW, false)));
                        oWriter.WriteLine(string.Format("{0} Tj", szPartialValue));
                    }
                    oWriter.WriteLine("ET");
                }

                oWriter.WriteLine("Q");
                oWriter.WriteLine("EMC");
            }

            oWriter.WriteLine();
            return oWriter;
        }

        /// <summary>
        /// Scales the icon uniformly to fit iconRect less Pad on each side and centers it. iconRect
        /// is measured from the top, so y is flipped with fltHeight − iconRect.Bottom. For a 50 ×
        /// 50 icon in a 100 × 44 rect at the top of a 60-high field with Pad 3, the scale is
        /// min(94/50, 38/50) = 0.76, x = (100 − 38) / 2 = 31 and y = 60 − 44 + (44 − 38) / 2 = 19.
        /// </summary>
        internal static void DrawIcon(PDFImage icon, RectangleF iconRect, float fltHeight, float fltPad, ref à14 oWriter)
        {
            float fltRatioW = (iconRect.Width - fltPad * 2) / icon.Width;
            float fltRatioH = (iconRect.Height - fltPad * 2) / icon.Height;

            fltRatioW = Math.Min(fltRatioW, fltRatioH);
            fltRatioH = fltRatioW;
            float fltX = iconRect.Left + (iconRect.Width - icon.Width * fltRatioW) * 0.5f;
            float fltY = fltHeight - iconRect.Bottom + (iconRect.Height - icon.Height * fltRatioH) * 0.5f;

            // The scale and offset go into one cm inside q and Q, so they do not affect the text
            // drawn after the icon.
            oWriter.WriteLine("q ");
            oWriter.WriteLine(string.Format("{0} 0 0 {1} {2} {3} cm ",
                new object[] { PdfNumberFormat.Format(fltRatioW, false), 
                    PdfNumberFormat.Format(fltRatioH, false), 
                    PdfNumberFormat.Format(fltX, false), 
                    PdfNumberFormat.Format(fltY, false) }));
            oWriter.WriteLine(string.Format("/{0} Do", IconResourceName));
            oWriter.WriteLine("Q");
        }

        /// <summary>
        /// Writes the appearance stream as a Form XObject with object number nRefNum. The offset is
        /// recorded before the object header so it points at the line that opens the object.
        /// </summary>
        internal void WriteXObject(int nRefNum, PdfEncryption encryption, ref à14 oAssocStream, ref PdfStreamWriter oWriter)
        {
            document.SetObjectOffset(nRefNum, (int)oWriter.Position);
            oWriter.WriteLine(string.Format("{0} 0 obj", nRefNum));
            oWriter.WriteLine("<<");
            oWriter.WriteLine("/Type /XObject ");
            oWriter.WriteLine("/Subtype /Form ");
            oWriter.WriteLine(string.Format("/Name /AS{0} ", nRefNum));
            oWriter.WriteLine("/FormType 1 ");
            oWriter.WriteLine("/Matrix [1 0 0 1 0 0] ");
            int nStreamSize = (int)oAssocStream.Length;
            // /Length is the stream length, converted through GetEncryptedLength when encryption
            // is on; /Filter /FlateDecode is added only for a compressed stream.
            if (encryption != null && encryption.encryptionEnabled)
                nStreamSize = encryption.GetEncryptedLength(nStreamSize);
            if (oAssocStream.Compressed)
                oWriter.WriteLine(string.Format("/Filter /FlateDecode /Length {0} ", nStreamSize));
            else
                oWriter.WriteLine(string.Format("/Length {0} ", nStreamSize));

            // Resources list the field font and, when an icon is set, the icon under
            // IconResourceName, matching the names the content stream uses.
            oWriter.WriteLine("/Resources << ");
            oWriter.WriteLine("/ProcSet [/PDF /Text /ImageC]");
            if (font != null)
                oWriter.WriteLine(string.Format("/Font << /{0} {1} 0 R >>", font.ObjectName, font.ObjectNumber));
            if (icon != null)
                oWriter.WriteLine(string.Format("/XObject << /{0} {1} 0 R >>", IconResourceName, this.iconObjectNumber));
            oWriter.WriteLine(">>");
            // /BBox takes its size from Bounds, matching the 0,0 origin that
            // DrawBackgroundAndBorder moves the content to.
            oWriter.WriteLine(string.Format("/BBox [0 0 {0} {1}]",
                PdfNumberFormat.Format(this.Bounds.Width, false),
                PdfNumberFormat.Format(this.Bounds.Height, false)));
            oWriter.WriteLine(">>");
            oAssocStream.WriteStream(oWriter, nRefNum, encryption);
            oWriter.WriteLine("endobj");
        }

        /// <summary>
        /// Rewrites a loaded field, and does nothing when the field was loaded and isDirty is
        /// false. Otherwise it updates /Ff and /Q, rebuilds /DA (which also picks and registers the
        /// font), sets the encryption ids for this object and has the subclass generate and write
        /// the appearance.
        /// </summary>
        internal virtual void _InternalWriteObject(ref PdfStreamWriter oWriter)
        {
            if (this.loaded && !this.isDirty)
                return;

            _generateField();
            // /DA is rebuilt on every write so it follows the current font, size and Forecolor.
            this.SetString(PdfKey.DA, BuildDefaultAppearance(), false);
            PdfEncryption encryption = this.document.encryption;
            if (encryption != null)
                encryption.SetObjectIds(this.ObjectNumber, 0);

            // A new object number is allocated on each write, so each rewrite produces a separate
            // appearance object.
            int nRefNum = this.document.AllocateObjectNumber();
            _generateContent();
            _writeAppearance(nRefNum, encryption, ref oWriter);

            //Generate the appearance.
            PdfObject oObj = null;
            // Points /AP /N at the new appearance, reusing an existing /AP dictionary, direct or
            // referenced, or creating one. When /AP lives in its own object, that object is marked
            // modified too.
            PdfDictionary asDict = Helper.ResolveDictionary(GetDictionaryItem(PdfKey.AP), document, out oObj);
            if (asDict != null)
                asDict.AddOrUpdate(PdfKey.N, new PdfObjectReference(nRefNum, 0));
            else
            {
                asDict = new PdfDictionary();
                asDict.AddOrUpdate(PdfKey.N, new PdfObjectReference(nRefNum, 0));
                SetDictionaryItem(PdfKey.AP, asDict);
            }

            if (oObj != null)
                oObj.IsModified = true;
        }

        /// <summary>
        /// The base version returns null; CopyTo inserts whatever this returns for each kid.
        /// </summary>
        internal virtual PdfField _asTreeChildNode()
        {
            return null;
        }

        /// <summary>
        /// Copies state into another field instance. The dictionary, page, colors, font and dash
        /// array are shared references, not clones, so edits through one object show in the other.
        /// Additional actions start empty, and kids are rebuilt from each kid's _asTreeChildNode
        /// result.
        /// </summary>
        internal void CopyTo(PdfField field)
        {
            field.isNew = this.isNew;
            field.m_szTitle = this.m_szTitle;
            field.document = this.document;
            field.dictionary = this.dictionary;
            field.pendingOffset = this.pendingOffset;
            field.ObjectNumber = this.ObjectNumber;
            field.generation = this.generation;
            field.m_szDefaultValue = this.m_szDefaultValue;
            field.m_szToolTip = this.m_szToolTip;
            field.m_szValue = this.m_szValue;
            field.m_BoundingRect = this.m_BoundingRect;
            field.m_oForecolor = this.m_oForecolor;
            field.m_oBackcolor = this.m_oBackcolor;
            field.m_oBorderColor = this.m_oBorderColor;
            field.m_oBorderStyle = this.m_oBorderStyle;
            field.m_nBorderWidth = this.m_nBorderWidth;
            field.m_anBorderDashArray = this.m_anBorderDashArray;
            field.page = this.page;
            field.m_oAddActions = new AdditionalActions();
            field.flags = this.flags;
            field.kids = new PdfFields(field);
            for (int i = 0; i < this.kids.Size; i++)
                field.kids._insertFieldWithoutMember(this.kids[i]._asTreeChildNode());
            field.fieldName = this.fieldName;
            field.fieldIndex = this.fieldIndex;
            field.alignment = this.alignment;
            field.rightToLeft = this.rightToLeft;
            field.font = this.font;
            field.fontSize = this.fontSize;
            field.parentField = this.parentField;
            field.sourceObject = this.sourceObject;
            field.m_fltPad = this.m_fltPad;
            field.isRefreshed = this.isRefreshed;
            field.m_fltLineSpace = this.m_fltLineSpace;
            field.m_fltCharSpace = this.m_fltCharSpace;
            field.m_oRotation = this.m_oRotation;
        }

        /// <summary>
        /// Builds entries from the /Kids value through PdfForm._createFields, passing whether this
        /// field is new.
        /// </summary>
        internal PdfEntryList GetKids()
        {
            return PdfForm._createFields(GetDictionaryItem("Kids"), isNew, document);
        }

        /// <summary>
        /// Makes sure the form's /DR /Font dictionary names the field's font. For a loaded form it
        /// follows /DR and its /Font entry, direct or referenced, and returns without change if the
        /// document, the form or either dictionary is missing.
        /// </summary>
        internal void RegisterFont(PDFFont pdfFont)
        {
            if (document == null)
                return;
            PdfForm oForm = document.Form;
            if (oForm == null)
                return;
            // A new form keeps its /DR fonts in anp until it is written.
            if (oForm.IsNew)
            {
                if (oForm.anp == null)
                    oForm.anp = new PdfDictionary();
                oForm.anp.AddOrUpdate(pdfFont.ObjectName, new PdfObjectReference(pdfFont.ObjectNumber, 0));
                return;
            }
            PdfObject oParentObj = null;
            PdfData oDrData = oForm.GetDictionaryItem(PdfKey.DR);

            if (oDrData == null) return;
            PdfDictionary drDict = Helper.ResolveDictionary(oDrData, document, out oParentObj);

            if (drDict == null) return;
            oDrData = drDict[PdfKey.Font];

            if (oDrData == null) return;
            PdfObject oFontObj = null;
            PdfDictionary oFont = Helper.ResolveDictionary(oDrData, document, out oFontObj);
            if (oFont == null) return;

            // An existing entry with the same name is left alone; a new one marks the form and
            // each containing object modified so the change is written.
            if (oFont[this.font.ObjectName] == null)
            {
                oFont.AddOrUpdate(this.font.ObjectName, new PdfObjectReference(this.font.ObjectNumber, 0));
                oForm.IsModified = true;
                if (oParentObj != null)
                    oParentObj.IsModified = true;
                if (oFontObj != null)
                    oFontObj.IsModified = true;
            }
        }

        /// <summary>
        /// Builds the /DA string. Returns an empty string when there is no document. For a font
        /// named F1 at size 12 the result is "/F1 12 Tf ", then CRLF and the Forecolor operator.
        /// </summary>
        internal string BuildDefaultAppearance()
        {
            if (document == null)
                return string.Empty;
            StringBuilder szBuilder = new StringBuilder();
            if (this.font == null)
                this.font = document.Form.DefaultFont;
            // A size of 0 or less falls back to the form default, so a loaded /DA of "/Helv 0 Tf"
            // gives size 0 in _readInfo and the default size here.
            if (this.fontSize <= 0)
                this.fontSize = document.Form.DefaultFontSize;
            // GetFont may return the instance already stored in the document, and that instance
            // replaces the field's font.
            this.font = document.objectStore.GetFont(this.font);
            this.RegisterFont(this.font);

            szBuilder.Append(string.Format("/{0} {1} Tf ", this.font.ObjectName, PdfNumberFormat.Format(this.fontSize, false)));
            szBuilder.Append("\r\n");
            szBuilder.Append(this.Forecolor.GetColorOperator(false));

            return szBuilder.ToString();
        }

        /// <summary>
        /// A blank name returns false without any lookup.
        /// </summary>
        internal bool TryGetStringArray(string sName, out string[] arrValues, bool unescape)
        {
            arrValues = null;
            if (string.IsNullOrWhiteSpace(sName))
                return false;
            return TryGetStringArray(GetDictionaryItem(sName), out arrValues, unescape);
        }

        /// <summary>
        /// Succeeds only for a non-empty array; each item becomes a string through
        /// PdfData.GetString, and null items stay null in the result.
        /// </summary>
        internal bool TryGetStringArray(PdfData oData, out string[] arrValues, bool unescape)
        {
            arrValues = null;
            if (oData != null && oData.DataType == PdfDataType.Array)
            {
                List<PdfData> oArray = ((PdfArray)oData).Items;
                if (oArray != null && oArray.Count > 0)
                {
                    int nCount = oArray.Count;
                    arrValues = new string[nCount];
                    for (int i = 0; i < nCount; i++)
                    {
                        oData = oArray[i];
                        if (oData != null)
                            arrValues[i] = PdfData.GetString(oData, unescape);
                    }
                    return true;
                }
            }
            return false;
        }

        internal bool TryGetIntArray(string name, out int[] arrValues)
        {
            arrValues = null;
            if (string.IsNullOrWhiteSpace(name)) return false;
            return TryGetIntArray(GetDictionaryItem(name), out arrValues);
        }

        /// <summary>
        /// Keeps only items that are numbers and parse as float, truncated toward zero, and shrinks
        /// the result to that count, so [1 2.7 /X 4] gives {1, 2, 4}. Returns true for any
        /// non-empty array, even when nothing parsed.
        /// </summary>
        internal bool TryGetIntArray(PdfData oData, out int[] arrValues)
        {
            arrValues = null;
            if (oData != null && oData.DataType == PdfDataType.Array)
            {
                List<PdfData> oArray = ((PdfArray)oData).Items;
                if (oArray != null && oArray.Count > 0)
                {
                    int nCount = oArray.Count;
                    arrValues = new int[nCount];
                    int m = 0;
                    for (int i = 0; i < nCount; i++)
                    {
                        oData = oArray[i];
                        if (oData != null && oData.DataType == PdfDataType.Number)
                        {
                            float fltFloat = 0.0f;
                            if (Helper.TryParseFloat(oData.RawData, out fltFloat))
                            {
                                arrValues[m] = (int)fltFloat;
                                m++;
                            }
                        }
                    }
                    if (m < nCount)
                        Helper.TruncateIntArray(ref arrValues, m);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces the named entry with an array of strings and raises IsModified. A blank name or
        /// a null or empty array is ignored, so this cannot clear an entry.
        /// </summary>
        internal void SetStringArray(string sName, string[] arrValues)
        {
            if (string.IsNullOrWhiteSpace(sName) || arrValues == null || arrValues.Length < 1)
                return;
            PdfArray array = new PdfArray();
            for (int i = 0; i < arrValues.Length; i++)
                array.Add(new PdfString(arrValues[i], false, false, true));
            SetDictionaryItem(sName, array);
            this.IsModified = true;
        }

        /// <summary>
        /// Integer version of SetStringArray, with the same guards.
        /// </summary>
        internal void SetIntArray(string sName, int[] arrValues)
        {
            if (string.IsNullOrWhiteSpace(sName) || arrValues == null || arrValues.Length < 1)
                return;
            PdfArray array = new PdfArray();
            for (int i = 0; i < arrValues.Length; i++)
                array.Add(new PdfNumber(arrValues[i]));
            SetDictionaryItem(sName, array);
            this.IsModified = true;
        }

        /// <summary>
        /// Unlike the array setters, this has no guards: the entry is overwritten and IsModified is
        /// raised.
        /// </summary>
        internal void SetInt(string sName, int nValue)
        {
            SetDictionaryItem(sName, new PdfNumber(nValue));
            this.IsModified = true;
        }

        /// <summary>
        /// Ff is written when at least one flag is set or Ff is already present. Q is always written; Justify and other
        /// values are written as 0.
        /// </summary>
        internal virtual void _generateField()
        {
            if (!this.isNew)
            {
                int nFlag = (int)this.flags;
                if (nFlag > 0 || GetDictionaryItem(PdfKey.Ff) != null)
                    SetInt(PdfKey.Ff, nFlag);

                int nQ = GetAlignmentCode(alignment);
                this.SetDictionaryItem(PdfKey.Q, new PdfNumber(nQ));
            }
        }

        /// <summary>
        /// Loads the in-memory settings of a loaded field from its dictionary: /MK for border and
        /// background color and rotation, /Q for alignment, /Ff for flags, /DA for size and text
        /// color, and /BS for border width, style and dash. A missing entry leaves the current
        /// value, except alignment, which is reset to Left first.
        /// </summary>
        private void _readInfo()
        {
            PdfData oData = GetDictionaryItem(PdfKey.MK);
            // /MK is read only when it is a direct dictionary; a color that fails to parse keeps
            // the current one.
            if (oData != null && oData.DataType == PdfDataType.Dictionary)
            {
                PdfDictionary mkDict = (PdfDictionary)oData;
                oData = mkDict[PdfKey.BC];
                if (oData != null)
                {
                    if (oData.DataType == PdfDataType.Array)
                    {
                        PDFColor borderColorArray = ParseColor((PdfArray)oData);
                        if (borderColorArray != null)
                            this.m_oBorderColor = borderColorArray;
                    }
                }

                if ((oData = mkDict[PdfKey.BG]) != null)
                {
                    if (oData.DataType == PdfDataType.Array)
                    {
                        PDFColor color = ParseColor((PdfArray)oData);
                        if (color != null)
                            this.m_oBackcolor = color;
                    }
                }

                if ((oData = mkDict[PdfKey.R]) != null)
                {
                    if (oData.DataType == PdfDataType.Number)
                    {
                        int nRotation = 0;
                        if (PdfData.TryGetInt(oData, out nRotation))
                        {
                            // Only 90, 180 and 270 rotate; any other number, such as 45, becomes
                            // Angle0.
                            if (nRotation == 90)
                                this.m_oRotation = PageRotate.Angle90;
                            else if (nRotation == 180)
                                this.m_oRotation = PageRotate.Angle180;
                            else if (nRotation == 270)
                                this.m_oRotation = PageRotate.Angle270;
                            else
                                this.m_oRotation = PageRotate.Angle0;
                        }
                    }
                }
            }

            int nAlign = 0;
            this.alignment = TextAlignment.Left;
            // /Q 1 is Center and 2 is Right; 0 or any other value stays Left.
            if (this.TryGetInt(PdfKey.Q, out nAlign))
            {
                if (nAlign == 1)
                    this.alignment = TextAlignment.Center;
                else if (nAlign == 2)
                    this.alignment = TextAlignment.Right;
            }

            nAlign = 0;
            // Flags are ORed into the existing value, so bits already set stay set even when /Ff
            // lacks them.
            if (this.TryGetInt(PdfKey.Ff, out nAlign))
            {
                if ((nAlign & FlagComb) != 0)
                    this.flags |= FieldFlags.Comb;
                if ((nAlign & FlagCombo) != 0)
                    this.flags |= FieldFlags.Combo;
                if ((nAlign & FlagCommitOnSelectionChange) != 0)
                    this.flags |= FieldFlags.CommitOnSelChange;
                if ((nAlign & FlagDoNotScroll) != 0)
                    this.flags |= FieldFlags.DoNotScroll;
                if ((nAlign & FlagDoNotSpellCheck) != 0)
                    this.flags |= FieldFlags.DoNotSpellCheck;
                if ((nAlign & FlagEdit) != 0)
                    this.flags |= FieldFlags.Edit;
                if ((nAlign & FlagFileSelect) != 0)
                    this.flags |= FieldFlags.FileSelect;
                if ((nAlign & FlagMultiline) != 0)
                    this.flags |= FieldFlags.Multiline;
                if ((nAlign & FlagMultiSelect) != 0)
                    this.flags |= FieldFlags.MultiSelect;
                if ((nAlign & FlagNoExport) != 0)
                    this.flags |= FieldFlags.NoExport;
                if ((nAlign & FlagNoToggleToOff) != 0)
                    this.flags |= FieldFlags.NoToggleToOff;
                if ((nAlign & FlagPassword) != 0)
                    this.flags |= FieldFlags.Password;
                if ((nAlign & FlagPushbutton) != 0)
                    this.flags |= FieldFlags.PushButton;
                if ((nAlign & FlagRadio) != 0)
                    this.flags |= FieldFlags.Radio;
                if ((nAlign & FlagRichText) != 0)
                    this.flags |= FieldFlags.RichText;
                if ((nAlign & FlagReadOnly) != 0)
                    this.flags |= FieldFlags.ReadOnly;
                if ((nAlign & FlagRequired) != 0)
                    this.flags |= FieldFlags.Required;
                if ((nAlign & FlagRadioInUnison) != 0)
                    this.flags |= FieldFlags.RichText;
                if ((nAlign & FlagSort) != 0)
                    this.flags |= FieldFlags.Sort;
            }

            // Only the size and color of /DA are kept; the parsed font name is not used here.
            // Sizes are whole numbers because ParseDefaultAppearance truncates them.
            string szDA = GetString(PdfKey.DA, false);
            if (!string.IsNullOrWhiteSpace(szDA))
            {
                PdfName oName = null;
                int nFltFontSize = -1;
                PDFColor color = null;
                ParseDefaultAppearance(ref this.document, szDA, out oName, out nFltFontSize, out color);
                if (nFltFontSize != -1)
                    this.fontSize = nFltFontSize;
                if (color != null)
                    this.m_oForecolor = color;
            }

            oData = GetDictionaryItem(PdfKey.BS);
            if (oData != null)
            {
                if (oData.DataType == PdfDataType.Dictionary)
                {
                    PdfDictionary bsDict = (PdfDictionary)oData;
                    PdfData oWidth = bsDict[PdfKey.W];
                    if (oWidth != null && oWidth.DataType == PdfDataType.Number)
                    {
                        // A width that is missing, is not a number or fails Helper.TryParseInt
                        // leaves the border width at 1.
                        if (!Helper.TryParseInt(oWidth.RawData, out this.m_nBorderWidth))
                            this.m_nBorderWidth = 1;
                    }
                    else
                        this.m_nBorderWidth = 1;
                    PdfData oStyle = bsDict[PdfKey.S];
                    if (oStyle != null)
                    {
                        if (oStyle.DataType == PdfDataType.Name)
                        {
                            string buf = oStyle.RawData;
                            if (!string.IsNullOrWhiteSpace(buf))
                            {
                                if (buf.Equals("S"))
                                    this.m_oBorderStyle = FieldBorderStyle.Solid;
                                else if (buf.Equals("D"))
                                    this.m_oBorderStyle = FieldBorderStyle.Dashed;
                                else if (buf.Equals("B"))
                                    this.m_oBorderStyle = FieldBorderStyle.Beveled;
                                else if (buf.Equals("I"))
                                    this.m_oBorderStyle = FieldBorderStyle.Inset;
                                else if (buf.Equals("U"))
                                    this.m_oBorderStyle = FieldBorderStyle.Underline;
                            }
                        }
                    }
                    PdfData oDashStyle = bsDict[PdfKey.D];
                    if (oDashStyle != null)
                    {
                        // Dash items must all be numbers: the first non-number drops the whole
                        // dash array and ends the read. A number that fails to parse as an integer
                        // stays 0.
                        if (oDashStyle.DataType == PdfDataType.Array)
                        {
                            PdfData oDashData;
                            PdfArray dashArray = (PdfArray)oDashStyle;
                            this.m_anBorderDashArray = new int[dashArray.Items.Count];
                            for (int i = 0; i < dashArray.Items.Count; i++)
                            {
                                oDashData = dashArray.Items[i];
                                if (oDashData != null && oDashData.DataType == PdfDataType.Number)
                                {
                                    int nDash = 0;
                                    if (Helper.TryParseInt(oDashData.RawData, out nDash))
                                        this.m_anBorderDashArray[i] = nDash;
                                }
                                else
                                {
                                    this.m_anBorderDashArray = null;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Edits /BC in an existing /MK, direct or referenced: null removes it, and any other color
        /// replaces it. With no /MK nothing is written and IsModified is not raised.
        /// </summary>
        private static void _setBorderColor(PdfField field, PDFColor color)
        {
            PdfObject oValidObj = null;
            PdfDictionary mkDict = Helper.ResolveDictionary(field.GetDictionaryItem(PdfKey.MK), field.document, out oValidObj);
            if (mkDict != null)
            {
                if (color == null)
                    mkDict.Remove(PdfKey.BC);
                else
                    mkDict.AddOrUpdate(PdfKey.BC, ToColorArray(color));
                field.IsModified = true;
                if (oValidObj != null)
                    oValidObj.IsModified = true;
            }
        }

        /// <summary>
        /// Same as _setBorderColor, but for /BG.
        /// </summary>
        private static void _setBackColor(PdfField field, PDFColor color)
        {
            PdfObject oValidObj = null;
            PdfDictionary mkDict = Helper.ResolveDictionary(field.GetDictionaryItem("MK"), field.document, out oValidObj);
            if (mkDict != null)
            {
                if (color == null)
                    mkDict.Remove("BG");
                else
                    mkDict.AddOrUpdate("BG", ToColorArray(color));
                field.IsModified = true;
                if (oValidObj != null)
                    oValidObj.IsModified = true;
            }
        }

        /// <summary>
        /// Writes /R in an existing /MK; Angle0 writes 0 explicitly rather than removing the entry.
        /// </summary>
        private static void _setRotation(PdfField field, PageRotate nRotation)
        {
            PdfObject oValidObj = null;
            PdfDictionary mkDict = Helper.ResolveDictionary(field.GetDictionaryItem("MK"), field.document, out oValidObj);
            if (mkDict != null)
            {
                int nAngle = 0;
                switch (nRotation)
                {
                    case PageRotate.Angle0:
                        nAngle = 0;
                        break;
                    case PageRotate.Angle90:
                        nAngle = 90;
                        break;
                    case PageRotate.Angle180:
                        nAngle = 180;
                        break;
                    case PageRotate.Angle270:
                        nAngle = 270;
                        break;
                }

                mkDict.AddOrUpdate(PdfKey.R, new PdfNumber(nAngle));
                field.IsModified = true;
                if (oValidObj != null)
                    oValidObj.IsModified = true;
            }
        }

        /// <summary>
        /// Writes /W in an existing /BS only; with no /BS the new width stays in memory only.
        /// </summary>
        private static void _setBorderWidth(PdfField field, int nBorderWidth)
        {
            PdfObject oValidObj = null;
            PdfDictionary bsDict = Helper.ResolveDictionary(field.GetDictionaryItem(PdfKey.BS), field.document, out oValidObj);
            if (bsDict != null)
            {
                bsDict.AddOrUpdate(PdfKey.W, new PdfNumber(nBorderWidth));
                field.IsModified = true;
                if (oValidObj != null)
                    oValidObj.IsModified = true;
            }
        }

        /// <summary>
        /// None writes /W 0 and leaves /S as it was; any other style writes the /S name from
        /// _getBorderStyleKey, and a style with no key changes nothing.
        /// </summary>
        private static void _setBorderStyle(PdfField field, FieldBorderStyle borderStyle)
        {
            PdfObject oValidObj = null;
            PdfDictionary bsDict = Helper.ResolveDictionary(field.GetDictionaryItem(PdfKey.BS), field.document, out oValidObj);
            if (bsDict != null)
            {
                string szStyle = null;
                if (borderStyle == FieldBorderStyle.None)
                {
                    bsDict.AddOrUpdate(PdfKey.W, new PdfNumber("0"));
                    field.IsModified = true;
                    if (oValidObj != null)
                        oValidObj.IsModified = true;
                    return;
                }
                else
                    szStyle = _getBorderStyleKey(borderStyle);

                if (szStyle != null)
                {
                    bsDict.AddOrUpdate(PdfKey.S, new PdfName(szStyle));
                    field.IsModified = true;
                    if (oValidObj != null)
                        oValidObj.IsModified = true;
                }
            }
        }

        /// <summary>
        /// A null or empty array removes /D; otherwise /D is replaced by the given numbers.
        /// </summary>
        private static void _setDashStyle(PdfField field, int[] arrDashArray)
        {
            PdfObject oValidObj = null;
            PdfDictionary bsDict = Helper.ResolveDictionary(field.GetDictionaryItem(PdfKey.BS), field.document, out oValidObj);
            if (bsDict != null)
            {
                if (arrDashArray == null || arrDashArray.Length == 0)
                    bsDict.Remove(PdfKey.D);
                else
                {
                    PdfArray dashArray = new PdfArray();
                    for (int i = 0; i < arrDashArray.Length; i++)
                        dashArray.Add(new PdfNumber(arrDashArray[i]));

                    bsDict.AddOrUpdate(PdfKey.D, dashArray);
                }
                field.IsModified = true;
                if (oValidObj != null)
                    oValidObj.IsModified = true;
            }
        }

        /// <summary>
        /// The item count chooses the color space: 1 gives gray, 3 RGB and 4 CMYK. Any other count,
        /// or an item that does not read as a number, returns null, which _readInfo treats as
        /// keeping the current color.
        /// </summary>
        internal static PDFColor ParseColor(PdfArray colorArray)
        {
            if (colorArray == null || colorArray.Items == null)
                return null;
            int nCount = colorArray.Items.Count;
            if (nCount == 1)
            {
                float fltGray = 0f;
                if (PdfData.TryGetFloat(colorArray.Items[0], out fltGray))
                    return new Grayscale(fltGray);
            }
            else if (nCount == 3)
            {
                float fltR = 0f;
                if (PdfData.TryGetFloat(colorArray.Items[0], out fltR))
                {
                    float fltG = 0f;
                    if (PdfData.TryGetFloat(colorArray.Items[1], out fltG))
                    {
                        float fltB = 0f;
                        if (PdfData.TryGetFloat(colorArray.Items[2], out fltB))
                            return new RGBColor(fltR, fltG, fltB);
                    }
                }
            }
            else if (nCount == 4)
            {
                float fltC = 0f;
                if (PdfData.TryGetFloat(colorArray.Items[0], out fltC))
                {
                    float fltM = 0f;
                    if (PdfData.TryGetFloat(colorArray.Items[1], out fltM))
                    {
                        float fltY = 0f;
                        if (PdfData.TryGetFloat(colorArray.Items[2], out fltY))
                        {
                            float fltK = 0f;
                            if (PdfData.TryGetFloat(colorArray.Items[3], out fltK))
                                return new CMYKColor(fltC, fltM, fltY, fltK);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Scans a /DA string as operands followed by operators. Tokens are collected until an
        /// operator token (DataType None) arrives; the operator reads its operands from the end of
        /// the list, and the list is cleared. "/Helv 9.5 Tf 0 0 1 rg" gives Helv, size 9 and RGB
        /// (0, 0, 1); without a color operator the color stays black, and without Tf the size stays
        /// −1.
        /// </summary>
        internal static void ParseDefaultAppearance(ref DocumentBase document, string szAppearance, out PdfName fontName, out int nFontSize, out PDFColor color)
        {
            StringReader oReader = new StringReader(szAppearance);
            ObjectParser oParser = new ObjectParser(oReader, document, false);
            fontName = null;
            nFontSize = -1;
            color = PDFColor.Black;
            PdfDataList oOperands = new PdfDataList();
            // The loop ends when fewer than two characters are left or the parser returns null.
            while (oReader.GetPosition() + 1 < oReader.GetLength())
            {
                PdfData oData = oParser.ParseValue();
                if (oData == null)
                    break;

                if (oData.DataType == PdfDataType.None)
                {
                    if (!string.IsNullOrWhiteSpace(oData.RawData))
                    {
                        PdfData oFirst, oSecond, oThird, oFourth;
                        if (oData.RawData.Equals("Tf"))
                        {
                            if (oOperands.Count > 1)
                            {
                                oFirst = oOperands[oOperands.Count - 2];
                                oSecond = oOperands[oOperands.Count - 1];
                                if (oFirst.DataType == PdfDataType.Name)
                                {
                                    fontName = (PdfName)oFirst;
                                    if (oSecond.DataType == PdfDataType.Number)
                                    {
                                        float fltSize = -1f;
                                        // The size is cast to int, dropping any fraction.
                                        nFontSize = Helper.TryParseFloat(oSecond.RawData, out fltSize) ? (int)fltSize : -1;
                                    }
                                }
                            }
                        }
                        else if (oData.RawData.Equals("g"))
                        {
                            if (oOperands.Count > 0)
                            {
                                oFirst = oOperands[oOperands.Count - 1];
                                if (oFirst.DataType == PdfDataType.Number)
                                {
                                    float fltGray = -1f;
                                    // A gray value that fails to parse resets the color to black;
                                    // rg and k below do the same.
                                    if (Helper.TryParseFloat(oFirst.RawData, out fltGray))
                                        color = new Grayscale(fltGray);
                                    else
                                        color = PDFColor.Black;
                                }
                            }
                        }
                        else if (oData.RawData.Equals("rg"))
                        {
                            if (oOperands.Count > 2)
                            {
                                oFirst = oOperands[oOperands.Count - 3];
                                oSecond = oOperands[oOperands.Count - 2];
                                oThird = oOperands[oOperands.Count - 1];
                                if (oFirst.DataType == PdfDataType.Number && oSecond.DataType == PdfDataType.Number && oThird.DataType == PdfDataType.Number)
                                {
                                    float fltR = 0f;
                                    float fltG = 0f;
                                    float fltB = 0f;
                                    if (Helper.TryParseFloat(oFirst.RawData, out fltR) && Helper.TryParseFloat(oSecond.RawData, out fltG) && Helper.TryParseFloat(oThird.RawData, out fltB))
                                        color = new RGBColor(fltR, fltG, fltB);
                                    else
                                        color = PDFColor.Black;
                                }
                            }
                        }
                        else if (oData.RawData.Equals("k") && oOperands.Count > 3)
                        {
                            // k reads its four operands only when at least four were collected;
                            // with fewer, the operands are just cleared.
                            oFirst = oOperands[oOperands.Count - 4];
                            oSecond = oOperands[oOperands.Count - 3];
                            oThird = oOperands[oOperands.Count - 2];
                            oFourth = oOperands[oOperands.Count - 1];
                            if (oFirst.DataType == PdfDataType.Number && oSecond.DataType == PdfDataType.Number && oThird.DataType == PdfDataType.Number && oFourth.DataType == PdfDataType.Number)
                            {
                                float fltC = 0f;
                                float fltM = 0f;
                                float fltY = 0f;
                                float fltK = 0f;
                                if (Helper.TryParseFloat(oFirst.RawData, out fltC) && Helper.TryParseFloat(oSecond.RawData, out fltM) && Helper.TryParseFloat(oThird.RawData, out fltY) && Helper.TryParseFloat(oFourth.RawData, out fltK))
                                    color = new CMYKColor(fltC, fltM, fltY, fltK);
                                else
                                    color = PDFColor.Black;
                            }
                        }
                        // Clearing after every operator keeps the operands of one operator from
                        // reaching the next.
                        oOperands.Clear();
                    }
                }
                else
                    oOperands.Add(oData);
            }
        }

        /// <summary>
        /// Sets /AS on every non-null kid. A blank state or Off sets Off everywhere. Otherwise a
        /// kid gets the requested state only if its /AP /N dictionary has an object reference under
        /// that name, and Off if not; kids without /AP or /N, or whose /N does not resolve, are
        /// skipped and keep their /AS. An /AP that does not resolve stops the loop, leaving the
        /// remaining kids untouched.
        /// </summary>
        internal static void SetAppearanceState(PdfField field, string szState)
        {
            bool bOff = string.IsNullOrWhiteSpace(szState) || szState.Equals("Off");
            PdfField oKid;
            bool bFound = false;
            for (int i = 0; i < field.kids.Size; i++)
            {
                oKid = field.kids[i];
                if (oKid != null)
                {
                    bFound = false;
                    if (!bOff)
                    {
                        PdfObject oApObj = null;
                        PdfData oData = oKid.GetDictionaryItem(PdfKey.AP);
                        if (oData == null)
                            continue;
                        PdfDictionary apDict = Helper.ResolveDictionary(oData, field.document, out oApObj);
                        if (apDict == null)
                            return;
                        oData = apDict[PdfKey.N];
                        if (oData == null)
                            continue;
                        PdfObject oNormalObj = null;
                        PdfDictionary normalDict = Helper.ResolveDictionary(oData, field.document, out oNormalObj);
                        if (normalDict == null)
                            continue;
                        oData = normalDict[szState];
                        if (oData != null && oData.DataType == PdfDataType.ObjRef)
                            bFound = true;
                        // The /AP and /N holders are marked modified whenever they were looked up,
                        // whether or not the state was found.
                        if (oApObj != null)
                            oApObj.IsModified = true;
                        if (oNormalObj != null)
                            oNormalObj.IsModified = true;
                    }

                    if (bFound)
                        oKid.SetDictionaryItem(PdfKey.AS, new PdfName(szState));
                    else
                        oKid.SetDictionaryItem(PdfKey.AS, OffName);
                }
            }
        }

        /// <summary>
        /// Chooses the subclass from the /FT value and the /Ff bits. No type gives a PdfFieldGroup
        /// and Tx a text field. Btn gives a push button when bit 17 is set, else a radio button
        /// when bit 16 is set, else a check box. Ch gives a combo box when bit 18 is set, else a
        /// list box, and Sig a signature field; any other type returns null. Flags 0x18000, with
        /// bits 16 and 17, give a push button, since that test comes first.
        /// </summary>
        internal static PdfField CreateField(string szFieldType, int nFlags, Page oPage, DocumentBase oDocument, PdfObject oSource)
        {
            PdfField oField = null;
            if (string.IsNullOrWhiteSpace(szFieldType))
                return new PdfFieldGroup(oPage, oDocument, oSource);
            if (szFieldType.Equals(PdfKey.Tx))
                return new PdfTextField(oPage, oDocument, oSource);
            if (szFieldType.Equals(PdfKey.Btn))
            {
                if ((nFlags & FlagPushbutton) != 0)
                    return new PdfButton(oPage, oDocument, oSource);
                if ((nFlags & FlagRadio) != 0)
                    return new PdfRadioButton(oPage, oDocument, oSource);
                return new PdfCheckBox(oPage, oDocument, oSource);
            }
            if (szFieldType.Equals(PdfKey.Ch))
            {
                if ((nFlags & FlagCombo) != 0)
                    return new PdfComboBox(oPage, oDocument, oSource);
                return new PdfListBox(oPage, oDocument, oSource);
            }
            if (szFieldType.Equals(PdfKey.Sig))
                return new PdfSignatureField(oPage, oDocument, oSource);
            return oField;
        }

        /// <summary>
        /// Creates an empty field of the template's type on the given page and source and sets the
        /// template as its parentField, so IsModified on the copy also marks the template. Because
        /// "is" also matches derived types, the first matching test decides, and an unlisted type
        /// gives null.
        /// </summary>
        internal static PdfField CreateFieldCopy(PdfField oTemplate, Page oPage, DocumentBase oDocument, PdfObject oSource)
        {
            PdfField oField = null;
            if (oTemplate == null)
                return oField;

            if (oTemplate is PdfTextField)
                oField = new PdfTextField(oPage, oDocument, oSource);
            else if (oTemplate is PdfButton)
                oField = new PdfButton(oPage, oDocument, oSource);
            else if (oTemplate is PdfRadioButton)
                oField = new PdfRadioButton(oPage, oDocument, oSource);
            else if (oTemplate is PdfCheckBox)
                oField = new PdfCheckBox(oPage, oDocument, oSource);
            else if (oTemplate is PdfComboBox)
                oField = new PdfComboBox(oPage, oDocument, oSource);
            else if (oTemplate is PdfListBox)
                oField = new PdfListBox(oPage, oDocument, oSource);
            else if (oTemplate is PdfSignatureField)
                oField = new PdfSignatureField(oPage, oDocument, oSource);

            if (oField != null)
                oField.parentField = oTemplate;
            return oField;
        }

        /// <summary>
        /// Numbers are formatted with the invariant culture, so the decimal separator is always a
        /// period, as in 0.5 rather than 0,5. A color of any other kind yields an empty array.
        /// </summary>
        internal static PdfArray ToColorArray(PDFColor color)
        {
            PdfArray colorArray = new PdfArray();
            if (color.Kind == ColorSpaceKind.Grayscale)
            {
                Grayscale gray = (Grayscale)color;
                colorArray.Add(new PdfNumber(gray.GrayLevel.ToString(Helper.InvariantCulture)));
            }
            else if (color.Kind == ColorSpaceKind.RGB)
            {
                RGBColor rgb = (RGBColor)color;
                colorArray.Add(new PdfNumber(rgb.R.ToString(Helper.InvariantCulture)));
                colorArray.Add(new PdfNumber(rgb.G.ToString(Helper.InvariantCulture)));
                colorArray.Add(new PdfNumber(rgb.B.ToString(Helper.InvariantCulture)));
            }
            else if (color.Kind == ColorSpaceKind.CMYK)
            {
                CMYKColor cmyk = (CMYKColor)color;
                colorArray.Add(new PdfNumber(cmyk.C.ToString(Helper.InvariantCulture)));
                colorArray.Add(new PdfNumber(cmyk.M.ToString(Helper.InvariantCulture)));
                colorArray.Add(new PdfNumber(cmyk.Y.ToString(Helper.InvariantCulture)));
                colorArray.Add(new PdfNumber(cmyk.B.ToString(Helper.InvariantCulture)));
            }
            return colorArray;
        }

        /// <summary>
        /// Justify and any unlisted value fall back to 0, the same code as Left.
        /// </summary>
        internal static int GetAlignmentCode(TextAlignment textAlign)
        {
            if (textAlign == TextAlignment.Left)
                return 0;
            if (textAlign == TextAlignment.Center)
                return 1;
            if (textAlign == TextAlignment.Right)
                return 2;
            return 0;
        }

        /// <summary>
        /// Solid and Plain share S; None and any unlisted style return null, which _setBorderStyle
        /// treats as no change.
        /// </summary>
        private static string _getBorderStyleKey(FieldBorderStyle borderStyle)
        {
            string szKey = null;
            if (borderStyle == FieldBorderStyle.Solid || borderStyle == FieldBorderStyle.Plain)
                szKey = PdfKey.S;
            else if (borderStyle == FieldBorderStyle.Beveled)
                szKey = PdfKey.B;
            else if (borderStyle == FieldBorderStyle.Inset)
                szKey = PdfKey.I;
            else if (borderStyle == FieldBorderStyle.Dashed)
                szKey = PdfKey.D;
            else if (borderStyle == FieldBorderStyle.Underline)
                szKey = PdfKey.U;
            return szKey;
        }

		#endregion
    }
}
