/*
 * A plain holder for one record: its EmfPlusRecordType, two integer values and its raw data bytes.
 * PathRecord and PolygonRecord keep the record captured from the renderer as their Transform.
 */
using System.Drawing.Imaging;

namespace solroRio.PDFWriter.Emf {
    internal class EmfPlusRecord {
        public EmfPlusRecordType RecordType;
        public int FirstValue;
        public int SecondValue;
        public byte[] Data;
        internal EmfPlusRecord(EmfPlusRecordType recordType, int firstValue, int secondValue, byte[] data) {
            this.RecordType = recordType;
            this.FirstValue = firstValue;
            this.SecondValue = secondValue;
            this.Data = data;
        }
    }
}
