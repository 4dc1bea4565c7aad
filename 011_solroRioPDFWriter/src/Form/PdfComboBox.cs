/*
 * A drop-down choice field whose appearance shows the display text of the selected option. Placing
 * it on a page sorts the options when Sorted is set, gives an empty value the first option, builds
 * the /DA text into m_da and adds the option and value texts to the font. Register reserves a
 * single number after the field's own; Write emits the field dictionary with /Opt and /DA, then
 * writes the appearance into that number through _writeAppearance.
 */
using System;
using System.Drawing;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Form
{
    /// <summary>
    /// A combo box (/FT /Ch with the Combo flag): a drop-down list of options whose appearance
    /// shows the selected value as text; editable boxes also take typed text.
    /// </summary>
    public class PdfComboBox : PdfChoiceField
    {
        internal PdfComboBox(Page page, DocumentBase doc, PdfObject obj)
            : base(page, doc, obj)
        {
        }

        internal PdfComboBox(Page page, string name, string[] items, RectangleF bounds, PDFFont font, float fontSize)
            : base(page, name, items, bounds, font, fontSize)
        {
            // The Combo flag is set at construction, so every new box is a drop-down choice field.
            this.flags |= FieldFlags.Combo;
            this.Flag |= PdfAnnotBase.c;
        }

        /// <summary>
        /// The box takes typed text besides its options (/Ff Edit).
        /// </summary>
        public bool Editable
        {
            get { return (this.flags & FieldFlags.Edit) != 0; }
            set { this.SetFlag(FieldFlags.Edit, value); }
        }

        /// <summary>
        /// Gets or sets the selected value (/V).
        /// </summary>
        public string SelectedItem
        {
            get { return this.Value; }
            set
            {
                this.Value = value;
                // Only a loaded field needs marking; a new one is written whole.
                if (!this.isNew)
                    this.IsModified = true;
            }
        }

        // Numbers: the field, then its appearance.
        internal override void Register(DocumentBase doc)
        {
            this.InitFormXObject(doc);
            if (this.ObjectNumber > 0)
                return;
            base.Register(doc);
            // One number for the single normal appearance, used as apRef in Write.
            this.document.ReserveObjectNumbers(1);
        }

        /// <summary>
        /// A new combo box without a value shows its first option (sorted first when Sorted).
        /// </summary>
        internal override void à55(ref à88 gs, ref à14 buffer)
        {
            this.normalize();
            // For a new field Items returns the stored array, so the sort reorders it in place.
            if (this.Sorted)
                Array.Sort(this.Items, System.Collections.Comparer.Default);
            // With items {"B", "A"} and Sorted, the sort gives {"A", "B"} and both Value and
            // DefaultValue become "A".
            if (string.IsNullOrEmpty(this.Value) && this.Items.Length > 0)
                this.Value = this.DefaultValue = this.Items[0];

            // Kept for Write, which falls back to BuildDefaultAppearance when m_da is still null.
            this.m_da = this.GetAppearanceText(ref gs);
            // The texts reach the font before any appearance is drawn.
            this._generateContent();

            if (gs.à596.isIncremental)
                this.SetStructureElement(ref gs, "ComboBox");
            gs.AddFormField(this, true, true);
        }

        public override void Write(ref PdfStreamWriter f)
        {
            // The number reserved by Register for the appearance stream.
            int apRef = this.ObjectNumber + 1;
            PdfEncryption encryption = this.document.encryption;
            if (encryption != null)
                encryption.SetObjectIds(this.ObjectNumber, 0);

            this.document.SetObjectOffset(this.ObjectNumber, (int)f.Position);
            f.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
            f.WriteLine("<<");
            f.WriteLine("/FT /Ch");
            f.Write("/T ");
            PdfString.WriteString(ref f, this.Name, encryption);
            f.Write("/V ");
            PdfString.WriteString(ref f, this.Value, encryption);
            f.Write("/DV ");
            PdfString.WriteString(ref f, this.DefaultValue, encryption);
            string[] items = this.Items;
            // Tips are as many as items: a new field returns its tips only when the lengths match,
            // and a loaded field reads both from one /Opt.
            string[] tips = this.ItemsTip;
            f.Write("/Opt [ ");
            for (int i = 0; i < items.Length; i++)
            {
                // An option shown under another text is written as [export display].
                if (tips[i] != items[i])
                {
                    // Export "1" shown as "One" is written as the pair [1 One]; equal texts are
                    // written as one string.
                    f.Write("[");
                    PdfString.WriteString(ref f, items[i], encryption, false);
                    PdfString.WriteString(ref f, tips[i], encryption, false);
                    f.Write("] ");
                }
                else
                    PdfString.WriteString(ref f, items[i], encryption, false);
            }
            f.WriteLine("]");
            f.WriteLine(string.Format("/Ff {0} ", (int)this.flags));
            f.Write("/TU ");
            // A box without a tooltip is written with the text "ComboBox".
            PdfString.WriteString(ref f, string.IsNullOrEmpty(this.ToolTip) ? "ComboBox" : this.ToolTip, encryption);
            f.Write("/DA ");
            // A field never placed on a page has no m_da, so a default appearance string is built
            // here.
            PdfString.WriteString(ref f, this.m_da ?? this.BuildDefaultAppearance(), encryption);
            f.WriteLine(string.Format("/Q {0}", PdfField.GetAlignmentCode(this.alignment)));
            f.WriteLine("/Type /Annot");
            f.WriteLine("/Subtype /Widget");
            this.WriteAppearanceCharacteristics(ref f, encryption);
            float ypos = this.Page.InvertY(this.Bounds.Y);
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

            // The appearance object follows directly, taking apRef.
            this._writeAppearance(apRef, encryption, ref f);
            this.WriteAdditionalActions(ref f);
        }

        /// <summary>
        /// The selected value drawn as the text of a one-line field.
        /// </summary>
        internal override void _writeAppearance(int nRefNum, PdfEncryption encryption, ref PdfStreamWriter oWriter)
        {
            // Shows the display text of the option whose export value equals Value: Value "1" with
            // option [1 One] shows "One".
            string text = this.Value;
            string[] items = this.Items;
            string[] tips = this.ItemsTip;
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] == text)
                {
                    text = tips[i];
                    // A value matching no option, such as text typed into an editable box, is
                    // drawn as it is.
                    break;
                }
            }
            à14 stream = PdfField.BuildTextAppearance(this, text, false, false, true);
            this.WriteXObject(nRefNum, encryption, ref stream, ref oWriter);
        }

        internal override PdfField _asTreeChildNode()
        {
            // A detached copy with no page, document or object, filled by CopyTo.
            PdfComboBox clone = new PdfComboBox(null, null, null);
            base.CopyTo(clone);
            return clone;
        }
    }
}
