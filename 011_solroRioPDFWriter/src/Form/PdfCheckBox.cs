/*
 * A check box form field, either wrapping a field dictionary read from a file or built new from a
 * name, bounds and an initial state. For a loaded field the state lives in /AS or /V and setting
 * Checked rewrites both together with the appearance state; a new field keeps its state in
 * isChecked. Register reserves two object numbers directly after the field's own, and Write fills
 * them with the checked and unchecked appearance streams that BuildCheckAppearance draws.
 * _generateContent copies a loaded field's state into isChecked before any appearance is drawn.
 */
using System.Collections.Generic;
using System.Drawing;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Form
{
    /// <summary>
    /// A check box (/FT /Btn without the radio and push button flags): a widget with an "on" and
    /// an "Off" appearance, a check mark drawn in the text colour.
    /// </summary>
    public class PdfCheckBox : PdfField
    {
        /// <summary>
        /// State of a new field; for a loaded field it is refreshed from the dictionary by
        /// _generateContent.
        /// </summary>
        private bool isChecked;

        internal PdfCheckBox(Page page, DocumentBase doc, PdfObject obj)
            : base(page, doc, obj)
        {
        }

        /// <summary>
        /// A null page leaves the field without a document.
        /// </summary>
        internal PdfCheckBox(Page page, string name, RectangleF bounds, bool isChecked)
            : base(page, page != null ? page.document : null, null)
        {
            this.Name = name;
            this.Bounds = bounds;
            this.isChecked = isChecked;
            // The flag is ORed in, so bits already set by the base constructor are kept.
            this.Flag |= PdfAnnotBase.c;
        }

        internal override string FieldType
        {
            get { return PdfKey.Btn; }
        }

        public override PDFFont Font
        {
            get { return this.font; }
            set { this.font = value; }
        }

        public override float FontSize
        {
            get { return this.fontSize; }
            set { this.fontSize = value; }
        }

        /// <summary>
        /// Gets or sets whether the box is checked (/V and /AS of a loaded field).
        /// </summary>
        public bool Checked
        {
            get
            {
                if (this.isNew)
                    return this.isChecked;
                string state = this.GetString(PdfKey.AS, false);
                // /AS wins; /V is only read when /AS is missing or empty.
                if (string.IsNullOrEmpty(state))
                    state = this.GetString(PdfKey.V, false);
                // The compare is case-sensitive: /AS /Yes gives true, /AS /Off gives false, and
                // neither /AS nor /V gives false.
                return !string.IsNullOrEmpty(state) && string.Compare(state, PdfKey.Off, false) != 0;
            }
            set
            {
                this.isChecked = value;
                if (!this.isNew)
                {
                    // The on state uses the field's own /AP key, so a field drawn with, say, /On
                    // stays consistent with its appearances.
                    string state = value ? this.OnStateKey : PdfKey.Off;
                    PdfName name = new PdfName(state);
                    this.SetDictionaryItem(PdfKey.V, name);
                    this.SetDictionaryItem(PdfKey.AS, name);
                    // Value, shown state and appearance are changed together so they never
                    // disagree.
                    PdfField.SetAppearanceState(this, state);
                    this.IsModified = true;
                }
            }
        }

        /// <summary>
        /// The name of the checked state: the /AP /N key other than Off of a loaded field, else
        /// Yes.
        /// </summary>
        public string OnStateKey
        {
            get
            {
                if (!this.isNew)
                {
                    PdfData ap = this.GetDictionaryItem(PdfKey.AP);
                    if (ap != null && ap.DataType == PdfDataType.Dictionary)
                    {
                        PdfData n = ((PdfDictionary)ap)[PdfKey.N];
                        if (n != null && n.DataType == PdfDataType.Dictionary)
                        {
                            // The first key met other than Off is taken as the checked state.
                            foreach (string key in ((PdfDictionary)n).Items.Keys)
                            {
                                if (!string.IsNullOrEmpty(key) && key != PdfKey.Off)
                                    return key;
                            }
                        }
                    }
                }
                // New fields, and loaded fields without an /AP /N dictionary or with only Off in
                // it, use Yes.
                return PdfKey.Yes;
            }
        }

        // Numbers: the field, then its "on" and "Off" appearances.
        internal override void Register(DocumentBase doc)
        {
            // Runs on every call, even for a field that already has a number.
            this.InitFormXObject(doc);
            // A positive number means the field is registered; returning here keeps a second pair
            // of numbers from being reserved.
            if (this.ObjectNumber > 0)
                return;
            base.Register(doc);
            // Write relies on these following the field directly: for field 20, object 21 is the
            // checked appearance and 22 the unchecked one.
            this.document.ReserveObjectNumbers(2);
        }

        /// <summary>
        /// Checks the state the value names before the appearance is drawn.
        /// </summary>
        internal override void _generateContent()
        {
            // Loaded fields take their state from /AS or /V, so the appearance matches the file.
            if (!this.isNew)
                this.isChecked = this.Checked;
        }

        internal override void à55(ref à88 gs, ref à14 buffer)
        {
            // The structure element is only added for an incremental update; Write adds
            // /StructParent under the matching document setting.
            if (gs.à596.isIncremental)
                this.SetStructureElement(ref gs, "CheckBox");
            gs.AddFormField(this, true, true);
        }

        public override void Write(ref PdfStreamWriter f)
        {
            // The first of the two numbers reserved by Register; the Off appearance uses the next
            // one.
            int apRef = this.ObjectNumber + 1;
            PdfEncryption encryption = this.document.encryption;
            // Object ids go to the encryption before any string of this object is written.
            if (encryption != null)
                encryption.SetObjectIds(this.ObjectNumber, 0);

            // A new field always uses Yes as its on state, matching the /Yes key written into /AP
            // below.
            string state = this.isChecked ? PdfKey.Yes : PdfKey.Off;
            // The offset is recorded before the header so the cross-reference points at "n 0 obj".
            this.document.SetObjectOffset(this.ObjectNumber, (int)f.Position);
            f.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
            f.WriteLine("<<");
            f.WriteLine("/FT /Btn");
            f.Write("/T ");
            PdfString.WriteString(ref f, this.Name, encryption);
            f.WriteLine(string.Format("/V /{0} /AS /{0}", state));
            f.WriteLine(string.Format("/Ff {0} ", (int)this.flags));
            if (!string.IsNullOrEmpty(this.ToolTip))
            {
                f.Write("/TU ");
                PdfString.WriteString(ref f, this.ToolTip, encryption);
            }
            f.WriteLine("/Type /Annot");
            f.WriteLine("/Subtype /Widget");
            this.WriteAppearanceCharacteristics(ref f, encryption);
            // The rectangle runs down by Height from the converted top edge: ypos 700 and height
            // 20 give y from 680 to 700.
            float ypos = this.Page.InvertY(this.Bounds.Y);
            f.WriteLine(string.Format("/Rect {0}",
                PdfNumberFormat.FormatRect(this.Bounds.X, ypos - this.Bounds.Height, this.Bounds.Right, ypos)));
            f.WriteLine(string.Format("/AP << /N << /{0} {1} 0 R /{2} {3} 0 R >> >>", PdfKey.Yes, apRef, PdfKey.Off, apRef + 1));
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

            // Both appearance streams follow the field's endobj as separate objects, in the order
            // their numbers were reserved.
            à14 on = this.BuildCheckAppearance(true);
            this.WriteXObject(apRef, encryption, ref on, ref f);
            à14 off = this.BuildCheckAppearance(false);
            this.WriteXObject(apRef + 1, encryption, ref off, ref f);
            this.WriteAdditionalActions(ref f);
        }

        /// <summary>
        /// The appearance of the current state, for a loaded field whose /AP /N is replaced.
        /// </summary>
        internal override void _writeAppearance(int nRefNum, PdfEncryption encryption, ref PdfStreamWriter oWriter)
        {
            // Only the current state is drawn, into the single object number given by the caller.
            à14 stream = this.BuildCheckAppearance(this.isChecked);
            this.WriteXObject(nRefNum, encryption, ref stream, ref oWriter);
        }

        internal override PdfField _asTreeChildNode()
        {
            // A detached copy with no page, document or object; isChecked belongs to this class,
            // so it is copied here after CopyTo.
            PdfCheckBox clone = new PdfCheckBox(null, null, null);
            base.CopyTo(clone);
            clone.isChecked = this.isChecked;
            return clone;
        }

        /// <summary>
        /// Background and border, then (checked) a check mark stroked in the text colour inside
        /// the padding.
        /// </summary>
        private à14 BuildCheckAppearance(bool check)
        {
            // Padding must be settled before Pad is read below.
            this.EnsurePadding();
            à14 ge = new à14();
            RectangleF rect = PdfField.ApplyRotation(ref ge, this.Rotation, this.Bounds);
            PdfField.DrawBackgroundAndBorder(ref ge, this, rect);
            if (check)
            {
                // A 20 by 20 box with pad 2 gives w = h = 16.
                float pad = this.Pad;
                float w = rect.Width - 2 * pad;
                float h = rect.Height - 2 * pad;
                // q and Q save and restore the graphics state, so the colour and line width do not
                // reach later drawing.
                ge.WriteLine("q");
                ge.WriteLine(this.Forecolor.GetColorOperator(true));
                // The width is an eighth of the smaller side, at least 1: 16 / 8 = 2, while a
                // 6-unit side gives 0.75, raised to 1.
                ge.WriteLine(string.Format("{0} w", PdfNumberFormat.Format(System.Math.Max(1f, System.Math.Min(w, h) / 8f), false)));
                // Points are fractions of the padded area: (15%, 50%), (40%, 20%), (85%, 85%);
                // with pad 2 and w = h = 16 they are (4.4, 10), (8.4, 5.2) and (15.6, 15.6).
                GraphicsElement.à17(ge, pad + w * 0.15f, pad + h * 0.5f);
                GraphicsElement.à18(ge, pad + w * 0.4f, pad + h * 0.2f);
                GraphicsElement.à18(ge, pad + w * 0.85f, pad + h * 0.85f);
                GraphicsElement.à393(ge, GraphicsMode.stroke, false);
                ge.WriteLine("Q");
            }
            // The stream is compressed only after all drawing is done.
            ge.Compress();
            return ge;
        }
    }
}
