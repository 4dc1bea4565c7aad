namespace solroRio.PDFWriter
{
    /// <summary>
    /// Base for XFA form nodes. The name doubles as the XML tag name when the element is written
    /// out.
    /// </summary>
    public abstract class XfaElement
    {
        private string id;
        private string name;
        internal XfaElement Parent;
        internal bool Flagged;

        internal XfaElement(string id, string name, XfaElement parent)
        {
            this.id = id;
            this.name = name;
            this.Parent = parent;
        }

        internal abstract void WriteXml(ref MemoryStreamWriter writer);
        public string Id
        {
            get
            {
                return this.id;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Elements without fields return null rather than an empty list, so callers need to check
        /// for null.
        /// </summary>
        public virtual XfaFieldList Fields
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// By default Value reads as empty, and setting it is silently ignored unless a subclass
        /// overrides it.
        /// </summary>
        public virtual string Value
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// The base has no data node: the getter returns null and the setter discards its value.
        /// </summary>
        internal virtual DataNodeWrapper à1924
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        internal virtual string[] à1925
        {
            get
            {
                return null;
            }
        }
    }
}
