using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// How a link looks while it is clicked (/H).
    /// </summary>
    public enum HighlightMode
    {
        /// <summary>No highlighting (N).</summary>
        None = 0,
        /// <summary>Inverts the rectangle (I).</summary>
        Invert,
        /// <summary>Inverts the border (O).</summary>
        Outline,
        /// <summary>Shows the rectangle pushed in (P).</summary>
        Push
    }

    /// <summary>
    /// A link annotation (/Subtype /Link): a rectangle of the page that runs an action (a URI,
    /// a go-to, a launch or a script) when clicked.
    /// </summary>
    public class PdfLinkAnnot : PdfAnnot
    {
        private PdfAction action;
        private HighlightMode highlight;

        /// <summary>
        /// A link over a rectangle (page coordinates, top-down) with a border of the given width
        /// (0: no border) and colour.
        /// </summary>
        public PdfLinkAnnot(DocumentBase document, RectangleF bounds, PDFColor color, float borderWidth, PdfAction action, HighlightMode highlight)
        {
            this.document = document;
            this.BoundRect = new PdfRectangle(bounds);
            this.Color = color;
            this.BorderWidth = borderWidth;
            this.action = action;
            this.highlight = highlight;
            // Print only, as the annotations made with a bound.
            this.Flag = 4;
        }

        /// <summary>
        /// The action run by the link.
        /// </summary>
        public PdfAction Action
        {
            get { return this.action; }
            set { this.action = value; }
        }

        /// <summary>
        /// The highlighting while the link is clicked.
        /// </summary>
        public HighlightMode Highlight
        {
            get { return this.highlight; }
            set { this.highlight = value; }
        }

        /// <summary>
        /// An action of another kind than the four written inline is its own object.
        /// </summary>
        internal override void Register(DocumentBase document)
        {
            base.Register(document);
            if (this.action != null && !IsInlineAction(this.action))
                this.action.Register(this.document);
        }

        internal override void à55(ref à88 pi, ref à14 stream)
        {
            base.à55(ref pi, ref stream);
            this.AttachToStructTree(ref pi, "Link", "Link");
        }

        internal override PdfAnnot CopyTo(PdfAnnot input)
        {
            PdfAnnot result = base.CopyTo(input);
            PdfLinkAnnot link = result as PdfLinkAnnot;
            if (link != null)
            {
                link.action = this.action;
                link.highlight = this.highlight;
            }
            return result;
        }

        public override void Write(ref PdfStreamWriter writer)
        {
            this.GetAnnotationsSetByUser(ref writer);
            PdfDictionary apDictionary = new PdfDictionary();
            this.GetAppearance(ref writer, ref apDictionary);

            PdfEncryption encryption = this.document.encryption;
            if (encryption != null)
                encryption.SetObjectIds(this.ObjectNumber, 0);
            this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
            writer.WriteLine("<<");
            writer.WriteLine("/Type /Annot ");
            writer.WriteLine("/Subtype /Link ");
            this.WriteEntries(ref writer, ref encryption);
            // Without a /BS entry (zero width) the border is switched off through /Border.
            if (this.BorderWidth <= 0f)
                writer.WriteLine("/Border [0 0 0]");
            writer.WriteLine("/H /" + "NIOP"[(int)this.highlight]);
            if (apDictionary.Items.Count > 0)
            {
                writer.WriteLine("/AP ");
                apDictionary.Write(ref writer, ref encryption);
            }
            if (this.action != null)
            {
                if (IsInlineAction(this.action))
                {
                    writer.WriteLine("/A <<");
                    WriteInlineAction(ref writer, this.action, encryption);
                    writer.WriteLine(">>");
                }
                else
                    writer.WriteLine(string.Format("/A {0} 0 R", this.action.ObjectNumber));
            }
            if (this.document.isIncremental && this.cacheIndex >= 0)
                writer.WriteLine(string.Format("/StructParent {0} ", this.cacheIndex));
            writer.WriteLine(">>");
            writer.WriteLine("endobj");
            if (this.action != null && !IsInlineAction(this.action) && !this.action.IsClosed)
                this.action.Write(ref writer);
        }

        private static bool IsInlineAction(PdfAction action)
        {
            return action is URIAction || action is JScriptAction || action is LaunchAction || action is PdfGoToAction;
        }

        /// <summary>
        /// The entries of the four action kinds, written inside the annotation as the catalog
        /// writes its open action.
        /// </summary>
        private static void WriteInlineAction(ref PdfStreamWriter writer, PdfAction action, PdfEncryption encryption)
        {
            if (action is URIAction)
                URIAction.WriteAction(ref writer, ((URIAction)action).uri, encryption);
            else if (action is JScriptAction)
                JScriptAction.WriteAction(ref writer, ((JScriptAction)action).script, encryption);
            else if (action is LaunchAction)
                LaunchAction.WriteAction(ref writer, ((LaunchAction)action).fileName, encryption);
            else
            {
                PdfGoToAction goTo = (PdfGoToAction)action;
                writer.WriteLine(PdfGoToAction.GetActionString(ref goTo));
            }
        }
    }
}
