using System.Drawing;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Form
{
    /// <summary>
    /// The field of a group of radio buttons (/FT /Btn with the Radio flag): it holds the name and
    /// the selected value (/V); its buttons are the widgets (/Kids), one export value each.
    /// </summary>
    public class PdfRadioGroup : PdfField
    {
        private string selectedValue;

        internal PdfRadioGroup(Page page, string name)
            : base(page, page != null ? page.document : null, null)
        {
            this.Name = name;
            this.flags |= FieldFlags.Radio | FieldFlags.NoToggleToOff;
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
        /// Adds a button of the group; its name is the export value it sets.
        /// </summary>
        public PdfRadioButton AddButton(string value, RectangleF bounds)
        {
            PdfRadioButton button = new PdfRadioButton(this, value, bounds);
            this.kids.b(button);
            button.isOn = value == this.selectedValue;
            return button;
        }

        /// <summary>
        /// The export value of the selected button (/V); setting it switches the buttons.
        /// </summary>
        public string SelectedValue
        {
            get { return this.selectedValue; }
            set
            {
                this.selectedValue = value;
                this._generateContent();
            }
        }

        /// <summary>
        /// Turns on the button whose value is selected, and the others off.
        /// </summary>
        internal override void _generateContent()
        {
            for (int i = 0; i < this.kids.Size; i++)
            {
                PdfRadioButton button = this.kids[i] as PdfRadioButton;
                if (button != null)
                    button.isOn = button.Name == this.selectedValue;
            }
        }

        /// <summary>
        /// The group is a field without a widget: the buttons write the appearances. It is added
        /// to the form when its first button is placed on a page.
        /// </summary>
        public override void Write(ref PdfStreamWriter f)
        {
            PdfEncryption encryption = this.document.encryption;
            if (encryption != null)
                encryption.SetObjectIds(this.ObjectNumber, 0);
            this._generateContent();

            this.document.SetObjectOffset(this.ObjectNumber, (int)f.Position);
            f.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
            f.WriteLine("<<");
            f.WriteLine("/FT /Btn");
            f.Write("/T ");
            PdfString.WriteString(ref f, this.Name, encryption);
            f.WriteLine(string.Format("/Ff {0} ", (int)this.flags));
            f.WriteLine(string.IsNullOrEmpty(this.selectedValue) ? "/V /Off" : "/V /" + PdfName.EscapeName(this.selectedValue));
            if (!string.IsNullOrEmpty(this.ToolTip))
            {
                f.Write("/TU ");
                PdfString.WriteString(ref f, this.ToolTip, encryption);
            }
            f.Write("/Kids [");
            for (int i = 0; i < this.kids.Size; i++)
            {
                if (this.kids[i].ObjectNumber > 0)
                    f.Write(string.Format(" {0} 0 R", this.kids[i].ObjectNumber));
            }
            f.WriteLine(" ]");
            string aa = this.GetAdditionalActionsEntry();
            if (aa != null)
                f.WriteLine(aa);
            f.WriteLine(">>");
            f.WriteLine("endobj");
            this.WriteAdditionalActions(ref f);
        }

        /// <summary>
        /// The group has no widget of its own; an appearance asked of it is its selected
        /// button's.
        /// </summary>
        internal override void _writeAppearance(int nRefNum, PdfEncryption encryption, ref PdfStreamWriter oWriter)
        {
            à14 stream = new à14();
            for (int i = 0; i < this.kids.Size; i++)
            {
                PdfRadioButton button = this.kids[i] as PdfRadioButton;
                if (button != null && button.isOn)
                {
                    RectangleF rect = button.Bounds;
                    stream.WriteLine(button.BorderColor != null ? button.BorderColor.GetColorOperator(false) : "0 g");
                    GraphicsElement.Ellipse(ref stream, rect.Width / 2, rect.Height / 2, rect.Width / 4, rect.Height / 4, GraphicsMode.fill);
                    break;
                }
            }
            this.WriteXObject(nRefNum, encryption, ref stream, ref oWriter);
        }

        internal override PdfField _asTreeChildNode()
        {
            PdfRadioGroup clone = new PdfRadioGroup(null, this.Name);
            base.CopyTo(clone);
            clone.selectedValue = this.selectedValue;
            return clone;
        }
    }
}
