/*
 * Turns an XFA form's XML into a tree of subforms, areas, exclusion groups, page sets and fields,
 * lets callers read and set values by dotted path, and writes the data part back into a PDF
 * stream. ParseStreamForm reads a template and a separate datasets stream, while ParseObjectForm
 * reads one document holding both, keeps it, and detaches its datasets part. Both routes go
 * through AddChildElements and the Parse methods, which register each field and exclusion group in
 * fieldsByName under an indexed path such as "sub[0].f[0]". MapDataNode then ties each data
 * element to the registered element whose path ends the same way. The shared name counters must be
 * cleared between template parsing and data mapping so both sides number names alike.
 * WriteToPdfObject runs at most once and serializes through WriteXml, which XfaSubForm and
 * XfaSubFormSet override for their own children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using solroRio.PDFWriter.Form;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// 
    /// <para> XFA Form</para>
    /// 
    /// </summary>
    public class XfaForm : XfaSubForm
    {
        #region Variables
        /// <summary>
        /// Page areas that sit directly under the parsed root; page areas inside a pageSet are held
        /// by that XfaPageSet instead. WriteXml emits this list last when no datasets node is kept.
        /// </summary>
        internal XfaPageAreaList PageAreaList = null;
        /// <summary>
        /// Stream object that WriteToPdfObject overwrites: the datasets object in the stream route,
        /// the whole XFA object in the object route. When it is null, writing does nothing.
        /// </summary>
        internal PdfObject SourcePdfObject = null;
        /// <summary>
        /// Set only by ParseObjectForm; it makes WriteToPdfObject rebuild the full document around
        /// the datasets instead of writing the datasets alone.
        /// </summary>
        internal bool UsesFullDocument = false;
        /// <summary>
        /// Whole parsed document from ParseObjectForm, with its datasets child removed, so its
        /// remaining root children can be written back as they were read.
        /// </summary>
        internal XmlDocument Document = null;
        /// <summary>
        /// Data subtree read from the PDF. While it is set, WriteXml writes it verbatim and ignores
        /// the element tree.
        /// </summary>
        private XmlNode datasetsNode = null;
        internal const string XfaDataNamespace = "http://www.xfa.org/schema/xfa-data/1.0/";
        /// <summary>
        /// Set after parsing; SetXFAField uses it to copy values into the matching AcroForm field.
        /// </summary>
        internal PdfForm AcroForm = null;
        /// <summary>
        /// Maps a dotted indexed path, e.g. "sub[0].f[0]", to a field or exclusion group. When a
        /// path repeats, the first element registered keeps the key. FindBestMatch scans its values
        /// to pair data nodes with elements.
        /// </summary>
        internal Dictionary<string, XfaElement> fieldsByName = null;
        /// <summary>
        /// Counts how often each bare name has been seen across the whole form, not per parent, so
        /// a second "f" anywhere becomes "f[1]". It is cleared before data mapping so data names
        /// get the same numbers as template names.
        /// </summary>
        private Dictionary<string, int> nameCounters = null;
        /// <summary>
        /// Makes WriteToPdfObject a one-shot call. It is set before any other check, so a write
        /// that returns early is not retried.
        /// </summary>
        private bool written = false;
        #endregion Variables

        #region Constructors
        /// <summary>
        /// Creates an empty form with fresh lists, lookup table and name counters; the static Parse
        /// methods fill it afterwards.
        /// </summary>
        internal XfaForm(string id, string name, XfaElement parent)
            : base(id, name, parent)
        {
            this.PageAreaList = new XfaPageAreaList();
            this.SourcePdfObject = null;
            this.Document = null;

            this.UsesFullDocument = false;
            written = false;
            this.fieldsByName = new Dictionary<string, XfaElement>();
            this.nameCounters = new Dictionary<string, int>();
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// 
        /// <para> Gets the XFA Page Area List </para>
        /// 
        /// </summary>
        public XfaPageAreaList PageAreas
        {
            get
            {
                return PageAreaList;
            }
        }

        /// <summary>
        /// 
        /// <para> Gets the full names of the XFA fields </para>
        /// 
        /// </summary>
        public string[] XFAFieldsFullNames
        {
            get
            {
                // Copies the keys into a new array, so later registrations do not change a
                // returned snapshot. The names include exclusion groups as well as fields.
                string[] arr = new string[this.fieldsByName.Keys.Count];
                this.fieldsByName.Keys.CopyTo(arr, 0);
                return arr;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// 
        /// <para> Gets the XFA element by its full field name </para>
        /// 
        /// </summary>
        public XfaElement GetXfaElement(string fullFieldName)
        {
            XfaElement elem = null;
            // Returns null for an unregistered path instead of throwing as the dictionary indexer
            // would.
            if (this.fieldsByName.ContainsKey(fullFieldName))
            {
                elem = this.fieldsByName[fullFieldName];
            }
            return elem;
        }

        /// <summary>
        /// 
        /// <para> Sets the value of the XFA field by its full field name </para>
        /// <para> This method will also update the acrofield of the XFA field </para>
        /// 
        /// </summary>
        public bool SetXFAField(string fullFieldName, string fieldValue)
        {
            // Delegates with mirroring to the AcroForm field turned on.
            return SetXFAField(fullFieldName, fieldValue, true);
        }

        /// <summary>
        /// 
        /// <para> Sets the value of the XFA field by its full field name </para>
        /// 
        /// </summary>
        public bool SetXFAField(string fullFieldName, string fieldValue, bool updateAcroField)
        {
            // The lookup is exact, so indexes must be part of the name, e.g. "sub[0].f[0]" rather
            // than "sub.f".
            if (!this.fieldsByName.ContainsKey(fullFieldName))
            {
                return false;
            }
            XfaElement elem = this.fieldsByName[fullFieldName];
            if (elem == null)
            {
                return false;
            }
            elem.Value = fieldValue;

            // The AcroForm field is looked up by the same dotted path. When none is found, the XFA
            // value stays set and the call still returns true.
            if (updateAcroField)
            {
                PdfField field = this.AcroForm.GetField(fullFieldName, true);
                if (field != null)
                {
                    field.Value = fieldValue;
                }
            }
            return true;
        }
        #endregion Methods

        #region Internal Methods

        /// <summary>
        /// Builds a form from a template stream and a separate datasets stream object. The template
        /// root gives the form id and name, and its children become the tree. The datasets object
        /// becomes SourcePdfObject, so a later write replaces only that stream. Any exception,
        /// including malformed XML, yields null.
        /// </summary>
        internal static XfaForm ParseStreamForm(PdfForm acroForm, ref byte[] templateData, ref PdfObject datasetsObject)
        {
            XfaForm form = null;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities named in
                // the XML.
                xmlDoc.XmlResolver = null;
                using (MemoryStream ms = new MemoryStream(templateData))
                {
                    xmlDoc.Load(ms);
                    XmlElement rootElement = xmlDoc.DocumentElement;
                    if (rootElement != null)
                    {
                        String id = string.Empty;
                        String name = string.Empty;

                        XmlAttribute attrib = rootElement.Attributes["id"];
                        if (attrib != null)
                        {
                            id = attrib.Value;
                        }
                        attrib = rootElement.Attributes["name"];
                        if (attrib != null)
                        {
                            name = attrib.Value;
                        }

                        // The form has no parent; it is the root of the element tree.
                        form = new XfaForm(id, name, null);

                        // Top-level children start with an empty path, so their indexed names
                        // carry no root prefix, e.g. "f[0]" rather than "form[0].f[0]".
                        form.AddChildElements(rootElement, string.Empty, form);
                        // The datasets object is stored even when null; WriteToPdfObject then
                        // writes nothing.
                        form.SourcePdfObject = datasetsObject;
                    }
                }
                if (form != null)
                {
                    byte[] data = null;
                    // An absent or empty datasets stream leaves data as null, which LoadDatasets
                    // treats as nothing to map.
                    if (datasetsObject != null && datasetsObject.StreamBytes != null && datasetsObject.StreamBytes.Length > 0)
                    {
                        data = datasetsObject.StreamBytes;
                    }
                    // Data mapping must follow template parsing, since MapDataNode matches against
                    // the fields registered above.
                    form.LoadDatasets(ref data);
                    form.AcroForm = acroForm;
                }
            }
            catch
            {
                form = null;
            }

            return form;
        }

        /// <summary>
        /// Builds a form from one stream holding the whole XFA document. The template child is
        /// parsed into the tree, and the datasets child is mapped onto it and then detached. The
        /// document is kept so WriteToPdfObject can write the other parts back and append the
        /// datasets. Returns null when the stream is empty, no element named exactly "template"
        /// sits under the root, or parsing throws.
        /// </summary>
        internal static XfaForm ParseObjectForm(PdfForm acroForm, ref PdfObject xfaObject)
        {
            XfaForm form = null;
            try
            {
                byte[] data = xfaObject.StreamBytes;
                if (data == null || data.Length == 0)
                {
                    return null;
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                using (MemoryStream ms = new MemoryStream(data))
                {
                    xmlDoc.Load(ms);
                    XmlElement rootElement = xmlDoc.DocumentElement;
                    if (rootElement != null)
                    {
                        String id = string.Empty;
                        String name = string.Empty;

                        XmlAttribute attrib = rootElement.Attributes["id"];
                        if (attrib != null)
                        {
                            id = attrib.Value;
                        }
                        attrib = rootElement.Attributes["name"];
                        if (attrib != null)
                        {
                            name = attrib.Value;
                        }

                        // FindNode compares qualified names exactly, so a prefixed name such as
                        // "xfa:template" does not match here.
                        XmlNode templateNode = XfaForm.FindNode("template", rootElement.ChildNodes);
                        if (templateNode == null || templateNode.NodeType != System.Xml.XmlNodeType.Element)
                        {
                            return null;
                        }

                        XmlElement template = (XmlElement)templateNode;

                        form = new XfaForm(id, name, null);
                        form.AddChildElements(template, string.Empty, form);
                        form.Document = xmlDoc;
                        form.SourcePdfObject = xfaObject;
                        form.UsesFullDocument = true;
                        // This is a substring search, so a prefixed "xfa:datasets" is found as
                        // well.
                        form.datasetsNode = XfaForm.FindNodeContaining("datasets", rootElement.ChildNodes);

                        if (form.datasetsNode != null)
                        {
                            // Template parsing advanced the counters. Clearing them lets data
                            // names restart at [0] and line up with the template paths.
                            form.nameCounters.Clear();
                            List<string> parentCrumbs = new List<string>();
                            form.MapDataNode(form.datasetsNode, string.Empty, parentCrumbs);

                            // Detaching the datasets keeps it out of the children copied in
                            // WriteToPdfObject, which writes it once through WriteXml instead.
                            rootElement.RemoveChild(form.datasetsNode);
                        }
                        form.AcroForm = acroForm;

                    }
                }
            }
            catch
            {
                form = null;
            }

            return form;
        }

        /// <summary>
        /// Dispatches each child of the given XML element, by its exact name, into the matching
        /// list of this form; any other name, such as a text node's "#text", is ignored. Results go
        /// into this form's own lists, while parent only becomes the new elements' parent.
        /// </summary>
        internal void AddChildElements(XmlElement element, string path, XfaElement parent)
        {
            String name;
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node == null || Helper.IsNullOrEmpty(node.Name))
                {
                    continue;
                }
                name = node.Name;
                if (name == "field")
                {
                    this.FieldList.AddField(this.ParseField(node, path, false, parent));
                }
                else if (name == "area")
                {
                    this.AreaList.AddArea(this.ParseArea(node, path, parent));
                }
                else if (name == "exclGroup")
                {
                    this.ExclGroupList.AddExclGroup(this.ParseExclGroup(node, path, parent));
                }
                else if (name == "subform")
                {
                    this.SubFormList.AddSubForm(this.ParseSubForm(node, path, parent));
                }
                else if (name == "subformSet")
                {
                    this.SubFormSetList.AddSubFormSet(this.ParseSubFormSet(node, path, parent));
                }
                else if (name == "pageSet")
                {
                    this.PageSetList.AddPageSet(this.ParsePageSet(node, path, parent));
                }
                else if (name == "pageArea")
                {
                    // Only this root level fills PageAreaList; nested page areas are reached
                    // through ParsePageSet.
                    this.PageAreaList.AddPageArea(this.ParsePageArea(node, path, parent));
                }
            }
        }

        /// <summary>
        /// Reads one field's id, name, access, presence, UI kind and value kind, then registers it
        /// under path plus its indexed name unless skipRegistration is set. A field's path gets no
        /// trailing dot, since nothing is nested beneath it.
        /// </summary>
        private XfaField ParseField(XmlNode fieldNode, string path, bool skipRegistration, XfaElement parent)
        {
            string id = string.Empty;
            string name = string.Empty;
            XfaVisibilityType presence = XfaVisibilityType.Visible;
            XfaAccessType access = XfaAccessType.Open;
            XfaValueType dataType = XfaValueType.None;
            XfaUIType UIType = XfaUIType.None;

            XmlAttribute attrib = fieldNode.Attributes["id"];

            if (attrib != null)
            {
                id = attrib.Value;
            }
            attrib = fieldNode.Attributes["name"];
            if (attrib != null)
            {
                name = attrib.Value;
            }
            // A field without a name attribute is keyed by its element name, so unnamed fields
            // become "field[0]", "field[1]" and so on.
            if (Helper.IsNullOrEmpty(name))
            {
                name = fieldNode.Name;
            }

            if (!Helper.IsNullOrEmpty(name))
            {
                name = name.Trim();
                // Worked example: with path "sub[0]." and one earlier "f" anywhere in the form,
                // this field's path becomes "sub[0].f[1]".
                path = path + this.MakeIndexedName(ref name);
            }

            // A missing or empty access attribute keeps the Open default, and any unrecognised
            // value also ends as Open.
            attrib = fieldNode.Attributes["access"];
            if (attrib != null)
            {
                String val = attrib.Value;
                if (!Helper.IsNullOrEmpty(val))
                {
                    if (Helper.StringEquals("open", val, true))
                    {
                        access = XfaAccessType.Open;
                    }
                    else if (Helper.StringEquals("noninteractive", val, true))
                    {
                        access = XfaAccessType.NonInteractive;
                    }
                    else if (Helper.StringEquals("protected", val, true))
                    {
                        access = XfaAccessType.Protected;
                    }
                    else if (Helper.StringEquals("readonly", val, true))
                    {
                        access = XfaAccessType.ReadOnly;
                    }
                    else
                    {
                        access = XfaAccessType.Open;
                    }
                }
            }
            // Same pattern as access: a missing, empty or unrecognised presence means Visible.
            attrib = fieldNode.Attributes["presence"];
            if (attrib != null)
            {
                String val = attrib.Value;
                if (!Helper.IsNullOrEmpty(val))
                {
                    if (Helper.StringEquals("visible", val, true))
                    {
                        presence = XfaVisibilityType.Visible;
                    }
                    else if (Helper.StringEquals("hidden", val, true))
                    {
                        presence = XfaVisibilityType.Hidden;
                    }
                    else if (Helper.StringEquals("inactive", val, true))
                    {
                        presence = XfaVisibilityType.Inactive;
                    }
                    else if (Helper.StringEquals("invisible", val, true))
                    {
                        presence = XfaVisibilityType.Invisible;
                    }
                    else
                    {
                        presence = XfaVisibilityType.Visible;
                    }
                }
            }

            // The first child of ui whose name is a known widget decides the UI type and ends the
            // scan. Unknown children are skipped, and a field with no known widget stays None.
            XmlNode uiNode = XfaForm.FindNode("ui", fieldNode.ChildNodes);
            if (uiNode != null && uiNode.HasChildNodes)
            {
                String uitype;
                foreach (XmlNode node in uiNode.ChildNodes)
                {
                    if (node == null || Helper.IsNullOrEmpty(node.Name))
                    {
                        continue;
                    }
                    uitype = node.Name;
                    if (uitype.Equals("textEdit"))
                    {
                        UIType = XfaUIType.TextEdit;
                        break;
                    }
                    else if (uitype.Equals("numericEdit"))
                    {
                        UIType = XfaUIType.NumericEdit;
                        break;
                    }
                    else if (uitype.Equals("choiceList"))
                    {
                        UIType = XfaUIType.ChoiceList;
                        break;
                    }
                    else if (uitype.Equals("checkButton"))
                    {
                        UIType = XfaUIType.CheckButton;
                        break;
                    }
                    else if (uitype.Equals("button"))
                    {
                        UIType = XfaUIType.Button;
                        break;
                    }
                    else if (uitype.Equals("dateTimeEdit"))
                    {
                        UIType = XfaUIType.DateTimeEdit;
                        break;
                    }
                    else if (uitype.Equals("imageEdit"))
                    {
                        UIType = XfaUIType.ImageEdit;
                        break;
                    }
                    else if (uitype.Equals("passwordEdit"))
                    {
                        UIType = XfaUIType.PasswordEdit;
                        break;
                    }
                    else if (uitype.Equals("signature"))
                    {
                        UIType = XfaUIType.Signature;
                        break;
                    }
                    else if (uitype.Equals("defaultUi"))
                    {
                        UIType = XfaUIType.DefaultUi;
                        break;
                    }
                    else if (uitype.Equals("barcode"))
                    {
                        UIType = XfaUIType.Barcode;
                        break;
                    }
                }
            }

            // Same rule for the value child: the first recognised content element sets the data
            // type, and otherwise it stays None.
            XmlNode valueNode = XfaForm.FindNode("value", fieldNode.ChildNodes);
            if (valueNode != null && valueNode.HasChildNodes)
            {
                XmlNodeList childs = valueNode.ChildNodes;
                {
                    int count = childs.Count;
                    XmlNode child;
                    String val;
                    for (int n = 0; n < count; n++)
                    {
                        child = childs[n];
                        if (child == null || Helper.IsNullOrEmpty(child.Name))
                        {
                            continue;
                        }
                        val = child.Name;

                        if (val.Equals("text"))
                        {
                            dataType = XfaValueType.Text;
                            break;
                        }
                        else if (val.Equals("integer"))
                        {
                            dataType = XfaValueType.Integer;
                            break;
                        }
                        else if (val.Equals("boolean"))
                        {
                            dataType = XfaValueType.Boolean;
                            break;
                        }
                        else if (val.Equals("float"))
                        {
                            dataType = XfaValueType.Float;
                            break;
                        }
                        else if (val.Equals("date"))
                        {
                            dataType = XfaValueType.Date;
                            break;
                        }
                        else if (val.Equals("image"))
                        {
                            dataType = XfaValueType.Image;
                            break;
                        }
                        else if (val.Equals("dateTime"))
                        {
                            dataType = XfaValueType.DateTime;
                            break;
                        }
                        else if (val.Equals("decimal"))
                        {
                            dataType = XfaValueType.Decimal;
                            break;
                        }
                        else if (val.Equals("line"))
                        {
                            dataType = XfaValueType.Line;
                            break;
                        }
                        else if (val.Equals("exData"))
                        {
                            dataType = XfaValueType.ExData;
                            break;
                        }
                        else if (val.Equals("arc"))
                        {
                            dataType = XfaValueType.Arc;
                            break;
                        }
                        else if (val.Equals("rectangle"))
                        {
                            dataType = XfaValueType.Rectangle;
                            break;
                        }
                        else if (val.Equals("time"))
                        {
                            dataType = XfaValueType.Time;
                            break;
                        }
                    }
                }
            }
            // Splits the full path into its parts, e.g. "sub[0].f[1]" becomes ["sub[0]", "f[1]"];
            // data nodes are matched against these.
            string[] crumbs = path.Split(new char[] { '.' });
            XfaField field = new XfaField(id, name, crumbs, dataType, presence, access, UIType, parent);

            if (!skipRegistration)
            {
                // Keeps the first element under a path. A later one with the same path is still
                // returned and added to its container, but it cannot be reached by name.
                if (!this.fieldsByName.ContainsKey(path))
                {
                    this.fieldsByName.Add(path, field);
                }
            }
            return field;
        }

        /// <summary>
        /// Areas are not registered themselves, but they add their indexed name plus a dot to the
        /// path of everything nested, so a field inside area "a" becomes "a[0].f[0]". Areas accept
        /// fields, areas, exclusion groups, subforms and subform sets.
        /// </summary>
        private XfaArea ParseArea(XmlNode areaNode, string path, XfaElement parent)
        {
            string id = string.Empty;
            string name = string.Empty;
            XfaArea area = null;

            XmlAttribute attrib = areaNode.Attributes["id"];

            if (attrib != null)
            {
                id = attrib.Value;
            }
            attrib = areaNode.Attributes["name"];
            if (attrib != null)
            {
                name = attrib.Value;
            }
            if (Helper.IsNullOrEmpty(name))
            {
                name = areaNode.Name;
            }

            if (!Helper.IsNullOrEmpty(name))
            {
                name = name.Trim();
                path = path + this.MakeIndexedName(ref name) + ".";
            }

            area = new XfaArea(id, name, parent);

            foreach (XmlNode node in areaNode.ChildNodes)
            {
                string nodeName = node.Name;
                if (nodeName == "field")
                {
                    area.FieldItems.AddField(this.ParseField(node, path, false, area));
                }
                else if (nodeName == "area")
                {
                    area.AreaItems.AddArea(this.ParseArea(node, path, area));
                }
                else if (nodeName == "exclGroup")
                {
                    area.ExclGroupItems.AddExclGroup(this.ParseExclGroup(node, path, area));
                }
                else if (nodeName == "subform")
                {
                    area.SubFormItems.AddSubForm(this.ParseSubForm(node, path, area));
                }
                else if (nodeName == "subformSet")
                {
                    area.SubFormSetItems.AddSubFormSet(this.ParseSubFormSet(node, path, area));
                }
            }
            return area;
        }

        /// <summary>
        /// Exclusion groups are registered under their full path like a field, so they can be read,
        /// set and matched to data.
        /// </summary>
        private XfaExclGroup ParseExclGroup(XmlNode groupNode, string path, XfaElement parent)
        {
            string id = string.Empty;
            string name = string.Empty;
            XfaExclGroup exclGroup = null;

            XmlAttribute attrib = groupNode.Attributes["id"];

            if (attrib != null)
            {
                id = attrib.Value;
            }
            attrib = groupNode.Attributes["name"];
            if (attrib != null)
            {
                name = attrib.Value;
            }
            if (Helper.IsNullOrEmpty(name))
            {
                name = groupNode.Name;
            }

            string fullName = string.Empty;
            if (!Helper.IsNullOrEmpty(name))
            {
                name = name.Trim();
                fullName = path + this.MakeIndexedName(ref name);
                path = fullName + ".";
            }

            // The group's own path parts are kept for data matching, e.g. "g[0]" gives ["g[0]"].
            string[] crumbs = fullName.Split(new char[] { '.' });

            exclGroup = new XfaExclGroup(id, name, crumbs, parent);
            if (!this.fieldsByName.ContainsKey(fullName))
            {
                this.fieldsByName.Add(fullName, exclGroup);
            }
            return exclGroup;
        }

        /// <summary>
        /// Parses a subform recursively; its indexed name plus a dot prefixes all nested paths.
        /// Unlike an area it also accepts pageSet children, but not pageArea ones.
        /// </summary>
        private XfaSubForm ParseSubForm(XmlNode subFormNode, string path, XfaElement parent)
        {
            string id = string.Empty;
            string name = string.Empty;
            XfaSubForm subForm = null;

            XmlAttribute attrib = subFormNode.Attributes["id"];

            if (attrib != null)
            {
                id = attrib.Value;
            }
            attrib = subFormNode.Attributes["name"];
            if (attrib != null)
            {
                name = attrib.Value;
            }
            if (Helper.IsNullOrEmpty(name))
            {
                name = subFormNode.Name;
            }

            if (!Helper.IsNullOrEmpty(name))
            {
                name = name.Trim();
                path = path + this.MakeIndexedName(ref name) + ".";
            }

            subForm = new XfaSubForm(id, name, parent);

            foreach (XmlNode node in subFormNode.ChildNodes)
            {
                string nodeName = node.Name;
                if (nodeName == "field")
                {
                    subForm.FieldList.AddField(this.ParseField(node, path, false, subForm));
                }
                else if (nodeName == "area")
                {
                    subForm.AreaList.AddArea(this.ParseArea(node, path, subForm));
                }
                else if (nodeName == "exclGroup")
                {
                    subForm.ExclGroupList.AddExclGroup(this.ParseExclGroup(node, path, subForm));
                }
                else if (nodeName == "subform")
                {
                    subForm.SubFormList.AddSubForm(this.ParseSubForm(node, path, subForm));
                }
                else if (nodeName == "subformSet")
                {
                    subForm.SubFormSetList.AddSubFormSet(this.ParseSubFormSet(node, path, subForm));
                }
                else if (nodeName == "pageSet")
                {
                    subForm.PageSetList.AddPageSet(this.ParsePageSet(node, path, subForm));
                }
            }
            return subForm;
        }

        /// <summary>
        /// A subform set adds a path segment but only takes subform and subformSet children.
        /// </summary>
        private XfaSubFormSet ParseSubFormSet(XmlNode setNode, string path, XfaElement parent)
        {
            string id = string.Empty;
            string name = string.Empty;
            XfaSubFormSet subFormSet = null;

            XmlAttribute attrib = setNode.Attributes["id"];

            if (attrib != null)
            {
                id = attrib.Value;
            }
            attrib = setNode.Attributes["name"];
            if (attrib != null)
            {
                name = attrib.Value;
            }
            if (Helper.IsNullOrEmpty(name))
            {
                name = setNode.Name;
            }

            if (!Helper.IsNullOrEmpty(name))
            {
                name = name.Trim();
                path = path + this.MakeIndexedName(ref name) + ".";
            }
            subFormSet = new XfaSubFormSet(id, name, parent);

            foreach (XmlNode node in setNode.ChildNodes)
            {
                string nodeName = node.Name;
                if (nodeName == "subform")
                {
                    subFormSet.SubFormList.AddSubForm(this.ParseSubForm(node, path, subFormSet));
                }
                else if (nodeName == "subformSet")
                {
                    subFormSet.SubFormSetList.AddSubFormSet(this.ParseSubFormSet(node, path, subFormSet));
                }
            }
            return subFormSet;
        }

        /// <summary>
        /// A page area may hold fields, areas, exclusion groups and subforms under its own path
        /// segment.
        /// </summary>
        private XfaPageArea ParsePageArea(XmlNode pageAreaNode, string path, XfaElement parent)
        {
            string id = string.Empty;
            string name = string.Empty;
            XfaPageArea pageArea = null;

            XmlAttribute attrib = pageAreaNode.Attributes["id"];

            if (attrib != null)
            {
                id = attrib.Value;
            }
            attrib = pageAreaNode.Attributes["name"];
            if (attrib != null)
            {
                name = attrib.Value;
            }
            if (Helper.IsNullOrEmpty(name))
            {
                name = pageAreaNode.Name;
            }

            if (!Helper.IsNullOrEmpty(name))
            {
                name = name.Trim();
                path = path + this.MakeIndexedName(ref name) + ".";
            }

            pageArea = new XfaPageArea(id, name, parent);

            foreach (XmlNode node in pageAreaNode.ChildNodes)
            {
                string nodeName = node.Name;
                if (nodeName == "field")
                {
                    pageArea.FieldItems.AddField(this.ParseField(node, path, false, pageArea));
                }
                else if (nodeName == "area")
                {
                    pageArea.AreaItems.AddArea(this.ParseArea(node, path, pageArea));
                }
                else if (nodeName == "exclGroup")
                {
                    pageArea.ExclGroupItems.AddExclGroup(this.ParseExclGroup(node, path, pageArea));
                }
                else if (nodeName == "subform")
                {
                    pageArea.SubFormItems.AddSubForm(this.ParseSubForm(node, path, pageArea));
                }
            }
            return pageArea;
        }

        /// <summary>
        /// A page set holds only page areas and nested page sets.
        /// </summary>
        private XfaPageSet ParsePageSet(XmlNode pageSetNode, string path, XfaElement parent)
        {
            string id = string.Empty;
            string name = string.Empty;
            XfaPageSet pageSet = null;

            XmlAttribute attrib = pageSetNode.Attributes["id"];

            if (attrib != null)
            {
                id = attrib.Value;
            }
            attrib = pageSetNode.Attributes["name"];
            if (attrib != null)
            {
                name = attrib.Value;
            }
            if (Helper.IsNullOrEmpty(name))
            {
                name = pageSetNode.Name;
            }

            if (!Helper.IsNullOrEmpty(name))
            {
                name = name.Trim();
                path = path + this.MakeIndexedName(ref name) + ".";
            }

            pageSet = new XfaPageSet(id, name, parent);

            foreach (XmlNode node in pageSetNode.ChildNodes)
            {
                string nodeName = node.Name;
                if (nodeName == "pageArea")
                {
                    pageSet.PageAreaItems.AddPageArea(this.ParsePageArea(node, path, pageSet));
                }
                else if (nodeName == "pageSet")
                {
                    pageSet.PageSetItems.AddPageSet(this.ParsePageSet(node, path, pageSet));
                }
            }
            return pageSet;
        }

        /// <summary>
        /// Parses a datasets stream, keeps its root as datasetsNode, and maps its elements onto the
        /// registered template elements. Null or empty data does nothing. Parse errors are
        /// swallowed, which leaves the form without data links.
        /// </summary>
        internal void LoadDatasets(ref byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return;
            }

            // Counters are reset before mapping, so the first data element with a given name gets
            // [0] like the first template element of that name.
            this.nameCounters.Clear();

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                using (MemoryStream ms = new MemoryStream(data))
                {
                    xmlDoc.Load(ms);
                    this.datasetsNode = xmlDoc.DocumentElement;
                    if (this.datasetsNode == null)
                    {
                        return;
                    }

                    List<string> parentCrumbs = new List<string>();
                    MapDataNode(this.datasetsNode, string.Empty, parentCrumbs);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Walks the data tree depth first. Each element's indexed name is appended to its parents'
        /// parts. If a registered element's parts end the same way, the data node is linked to the
        /// best one and its children are not visited; otherwise the walk goes on into the children.
        /// Example: data parts ["xfa:datasets[0]", "xfa:data[0]", "form1[0]", "f[0]"] match a field
        /// with parts ["form1[0]", "f[0]"] by two trailing parts.
        /// </summary>
        private void MapDataNode(XmlNode dataNode, string path, List<string> parentCrumbs)
        {
            // Text, comment and other non-element nodes are passed in by the loop below and
            // stopped here.
            if (dataNode == null || dataNode.NodeType != System.Xml.XmlNodeType.Element)
            {
                return;
            }

            XmlAttribute attrib;
            string name = string.Empty;

            attrib = dataNode.Attributes["name"];
            if (attrib != null)
            {
                name = attrib.Value;
            }
            if (Helper.IsNullOrEmpty(name))
            {
                name = dataNode.Name;
            }
            if (Helper.IsNullOrEmpty(name))
            {
                return;
            }
            name = name.Trim();
            // Uses the same shared counter as the template, so the nth data element named "f"
            // anywhere becomes "f[n-1]". Matching relies on both sides numbering names the same
            // way.
            name = MakeIndexedName(ref name);
            path += name;

            // Builds a fresh array rather than growing parentCrumbs, so sibling calls keep seeing
            // only their own parent's parts.
            string[] crumbs = new string[parentCrumbs.Count + 1];
            parentCrumbs.CopyTo(crumbs, 0);
            crumbs[crumbs.Length - 1] = name;

            int matches = 0;
            var elem = this.FindBestMatch(crumbs, null, out matches);
            if (elem != null)
            {
                // The wrapper keeps how many trailing parts matched. ResolveConflict uses that
                // count as the priority when two data nodes want the same element.
                DataNodeWrapper data = new DataNodeWrapper(crumbs, matches, dataNode);
                if (elem.DataNode != null)
                {
                    // The element already holds data; this list seeds the exclusions so the losing
                    // node is not matched back to it.
                    List<XfaElement> dummies = new List<XfaElement>();
                    dummies.Add(elem);
                    this.ResolveConflict(elem, data, dummies, ref matches);
                }
                else
                {
                    elem.DataNode = data;
                }
            }
            else
            {
                bool added = false;
                List<string> copy = null;
                // The child parts list is built once, on the first child, and is then only read,
                // so all children share it safely. An element with no match and no children is
                // dropped.
                foreach (XmlNode node in dataNode.ChildNodes)
                {
                    if (!added)
                    {
                        path += ".";
                        copy = new List<string>();
                        int len = parentCrumbs.Count;
                        for (int n = 0; n < len; n++)
                        {
                            copy.Add(parentCrumbs[n]);
                        }
                        copy.Add(name);
                        added = true;
                    }
                    this.MapDataNode(node, path, copy);
                }
            }
        }

        /// <summary>
        /// Settles two data nodes competing for one element: the one with more trailing matches
        /// keeps it, and the other is matched again against elements not yet visited. This repeats
        /// until a loser lands on an element with no data, or until no candidate remains and the
        /// loser is dropped. Each round adds an element to visited, and FindBestMatch skips visited
        /// ones, so the recursion ends.
        /// </summary>
        private void ResolveConflict(XfaElement element, DataNodeWrapper dataNode, List<XfaElement> visited, ref int matches)
        {
            // A null element means the previous round's loser needs a new target, so matches is
            // recomputed for it.
            if (element == null && dataNode != null)
            {
                matches = 0;
                element = this.FindBestMatch(dataNode.Parts, visited, out matches);
            }
            if (element == null)
            {
                return;
            }
            // A free element simply takes the node and records its match count as Index.
            if (element.DataNode == null)
            {
                element.DataNode = dataNode;
                dataNode.Index = matches;
                return;
            }
            DataNodeWrapper data = element.DataNode;
            // Only strictly more matches wins, so on a tie the current holder keeps the element.
            // Example: holder Index 1 and newcomer 2 means the newcomer takes over and the old
            // holder is matched again.
            if (data.Index < matches)
            {
                element.DataNode = dataNode;
                dataNode.Index = matches;
            }
            else {
                data = dataNode;
            }
            if (visited.Contains(element) == false)
            {
                visited.Add(element);
            }
            // Recurses with the displaced or rejected node and no target.
            this.ResolveConflict(null, data, visited, ref matches);
        }

        /// <summary>
        /// Returns the name followed by its occurrence number in brackets: the first "f" gives
        /// "f[0]" and the second gives "f[1]". The name argument is read, not changed.
        /// </summary>
        private string MakeIndexedName(ref string name)
        {
            int val = 0;
            if (!this.nameCounters.ContainsKey(name))
            {
                this.nameCounters.Add(name, 0);
            }
            else
            {
                val = this.nameCounters[name] + 1;
                this.nameCounters[name] = val;
            }
            return string.Format("{0}[{1}]", name, val);
        }
        #endregion Private Methods

        #region Internal Methods
        /// <summary>
        /// Rewrites SourcePdfObject's stream with the form's XML and deflates it. In the
        /// full-document route, the kept root tag is rebuilt, the root's other children are copied
        /// as read, and the datasets are added last through WriteXml.
        /// </summary>
        internal void WriteToPdfObject()
        {
            if (this.written)
            {
                return;
            }
            this.written = true;

            #region xfaPDF STREAM
            if (this.SourcePdfObject != null)
            {
                this.SourcePdfObject.skipCache = true;

                // Clearing the dictionary drops any earlier Length or Filter, so only the entries
                // set below remain.
                this.SourcePdfObject.dictionary.Items.Clear();
                MemoryStreamWriter buffer = new MemoryStreamWriter();

                if (this.UsesFullDocument)
                {
                    if (this.Document == null || this.Document.DocumentElement == null)
                    {
                        return;
                    }

                    XmlElement rootElement = this.Document.DocumentElement;
                    // Only the namespace is written back onto the root tag; other attributes of
                    // the parsed root are not carried over. A prefixed namespace is declared as
                    // xmlns:prefix, and an unprefixed one as plain xmlns.
                    buffer.Write(string.Format("<{0} {1}>", rootElement.Name,
                        Helper.IsNullOrEmpty(rootElement.NamespaceURI) ? string.Empty : Helper.IsNullOrEmpty(rootElement.Prefix) ? "xmlns=\"" + rootElement.NamespaceURI + "\"" : "xmlns:" + rootElement.Prefix + "=\"" + rootElement.NamespaceURI + "\""));
                    // The datasets child was removed at parse time, so this loop does not copy it
                    // a second time.
                    for (int n = 0; n < rootElement.ChildNodes.Count; n++)
                    {
                        buffer.Write(rootElement.ChildNodes[n].OuterXml);
                    }

                    WriteXml(ref buffer);

                    buffer.Write(string.Format("</{0}>", rootElement.Name));
                }
                else
                {
                    WriteXml(ref buffer);
                }

                buffer.Compress();

                // Length is taken after compression, so it gives the number of bytes actually
                // stored.
                this.SourcePdfObject.SetDictionaryItem("Length", new PdfNumber(Convert.ToInt32(buffer.Length)));
                if (buffer.Compressed)
                {
                    this.SourcePdfObject.SetDictionaryItem("Filter", new PdfName("FlateDecode"));
                }

                byte[] data = null;
                // The writer's backing array can be longer than the bytes written; it is trimmed
                // so the stream holds exactly Length bytes.
                if (buffer.Buffer.Length != buffer.Length)
                {
                    data = new byte[buffer.Length];
                    Array.Copy(buffer.Buffer, data, buffer.Length);
                }
                else
                {
                    data = buffer.Buffer;
                }

                this.SourcePdfObject.StreamBytes = data;
            }
            #endregion xfaPDF STREAM
        }

        /// <summary>
        /// Writes the datasets part: the kept data subtree verbatim if there is one. Otherwise it
        /// writes a new xfa:datasets/xfa:data wrapper holding the tree's elements in a fixed order:
        /// fields, areas, exclusion groups, subforms, subform sets, then page areas.
        /// </summary>
        internal override void WriteXml(ref MemoryStreamWriter buffer)
        {
            if (this.datasetsNode != null)
            {
                buffer.Write(this.datasetsNode.OuterXml);
                return;
            }

            // The namespace URI here is the same string as XfaDataNamespace.
            buffer.Write("<xfa:datasets xmlns:xfa=\"http://www.xfa.org/schema/xfa-data/1.0/\"><xfa:data>");

            if (this.FieldList.Count > 0)
            {
                int count = this.FieldList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.FieldList[n].WriteXml(ref buffer);
                }
            }

            if (this.AreaList.Count > 0)
            {
                int count = this.AreaList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.AreaList[n].WriteXml(ref buffer);
                }
            }

            if (this.ExclGroupList.Count > 0)
            {
                int count = this.ExclGroupList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.ExclGroupList[n].WriteXml(ref buffer);
                }
            }

            if (this.SubFormList.Count > 0)
            {
                int count = this.SubFormList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.SubFormList[n].WriteXml(ref buffer);
                }
            }

            if (this.SubFormSetList.Count > 0)
            {
                int count = this.SubFormSetList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.SubFormSetList[n].WriteXml(ref buffer);
                }
            }

            if (this.PageAreaList.Count > 0)
            {
                int count = this.PageAreaList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.PageAreaList[n].WriteXml(ref buffer);
                }
            }
            buffer.Write("</xfa:data></xfa:datasets>");
        }

        /// <summary>
        /// Returns the first node whose qualified name contains name as an ordinal, case-sensitive
        /// substring, or null when none does.
        /// </summary>
        private static XmlNode FindNodeContaining(string name, XmlNodeList nodes)
        {
            if (nodes == null || nodes.Count == 0)
            {
                return null;
            }

            {
                int count = nodes.Count;
                XmlNode node;
                for (int n = 0; n < count; n++)
                {
                    node = nodes[n];
                    if (node == null || node.Name == null)
                    {
                        continue;
                    }
                    if (node.Name.Contains(name))
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as FindNodeContaining, but requires an exact ordinal match of the qualified
        /// name, prefix included.
        /// </summary>
        private static XmlNode FindNode(string name, XmlNodeList nodes)
        {
            if (nodes == null || nodes.Count == 0)
            {
                return null;
            }

            {
                int count = nodes.Count;
                XmlNode node;
                for (int n = 0; n < count; n++)
                {
                    node = nodes[n];
                    if (node == null || node.Name == null)
                    {
                        continue;
                    }
                    if (node.Name.Equals(name))
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Scans all registered elements, skipping excluded ones, for the one whose parts share the
        /// most trailing parts with crumbs. On a tie the earlier element keeps the lead, except
        /// that an element matching all crumbs when the best already does replaces it and ends the
        /// scan. Returns null with matches 0 when nothing shares even the last part.
        /// </summary>
        private XfaElement FindBestMatch(string[] crumbs, IList<XfaElement> excluded, out int matches)
        {
            matches = 0;
            if (crumbs == null)
            {
                return null;
            }

            XfaElement match = null;
            int val = 0;

            foreach (XfaElement elem in this.fieldsByName.Values)
            {
                // excluded is null on the first lookup and is the visited list during conflict
                // resolution.
                if (excluded == null || excluded.Contains(elem) == false)
                {
                    val = XfaForm.CountTrailingMatches(elem.NameParts, crumbs);
                    if (val > matches)
                    {
                        match = elem;
                        matches = val;
                    }
                    else if (val == crumbs.Length)
                    {
                        match = elem;
                        matches = val;
                        break;
                    }
                }
            }
            return match;
        }

        /// <summary>
        /// Counts equal parts from the end of both arrays and stops at the first difference.
        /// Example: ["a[0]","f[0]"] against ["x[0]","a[0]","f[0]"] gives 2. An empty array on
        /// either side gives 0, since the loop's start index becomes -1.
        /// </summary>
        private static int CountTrailingMatches(string[] first, string[] second)
        {
            if (first == null || second == null)
            {
                return 0;
            }

            int result = 0;
            int arr1Cnt = first.Length - 1;
            int arr2Cnt = second.Length - 1;
            // The loop runs at most the shorter array's length, so neither index goes below zero.
            int count = arr1Cnt < arr2Cnt ? arr1Cnt : arr2Cnt;
            for (int n = count; n > -1; n--)
            {
                if (second[arr2Cnt--].Equals(first[arr1Cnt--]) == false)
                {
                    break;
                }
                result++;
            }
            return result;
        }
        #endregion Internal Methods
    }

    /// <summary>
    /// A subform is a container with its own lists of fields, areas, exclusion groups, nested
    /// subforms, subform sets and page sets, filled by XfaForm's parse methods. As XfaForm's base
    /// class, it also holds the form's top-level elements.
    /// </summary>
    public class XfaSubForm : XfaElement
    {
        #region Variables
        internal XfaFieldList FieldList = null;
        internal XfaAreaList AreaList = null;
        internal XfaExclGroupList ExclGroupList = null;
        internal XfaSubFormList SubFormList = null;
        internal XfaSubFormSetList SubFormSetList = null;
        internal XfaPageSetList PageSetList = null;
        #endregion Variables

        #region Constructors
        internal XfaSubForm(string id, string name, XfaElement parent)
            : base(id, name, parent)
        {
            this.FieldList = new XfaFieldList();
            this.AreaList = new XfaAreaList();
            this.ExclGroupList = new XfaExclGroupList();
            this.SubFormList = new XfaSubFormList();
            this.SubFormSetList = new XfaSubFormSetList();
            this.PageSetList = new XfaPageSetList();
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// 
        /// <para> Gets the list of XFA fields </para>
        /// 
        /// </summary>
        public override XfaFieldList Fields
        {
            get
            {
                return this.FieldList;
            }
        }

        /// <summary>
        /// 
        /// <para> Gets the list of the XFA areas </para>
        /// 
        /// </summary>
        public XfaAreaList Areas
        {
            get
            {
                return this.AreaList;
            }
        }

        /// <summary>
        /// 
        /// <para> Gets the list of XFA exclGroup </para>
        /// 
        /// </summary>
        public XfaExclGroupList ExclGroups
        {
            get
            {
                return this.ExclGroupList;
            }
        }

        /// <summary>
        /// 
        /// <para> Gets the list of XFA subforms </para>
        /// 
        /// </summary>
        public XfaSubFormList SubForms
        {
            get
            {
                return this.SubFormList;
            }
        }

        /// <summary>
        /// 
        /// <para> Gets the list of XFA subform sets </para>
        /// 
        /// </summary>
        public XfaSubFormSetList SubFormSets
        {
            get
            {
                return this.SubFormSetList;
            }
        }

        /// <summary>
        /// 
        /// <para> Gets the list of XFA page sets </para>
        /// 
        /// </summary>
        public XfaPageSetList PageSets
        {
            get
            {
                return this.PageSetList;
            }
        }
        #endregion Properties

        #region Internal Methods
        /// <summary>
        /// Writes an element named after the subform, with an id attribute only when Id is set. Its
        /// children follow in the order fields, areas, exclusion groups, subforms, subform sets,
        /// page sets, then the closing tag.
        /// </summary>
        internal override void WriteXml(ref MemoryStreamWriter buffer)
        {
            buffer.Write(string.Format("<{0} {1}>", Name, Helper.IsNullOrEmpty(Id) ? string.Empty : "id=\"" + Id + "\""));

            if (this.FieldList.Count > 0)
            {
                int count = this.FieldList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.FieldList[n].WriteXml(ref buffer);
                }
            }

            if (this.AreaList.Count > 0)
            {
                int count = this.AreaList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.AreaList[n].WriteXml(ref buffer);
                }
            }

            if (this.ExclGroupList.Count > 0)
            {
                int count = this.ExclGroupList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.ExclGroupList[n].WriteXml(ref buffer);
                }
            }

            if (this.SubFormList.Count > 0)
            {
                int count = this.SubFormList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.SubFormList[n].WriteXml(ref buffer);
                }
            }

            if (this.SubFormSetList.Count > 0)
            {
                int count = this.SubFormSetList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.SubFormSetList[n].WriteXml(ref buffer);
                }
            }

            if (this.PageSetList.Count > 0)
            {
                int count = this.PageSetList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.PageSetList[n].WriteXml(ref buffer);
                }
            }

            buffer.Write(string.Format("</{0}>", Name));
        }
        #endregion Internal Methods
    }

    /// <summary>
    /// A subform set holds only nested subform sets and subforms.
    /// </summary>
    public class XfaSubFormSet : XfaElement
    {
        #region Variables
        internal XfaSubFormSetList SubFormSetList = null;
        internal XfaSubFormList SubFormList = null;
        #endregion Variables

        #region Constructors
        internal XfaSubFormSet(string id, string name, XfaElement parent)
            : base(id, name, parent)
        {
            this.SubFormSetList = new XfaSubFormSetList();
            this.SubFormList = new XfaSubFormList();
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// 
        /// <para> Gets the list of XFA subform sets </para>
        /// 
        /// </summary>
        public XfaSubFormSetList SubFormSets
        {
            get
            {
                return this.SubFormSetList;
            }
        }

        /// <summary>
        /// 
        /// <para> Gets the list of XFA subforms</para>
        /// 
        /// </summary>
        public XfaSubFormList SubForms
        {
            get
            {
                return this.SubFormList;
            }
        }
        #endregion Properties

        #region Internal Methods
        /// <summary>
        /// Writes the set as an element named after it, with its nested sets before its subforms
        /// whatever their order in the source.
        /// </summary>
        internal override void WriteXml(ref MemoryStreamWriter buffer)
        {
            buffer.Write(string.Format("<{0} {1}>", Name, Helper.IsNullOrEmpty(Id) ? string.Empty : "id=\"" + Id + "\""));

            if (this.SubFormSetList.Count > 0)
            {
                int count = this.SubFormSetList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.SubFormSetList[n].WriteXml(ref buffer);
                }
            }

            if (this.SubFormList.Count > 0)
            {
                int count = this.SubFormList.Count;
                for (int n = 0; n < count; n++)
                {
                    this.SubFormList[n].WriteXml(ref buffer);
                }
            }

            buffer.Write(string.Format("</{0}>", Name));
        }
        #endregion Internal Methods
    }
}
