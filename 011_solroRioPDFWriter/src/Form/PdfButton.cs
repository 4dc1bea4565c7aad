/*
 * Models a push-button form field whose widget shows a caption and an optional icon. A button read
 * from a document loads its caption lazily from /MK /CA, while a new one takes it from the
 * constructor. Register numbers the field and reserves one more object for its appearance stream;
 * the icon image gets its own number. Placing the button on a page builds its /DA string and adds
 * the caption's glyphs to the font. Write then emits the widget dictionary, the appearance stream,
 * the icon and the additional actions, in that order.
 */
using System.Drawing;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Form
{
    /// <summary>
    /// A push button (/FT /Btn with the Pushbutton flag): a caption and an optional icon placed
    /// by IconTextLayout; what it does comes from its additional actions.
    /// </summary>
    public class PdfButton : PdfField
    {
        private string caption;

        internal PdfButton(Page page, DocumentBase doc, PdfObject obj)
            : base(page, doc, obj)
        {
            // Fields loaded from an existing object also get the push-button bit, so the /Ff
            // written later always marks them as push buttons.
            this.flags |= FieldFlags.PushButton;
        }

        internal PdfButton(Page page, string name, string caption, RectangleF bounds, PDFFont font, float fontSize)
            : base(page, page != null ? page.document : null, null)
        {
            this.Name = name;
            this.caption = caption;
            this.Bounds = bounds;
            this.font = font;
            this.fontSize = fontSize;
            this.flags |= FieldFlags.PushButton;
            this.alignment = TextAlignment.Center;
            this.Flag |= PdfAnnotBase.c;
        }

        internal override string FieldType
        {
            get { return PdfKey.Btn; }
        }

        public override PDFFont Font
        {
            get { return this.font; }
            set
            {
                this.font = value;
                this.isDirty = true;
            }
        }

        public override float FontSize
        {
            get { return this.fontSize; }
            set
            {
                this.fontSize = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// The caption (/MK /CA).
        /// </summary>
        public string Caption
        {
            get
            {
                // The caption is read from /MK /CA only for fields loaded from a document, and
                // only while nothing is cached. When /CA is missing, the field stays null and the
                // lookup repeats on every get.
                if (this.caption == null && !this.isNew)
                {
                    PdfData mk = this.GetDictionaryItem(PdfKey.MK);
                    if (mk != null && mk.DataType == PdfDataType.Dictionary)
                    {
                        PdfData ca = ((PdfDictionary)mk)["CA"];
                        if (ca != null)
                            this.caption = PdfData.GetString(ca, true);
                    }
                }
                return this.caption ?? string.Empty;
            }
            set
            {
                this.caption = value;
                this.isDirty = true;
                // A new field is only marked dirty, while a loaded field is also flagged as
                // modified.
                if (!this.isNew)
                    this.IsModified = true;
            }
        }

        /// <summary>
        /// The icon drawn on the button (/MK /I).
        /// </summary>
        public PDFImage Icon
        {
            get { return this.icon; }
            set
            {
                this.icon = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Where the caption goes relative to the icon (/MK /TP).
        /// </summary>
        public IconTextLayout Layout
        {
            get { return this.iconLayout; }
            set
            {
                this.iconLayout = value;
                this.isDirty = true;
            }
        }

        // Numbers: the field, then its appearance; the icon image takes its own number.
        internal override void Register(DocumentBase doc)
        {
            // The form XObject and the icon are prepared before the early return below, so a
            // repeat call still refreshes them.
            this.InitFormXObject(doc);
            if (this.icon != null)
            {
                this.icon.Register(doc);
                this.iconObjectNumber = this.icon.ObjectNumber;
            }
            // A positive object number means the field was registered already, so no further
            // numbers are reserved.
            if (this.ObjectNumber > 0)
                return;
            base.Register(doc);
            // The extra number, reserved right after the field's own, is the one Write uses as
            // ObjectNumber + 1 for the appearance stream.
            this.document.ReserveObjectNumbers(1);
        }

        /// <summary>
        /// Adds the caption's glyphs to the font, so a subset font holds them.
        /// </summary>
        internal override void _generateContent()
        {
            // Nothing is added without a font or with an empty caption.
            if (this.font != null && !string.IsNullOrEmpty(this.Caption))
                this.font.AddText(this.Caption);
        }

        internal override void à55(ref à88 gs, ref à14 buffer)
        {
            // m_da is filled only when the button is placed on a page. Otherwise Write falls back
            // to BuildDefaultAppearance.
            this.m_da = this.GetAppearanceText(ref gs);
            this._generateContent();
            // The "PushButton" structure element pairs with the /StructParent entry that Write
            // emits under the same incremental condition.
            if (gs.à596.isIncremental)
                this.SetStructureElement(ref gs, "PushButton");
            gs.AddFormField(this, true, true);
        }

        /// <summary>
        /// The /DA string built when the button is placed on a page.
        /// </summary>
        private string m_da;

        public override void Write(ref PdfStreamWriter f)
        {
            // The appearance stream follows the field's number: field 12 refers to 13 0 R.
            int apRef = this.ObjectNumber + 1;
            PdfEncryption encryption = this.document.encryption;
            // The object ids are set before any string is written, so /T, /TU and /DA are
            // encrypted for this object.
            if (encryption != null)
                encryption.SetObjectIds(this.ObjectNumber, 0);

            this.document.SetObjectOffset(this.ObjectNumber, (int)f.Position);
            f.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
            f.WriteLine("<<");
            f.WriteLine("/FT /Btn");
            f.Write("/T ");
            PdfString.WriteString(ref f, this.Name, encryption);
            f.WriteLine(string.Format("/Ff {0} ", (int)this.flags));
            if (!string.IsNullOrEmpty(this.ToolTip))
            {
                f.Write("/TU ");
                PdfString.WriteString(ref f, this.ToolTip, encryption);
            }
            f.Write("/DA ");
            PdfString.WriteString(ref f, this.m_da ?? this.BuildDefaultAppearance(), encryption);
            f.WriteLine(string.Format("/Q {0}", PdfField.GetAlignmentCode(this.alignment)));
            f.WriteLine("/Type /Annot");
            f.WriteLine("/Subtype /Widget");
            // /MK holds the caption (/CA) beside the colours.
            this.WriteAppearanceCharacteristics(ref f, encryption);
            float ypos = this.Page.InvertY(this.Bounds.Y);
            // The rectangle runs from ypos minus the height up to ypos. For example, ypos 700 and
            // height 20 give 680 to 700.
            f.WriteLine(string.Format("/Rect {0}",
                PdfNumberFormat.FormatRect(this.Bounds.X, ypos - this.Bounds.Height, this.Bounds.Right, ypos)));
            f.WriteLine(string.Format("/AP << /N {0} 0 R >>", apRef));
            f.WriteLine(string.Format("/P {0} 0 R", this.Page.ObjectNumber));
            f.WriteLine(string.Format("/F {0} ", this.Flag));
            this.WriteBorderStyle(ref f, encryption);
            string aa = this.GetAdditionalActionsEntry();
            if (aa != null)
                f.WriteLine(aa);
            if (this.document.isIncremental)
                f.WriteLine(string.Format("/StructParent {0} ", this.cacheIndex));
            f.WriteLine(">>");
            f.WriteLine("endobj");

            // The appearance stream is written after endobj as its own object, numbered apRef.
            this._writeAppearance(apRef, encryption, ref f);
            // The icon is written only if it has not been closed yet, so it is not emitted twice.
            if (this.icon != null && !this.icon.IsClosed)
                this.icon.Write(ref f);
            this.WriteAdditionalActions(ref f);
        }

        /// <summary>
        /// The caption and the icon laid out by IconTextLayout.
        /// </summary>
        internal override void _writeAppearance(int nRefNum, PdfEncryption encryption, ref PdfStreamWriter oWriter)
        {
            à14 stream = PdfField.BuildIconTextAppearance(this, this.Caption, false, false, true);
            this.WriteXObject(nRefNum, encryption, ref stream, ref oWriter);
        }

        internal override PdfField _asTreeChildNode()
        {
            // The clone has no page or document, and CopyTo brings over the base field state. The
            // caption is copied separately because it is this class's own field; a null is copied
            // as null.
            PdfButton clone = new PdfButton(null, null, null);
            base.CopyTo(clone);
            clone.caption = this.caption;
            return clone;
        }
    }
}
