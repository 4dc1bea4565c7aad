using System.Collections.Generic;
using System.Text;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Form;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// A JavaScript action (/S /JavaScript): the document's open action, or a field action.
    /// </summary>
    public class JScriptAction : PdfAction
    {
        internal string script;

        public JScriptAction(DocumentBase document, string script)
            : base(document)
        {
            this.script = script;
        }

        /// <summary>
        /// The script run by the action.
        /// </summary>
        public string JavaScript
        {
            get { return this.script; }
            set { this.script = value; }
        }

        /// <summary>
        /// Writes the entries of the action dictionary (without its delimiters).
        /// </summary>
        internal static void WriteAction(ref PdfStreamWriter stream, string script, PdfEncryption encryption)
        {
            stream.Write("/S /JavaScript /JS ");
            PdfString.WriteString(ref stream, script ?? string.Empty, encryption);
            stream.WriteLine(string.Empty);
        }

        public override void Write(ref PdfStreamWriter writer)
        {
            if (this.closed)
                return;
            PdfEncryption encryption = PdfActionWriter.Begin(this);
            base.Write(ref writer);
            WriteAction(ref writer, this.script, encryption);
            PdfActionWriter.End(ref writer);
            this.closed = true;
        }
    }

    /// <summary>
    /// A URI action (/S /URI): opens a web address.
    /// </summary>
    public class URIAction : PdfAction
    {
        internal string uri;

        public URIAction(DocumentBase document, string uri)
            : base(document)
        {
            this.uri = uri;
        }

        /// <summary>
        /// The address the action opens.
        /// </summary>
        public string Uri
        {
            get { return this.uri; }
            set { this.uri = value; }
        }

        internal static void WriteAction(ref PdfStreamWriter stream, string uri, PdfEncryption encryption)
        {
            stream.Write("/S /URI /URI ");
            PdfString.WriteString(ref stream, uri ?? string.Empty, encryption);
            stream.WriteLine(string.Empty);
        }

        public override void Write(ref PdfStreamWriter writer)
        {
            if (this.closed)
                return;
            PdfEncryption encryption = PdfActionWriter.Begin(this);
            base.Write(ref writer);
            WriteAction(ref writer, this.uri, encryption);
            PdfActionWriter.End(ref writer);
            this.closed = true;
        }
    }

    /// <summary>
    /// A launch action (/S /Launch): opens a file.
    /// </summary>
    public class LaunchAction : PdfAction
    {
        internal string fileName;

        public LaunchAction(DocumentBase document, string fileName)
            : base(document)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// The file the action opens.
        /// </summary>
        public string FileName
        {
            get { return this.fileName; }
            set { this.fileName = value; }
        }

        internal static void WriteAction(ref PdfStreamWriter stream, string fileName, PdfEncryption encryption)
        {
            stream.Write("/S /Launch /F ");
            PdfString.WriteString(ref stream, fileName ?? string.Empty, encryption);
            stream.WriteLine(string.Empty);
        }

        public override void Write(ref PdfStreamWriter writer)
        {
            if (this.closed)
                return;
            PdfEncryption encryption = PdfActionWriter.Begin(this);
            base.Write(ref writer);
            WriteAction(ref writer, this.fileName, encryption);
            PdfActionWriter.End(ref writer);
            this.closed = true;
        }
    }

    /// <summary>
    /// A go-to action (/S /GoTo): shows a page of the document at a position and zoom (/XYZ).
    /// The position is top-down, like the rest of the drawing API.
    /// </summary>
    public class PdfGoToAction : PdfAction
    {
        internal Page page;
        internal float left;
        internal float top;
        internal float zoom;

        public PdfGoToAction(DocumentBase document, Page page, float left, float top, float zoom)
            : base(document)
        {
            this.page = page;
            this.left = left;
            this.top = top;
            this.zoom = zoom;
        }

        /// <summary>
        /// The entries of the action dictionary: "/S /GoTo /D [n 0 R /XYZ left top zoom]".
        /// </summary>
        internal static string GetActionString(ref PdfGoToAction action)
        {
            return "/S /GoTo /D " + GetDestination(action.page, action.left, action.top, action.zoom);
        }

        /// <summary>
        /// An explicit destination; a zoom of 0 keeps the viewer's zoom.
        /// </summary>
        internal static string GetDestination(Page page, float left, float top, float zoom)
        {
            float y = page != null ? page.Height - top : top;
            return string.Format("[{0} 0 R /XYZ {1} {2} {3}]", page != null ? page.ObjectNumber : 0,
                PdfNumberFormat.Format(left, false), PdfNumberFormat.Format(y, false), PdfNumberFormat.Format(zoom, false));
        }

        public override void Write(ref PdfStreamWriter writer)
        {
            if (this.closed)
                return;
            PdfActionWriter.Begin(this);
            base.Write(ref writer);
            PdfGoToAction action = this;
            writer.WriteLine(GetActionString(ref action));
            PdfActionWriter.End(ref writer);
            this.closed = true;
        }
    }

    /// <summary>
    /// The action object behind a field's additional action: writes the field action of
    /// Form/FormField.cs (JavaScript, go-to, URI, named, submit-form, reset-form) as an action
    /// dictionary.
    /// </summary>
    internal class PdfFieldActionObject : PdfAction
    {
        internal FieldAction action;

        internal PdfFieldActionObject(FieldAction action)
        {
            this.action = action;
        }

        public override void Write(ref PdfStreamWriter writer)
        {
            if (this.closed)
                return;
            PdfEncryption encryption = PdfActionWriter.Begin(this);
            base.Write(ref writer);
            switch (this.action.GetActionType())
            {
                case ActionType.JavaScript:
                    JScriptAction.WriteAction(ref writer, this.action.GetScript(), encryption);
                    break;
                case ActionType.Uri:
                    URIAction.WriteAction(ref writer, this.action.GetUrl(), encryption);
                    break;
                case ActionType.Named:
                    writer.WriteLine("/S /Named /N /" + PdfName.EscapeName(this.action.GetName()));
                    break;
                case ActionType.GoTo:
                    writer.WriteLine("/S /GoTo /D " + PdfGoToAction.GetDestination(this.action.GetPage(),
                        this.action.GetLeft(), this.action.GetTop(), this.action.GetZoom()));
                    break;
                case ActionType.SubmitForm:
                    writer.Write("/S /SubmitForm /F << /FS /URL /F ");
                    PdfString.WriteString(ref writer, this.action.GetUrl() ?? string.Empty, encryption);
                    writer.WriteLine(string.Format(" >> /Flags {0}", (int)this.action.GetSubmitFlags()));
                    WriteFields(ref writer, this.action.GetFields());
                    break;
                case ActionType.ResetForm:
                    // Flags bit 1 (Include/Exclude): clear = reset the listed fields, set = reset
                    // all others.
                    writer.WriteLine(string.Format("/S /ResetForm /Flags {0}", this.action.IsInclude() ? 0 : 1));
                    WriteFields(ref writer, this.action.GetFields());
                    break;
            }
            PdfActionWriter.End(ref writer);
            this.closed = true;
        }

        private static void WriteFields(ref PdfStreamWriter writer, PdfField[] fields)
        {
            if (fields == null || fields.Length == 0)
                return;
            StringBuilder sb = new StringBuilder("/Fields [");
            foreach (PdfField field in fields)
            {
                if (field != null && field.ObjectNumber > 0)
                    sb.Append(string.Format(" {0} 0 R", field.ObjectNumber));
            }
            sb.Append(" ]");
            writer.WriteLine(sb.ToString());
        }
    }

    /// <summary>
    /// The common start and end of an action object around PdfAction's Write ("n 0 obj &lt;&lt;
    /// /Type /Action"): the encryption keyed on the action's number, and "&gt;&gt; endobj".
    /// </summary>
    internal static class PdfActionWriter
    {
        internal static PdfEncryption Begin(PdfAction action)
        {
            PdfEncryption encryption = action.document != null ? action.document.encryption : null;
            if (encryption != null)
                encryption.SetObjectIds(action.ObjectNumber, 0);
            return encryption;
        }

        internal static void End(ref PdfStreamWriter writer)
        {
            writer.WriteLine(">>");
            writer.WriteLine("endobj");
        }
    }

    /// <summary>
    /// An action run when an event of a field happens (/AA): the event key (TriggerEvents: E, X,
    /// D, U, Fo, Bl, PO, PC, PV, PI, K, F, V, C) and the action object.
    /// </summary>
    public class AdditionalAction
    {
        private readonly string type;
        private readonly PdfAction action;

        internal AdditionalAction(string triggerEvent, FieldAction action)
            : this(triggerEvent, new PdfFieldActionObject(action))
        {
        }

        public AdditionalAction(string triggerEvent, PdfAction action)
        {
            this.type = triggerEvent;
            this.action = action;
        }

        /// <summary>
        /// The event key in /AA.
        /// </summary>
        public string Type
        {
            get { return this.type; }
        }

        /// <summary>
        /// The action object.
        /// </summary>
        public PdfAction Action
        {
            get { return this.action; }
        }

        /// <summary>
        /// Gives the action its object number in the document the field is written to.
        /// </summary>
        internal void AssignDocumentBase(DocumentBase document)
        {
            this.action.Register(document);
        }

        internal void WriteObj(ref PdfStreamWriter writer)
        {
            if (this.action.IsClosed)
                return;
            this.action.Write(ref writer);
        }
    }

    /// <summary>
    /// The additional actions of a field, in the order they were added.
    /// </summary>
    public class AdditionalActions : List<AdditionalAction>
    {
        /// <summary>
        /// Runs a script when the event happens.
        /// </summary>
        public void AddJavaScript(string triggerEvent, string script)
        {
            this.Add(new AdditionalAction(triggerEvent, new JavaScriptAction(script)));
        }

        /// <summary>
        /// Opens a web address when the event happens.
        /// </summary>
        public void AddGotoUri(string triggerEvent, string url)
        {
            this.Add(new AdditionalAction(triggerEvent, new GotoUriAction(url)));
        }

        /// <summary>
        /// Shows a page at a position (top-down) and zoom when the event happens.
        /// </summary>
        public void AddGotoPage(string triggerEvent, Page page, float left, float top, float zoom)
        {
            this.Add(new AdditionalAction(triggerEvent, new PageRegionAction(page, left, top, zoom)));
        }

        /// <summary>
        /// Runs a named viewer action (NextPage, PrevPage, FirstPage, LastPage, Print ...).
        /// </summary>
        public void AddNamedAction(string triggerEvent, string name)
        {
            this.Add(new AdditionalAction(triggerEvent, new NamedAction(name)));
        }

        /// <summary>
        /// Submits the given fields (all fields when none are given) to a URL.
        /// </summary>
        public void AddSubmitForm(string triggerEvent, string url, FormSubmitFlags flags, params PdfField[] fields)
        {
            this.Add(new AdditionalAction(triggerEvent, new SubmitFormAction(url, flags, fields)));
        }

        /// <summary>
        /// Resets the given fields (include = true) or all other fields (include = false).
        /// </summary>
        public void AddResetForm(string triggerEvent, bool include, params PdfField[] fields)
        {
            this.Add(new AdditionalAction(triggerEvent, new ResetFieldsAction(include, fields)));
        }
    }
}
