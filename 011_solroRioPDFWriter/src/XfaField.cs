/*
 * Represents one XFA form field: the type, visibility and access settings fixed at creation, a
 * value that marks the field as changed and pushes itself to an attached data node, and the XML
 * output of that value.
 */
using System;


namespace solroRio.PDFWriter
{
    public class XfaField : XfaElement
    {
        private string _value;
        private XfaAccessType _accessType;
        private XfaVisibilityType _visibilityType;
        private XfaValueType _valueType;
        private XfaUIType _xfaUIType;
        private DataNodeWrapper _xfaValueEvnHandler;
        private string[] _parentNameAndId;

        internal XfaField(string id, string name, string[] parentNameAndId, XfaValueType valueType, XfaVisibilityType visibilityType, XfaAccessType accessType, XfaUIType uiType, XfaElement parentList)
          : base(id, name, parentList)
        {
            _valueType = valueType;
            _visibilityType = visibilityType;
            _accessType = accessType;
            _xfaUIType = uiType;
            _parentNameAndId = parentNameAndId;
        }

        public XfaAccessType Access => _accessType;

        public XfaVisibilityType Visibility => _visibilityType;

        public XfaValueType ValueType => _valueType;

        public XfaUIType UIType => _xfaUIType;

        public override string Value
        {
            get => _value;
            set
            {
                // Flagged is raised only on a real change, but an attached data node receives the
                // value on every assignment, including an unchanged one.
                if (_value != value) Flagged = true;
                _value = value;

                if (DataNode != null)
                    DataNode.SetValue(value);
            }
        }

        internal override DataNodeWrapper DataNode
        {
            get => _xfaValueEvnHandler;
            set => _xfaValueEvnHandler = value;
        }

        internal override string[] NameParts => _parentNameAndId;

        internal override void WriteXml(ref MemoryStreamWriter writer)
        {
            // The id attribute is left out when Id is empty but its space stays: a field named
            // amount with no Id and value 12 writes <amount >12</amount>, and an empty value
            // writes an empty element.
            string id = Helper.IsNullOrEmpty(Id) ? string.Empty : "id=\"" + Id + "\"";

            writer.WriteLine(string.Format("<{0} {1}>{2}</{0}>", Name, id, Helper.IsNullOrEmpty(Value) ? string.Empty : Helper.EscapeXml(Value)));
        }
    }
}
