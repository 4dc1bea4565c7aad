/*
 * Turns a GDI+ hatch brush, made of a style and a fore and back colour, into a PDF tiling pattern.
 * Render wraps that pattern in a PatternColor and passes it to GraphicsElement.à87, together with
 * the EmfPlusParser's currentResource and cb. Render picks a builder for each HatchStyle. Lines,
 * crosses, diagonals, bricks, diamonds and similar styles are drawn as vector shapes into the
 * pattern's own graphics. The Percent, confetti, weave, trellis, divot, shingle and plaid styles
 * are instead rendered by GDI+ into an 8x8 bitmap that is embedded as an image. Each vector
 * builder paints the background first, unless its alpha is zero, and then draws the marks in the
 * foreground colour. Only bitmap patterns are cached, in the parser's tilingPatterns dictionary,
 * keyed by style and both colours.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Graphics;


namespace solroRio.PDFWriter.ToolKit;

/// <summary>
/// Holds one EMF+ hatch brush whose handle goes to the base class; every Render call builds its
/// pattern again from the stored style and colours, and only the bitmap styles come from a cache.
/// </summary>
internal class HatchBrushObject : BrushObject2
{
    /// <summary>
    /// Selects the builder in Render; a style that no case matches leaves the pattern null, and
    /// Render then returns without drawing.
    /// </summary>
    internal HatchStyle Kind;

    /// <summary>
    /// Colour of the hatch marks; FillColor also reports it, so code that asks this brush for a
    /// single colour gets the foreground.
    /// </summary>
    internal Color ForegroundColor;

    /// <summary>
    /// Painted under the marks only when its alpha is not zero; CreateHatchBitmap turns a zero
    /// alpha into Color.Transparent instead.
    /// </summary>
    internal Color BackgroundColor;

    /// <summary>
    /// Tile side for Horizontal, Vertical, Cross and DottedGrid, so one line is drawn per 6.2-unit
    /// tile.
    /// </summary>
    private static float WideSpacing = 6.2f;

    /// <summary>
    /// Tile side for the Light and Dark line styles and for SmallGrid.
    /// </summary>
    private static float NormalSpacing = 3.2f;

    /// <summary>
    /// Tile side for the Narrow line styles, which gives the densest pitch of the straight-line
    /// styles.
    /// </summary>
    private static float NarrowSpacing = 1.6f;

    /// <summary>
    /// Stroke width for every straight-line and grid style except DarkHorizontal and DarkVertical.
    /// </summary>
    private static float ThinLineWidth = 0.75f;

    /// <summary>
    /// Used only by the Dark styles; with NormalSpacing it draws thicker lines at the same pitch as
    /// the Light styles.
    /// </summary>
    private static float ThickLineWidth = 1.5f;

    internal HatchBrushObject(byte handle, HatchStyle kind, Color foreColor, Color backColor)
        : base(handle)
    {
        Kind = kind;
        ForegroundColor = foreColor;
        BackgroundColor = backColor;
    }

    /// <summary>
    /// Lets callers tell this brush from other BrushObject2 kinds without a type test.
    /// </summary>
    internal override BrushType BrushKind
    {
        get { return BrushType.HatchFill; }
    }

    internal override Color FillColor
    {
        get { return ForegroundColor; }
    }

    internal override void Render(ref EmfPlusParser renderer)
    {
        // Stays null for any HatchStyle that none of the cases below match.
        PDFTilingPattern pattern = null;
        switch (Kind)
        {
            case HatchStyle.Horizontal:
                pattern = CreateHorizontalLines(WideSpacing, WideSpacing, ThinLineWidth);
                break;
            case HatchStyle.LightHorizontal:
                pattern = CreateHorizontalLines(NormalSpacing, NormalSpacing, ThinLineWidth);
                break;
            case HatchStyle.NarrowHorizontal:
                pattern = CreateHorizontalLines(NarrowSpacing, NarrowSpacing, ThinLineWidth);
                break;
            case HatchStyle.DarkHorizontal:
                pattern = CreateHorizontalLines(NormalSpacing, NormalSpacing, ThickLineWidth);
                break;
            case HatchStyle.Vertical:
                pattern = CreateVerticalLines(WideSpacing, WideSpacing, ThinLineWidth);
                break;
            case HatchStyle.LightVertical:
                pattern = CreateVerticalLines(NormalSpacing, NormalSpacing, ThinLineWidth);
                break;
            case HatchStyle.NarrowVertical:
                pattern = CreateVerticalLines(NarrowSpacing, NarrowSpacing, ThinLineWidth);
                break;
            case HatchStyle.DarkVertical:
                pattern = CreateVerticalLines(NormalSpacing, NormalSpacing, ThickLineWidth);
                break;
            // The diagonal builders get a nominal step, and they draw on a box ten times that
            // size.
            case HatchStyle.ForwardDiagonal:
                pattern = CreateForwardDiagonalLines(8f, 8f, 0.5f);
                break;
            case HatchStyle.LightDownwardDiagonal:
                pattern = CreateForwardDiagonalLines(4f, 4f, 0.5f);
                break;
            case HatchStyle.DarkDownwardDiagonal:
                pattern = CreateForwardDiagonalLines(5f, 5f, 0.75f);
                break;
            case HatchStyle.WideDownwardDiagonal:
                pattern = CreateForwardDiagonalLines(8f, 8f, 1.5f);
                break;
            case HatchStyle.BackwardDiagonal:
                pattern = CreateBackwardDiagonalLines(8f, 8f, 0.5f);
                break;
            case HatchStyle.LightUpwardDiagonal:
                pattern = CreateBackwardDiagonalLines(4f, 4f, 0.5f);
                break;
            case HatchStyle.DarkUpwardDiagonal:
                pattern = CreateBackwardDiagonalLines(5f, 5f, 0.75f);
                break;
            case HatchStyle.WideUpwardDiagonal:
                pattern = CreateBackwardDiagonalLines(8f, 8f, 1.5f);
                break;
            case HatchStyle.Cross:
                pattern = CreateCross(WideSpacing, WideSpacing, ThinLineWidth, solroRio.PDFWriter.LineStyle.Solid);
                break;
            case HatchStyle.SmallGrid:
                pattern = CreateCross(NormalSpacing, NormalSpacing, ThinLineWidth, solroRio.PDFWriter.LineStyle.Solid);
                break;
            // DottedGrid is the Cross layout drawn with the Dash line style.
            case HatchStyle.DottedGrid:
                pattern = CreateCross(WideSpacing, WideSpacing, ThinLineWidth, solroRio.PDFWriter.LineStyle.Dash);
                break;
            case HatchStyle.DiagonalCross:
                pattern = CreateDiagonalCross(8f, 8f, 0.5f, solroRio.PDFWriter.LineStyle.Solid);
                break;
            // The Percent styles have no vector builder, so GDI+ renders them into an 8x8 bitmap
            // that is cached per style and colour pair.
            case HatchStyle.Percent05:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Percent05, 8f, 8f);
                break;
            case HatchStyle.Percent10:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Percent10, 8f, 8f);
                break;
            case HatchStyle.Percent20:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Percent20, 8f, 8f);
                break;
            case HatchStyle.Percent25:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Percent25, 8f, 8f);
                break;
            case HatchStyle.Percent30:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Percent30, 8f, 8f);
                break;
            case HatchStyle.Percent40:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Percent40, 8f, 8f);
                break;
            case HatchStyle.Percent50:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Percent50, 8f, 8f);
                break;
            case HatchStyle.Percent60:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Percent60, 8f, 8f);
                break;
            case HatchStyle.Percent70:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Percent70, 8f, 8f);
                break;
            case HatchStyle.Percent75:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Percent75, 8f, 8f);
                break;
            case HatchStyle.Percent80:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Percent80, 8f, 8f);
                break;
            case HatchStyle.Percent90:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Percent90, 8f, 8f);
                break;
            case HatchStyle.Sphere:
                pattern = CreateSpheres(6f, 6f, 0.5f);
                break;
            case HatchStyle.DashedDownwardDiagonal:
                pattern = CreateDashedDownwardDiagonal(6f, 6f, 0.5f);
                break;
            case HatchStyle.DashedUpwardDiagonal:
                pattern = CreateDashedUpwardDiagonal(6f, 6f, 0.5f);
                break;
            case HatchStyle.DashedHorizontal:
                pattern = CreateDashedHorizontal(6f, 6f, 0.5f);
                break;
            case HatchStyle.DashedVertical:
                pattern = CreateDashedVertical(6f, 6f, 0.5f);
                break;
            case HatchStyle.LargeConfetti:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.LargeConfetti, 8f, 8f);
                break;
            case HatchStyle.SmallConfetti:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.SmallConfetti, 8f, 8f);
                break;
            case HatchStyle.ZigZag:
                pattern = CreateZigZag(6f, 6f, 0.1f);
                break;
            case HatchStyle.Wave:
                pattern = CreateWave(6f, 6f, 0.1f);
                break;
            case HatchStyle.HorizontalBrick:
                pattern = CreateHorizontalBrick(6f, 6f, 0.6f, solroRio.PDFWriter.LineStyle.Solid);
                break;
            case HatchStyle.DiagonalBrick:
                pattern = CreateDiagonalBrick(6f, 6f, 0.6f, solroRio.PDFWriter.LineStyle.Solid);
                break;
            case HatchStyle.Weave:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Weave, 8f, 8f);
                break;
            case HatchStyle.Trellis:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Trellis, 8f, 8f);
                break;
            case HatchStyle.LargeCheckerBoard:
                pattern = CreateCheckerBoard(8f, 8f);
                break;
            case HatchStyle.SmallCheckerBoard:
                pattern = CreateCheckerBoard(6f, 6f);
                break;
            // OutlinedDiamond is the diagonal cross drawn dashed with a 0.1 line; the Dash style
            // also removes the one-unit overlap that CreateDiagonalCross adds.
            case HatchStyle.OutlinedDiamond:
                pattern = CreateDiagonalCross(8f, 8f, 0.1f, solroRio.PDFWriter.LineStyle.Dash);
                break;
            case HatchStyle.SolidDiamond:
                pattern = CreateSolidDiamond(6f, 6f);
                break;
            case HatchStyle.DottedDiamond:
                pattern = CreateDottedDiamond(6f, 6f);
                break;
            case HatchStyle.Divot:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Divot, 8f, 8f);
                break;
            case HatchStyle.Shingle:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Shingle, 8f, 8f);
                break;
            case HatchStyle.Plaid:
                pattern = CreateHatchBitmap(ref renderer, HatchStyle.Plaid, 8f, 8f);
                break;
        }

        // Unmatched styles leave through here without calling à87, so this method then changes
        // nothing on the renderer.
        if (pattern == null)
        {
            return;
        }

        // currentResource and cb go by reference, so à87 can assign to the parser's own fields.
        GraphicsElement.à87(new PatternColor(pattern), ref renderer.currentResource, ref renderer.cb);
    }

    /// <summary>
    /// Fills (0,0) to (width,height) with a transparent stroke; a colour with alpha 0 is skipped,
    /// so those tile areas stay unpainted.
    /// </summary>
    private void FillBackground(PDFTilingPattern pattern, Color color, float width, float height)
    {
        if (color.A == 0)
        {
            return;
        }

        pattern.Graphics.DrawRectangle(0f, 0f, width, height, PDFColor.Transparent, new RGBColor(color),
            GraphicsMode.fill);
    }

    /// <summary>
    /// Draws one line per tile at y = 2 × lineWidth; for Horizontal (6.2, 0.75) the line sits at y
    /// = 1.5 and runs from x = 0 to 8.2, two units past the tile's right edge.
    /// </summary>
    private PDFTilingPattern CreateHorizontalLines(float width, float height, float lineWidth)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, height);
        float offset = lineWidth * 2f;
        pattern.Graphics.DrawLine(0f, offset, width + 2f, offset, lineWidth, solroRio.PDFWriter.LineStyle.Solid,
            new RGBColor(ForegroundColor));
        return pattern;
    }

    /// <summary>
    /// Works like CreateHorizontalLines along the other axis: the line sits at x = 2 × lineWidth,
    /// and its length comes from width, which equals height for every caller.
    /// </summary>
    private PDFTilingPattern CreateVerticalLines(float width, float height, float lineWidth)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, height);
        float offset = lineWidth * 2f;
        pattern.Graphics.DrawLine(offset, 0f, offset, width + 2f, lineWidth, solroRio.PDFWriter.LineStyle.Solid,
            new RGBColor(ForegroundColor));
        return pattern;
    }

    /// <summary>
    /// The first size pair given to PDFTilingPattern is ten times the second; for ForwardDiagonal
    /// (8) that is 80 by 80 against 8 by 8, and the single line runs from (0,0) to (81,81), one
    /// unit past the box corner.
    /// </summary>
    private PDFTilingPattern CreateForwardDiagonalLines(float width, float height, float lineWidth)
    {
        float boxWidth = width * 10f;
        float boxHeight = height * 10f;
        float overlap = 1f;
        var pattern =
            new PDFTilingPattern(boxWidth, boxHeight, width, height, TilingType.ConstantSpacing);
        // The background covers only the width-by-width square at the origin, not the whole
        // tenfold box.
        FillBackground(pattern, BackgroundColor, width, width);
        pattern.Graphics.DrawLine(0f, 0f, boxWidth + overlap, boxHeight + overlap, lineWidth, solroRio.PDFWriter.LineStyle.Solid,
            new RGBColor(ForegroundColor));
        return pattern;
    }

    /// <summary>
    /// Uses the same box sizes as the forward builder, but the line runs from (0, boxHeight) to
    /// (boxWidth + 1, −1); for BackwardDiagonal (8) that is (0,80) to (81,−1).
    /// </summary>
    private PDFTilingPattern CreateBackwardDiagonalLines(float width, float height, float lineWidth)
    {
        float boxWidth = width * 10f;
        float boxHeight = height * 10f;
        float overlap = 1f;
        var pattern =
            new PDFTilingPattern(boxWidth, boxHeight, width, height, TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, width);
        pattern.Graphics.DrawLine(0f, boxHeight, boxWidth + overlap, 0f - overlap, lineWidth, solroRio.PDFWriter.LineStyle.Solid,
            new RGBColor(ForegroundColor));
        return pattern;
    }

    /// <summary>
    /// Draws one horizontal and one vertical line, each 2 × lineWidth from the tile edge; for Cross
    /// (6.2, 0.75) they meet at (1.5, 1.5), and both lengths come from width.
    /// </summary>
    private PDFTilingPattern CreateCross(float width, float height, float lineWidth, solroRio.PDFWriter.LineStyle style)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, height);
        float offset = lineWidth * 2f;
        PDFGraphics graphics = pattern.Graphics;
        graphics.DrawLine(0f, offset, width + 2f, offset, lineWidth, style, new RGBColor(ForegroundColor));
        graphics.DrawLine(offset, 0f, offset, width + 2f, lineWidth, style, new RGBColor(ForegroundColor));
        return pattern;
    }

    private PDFTilingPattern CreateDiagonalCross(float width, float height, float lineWidth, solroRio.PDFWriter.LineStyle style)
    {
        float boxWidth = width * 10f;
        float boxHeight = height * 10f;
        // Dashed lines get no overlap; solid lines reach one unit past the box corners, as in the
        // single-diagonal builders.
        float overlap = ((style == solroRio.PDFWriter.LineStyle.Dash) ? 0f : 1f);
        var pattern =
            new PDFTilingPattern(boxWidth, boxHeight, width, height, TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, width);
        PDFGraphics graphics = pattern.Graphics;
        graphics.DrawLine(0f, 0f, boxWidth + overlap, boxHeight + overlap, lineWidth, style, new RGBColor(ForegroundColor));
        graphics.DrawLine(0f, boxHeight, boxWidth + overlap, 0f - overlap, lineWidth, style, new RGBColor(ForegroundColor));
        return pattern;
    }

    /// <summary>
    /// Fills two squares half the tile side long on the diagonal; for LargeCheckerBoard (8) they
    /// are 4 by 4 at (0,0) and (4,4), so the other two cells show the background.
    /// </summary>
    private PDFTilingPattern CreateCheckerBoard(float width, float height)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, height);
        PDFGraphics graphics = pattern.Graphics;
        PDFColor color = new RGBColor(ForegroundColor);
        float cellWidth = width / 2f;
        // Height is taken from width as well, which keeps cells square; every caller passes equal
        // sides.
        float cellHeight = cellWidth;
        graphics.DrawRectangle(0f, 0f, cellWidth, cellHeight, 0f, solroRio.PDFWriter.LineStyle.Solid, PDFColor.Transparent, color,
            GraphicsMode.fill);
        graphics.DrawRectangle(cellWidth, cellWidth, cellWidth, cellHeight, 0f, solroRio.PDFWriter.LineStyle.Solid, PDFColor.Transparent, color,
            GraphicsMode.fill);
        return pattern;
    }

    /// <summary>
    /// Fills a diamond through the midpoints of the tile's sides; for 6 by 6 the vertices are
    /// (0.4,3), (3,0.4), (5.6,3) and (3,5.6).
    /// </summary>
    private PDFTilingPattern CreateSolidDiamond(float width, float height)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, height);
        PDFGraphics graphics = pattern.Graphics;
        PDFColor fillColor = new RGBColor(ForegroundColor);
        // Pulls each vertex 0.4 in from the tile edge, so diamonds in neighbouring tiles do not
        // touch.
        float inset = 0.4f;
        float centerX = width / 2f;
        float centerY = centerX;
        graphics.DrawLines(new PointF[4]
        {
            new PointF(0f + inset, centerY),
            new PointF(centerX, 0f + inset),
            new PointF(width - inset, centerY),
            new PointF(centerX, height - inset)
        }, 0f, solroRio.PDFWriter.LineStyle.Solid, PDFColor.Transparent, fillColor, GraphicsMode.fill, true);
        return pattern;
    }

    /// <summary>
    /// Uses the same vertices with no inset, stroked dashed at 0.1 in the foreground colour with a
    /// transparent fill; vertices at (0,3) and (6,3) meet the next tile's, so the outlines join
    /// into a lattice.
    /// </summary>
    private PDFTilingPattern CreateDottedDiamond(float width, float height)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, height);
        PDFGraphics graphics = pattern.Graphics;
        PDFColor color = new RGBColor(ForegroundColor);
        float inset = 0f;
        float centerX = width / 2f;
        float centerY = centerX;
        graphics.DrawLines(new PointF[4]
        {
            new PointF(0f + inset, centerY),
            new PointF(centerX, 0f + inset),
            new PointF(width - inset, centerY),
            new PointF(centerX, height - inset)
        }, 0.1f, solroRio.PDFWriter.LineStyle.Dash, color, PDFColor.Transparent, GraphicsMode.stroke | GraphicsMode.fill, true);
        return pattern;
    }

    /// <summary>
    /// Fills two circles of radius width/4 in opposite corners; for 6 by 6 the radius is 1.5 and
    /// the centres are (1.5,1.5) and (4.5,4.5).
    /// </summary>
    private PDFTilingPattern CreateSpheres(float width, float height, float lineWidth)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, height);
        PDFGraphics graphics = pattern.Graphics;
        PDFColor color = new RGBColor(ForegroundColor);
        float radius = width / 4f;
        float x = radius;
        float y = radius;
        graphics.DrawCircle(x, y, radius, PDFColor.Transparent, color, GraphicsMode.fill);
        x = width - radius;
        y = height - radius;
        graphics.DrawCircle(x, y, radius, PDFColor.Transparent, color, GraphicsMode.fill);
        return pattern;
    }

    /// <summary>
    /// Two dotted half-length strokes staggered along x; for 6 by 6 they run (0,0)–(3,3) and
    /// (3,0)–(6,3), with both in the top half of the tile.
    /// </summary>
    private PDFTilingPattern CreateDashedDownwardDiagonal(float width, float height, float lineWidth)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, width);
        float halfWidth = width / 2f;
        float halfHeight = height / 2f;
        PDFGraphics graphics = pattern.Graphics;
        graphics.DrawLine(0f, 0f, halfWidth, halfHeight, lineWidth, solroRio.PDFWriter.LineStyle.Dot, new RGBColor(ForegroundColor));
        graphics.DrawLine(halfWidth, 0f, width, halfHeight, lineWidth, solroRio.PDFWriter.LineStyle.Dot, new RGBColor(ForegroundColor));
        return pattern;
    }

    /// <summary>
    /// Mirror of the downward builder: for 6 by 6 the strokes run (3,0)–(0,3) and (6,0)–(3,3).
    /// </summary>
    private PDFTilingPattern CreateDashedUpwardDiagonal(float width, float height, float lineWidth)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, width);
        float halfWidth = width / 2f;
        float halfHeight = height / 2f;
        PDFGraphics graphics = pattern.Graphics;
        graphics.DrawLine(halfWidth, 0f, 0f, halfHeight, lineWidth, solroRio.PDFWriter.LineStyle.Dot, new RGBColor(ForegroundColor));
        graphics.DrawLine(width, 0f, halfWidth, halfHeight, lineWidth, solroRio.PDFWriter.LineStyle.Dot, new RGBColor(ForegroundColor));
        return pattern;
    }

    private PDFTilingPattern CreateDashedHorizontal(float width, float height, float lineWidth)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, height);
        float halfWidth = width / 2f;
        float halfHeight = height / 2f;
        PDFGraphics graphics = pattern.Graphics;
        graphics.DrawLine(0f, lineWidth, halfWidth, lineWidth, lineWidth, solroRio.PDFWriter.LineStyle.Solid, new RGBColor(ForegroundColor));
        graphics.DrawLine(halfWidth, halfHeight + lineWidth, width, halfHeight + lineWidth, lineWidth, solroRio.PDFWriter.LineStyle.Solid,
            new RGBColor(ForegroundColor));
        return pattern;
    }

    private PDFTilingPattern CreateDashedVertical(float width, float height, float lineWidth)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, height);
        float halfWidth = width / 2f;
        float halfHeight = height / 2f;
        PDFGraphics graphics = pattern.Graphics;
        graphics.DrawLine(lineWidth, 0f, lineWidth, halfHeight, lineWidth, solroRio.PDFWriter.LineStyle.Solid, new RGBColor(ForegroundColor));
        graphics.DrawLine(halfWidth + lineWidth, halfHeight, halfWidth + lineWidth, height, lineWidth, solroRio.PDFWriter.LineStyle.Solid, new RGBColor(ForegroundColor));
        return pattern;
    }

    /// <summary>
    /// Strokes a three-point polyline in the foreground colour over a transparent fill; for width 6
    /// the points are (0,2), (3,6) and (6,2), so the ends of adjacent tiles meet at y = 2.
    /// </summary>
    private PDFTilingPattern CreateZigZag(float width, float height, float lineWidth)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, height);
        PDFGraphics graphics = pattern.Graphics;
        PDFColor color = new RGBColor(ForegroundColor);
        float top = 2f;
        float centerX = width / 2f;
        graphics.DrawLines(new PointF[3]
        {
            new PointF(0f, top),
            new PointF(centerX, height),
            new PointF(width, top)
        }, lineWidth, solroRio.PDFWriter.LineStyle.Solid, color, PDFColor.Transparent, GraphicsMode.stroke | GraphicsMode.fill, false);
        return pattern;
    }

    /// <summary>
    /// Like the zigzag, but dashed and starting at mid-height; for width 6 the points are (0,3),
    /// (3,6) and (6,3), and centerY comes from width.
    /// </summary>
    private PDFTilingPattern CreateWave(float width, float height, float lineWidth)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, height);
        PDFGraphics graphics = pattern.Graphics;
        PDFColor color = new RGBColor(ForegroundColor);
        float centerX = width / 2f;
        float centerY = centerX;
        graphics.DrawLines(new PointF[3]
        {
            new PointF(0f, centerY),
            new PointF(centerX, height),
            new PointF(width, centerY)
        }, lineWidth, solroRio.PDFWriter.LineStyle.Dash, color, PDFColor.Transparent, GraphicsMode.stroke | GraphicsMode.fill, false);
        return pattern;
    }

    private PDFTilingPattern CreateHorizontalBrick(float width, float height, float lineWidth, solroRio.PDFWriter.LineStyle style)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, height);
        float offset = lineWidth;
        PDFGraphics graphics = pattern.Graphics;
        PDFColor color = new RGBColor(ForegroundColor);
        float middleY = height / 2f + offset;
        float middleX = width / 2f;
        graphics.DrawLine(0f, offset, width + 2f, offset, lineWidth, style, color);
        graphics.DrawLine(0f, middleY, width + 2f, middleY, lineWidth, style, color);
        graphics.DrawLine(middleX, offset, middleX, middleY, lineWidth, style, color);
        graphics.DrawLine(width - offset, middleY, width - offset, height + offset, lineWidth, style, color);
        return pattern;
    }

    /// <summary>
    /// Draws the main anti-diagonal from (0,height) to (width,0) plus a half-length stroke from the
    /// origin.
    /// </summary>
    private PDFTilingPattern CreateDiagonalBrick(float width, float height, float lineWidth, solroRio.PDFWriter.LineStyle style)
    {
        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        FillBackground(pattern, BackgroundColor, width, height);
        PDFGraphics graphics = pattern.Graphics;
        PDFColor color = new RGBColor(ForegroundColor);
        graphics.DrawLine(0f, height, width, 0f, lineWidth, style, color);
        // With 6 by 6 this stroke ends at (3,3), on the main diagonal and at a right angle to it;
        // the ends use height/2 for x and width/2 for y, and callers pass equal sides.
        graphics.DrawLine(0f, 0f, height / 2f, width / 2f, lineWidth, style, color);
        return pattern;
    }

    /// <summary>
    /// Renders the style with GDI+'s own HatchBrush and embeds the bitmap in a tiling pattern;
    /// results are kept in renderer.tilingPatterns, so later brushes with the same look reuse one
    /// pattern object.
    /// </summary>
    private PDFTilingPattern CreateHatchBitmap(ref EmfPlusParser renderer, HatchStyle style, float width, float height)
    {
        // Every zero-alpha background becomes Color.Transparent, so all fully transparent
        // backgrounds share one cache key whatever their RGB values.
        Color backColor = ((BackgroundColor.A == 0) ? Color.Transparent : BackgroundColor);
        // Combines the style with the ToString text of both colours; for example, Percent50 in
        // black on white yields one entry that every later brush of that kind reuses.
        string key = $"{style}_{ForegroundColor}_{backColor}";
        if (renderer.tilingPatterns.ContainsKey(key))
        {
            return renderer.tilingPatterns[key];
        }

        var pattern = new PDFTilingPattern(width, height, width, height,
            TilingType.ConstantSpacing);
        // The cast truncates, and callers pass 8, so the bitmap is 8 by 8 pixels.
        var bitmap = new Bitmap((int)width, (int)height);
        // At 72 dpi one point equals one pixel, so with PageUnit set to Point the fill below,
        // sized in pixel counts, covers exactly the whole bitmap.
        bitmap.SetResolution(72f, 72f);
        var graphics = System.Drawing.Graphics.FromImage(bitmap);
        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
        graphics.CompositingQuality = CompositingQuality.HighQuality;
        graphics.PageUnit = GraphicsUnit.Point;
        using (var hatchBrush = new HatchBrush(style, ForegroundColor, backColor))
        {
            graphics.FillRectangle(hatchBrush, 0, 0, bitmap.Width, bitmap.Height);
        }

        // Drawn at its pixel size into the width-by-height tile, one bitmap pixel per pattern
        // unit.
        pattern.Graphics.DrawImage(bitmap, 0f, 0f, bitmap.Width, bitmap.Height);
        // The key was shown to be absent above, so Add does not meet a duplicate here.
        renderer.tilingPatterns.Add(key, pattern);
        return pattern;
    }
}
