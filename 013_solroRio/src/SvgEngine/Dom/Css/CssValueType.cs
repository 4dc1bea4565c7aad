/*
 * Lists the value codes that ICssStyleDeclaration reports through PrimitiveType and takes in
 * SetFloatValue, GetFloatValue and SetStringValue. Counter, rect and color forms come back as
 * ICssNameSet, ICssValueHolder and ICssRuleContainer, and ICssValueHolder yields four
 * ICssStyleDeclaration sides, so values nest. Two handler delegates close the file: one has the
 * XmlNodeChangedEventArgs signature and one takes no arguments.
 */
using System;

namespace SvgEngine.Dom.Css
{
	public enum CssValueType
	{
		Unknown = 0,
		Number = 1,
		Percentage = 2,
		Ems = 3,
		Exs = 4,
		Px = 5,
		Cm = 6,
		Mm = 7,
		In = 8,
		Pt = 9,
		Pc = 10,
		Deg = 11,
		Rad = 12,
		Grad = 13,
		Ms = 14,
		S = 15,
		Hz = 16,
		KHz = 17,
		Dimension = 18,
		String = 19,
		Uri = 20,
		Ident = 21,
		Attr = 22,
		Counter = 23,
		Rect = 24,
		RgbColor = 25,
	}

	public interface ICssStyleDeclaration
	{
		[System.Runtime.CompilerServices.SpecialName]
		CssValueType PrimitiveType();
		void SetFloatValue(CssValueType unitType, double value);
		double GetFloatValue(CssValueType unitType);
		void SetStringValue(CssValueType stringType, string value);
		string GetStringValue();
		ICssNameSet GetCounterValue();
		ICssValueHolder GetRectValue();
		ICssRuleContainer GetRgbColorValue();
	}

	public interface ICssValueHolder
	{
		[System.Runtime.CompilerServices.SpecialName]
		ICssStyleDeclaration Top();
		[System.Runtime.CompilerServices.SpecialName]
		ICssStyleDeclaration Right();
		[System.Runtime.CompilerServices.SpecialName]
		ICssStyleDeclaration Bottom();
		[System.Runtime.CompilerServices.SpecialName]
		ICssStyleDeclaration Left();
	}

	public delegate void XmlNodeChangedHandler(object sender, System.Xml.XmlNodeChangedEventArgs e);
	public delegate void CssChangedHandler();
}
