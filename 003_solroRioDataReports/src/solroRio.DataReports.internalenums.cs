/*
 * Declares six internal enums with explicit values; every one except SortMode lists them ascending
 * from zero, doubling after one.
 */
using System;

namespace solroRio.DataReports
{
	internal enum DisplayMode
	{
		None = 0,
		Compact = 1,
		Normal = 2,
		Wide = 4,
		Expanded = 8,
		Full = 16,
	}

	internal enum PrintMode
	{
		Default = 0,
		Draft = 1,
		Preview = 2,
		Print = 4,
		Export = 8
	}

	/// <summary>
	/// Ascending, not the first-listed Custom, is the zero default value.
	/// </summary>
	internal enum SortMode
	{
		Custom = 2,
		Descending = 1,
		Ascending = 0,
		Reverse = 4,
		Random = 8
	}

	internal enum Alignment
	{
		Left = 0,
		Center = 1,
		Right = 2,
		Justify = 4
	}

	internal enum BorderStyle
	{
		Solid = 0,
		Dashed = 1,
		Dotted = 2,
		Double = 4,
		Groove = 8
	}

	internal enum GroupOptions
	{
		Ungrouped = 0,
		ByValue = 1,
		ByRange = 2,
		ByDate = 4,
		Nested = 8
	}
}
