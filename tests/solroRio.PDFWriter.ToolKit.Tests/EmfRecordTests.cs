using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Records whose reading or placing went wrong in the converter: a gradient fill's full-intensity colours, bottom-aligned
// text, an EMF+ path whose point types are run-length encoded, a Bezier after a closed figure in a path, a poly-polygon
// with a hole and a path's fill rule; metafiles made with EmfJobTests' builders.
public partial class EmfJobTests
{
	// EMR_GRADIENTFILL with a white vertex (channels 0xFF00) before a red rectangle: the picture goes on past the gradient.
	[Fact]
	public void GradientFillOfFullIntensityKeepsTheRecordsAfterIt()
	{
		byte[] emf = Emf(
			Record(118, 0, 0, 199, 99, 2, 1, 0,                                // bounds, 2 vertices, 1 rectangle, horizontal
				10, 10, unchecked((int)0xFF00FF00), 0xFF00, 110, 60, 0, 0,  // TRIVERTEX white at (10, 10), black at (110, 60)
				0, 1),                                                      // GRADIENT_RECT
			Record(39, 1, 0, 0x0000FF, 0),
			Record(37, 1),
			Record(37, unchecked((int)0x80000008)),
			Record(43, 10, 10, 110, 60));
		Assert.Matches(@"1 0 0 rg\s+10 -60 100 50 re", FormContent(ImagePageOf(emf)));
	}

	// EMR_SETTEXTALIGN TA_BOTTOM: the baseline lies a descent above the reference point (y = 40 down the picture).
	[Fact]
	public void BottomAlignedTextSitsAboveItsPoint()
	{
		string text = "Hello metafile";
		byte[] emf = Emf(
			Record(82, new[] { 1, -20, 0, 0, 0, 400, 0, 0 }, Wide("Liberation Sans", 32).Concat(new byte[320 - 92]).ToArray()),
			Record(37, 1),
			Record(22, 8),
			Record(84, new[] { 0, 0, 200, 100, 1, 0, 0, 20, 40, text.Length, 76, 0, 0, 0, 200, 100, 76 + 28 },
				Wide(text, text.Length).Concat(Enumerable.Repeat(new byte[] { 10, 0, 0, 0 }, text.Length).SelectMany(b => b)).ToArray()));
		Match start = Regex.Match(FormContent(ImagePageOf(emf)), @"(-?[\d.]+) (-?[\d.]+) Td\s+0 Tc 0 Ts 0 Tr\s+\(Hello metafile\) Tj");
		Assert.True(start.Success);
		Assert.InRange(float.Parse(start.Groups[2].Value, CultureInfo.InvariantCulture), -40f, -33f);
	}

	// EMF+ path with run-length encoded point types (Start, 2 Line, Line|Close for each of two squares) filled black:
	// two squares, nothing between them.
	[Fact]
	public void EmfPlusPathWithRunLengthTypesKeepsItsFigures()
	{
		byte[] path = Data(0xDBC01002u, 8u, 0x1000u, 10f, 10f, 50f, 10f, 50f, 50f, 10f, 50f, 110f, 10f, 150f, 10f, 150f, 50f, 110f, 50f)
			.Concat(new byte[] { 1, 0, 2, 1, 1, 0x81, 1, 0, 2, 1, 1, 0x81 }).ToArray();
		byte[] emf = Emf(EmfPlus(
			Tuple.Create(0x4001, 0, Data(0xDBC01002u, 0u, 96u, 96u)),
			Tuple.Create(0x4008, 0x0300, path),                   // EmfPlusObject: path 0
			Tuple.Create(0x4014, 0x8000, Data(0xFF000000u)),      // EmfPlusFillPath of path 0 in black
			Tuple.Create(0x4002, 0, new byte[0])));
		int width;
		byte[] gray = Render(ImagePageOf(emf), out width);
		// At 96 dpi a point x of the picture lies at 50 + 0.75 x on the page.
		Assert.InRange(gray[72 * width + 72], 0, 60);     // inside the first square
		Assert.InRange(gray[72 * width + 155], 0, 60);    // inside the second
		Assert.Equal(255, gray[72 * width + 110]);        // between them
	}

	// EMR_POLYBEZIERTO after EMR_CLOSEFIGURE inside a path continues the path from the figure's start: the curve (a
	// straight run from (20, 80) to (180, 80)) is stroked with it.
	[Fact]
	public void EmfPolyBezierToAfterCloseFigureJoinsThePath()
	{
		byte[] pdf = ImagePageOf(Emf(
			Record(38, 1, 0, 4, 0, 0),                // EMR_CREATEPEN 1: solid, 4 wide, black
			Record(37, 1),
			Record(59), Record(27, 20, 80), Record(54, 50, 20), Record(61),
			Record(5, 0, 0, 199, 99, 3, 100, 80, 140, 80, 180, 80),
			Record(60), Record(64, 0, 0, 199, 99)));  // BEGINPATH, MOVETOEX, LINETO, CLOSEFIGURE, POLYBEZIERTO, ENDPATH, STROKEPATH

		int width;
		byte[] gray = Render(pdf, out width);
		Assert.InRange(gray[130 * width + 210], 0, 100);   // the curve, past the figure
	}

	// EMR_POLYPOLYGON (a square with a square hole) with a red brush is filled as one shape: the hole stays empty.
	[Fact]
	public void EmfPolyPolygonLeavesItsHoleEmpty()
	{
		int width;
		byte[] gray = Render(ImagePageOf(Emf(
			Record(39, 1, 0, 0x0000FF, 0), Record(37, 1),
			Record(8, 20, 20, 80, 80, 2, 8, 4, 4,     // bounds, two polygons of four points
				20, 20, 80, 20, 80, 80, 20, 80, 40, 40, 40, 60, 60, 60, 60, 40))), out width);
		Assert.InRange(gray[75 * width + 75], 50, 110);    // the square
		Assert.Equal(255, gray[100 * width + 100]);        // its hole
	}

	// A path of two nested rectangles (drawn the same way round) filled red under the default ALTERNATE fill mode: the
	// inner one is a hole.
	[Fact]
	public void EmfFilledPathAlternatesByDefault()
	{
		int width;
		byte[] gray = Render(ImagePageOf(Emf(
			Record(39, 1, 0, 0x0000FF, 0), Record(37, 1),
			Record(59), Record(43, 20, 20, 80, 80), Record(43, 40, 40, 60, 60), Record(60),
			Record(62, 0, 0, 199, 99))), out width);  // BEGINPATH, RECTANGLE x2, ENDPATH, FILLPATH
		Assert.InRange(gray[75 * width + 75], 50, 110);    // the frame
		Assert.Equal(255, gray[100 * width + 100]);        // the hole
	}
}
