/*
 * Wraps an XFA XML node reached by a name path and exposes its text as a value that can be
 * rewritten, recording whether it was changed.
 */
using System.Xml;

namespace solroRio.PDFWriter
{
    internal class XfaNode_gm
    {
        internal string[] nameParts_gm;
        internal int matchCount_gm;
        internal XmlNode xmlNode_gm;
        internal bool modified_gm;

        internal XfaNode_gm(string[] nameParts_pm, int matchCount_pm, XmlNode xmlNode_pm)
        {
            nameParts_gm = nameParts_pm;
            xmlNode_gm = xmlNode_pm;
            modified_gm = false;
            matchCount_gm = 0;
        }

        internal string Value_gm
        {
            get
            {
                return xmlNode_gm.InnerText;
            }
            set
            {
                // Only on the first write, the dataNode attribute in the XFA data namespace is
                // removed and modified_gm marks the node as changed.
                if (!modified_gm)
                {
                    modified_gm = true;
                    xmlNode_gm.Attributes.RemoveNamedItem("dataNode", "http://www.xfa.org/schema/xfa-data/1.0/");
                }
                XmlNode n;
                // All children are removed before one text node is added, so nested elements are
                // replaced by plain text.
                while ((n = xmlNode_gm.FirstChild) != null)
                    xmlNode_gm.RemoveChild(n);
                xmlNode_gm.AppendChild(xmlNode_gm.OwnerDocument.CreateTextNode(value));
            }
        }
    }
}
