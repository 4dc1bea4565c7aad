/*
 * Wraps one XML data node so its text can be read and replaced; the first write also strips the
 * node's dataNode attribute.
 */
namespace solroRio.PDFWriter
{
    using System;
    using System.Xml;

    internal class DataNodeWrapper
    {
        internal string[] Parts;
        internal int Index;
        internal XmlNode Node;
        internal bool DataNodeDetached;

        internal DataNodeWrapper(string[] parts, int index, XmlNode node)
        {
            this.Parts = parts;
            this.Node = node;
            this.DataNodeDetached = false;
            this.Index = 0;
        }

        internal string GetValue()
        {
            // InnerText joins the text of every descendant, so nested content comes back as one
            // string.
            return this.Node.InnerText;
        }

        internal void SetValue(string value)
        {
            // The flag limits attribute removal to the first write; later writes only replace the
            // children.
            if (!this.DataNodeDetached)
            {
                this.DataNodeDetached = true;
                this.Node.Attributes.RemoveNamedItem("dataNode", "http://www.xfa.org/schema/xfa-data/1.0/");
            }
            XmlNode firstChild = null;
            // Removing every child first leaves one text node holding exactly the new value.
            while ((firstChild = this.Node.FirstChild) != null)
            {
                this.Node.RemoveChild(firstChild);
            }
            this.Node.AppendChild(this.Node.OwnerDocument.CreateTextNode(value));
        }
    }
}
