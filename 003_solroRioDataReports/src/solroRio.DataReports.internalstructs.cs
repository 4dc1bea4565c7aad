/*
 * Holds ten individually named byte fields, Byte1 through Byte10, with no methods.
 */
namespace solroRio.DataReports
{
	internal struct ByteRecord10
	{
		internal byte Byte1;
		internal byte Byte2;
		internal byte Byte3;
		internal byte Byte4;
		internal byte Byte5;
		internal byte Byte6;
		internal byte Byte7;
		internal byte Byte8;
		internal byte Byte9;
		internal byte Byte10;
	}
}
