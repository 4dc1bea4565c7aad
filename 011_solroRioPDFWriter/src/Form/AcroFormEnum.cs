/*
 * Declares Priority, eight ordinals from 0 to 7, and FieldFlags, a set of bit masks that are
 * combined with bitwise OR and tested with AND.
 */
namespace solroRio.PDFWriter.Form
{
	internal enum Priority
	{
		Option0 = 0,
		Option1 = 1 ,
		Option2 = 2,
		Option3 = 3,
		Option4 = 4,
		Option5 = 5,
		Option6 = 6,
		Option7 = 7
	}

	/// <summary>
	/// Each member other than Default sets one bit, so ReadOnly | Required is 3 and Default, 0, is
	/// the empty set.
	/// </summary>
	[System.Flags]
	internal enum FieldFlags
	{
		Default = 0x00000000,

		ReadOnly = 1 << 0,
		Required = 1 << 1,
		NoExport = 1 << 2,
		NoToggleToOff = 1 << 14,
		Password = 1 << 13,

		Multiline = 1 << 12,
		MultiSelect = 1 << 21,
		PushButton = 1 << 16,
		Radio = 1 << 15,
		RadiosInUnion = 1 << 25,

		Edit = 1 << 18,
		FileSelect = 1 << 20,
		Combo = 1 << 17,
		Sort = 1 << 19,
		CommitOnSelChange = 1 << 26, 

		RichText = 1 << 25,
		DoNotSpellCheck = 1 << 22,
		DoNotScroll = 1 << 23,
		Comb = 1 << 24
	}
}
