using System;
using solroRio.PDFWriter.Graphics;
using System.Linq;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// Annot Abstract Class
    /// </summary>
    public abstract class PdfAnnot : PdfAnnotBase
    {
        internal string ContentText;
        internal string TitleText;
        private float opacity = 1;
        private BlendModes blendMode;
        private string richTextContent;
        private DateTime createDate;
        private string subject;
        internal int popupObjectNumber;
        private bool usePopup;
        private bool isOpenPopup;
        internal PDFColor Color;
        internal PdfRectangle BoundRect;
        internal float RectPadding;
        private bool open;
        private AnnotIcon icon;
        private BorderStyle borderStyle;
        private float borderWidth;
        private float[] borderDashArray;
        private int borderPhase;

      
        internal PdfAnnot()
        {
            // The parameterless constructor leaves the flags cleared to 0, whereas the bound
            // constructor below sets 4.
            base.Flag = 0;
            IsUsedDefaultAppreance = true;

            icon = AnnotIcon.Note;
        }
        internal PdfAnnot(DocumentBase document, PdfRectangle bound, Graphics.RGBColor color)
        {

            this.document = document;
            this.BoundRect = bound;
            this.Color = color;
            // Flag 4 sets the Print bit, which is the only bit set by default.
            base.Flag = 4;
            IsUsedDefaultAppreance = true;

            icon = AnnotIcon.Note;
            borderStyle = BorderStyle.Solid;
            borderWidth = 0f;
            borderDashArray = null;
            borderPhase = 0;
        }
        /// <summary>
        /// Gets or sets a value indicating whether Open.
        /// </summary>
        /// <value><c>true</c> if Open; otherwise, <c>false</c>.</value>
        public bool Open
        {
            get { return this.open; }
            set { this.open = value; }
        }
        /// <summary>
        /// The icon used when displaying the annotation.
        /// <para>
        /// Icon is not supported in pdfa1 complaint file.
        /// </para>
        /// </summary>
        public AnnotIcon Icon
        {
            get { return this.icon; }
            set { this.icon = value; }
        }
        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>The content.</value>
        public string Content
        {
            get { return ContentText; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    value = string.Empty;
                ContentText = value;
            }
        }
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return TitleText; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    value = string.Empty;
                TitleText = value;
            }
        }
        /// <summary>
        /// Gets or sets the rich text content.
        /// </summary>
        /// <value>The rich text content.</value>
        public string RichTextContent
        {
            get { return richTextContent; }
            set { richTextContent = value; }
        }
        /// <summary>
        /// Gets or sets the create date.
        /// </summary>
        /// <value>The date of the create.</value>
        public DateTime CreationDate
        {
            get
            {
                // Under the default appearance the date lives in a field; otherwise it is read
                // from and written to the CreationDate dictionary entry.
                if (IsUsedDefaultAppreance)
                    return createDate;
                return PdfNumberFormat.ParseDate(GetString(PdfKey.CreationDate, false));
            }
            set
            {
                if (IsUsedDefaultAppreance)
                    createDate = value;
                else
                    SetString(PdfKey.CreationDate, PdfNumberFormat.FormatDate(value), false);
            }
        }
        /// <summary>
        /// The Subject.
        /// </summary>
        public string Subject
        {
            get { return this.subject; }
            set { this.subject = value; }
        }
        /// <summary>
        /// The constant opacity of the annotation (/CA), from 0 to 1.
        /// </summary>
        public float Opacity
        {
            get { return this.opacity; }
            set { this.opacity = value; }
        }
        /// <summary>
        /// The blend mode the annotation is meant to be drawn with.
        /// </summary>
        public BlendModes BlendModes
        {
            get { return this.blendMode; }
            set { this.blendMode = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this annotation is hidden (/F Hidden flag).
        /// </summary>
        public bool IsHidden
        {
            get { return (this.Flag & PdfAnnotBase.b) == PdfAnnotBase.b; }
            set
            {
                if (value)
                    this.Flag = this.Flag | PdfAnnotBase.b;
                else
                    this.Flag = this.Flag & ~(PdfAnnotBase.b);
                if (!IsUsedDefaultAppreance)
                    IsModified = true;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this annotation is printed (/F Print flag).
        /// </summary>
        public bool IsPrint
        {
            get { return (this.Flag & PdfAnnotBase.c) == PdfAnnotBase.c; }
            set
            {
                if (value)
                    this.Flag = this.Flag | PdfAnnotBase.c;
                else
                    this.Flag = this.Flag & ~(PdfAnnotBase.c);
                if (!IsUsedDefaultAppreance)
                    IsModified = true;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this annotion is invisible.
        /// <para>(/F annotion flag)</para>
        /// </summary>
        /// <value><c>true</c> if this instance is invisible; otherwise, <c>false</c>.</value>
        public bool IsInvisible
        {
            get { return (this.Flag & PdfAnnotBase.Invisible) == PdfAnnotBase.Invisible; }
            set
            {
                if (value)
                    this.Flag = this.Flag | PdfAnnotBase.Invisible;
                else
                    this.Flag = this.Flag & ~(PdfAnnotBase.Invisible);
                // Flag changes mark the annotation as modified only when it is not using the
                // default appearance.
                if (!IsUsedDefaultAppreance)
                    IsModified = true;
            }
        }
        /// <summary>
        /// (Optional, PDF 1.1) A flag specifying whether to not scale the annotation’s appearance stream when the annotation is 
        /// displayed with a non-zero zoom factor.If the NoZoom flag is not set, the appearance stream is scaled proportionally with the zoom factor.
        /// The top-left corner of the displayed appearance (assuming the Rotate flag is not set) coincides with the top-left corner of the annotation rectangle.
        /// </summary>
        public bool IsNoZoom
        {
            get { return (this.Flag & PdfAnnotBase.NoZoom) == PdfAnnotBase.NoZoom; }
            set
            {
                if (value)
                    this.Flag = this.Flag | PdfAnnotBase.NoZoom;
                else
                    this.Flag = this.Flag & ~(PdfAnnotBase.NoZoom);
                if (!IsUsedDefaultAppreance)
                    IsModified = true;
            }
        }
        /// <summary>
        /// (Optional, PDF 1.1) A flag specifying whether to not rotate the annotation’s appearance stream to match the rotation of the page. 
        /// If the NoRotate flag is not set, the appearance stream is rotated by the same amount as the Rotate value.
        /// </summary>
        public bool IsNoRotate
        {
            get { return (this.Flag & PdfAnnotBase.NoRotate) == PdfAnnotBase.NoRotate; }
            set
            {
                if (value)
                    this.Flag = this.Flag | PdfAnnotBase.NoRotate;
                else
                    this.Flag = this.Flag & ~(PdfAnnotBase.NoRotate);
                if (!IsUsedDefaultAppreance)
                    IsModified = true;
            }
        }
        /// <summary>
        /// (Optional, PDF 2.0) A flag specifying whether the annotation should be hidden when displaying the document on screen. If set,
        /// the annotation should be hidden when displaying the document on screen but should be shown when printing; such an annotation could, 
        /// for example, be used to create a watermark for a proof copy or an embossed seal for a final copy.
        /// </summary>
        public bool IsNoView
        {
            get { return (this.Flag & PdfAnnotBase.NoView) == PdfAnnotBase.NoView; }
            set
            {
                if (value)
                    this.Flag = this.Flag | PdfAnnotBase.NoView;
                else
                    this.Flag = this.Flag & ~(PdfAnnotBase.NoView);
                if (!IsUsedDefaultAppreance)
                    IsModified = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this annotion is read only.
        /// <para>(/F annotion flag)</para>
        /// </summary>
        /// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
        public bool IsReadOnly
        {
            get { return (this.Flag & PdfAnnotBase.ReadOnly) == PdfAnnotBase.ReadOnly; }
            set
            {
                if (value)
                    this.Flag = this.Flag | PdfAnnotBase.ReadOnly;
                else
                    this.Flag = this.Flag & ~(PdfAnnotBase.ReadOnly);
                if (!IsUsedDefaultAppreance)
                    IsModified = true;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this annotion is locked.
        /// <para>(/F annotion flag)</para>
        /// </summary>
        /// <value><c>true</c> if this instance is locked; otherwise, <c>false</c>.</value>
        public bool IsLocked
        {
            get { return (this.Flag & PdfAnnotBase.Locked) == PdfAnnotBase.Locked; }
            set
            {
                if (value)
                    this.Flag = this.Flag | PdfAnnotBase.Locked;
                else
                    this.Flag = this.Flag & ~(PdfAnnotBase.Locked);
                if (!IsUsedDefaultAppreance)
                    IsModified = true;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this annotion is hidden.
        /// <para>(/F annotion flag)</para>
        /// </summary>
        /// <value><c>true</c> if this instance is hidden; otherwise, <c>false</c>.</value>
        public bool IsToggleNoView
        {
            get { return (this.Flag & PdfAnnotBase.ToggleNoView) == PdfAnnotBase.ToggleNoView; }
            set
            {
                if (value)
                    this.Flag = this.Flag | PdfAnnotBase.ToggleNoView;
                else
                    this.Flag = this.Flag & ~(PdfAnnotBase.ToggleNoView);
                if (!IsUsedDefaultAppreance)
                    IsModified = true;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this annotion is lockedContents.
        /// <para>(/F annotion flag)</para>
        /// </summary>
        /// <value><c>true</c> if this instance is locked Contents; otherwise, <c>false</c>.</value>
        public bool IsLockedContents
        {
            get { return (this.Flag & PdfAnnotBase.LockedContents) == PdfAnnotBase.LockedContents; }
            set
            {
                if (value)
                    this.Flag = this.Flag | PdfAnnotBase.LockedContents;
                else
                    this.Flag = this.Flag & ~(PdfAnnotBase.LockedContents);
                if (!IsUsedDefaultAppreance)
                    IsModified = true;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether Has Popup (PdfPopup).
        /// </summary>
        /// <value>
        ///   <c>true</c> if Has Popup; otherwise, <c>false</c>.
        /// </value>
        public bool UsePopup
        {
            get { return this.usePopup; }
            set { this.usePopup = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this PdfPopupAnnot is open.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is open popup; otherwise, <c>false</c>.
        /// </value>
        public bool IsOpenPopup
        {
            get { return this.isOpenPopup; }
            set { this.isOpenPopup = value; }
        }


        /// <summary>
        /// Gets or sets the bound.
        /// </summary>
        /// <value>The bound.</value>
        public virtual PdfRectangle Bound
        {
            get { return this.BoundRect; }
            set { this.BoundRect = value; }
        }
        /// <summary>
        /// The style of the border.
        /// </summary>
        public BorderStyle BorderStyle
        {
            get { return this.borderStyle; }
            set { this.borderStyle = value; }
        }
        /// <summary>
        /// The width of the border.
        /// <para>If this property is set to 0, no border shall be drawn.</para>
        /// </summary>
        public float BorderWidth
        {
            get { return this.borderWidth; }
            set { this.borderWidth = value; }
        }
        /// <summary>
        /// The array of the dash pattern used to draw the border (only if BorderStyle is BorderStyle.Dashed)
        /// <para>e.g.</para>
        /// <para>[3.0] 3 units on followed by 3 units off, and so on,</para>
        /// <para>[2, 1] 2 units on, 1 unit off, 2 units on, 1 unit off, and so on, </para>
        /// <para>[2 1 3] 2 units on, 1 unit off, 3 units on, 2 units off, 1 unit on, 1 unit off, and so on.</para>
        /// </summary>
        public float[] BorderDashArray
        {
            get { return this.borderDashArray; }
            set { this.borderDashArray = value; }
        }
        /// <summary>
        /// The phase of the dash pattern (only if BorderStyle is BorderStyle.Dashed)
        /// <para>This is the distance into the dash pattern at which to start the dash.</para>
        /// </summary>
        public int BorderPhase
        {
            get { return this.borderPhase; }
            set { this.borderPhase = value; }
        }


        /// <summary>
        /// CopyTo copies field values shallowly, so the dash array and the color are shared with the
        /// copy, not duplicated.
        /// </summary>
        internal virtual PdfAnnot CopyTo(PdfAnnot input)
        {
            input.ContentText = this.ContentText;
            input.TitleText = this.TitleText;
            input.opacity = this.opacity;
            input.blendMode = this.blendMode;
            input.richTextContent = richTextContent;
            input.createDate = this.createDate;
            input.subject = this.subject;
            input.usePopup = this.usePopup;
            input.isOpenPopup = this.isOpenPopup;
            input.Flag = this.Flag;
            input.BoundRect = this.BoundRect;
            input.Color = this.Color;
            input.open = this.open;
            input.icon = this.icon;
            input.borderStyle = this.borderStyle;
            input.borderWidth = this.borderWidth;
            input.borderDashArray = this.borderDashArray;
            input.borderPhase = this.borderPhase;

            return input;
        }

        internal override void Register(DocumentBase document)
        {
            this.SetDocument(document);

            // Object numbers are allocated only once; calling this again keeps the earlier ids.
            if (base.ObjectNumber > 0)
                return;
            base.ObjectNumber = this.document.AllocateObjectNumber();
            // The layer's OC object takes the next number after this one, which is why
            // WriteEntries emits ObjectNumber + 1 as the /OC reference.
            if (base.Layers != null && base.Layers.Count > 0)
                base.LayerObjId = this.document.AllocateObjectNumberAt(1);
            // The popup also takes a slot at offset 1, so it can collide with the layer number
            // when both layers and a popup are in use.
            if (this.usePopup)
                this.popupObjectNumber = this.document.AllocateObjectNumberAt(1);
        }
        /// <summary>
        /// Save the annotation and appearance informations to the writer stream.
        /// </summary>
        /// <param name="pi">The pi.</param>
        /// <param name="stream">The stream.</param>
        internal override void à55(ref à88 pi, ref à14 stream)
        {
            this.document = pi.à596;
            // RectPadding holds the page height, which ToPdfRect uses to flip the top-down bound
            // into PDF's bottom-up coordinates.
            this.RectPadding = pi.à489(0f);
            pi.AddAnnot(this);
        }
        /// <summary>
        /// Writes the popup annotation.
        /// </summary>
        /// <param name="sw">The s.</param>
        internal void WritePopup(ref PdfStreamWriter sw)
        {
            if (!this.usePopup)
                return;
            this.document.SetObjectOffset(this.popupObjectNumber, (int)sw.Position);
            sw.WriteLine(string.Format("{0} 0 obj", this.popupObjectNumber));
            sw.WriteLine("<<");
            sw.WriteLine("/Type /Annot ");
            sw.WriteLine("/Subtype /Popup ");
            sw.WriteLine(string.Format("/Parent {0} 0 R", ObjectNumber));
            sw.WriteLine(string.Format("/Open {0} ", this.isOpenPopup ? "true" : "false"));
            sw.WriteLine(">>");
            sw.WriteLine("endobj");
        }

        /// <summary>
        /// Performs the specified sw.
        /// </summary>
        /// <param name="sw">The sw.</param>
        public override void Write(ref PdfStreamWriter sw)
        {
            // Under a conformance level without a popup, the flags are forced back to Print only,
            // and any user-set flags are discarded.
            if ((this.document.ComformanceLevel != ComformanceLevel.None) && !usePopup)
                base.Flag = 4;
            GetAnnotationsSetByUser(ref sw);
            if (usePopup)
                WritePopup(ref sw);
            this.document.SetObjectOffset(ObjectNumber, (int)sw.Position);
            sw.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
            sw.WriteLine("<<");
            sw.WriteLine("/Type /Annot ");
        }


        public override bool IsModified
        {
            get { return modified; }
            set { modified = value; }
        }
        /// <summary>
        /// Save the annotation and appearance informations to the writer stream.
        /// </summary>
        /// <param name="writer">The sw.</param>
        public override void Close(ref PdfStreamWriter writer)
        {

            if (this.IsClosed)
                return;

            // Only annotations using the default appearance are written here; either way the
            // annotation is closed so it is written at most once.
            if (IsUsedDefaultAppreance)
            {
                Write(ref writer);
            }

            this.closed = true;
        }

        internal virtual void WriteEntries(ref PdfStreamWriter writer, ref PdfEncryption encryption)
        {
            writer.WriteLine(string.Format("/Rect {0}", this.BoundRect.ToPdfRect(this.RectPadding)));
            writer.WriteLine(string.Format("/C [{0}]", this.Color.ToColorComponents()));
            if (!string.IsNullOrEmpty(this.TitleText))
            {
                writer.Write("/T ");
                PdfString.WriteString(ref writer, this.TitleText, encryption);
            }
            if (!string.IsNullOrEmpty(this.ContentText))
            {
                writer.Write("/Contents ");
                PdfString.WriteString(ref writer, this.ContentText, encryption);
            }

            // A flag value of 0 is left out, since 0 is already the PDF default.
            if (Flag != 0)
                writer.WriteLine(string.Format("/F {0}", Flag));

            // CA is written only for partial opacity; a value of 1 is the default, and 0 is
            // skipped.
            if (opacity < 1f && Opacity > 0f)
                writer.WriteLine(string.Format("/CA {0}", PdfNumberFormat.Format(opacity, false)));
            if (base.Layers != null && base.Layers.Count > 0)
                writer.WriteLine(string.Format("/OC {0} 0 R", ObjectNumber + 1));
            if (this.usePopup)
                writer.WriteLine(string.Format("/Popup {0} 0 R", this.popupObjectNumber));
            if (this.open)
                writer.WriteLine(string.Format("/Open {0}", PdfNumberFormat.FormatBool(this.open)));
            // Note is the default icon, so it is not written out.
            if (this.icon != AnnotIcon.Note)
                writer.WriteLine(string.Format("/Name /{0}", this.icon.ToString()));

            // A zero border width emits no BS entry, and no border is drawn.
            if (this.borderWidth > 0f)
            {
                // The dash array is written only when it is non-empty. A border style dictionary
                // holds no dash phase (it is taken as 0), so BorderPhase is not written.
                string dashArray = this.borderDashArray != null && this.borderDashArray.Length > 0 ?
                    string.Format(" /D {0}", PdfNumberFormat.FormatArray(this.borderDashArray)) : string.Empty;
                // /S is the style's initial: S, D, B, I or U.
                writer.WriteLine(string.Format("/BS << /W {0} /S /{1} {2}>>", PdfNumberFormat.Format(this.borderWidth, false), this.borderStyle.ToString().Substring(0, 1), dashArray));
            }
        }
    }
}
