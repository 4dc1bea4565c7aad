using System.IO;
using solroRio.PDFWriter;
using solroRio.PDFWriter.ToolKit;
using Xunit;

// Drawing of null pens, open figures, WMF ellipses and round rectangles, WMF poly-polygons and lines, in
// metafiles made byte by byte with EmfJobTests' builders, drawn at (50, 50) on a page (form units are page points there)
// and looked at in poppler's picture. The form's trial mark lies above y = 68.
public partial class EmfJobTests
{
	// A PS_NULL pen 12 wide selected with a red brush: the rectangle is filled only, with no outline around it, and the
	// polyline is not drawn at all.
	[Fact]
	public void WmfNullPenStrokesNothing()
	{
		byte[] pdf = ImagePageOf(PlaceableWmf(
			WmfRecord(0x02FA, 5, 12, 0, 0, 0),        // META_CREATEPENINDIRECT 0: PS_NULL, 12 wide, black
			WmfRecord(0x02FC, 0, 0x00FF, 0, 0),       // META_CREATEBRUSHINDIRECT 1: BS_SOLID red
			WmfRecord(0x012D, 0),
			WmfRecord(0x012D, 1),
			WmfRecord(0x041B, 60, 110, 10, 10),       // META_RECTANGLE bottom, right, top, left
			WmfRecord(0x0325, 2, 130, 20, 190, 80))); // META_POLYLINE (130, 20) to (190, 80)
		Assert.Matches(@"10 -60 100 50 re\s+h f", FormContent(pdf));

		int width;
		byte[] gray = Render(pdf, out width);
		Assert.InRange(gray[100 * width + 100], 50, 110);  // red inside
		Assert.Equal(255, gray[85 * width + 56]);          // a 12 wide outline would cover x 54 to 66
		Assert.Equal(255, gray[100 * width + 210]);        // the middle of the polyline
	}

	// Two stroked paths: a triangle whose figure EMR_CLOSEFIGURE closes, then an open one: only the first gets its
	// bottom side.
	[Fact]
	public void EmfPathIsClosedOnlyByCloseFigure()
	{
		byte[] pdf = ImagePageOf(Emf(
			Record(38, 1, 0, 4, 0, 0),                // EMR_CREATEPEN 1: solid, 4 wide, black
			Record(37, 1),
			Record(59), Record(27, 20, 80), Record(54, 50, 20), Record(54, 80, 80), Record(61), Record(60),
			Record(64, 0, 0, 199, 99),                // BEGINPATH, MOVETOEX, LINETO x2, CLOSEFIGURE, ENDPATH, STROKEPATH
			Record(59), Record(27, 110, 80), Record(54, 140, 20), Record(54, 170, 80), Record(60),
			Record(64, 0, 0, 199, 99)));              // the same without CLOSEFIGURE
		Assert.Matches(@"110 -80 m\s+140 -20 l\s+170 -80 l\s+S", FormContent(pdf));

		int width;
		byte[] gray = Render(pdf, out width);
		Assert.InRange(gray[130 * width + 100], 0, 100);   // the closed triangle's bottom side
		Assert.Equal(255, gray[130 * width + 190]);        // no segment back to the open figure's start
		Assert.InRange(gray[100 * width + 175], 0, 100);   // its first side is there
	}

	// WMF text records hold a 16-bit length and 8-bit characters: META_TEXTOUT and META_EXTTEXTOUT show their strings at
	// their points.
	[Fact]
	public void WmfTextRecordsShowTheirStrings()
	{
		string content = FormContent(ImagePageOf(PlaceableWmf(
			WmfRecord(0x0521, 5, 0x6548, 0x6C6C, 0x006F, 20, 30),         // META_TEXTOUT "Hello" (padded) at (30, 20)
			WmfRecord(0x0A32, 50, 30, 4, 0, 0x6F57, 0x6C72))));           // META_EXTTEXTOUT at (30, 50), no options: "Worl"
		Assert.Matches(@"30 -20 Td\s+0 Tc 0 Ts 0 Tr\s+\(Hello\) Tj", content);
		Assert.Matches(@"30 -50 Td\s+0 Tc 0 Ts 0 Tr\s+\(Worl\) Tj", content);
	}

	// A placeable WMF with META_ELLIPSE is read and the ellipse filled inside its box, not in the box's corners.
	[Fact]
	public void WmfEllipseIsDrawn()
	{
		byte[] pdf = ImagePageOf(PlaceableWmf(
			WmfRecord(0x02FC, 0, 0x00FF, 0, 0),       // META_CREATEBRUSHINDIRECT 0: BS_SOLID red
			WmfRecord(0x012D, 0),
			WmfRecord(0x0418, 90, 190, 30, 90)));     // META_ELLIPSE bottom, right, top, left
		int width;
		byte[] gray = Render(pdf, out width);
		Assert.InRange(gray[110 * width + 190], 50, 110);  // the centre
		Assert.InRange(gray[110 * width + 142], 50, 110);  // near the left end
		Assert.Equal(255, gray[83 * width + 143]);         // the box's top-left corner
	}

	// META_ROUNDRECT (corner 20 x 20) is read from its own six words: filled red inside its box, its corners cut off.
	[Fact]
	public void WmfRoundRectIsDrawnInItsBox()
	{
		int width;
		byte[] gray = Render(ImagePageOf(PlaceableWmf(
			WmfRecord(0x02FC, 0, 0x00FF, 0, 0),       // META_CREATEBRUSHINDIRECT 0: BS_SOLID red
			WmfRecord(0x012D, 0),
			WmfRecord(0x061C, 20, 20, 90, 190, 30, 90))), out width);  // height, width, bottom, right, top, left
		Assert.InRange(gray[110 * width + 190], 50, 110);  // the centre
		Assert.Equal(255, gray[80 * width + 140]);         // the top-left corner is cut off
	}

	// META_POLYPOLYGON (a square with a square hole) is read as the record lays it out (the counts, then the points) and
	// filled as one shape; a line from META_MOVETO to META_LINETO is one path after the pen's settings.
	[Fact]
	public void WmfPolyPolygonAndLineDrawnAsRecorded()
	{
		byte[] pdf = ImagePageOf(PlaceableWmf(
			WmfRecord(0x02FC, 0, 0x00FF, 0, 0),       // META_CREATEBRUSHINDIRECT 0: BS_SOLID red
			WmfRecord(0x02FA, 0, 4, 0, 0, 0),         // META_CREATEPENINDIRECT 1: solid, 4 wide, black
			WmfRecord(0x012D, 0),
			WmfRecord(0x0538, 2, 4, 4,                // META_POLYPOLYGON: two polygons of four points
				20, 20, 80, 20, 80, 80, 20, 80,
				40, 40, 40, 60, 60, 60, 60, 40),
			WmfRecord(0x012D, 1),
			WmfRecord(0x0214, 20, 140),               // META_MOVETO y, x
			WmfRecord(0x0213, 80, 190)));             // META_LINETO y, x
		Assert.Matches(@"\d+ M\s+140 -20 m\s+190 -80 l\s+S", FormContent(pdf));

		int width;
		byte[] gray = Render(pdf, out width);
		Assert.InRange(gray[75 * width + 75], 50, 110);    // the square, near its first point
		Assert.Equal(255, gray[100 * width + 100]);        // its hole
		Assert.InRange(gray[100 * width + 215], 0, 100);   // the middle of the line
	}
}
