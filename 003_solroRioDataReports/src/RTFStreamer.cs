/*
 * Serializes one RTF string under the entry name "RTF". The deserialization constructor scans the
 * stored entries for that name, and if none matches, the field stays null.
 */
using System;
using System.Runtime.Serialization;

namespace solroRio.DataReports
{
    [Serializable]
    public class RTFStreamer : ISerializable
    {
        // Fields
        private string _rtf;

        // Methods
        public RTFStreamer()
        {
        }

        public RTFStreamer(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator list = info.GetEnumerator();
            while (list.MoveNext())
            {
                SerializationEntry current = list.Current;
                // Entries with other names, or an "RTF" entry whose value is not a string, are
                // skipped. The first match ends the scan.
                if ((current.Name == "RTF") && (current.Value is string))
                {
                    this._rtf = (string)current.Value;
                    return;
                }
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null `_rtf` is stored as null, which the constructor then skips, so the field
            // comes back null.
            info.AddValue("RTF", this._rtf);
        }

        // Properties
        internal string RTF
        {
            get
            {
                return this._rtf;
            }
            set
            {
                this._rtf = value;
            }
        }
    }


}
