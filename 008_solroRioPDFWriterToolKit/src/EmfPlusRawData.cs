using System.Drawing.Imaging;

namespace solroRio.PDFWriter.ToolKit
{
	/// <summary>
	/// A captured EMF+ record: its type, flags, data size and the bytes of its data.
	/// </summary>
	internal class EmfPlusRawData
	{
		internal EmfPlusRecordType RecordType;
		internal int Flags;
		internal int DataSize;
		internal byte[] Data;

		internal EmfPlusRawData(EmfPlusRecordType recordType, int flags, int dataSize, byte[] data)
		{
			RecordType = recordType;
			Flags = flags;
			DataSize = dataSize;
			Data = data;
		}
	}
}
