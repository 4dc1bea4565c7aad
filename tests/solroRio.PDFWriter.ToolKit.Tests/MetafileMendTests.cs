using Xunit;

// Records drawn in the wrong place: metafiles made byte by byte with EmfJobTests' builders, drawn at (50, 50) on a
// page and looked at in the form's content or in poppler's picture.
public partial class EmfJobTests
{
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
}
