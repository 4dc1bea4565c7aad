/*
 * Compares one page from each of two documents and writes a new output page with both pages side
 * by side, the differences colored and optionally marked. `Compare` loads both pages through the
 * two `ContentStreamProcessor` instances and takes the box of the smaller page as the shared area.
 * The larger page's graphics are then matched against the other side: paths through a content
 * table keyed by operator hash and start point, other graphics by match key, content hash and a
 * position tolerance. Leftover partial matches are paired off as Modified. The matched states then
 * drive three things: color operators spliced into the copied page content streams, optional
 * annotation markers, and optional horizontal or vertical band markers, all grouped into
 * optional-content layers when markers are on. The per-call counters are instance fields that each
 * `Compare` call resets, and each call appends exactly one page to the output document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Drawing.Drawing2D;
using System.IO;

using solroRio.PDFWriter;
using solroRio.PDFWriter.Graphics;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// Holds the comparison settings and the per-call counters; each call to `Compare` adds one
    /// side-by-side page to the output document it was built with.
    /// </summary>
    public class PdfComparer
    {
        #region . Private Variables .

        /// <summary>
        /// Divisor used by `runPoint` for coordinates written into path marker text; at the default
        /// PDF scale of 72 units per inch the printed values are in inches.
        /// </summary>
        private float mulPoints = (72.0F);

        /// <summary>
        /// Largest X distance between the first vertices of two non-path graphics with the same
        /// match key that still counts as a match when their content hashes differ; `tolY` is the
        /// same for Y.
        /// </summary>
        private float tolX = 0.5f;
        private float tolY = 0.5f;
        /// <summary>
        /// When set, text matched by content or position but with a different `FormatHash` becomes
        /// Modified with detail Format instead of Equal.
        /// </summary>
        private bool isCheckTextFormat = false;
        /// <summary>
        /// When set, text whose content is only PDF whitespace gets the `SkipSpace` state during
        /// matching and produces no marker.
        /// </summary>
        private bool isSkipWhiteSpaces = true;
        /// <summary>
        /// When set, paths whose operations all match but whose `FormatHash` differs become
        /// Modified with detail Format instead of Equal.
        /// </summary>
        private bool isCheckPathStyle = false;
        private bool isCheckPathOrder = false;

        /// <summary>
        /// Either this flag or `showBandMarker` switches `Compare` into layer mode; annotations are
        /// only created when this one is set.
        /// </summary>
        private bool showAnnotMarker = false;
        /// <summary>
        /// When set, every marker rectangle is merged into full-width or full-height bands that are
        /// filled across the output page.
        /// </summary>
        private bool showBandMarker = false;

        /// <summary>
        /// Flags choosing which of text, path stroke and path fill get recolored; `All` enables all
        /// three and `None` skips recoloring entirely.
        /// </summary>
        private CompareColorCode compareColorCode = CompareColorCode.All;
        private PDFColor bandMarkerColor = PDFColor.Lavender;

        /// <summary>
        /// One processor per input document; both receive this comparer and the same capacity, and
        /// `Compare` asks each one for a page by number.
        /// </summary>
        private ContentStreamProcessor leftDocument = null;
        private ContentStreamProcessor rightDocument = null;
        private PDFEditor outputDocument = null;

        /// <summary>
        /// Color spliced before graphics whose state is Equal; setting any of these state colors to
        /// Transparent stops color operators from being written for that state.
        /// </summary>
        private PDFColor IsEqual_Color = PDFColor.Blue;

        private PDFColor IsModify_Color = PDFColor.Yellow;

        private PDFColor IsAdd_Color = PDFColor.Green;

        private PDFColor IsDelete_Color = PDFColor.Red;

        /// <summary>
        /// Template copied for every annotation marker; a `PdfPolygonAnnot` template yields polygon
        /// markers, and any other type yields text markup markers.
        /// </summary>
        private PdfAnnot annotTemplate = null;
        /// <summary>
        /// When set, text markup markers get an explicit normal appearance stream filled with the
        /// annotation color.
        /// </summary>
        private bool buildAnnotAppearance = false;

        private bool isDifference = true;

        /// <summary>
        /// Box of the smaller page; left-side paths whose start point falls outside it are not
        /// looked up on the other side.
        /// </summary>
        private RectangleF commonRect = RectangleF.Empty;

        /// <summary>
        /// Counters set by the latest `Compare` call: total graphics per side, and
        /// `countEqualGraphics` for the number of matched Equal pairs.
        /// </summary>
        private int leftCountGraphics = 0;
        private int rightCountGraphics = 0;
        private int countEqualGraphics = 0;

        /// <summary>
        /// True while `Compare` runs with markers on; it decides whether layers are started, ended
        /// and attached to annotations.
        /// </summary>
        private bool isLayerMode = false;
        #endregion

        #region . Constructor .

        /// <summary>
        /// Delegates with a capacity of zero.
        /// </summary>
        public PdfComparer(PDFEditor inputDoc1, PDFEditor inputDoc2, PDFEditor outputDoc)
            : this(inputDoc1, inputDoc2, outputDoc, 0)
        {
        }

        public PdfComparer(PDFEditor inputDoc1, PDFEditor inputDoc2, PDFEditor outputDoc, int capacity)
        {
            // Default marker template: a red highlight text markup annotation drawn at 0.6 opacity
            // with multiply blending.
            this.annotTemplate = new PdfTextMarkupAnnot(TextMarkup.Highlight, string.Empty, string.Empty, new PdfRectangle(), null, PDFColor.Red, false);
            this.annotTemplate.Opacity = 0.6F;
            this.annotTemplate.BlendModes = BlendModes.Multiply;

            // Both processors get the same capacity; the output document is kept only as a
            // reference and receives pages as comparisons run.
            this.leftDocument = new ContentStreamProcessor(this, inputDoc1, capacity);
            this.rightDocument = new ContentStreamProcessor(this, inputDoc2, capacity);
            this.outputDocument = outputDoc;
        }
        #endregion

        #region . Public Properties .

        public PDFColor IsEqualColorCode
        {
            get { return IsEqual_Color; }
            set { IsEqual_Color = value; }
        }
        public PDFColor IsModifyColorCode
        {
            get { return IsModify_Color; }
            set { IsModify_Color = value; }
        }
        public PDFColor IsAddColorCode
        {
            get { return IsAdd_Color; }
            set { IsAdd_Color = value; }
        }
        public PDFColor IsDeleteColorCode
        {
            get { return IsDelete_Color; }
            set { IsDelete_Color = value; }
        }

        public float ToleranceX
        {
            get { return tolX; }
            set { tolX = value; }
        }
        public float ToleranceY
        {
            get { return tolY; }
            set { tolY = value; }
        }

        public bool CheckTextFormat
        {
            get { return isCheckTextFormat; }
            set { isCheckTextFormat = value; }
        }
        /// <summary>
        /// Stored in `isDifference`.
        /// </summary>
        public bool CaseSensitive
        {
            get { return isDifference; }
            set { isDifference = value; }
        }
        public bool SkipWhiteSpaces
        {
            get { return isSkipWhiteSpaces; }
            set { isSkipWhiteSpaces = value; }
        }

        public bool CheckPathStyle
        {
            get { return isCheckPathStyle; }
            set { isCheckPathStyle = value; }
        }
        public bool CheckPathOrder
        {
            get { return isCheckPathOrder; }
            set { isCheckPathOrder = value; }
        }

        public bool ShowBandMarker
        {
            get { return showBandMarker; }
            set
            {
                showBandMarker = value;
            }
        }
        public bool ShowAnnotMarker
        {
            get { return showAnnotMarker; }
            set
            {
                showAnnotMarker = value;
            }
        }

        public CompareColorCode CompareColorCode
        {
            get { return compareColorCode; }
            set { compareColorCode = value; }
        }
        public PDFColor BandMarkerColor
        {
            get { return bandMarkerColor; }
            set { bandMarkerColor = value; }
        }

        public PdfAnnot AnnotTemplate
        {
            get { return annotTemplate; }
            set { annotTemplate = value; }
        }

        public bool BuildAnnotAppearance
        {
            get { return buildAnnotAppearance; }
            set { buildAnnotAppearance = value; }
        }

        public int LeftPageGraphicsCount
        {
            get { return leftCountGraphics; }
        }
        public int RightPageGraphicsCount
        {
            get { return rightCountGraphics; }
        }
        /// <summary>
        /// Each Equal match marks two graphics, one on each side, but increments the counter once,
        /// so the pair count is doubled; for example, 5 matched pairs report 10.
        /// </summary>
        public int EqualPageGraphicsCount
        {
            get { return countEqualGraphics * 2; }
        }
        #endregion

        #region . Public Events .

        /// <summary>
        /// `OnLoadPage` fires after both pages are processed and before the output page is drawn.
        /// `OnComparePage` fires after matching and counting, before recoloring and markers.
        /// </summary>
        public event EventHandler OnLoadPage;
        public event EventHandler OnComparePage;
        #endregion

        #region . Private Methods .
        /// <summary>
        /// True when rounding to zero decimals leaves the value unchanged; 2.0 gives true and 2.5
        /// gives false.
        /// </summary>
        private static bool isInteger(double givenValue)
        {
            return (Math.Round(givenValue, 0) - givenValue == 0);
        }
        /// <summary>
        /// Scales a coordinate by `mulPoints` and formats it with invariant culture, so the decimal
        /// separator is always a dot; 144 becomes "2" and 100 becomes 1.3888… and prints as "1.39".
        /// </summary>
        private string runPoint(float givenF)
        {
            givenF = givenF / mulPoints;

            if (isInteger(givenF))
            {
                return givenF.ToString("0", System.Globalization.CultureInfo.InvariantCulture);
            }

            return givenF.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Falls back from ArtBox to CropBox to MediaBox, taking the first one that is not
        /// `RectangleF.Empty`.
        /// </summary>
        private static RectangleF getPageRect(ref Page page)
        {
            RectangleF rectPage = page.ArtBox;

            if (rectPage == RectangleF.Empty)
            {
                rectPage = page.CropBox;

                if (rectPage == RectangleF.Empty)
                {
                    rectPage = page.MediaBox;
                }
            }

            return rectPage;
        }

        /// <summary>
        /// Used when one or both pages are missing. It builds a double-size page from whichever
        /// page exists, preferring the left, and draws the existing copy or copies inside dotted
        /// frames with red "NO MATCH" labels. Unlike `Compare`, it always creates the layers,
        /// whatever the marker settings.
        /// </summary>
        private void addNoPageMatch(int leftPageNo, int rightPageNo, Page leftPage, Page rightPage)
        {
            float srcIndX = 0;
            float srcIndY = 0;

            float destIndX = 0;
            float destIndY = 0;

            float outWidth = 0;
            float outHeight = 0;

            PageRotate outRotate = PageRotate.Angle0;

            if (leftPage != null)
            {
                outWidth = leftPage.Width;
                outHeight = leftPage.Height;
                outRotate = leftPage.PageRotate;
            }
            else if (rightPage != null)
            {
                outWidth = rightPage.Width;
                outHeight = rightPage.Height;
                outRotate = rightPage.PageRotate;
            }
            else
            {
                // Fixed fallback size used only when neither page exists.
                outWidth = 595;
                outHeight = 842;
            }

            float outageWidth = outWidth;
            float outageHeight = outHeight;
            // Places the two halves for each rotation. At 0 the right half starts at `outWidth`,
            // and at 180 the left half does. At 90 the left half sits at Y = `outHeight`, and at
            // 270 the right half does. The page doubles along the axis used.
            switch (outRotate)
            {
                case PageRotate.Angle0:
                    srcIndX = 0;
                    srcIndY = 0;
                    destIndX = outWidth;
                    destIndY = 0;
                    outageWidth = outWidth * 2;
                    break;
                case PageRotate.Angle90:
                    srcIndX = 0;
                    srcIndY = outHeight;
                    destIndX = 0;
                    destIndY = 0;
                    outageHeight = outHeight * 2;
                    break;
                case PageRotate.Angle180:
                    srcIndX = outWidth;
                    srcIndY = 0;
                    destIndX = 0;
                    destIndY = 0;
                    outageWidth = outWidth * 2;
                    break;
                case PageRotate.Angle270:
                    srcIndX = 0;
                    srcIndY = 0;
                    destIndX = 0;
                    destIndY = outHeight;
                    outageHeight = outHeight * 2;
                    break;
            }

            // Page sized to hold both halves with the rotation of the source page.
            Page outputPage = new Page(outageWidth, outageHeight);
            outputPage.PageRotate = outRotate;

            PDFGraphics outputGraphics = outputPage.Graphics;

            // Dotted light-gray frame inset by 10 units on each edge, drawn under the left copy.
            outputGraphics.DrawRectangle(srcIndX + 10, srcIndY + 10, outWidth - 20,
            outHeight - 20, 1, LineStyle.Dot, PDFColor.LightGray, PDFColor.Transparent, GraphicsMode.stroke);

            if (leftPage != null)
            {
                // The left page is wrapped as an XObject of the output document and drawn at its
                // own size at the left-half offset.
                PageXObject srcXObj = new PageXObject(leftPage, this.outputDocument, true);
                outputGraphics.DrawXObject(srcXObj,
                srcIndX, srcIndY, outWidth, outHeight,
                0.999f, 0, PDFColor.Transparent);
            }

            outputGraphics.DrawRectangle(destIndX + 10, destIndY + 10, outWidth - 20,
            outHeight - 20, 1, LineStyle.Dot, PDFColor.LightGray, PDFColor.Transparent, GraphicsMode.stroke);

            if (rightPage != null)
            {
                PageXObject destXObj = new PageXObject(rightPage, this.outputDocument, true);
                outputGraphics.DrawXObject(destXObj,
                destIndX, destIndY, outWidth, outHeight,
                0.999f, 0, PDFColor.Transparent);
            }

            // The page is added before the layer and labels are drawn; drawing continues on its
            // graphics afterwards.
            this.outputDocument.AddPage(outputPage);

            // Layer named after both page numbers, for example "Page 3 & 4".
            PDFLayer layerMain = new PDFLayer("Page " + leftPageNo.ToString() + " & " + rightPageNo.ToString());
            this.outputDocument.Layers.Add(layerMain);

            PDFGraphics gfxMain = outputPage.Graphics;
            gfxMain.StartLayer(layerMain);

            string leftSide = "LeftSide - NO MATCH";
            string rightSide = "RightSide - NO MATCH";

            PDFFont fontText = this.outputDocument.GetDefaultFont();
            // Red labels sit 15 units right and 25 units from the origin of each half.
            outputGraphics.DrawString(srcIndX + 15, srcIndY + 25,
            leftSide, PDFColor.Red, fontText, 12);

            outputGraphics.DrawString(destIndX + 15, destIndY + 25,
            rightSide, PDFColor.Red, fontText, 12);

            PDFLayer layerLeftSide = new PDFLayer(leftSide);
            PDFLayer layerRightSide = new PDFLayer(rightSide);

            layerMain.SubLayers.Add(layerLeftSide);
            layerMain.SubLayers.Add(layerRightSide);

            // Each sublayer gets an empty start/end section of its own inside the main layer
            // section.
            gfxMain.StartLayer(layerLeftSide);
            gfxMain.EndLayer();
            gfxMain.StartLayer(layerRightSide);
            gfxMain.EndLayer();

            gfxMain.EndLayer();
        }

        /// <summary>
        /// Entry point for one page pair. Missing pages go to `addNoPageMatch`. Otherwise both
        /// pages are processed, and the output page is built with both copies. If rotations differ
        /// or processing failed, both halves are labelled NO MATCH. Otherwise graphics are matched,
        /// counted, recolored and marked.
        /// </summary>
        public void Compare(int pageNo1, int pageNo2)
        {
            if (this.showAnnotMarker || this.showBandMarker)
            {
                // `UseOC` asks the viewer to open with the optional content (layers) panel shown.
                this.outputDocument.PageMode = PageMode.UseOC;
                isLayerMode = true;
            }
            else
            {
                isLayerMode = false;
            }

            // Reset so the count properties describe only this call; a missing page leaves them at
            // zero.
            leftCountGraphics = 0;
            rightCountGraphics = 0;
            countEqualGraphics = 0;

            Page leftPage = this.leftDocument.GetPageAt(pageNo1);
            Page rightPage = this.rightDocument.GetPageAt(pageNo2);

            if (leftPage == null || rightPage == null)
            {
                addNoPageMatch(pageNo1, pageNo2, leftPage, rightPage);
                return;
            }

            int pageRotation = 0;
            int leftPageRotation = 0;
            // A page with no Rotate entry counts as 0.
            if (!leftPage.TryGetInt(PdfKey.Rotate, out leftPageRotation))
            {
                leftPageRotation = 0;
            }

            int rightPageRotation = 0;
            if (!rightPage.TryGetInt(PdfKey.Rotate, out rightPageRotation))
            {
                rightPageRotation = 0;
            }

            // Differing rotations produce an unrotated output page, and the pair is later labelled
            // NO MATCH with both angles.
            if (leftPageRotation != rightPageRotation)
            {
                pageRotation = 0;
            }
            else
            {
                pageRotation = leftPageRotation;
            }

            RectangleF rectLeft = getPageRect(ref leftPage);
            RectangleF rectRight = getPageRect(ref rightPage);

            // Compares areas; on a tie the right page counts as smaller. For example, 612x792
            // (484704) against 595x842 (500990) makes the left page smaller.
            bool isLeftSmallPage = (rectLeft.Width * rectLeft.Height) < (rectRight.Width * rectRight.Height);

            this.commonRect = (isLeftSmallPage) ? rectLeft : rectRight;

            // Each side is told whether it is the smaller page. The right page is processed only
            // if the left one gave a result, so a left failure leaves both states null and leads
            // to NO MATCH.
            PageState leftPageInfos = this.leftDocument.ProcessPage(ref leftPage, isLeftSmallPage);
            PageState rightPageInfos = null;

            if (leftPageInfos != null)
            {
                rightPageInfos = this.rightDocument.ProcessPage(ref rightPage, !isLeftSmallPage);
            }

            if (OnLoadPage != null)
            {
                OnLoadPage(this, EventArgs.Empty);
            }

            float srcIndX = 0;
            float srcIndY = 0;

            float destIndX = 0;
            float destIndY = 0;

            float outWidth = 0;
            float outHeight = 0;

            PageRotate outRotate = PageRotate.Angle0;

            // Positions the two copies for a shared rotation. For example, at 0 with a left width
            // of 612 and a right width of 595, the right copy starts at X 612, the page is 1207
            // wide, and the height is the taller of the two.
            switch (pageRotation)
            {
                case 0:
                    srcIndX = 0;
                    srcIndY = 0;
                    destIndX = leftPage.Width;
                    destIndY = 0;
                    outWidth = leftPage.Width + rightPage.Width;
                    outHeight = (leftPage.Height >= rightPage.Height) ? leftPage.Height : rightPage.Height;
                    outRotate = PageRotate.Angle0;
                    break;
                case 90:
                    srcIndX = 0;
                    srcIndY = rightPage.Height;
                    destIndX = 0;
                    destIndY = 0;
                    outWidth = (rightPage.Width >= leftPage.Width) ? rightPage.Width : leftPage.Width;
                    outHeight = rightPage.Height + leftPage.Height;
                    outRotate = PageRotate.Angle90;
                    break;
                case 180:
                    srcIndX = rightPage.Width;
                    srcIndY = 0;
                    destIndX = 0;
                    destIndY = 0;
                    outWidth = rightPage.Width + leftPage.Width;
                    outHeight = (rightPage.Height >= leftPage.Height) ? rightPage.Height : leftPage.Height;
                    outRotate = PageRotate.Angle180;
                    break;
                case 270:
                    srcIndX = 0;
                    srcIndY = 0;
                    destIndX = 0;
                    destIndY = leftPage.Height;
                    outWidth = (leftPage.Width >= rightPage.Width) ? leftPage.Width : rightPage.Width;
                    outHeight = leftPage.Height + rightPage.Height;
                    outRotate = PageRotate.Angle270;
                    break;
            }

            // These same XObjects are later passed to `filterPageGraphicsInfo`, which replaces
            // their content streams with recolored ones.
            PageXObject srcXObj = new PageXObject(leftPage, this.outputDocument, true);
            PageXObject destXObj = new PageXObject(rightPage, this.outputDocument, true);

            Page outputPage = new Page(outWidth, outHeight);
            outputPage.PageRotate = outRotate;

            PDFGraphics outputGraphics = outputPage.Graphics;

            // Dotted light-gray frame inset by 10 units, drawn before the left page copy so the
            // copy covers it.
            outputGraphics.DrawRectangle(srcIndX + 10, srcIndY + 10, leftPage.Width - 20,
            leftPage.Height - 20, 1, LineStyle.Dot, PDFColor.LightGray, PDFColor.Transparent, GraphicsMode.stroke);

            outputGraphics.DrawXObject(srcXObj,
            srcIndX, srcIndY, leftPage.Width, leftPage.Height,
            0.999f, 0, PDFColor.Transparent);

            outputGraphics.DrawRectangle(destIndX + 10, destIndY + 10, rightPage.Width - 20,
            rightPage.Height - 20, 1, LineStyle.Dot, PDFColor.LightGray, PDFColor.Transparent, GraphicsMode.stroke);

            outputGraphics.DrawXObject(destXObj,
            destIndX, destIndY, rightPage.Width, rightPage.Height,
            0.999f, 0, PDFColor.Transparent);

            // Page added to the output before layers, annotations and bands are put on it.
            this.outputDocument.AddPage(outputPage);

            PDFGraphics gfxMain = outputPage.Graphics;

            // `layerMain` stays null outside layer mode; every later use of it is guarded by
            // `isLayerMode`.
            PDFLayer layerMain = null;
            if (isLayerMode)
            {
                layerMain = new PDFLayer("Page " + pageNo1.ToString() + " & " + pageNo2.ToString());
                this.outputDocument.Layers.Add(layerMain);

                gfxMain.StartLayer(layerMain);
            }

            bool isNoMatch = false;

            string leftSide = string.Empty;
            string rightSide = string.Empty;

            // Three outcomes: processing failed on a side, the rotations differ, or the pages are
            // compared. Only the first two write NO MATCH labels.
            if (leftPageInfos == null || rightPageInfos == null)
            {
                isNoMatch = true;
                leftSide = "LeftSide - NO MATCH";
                rightSide = "RightSide - NO MATCH";
            }
            else if (leftPageRotation != rightPageRotation)
            {
                isNoMatch = true;
                leftSide = "LeftSide - NO MATCH, Rotated By " + leftPageRotation.ToString();
                rightSide = "RightSide - NO MATCH, Rotated By " + rightPageRotation.ToString();
            }
            else if (leftPageRotation == rightPageRotation)
            {
                // Sublayers for each side exist only in layer mode; the markers for each side are
                // nested under them.
                PDFLayer layerLeftSide = null;
                PDFLayer layerRightSide = null;
                if (isLayerMode)
                {
                    layerLeftSide = new PDFLayer("LeftSide");
                    layerRightSide = new PDFLayer("RightSide");

                    layerMain.SubLayers.Add(layerLeftSide);
                    layerMain.SubLayers.Add(layerRightSide);
                }

                // The larger page is always the source whose graphics drive the matching loop. The
                // flag passed in makes unmatched source graphics Deleted when the left side is the
                // source and Added when the right side is the source.
                if (!isLeftSmallPage)
                {
                    comparePageGraphicsInfo(ref leftPageInfos, ref rightPageInfos, true);
                }
                else
                {
                    comparePageGraphicsInfo(ref rightPageInfos, ref leftPageInfos, false);
                }

                // Only the first side with an enabled content table, checked left then right, is
                // reset, after matching and before counting and marking.
                if (leftPageInfos.IsEnabled)
                {
                    leftPageInfos.ContentTable.Reset();
                }
                else if (rightPageInfos.IsEnabled)
                {
                    rightPageInfos.ContentTable.Reset();
                }

                // Counts are the full graphics list of each side, whatever their states.
                setCountResults(ref leftPageInfos, true);
                setCountResults(ref rightPageInfos, false);

                if (OnComparePage != null)
                {
                    OnComparePage(this, EventArgs.Empty);
                }

                // Collects band rectangles from both sides' markers; `addRectangleArea` merges
                // them as they are added.
                List<RectangleF> areaList = new List<RectangleF>();

                if (this.compareColorCode != CompareColorCode.None)
                {
                    // Recolors the left copy with `isRightSide` false and the right copy with it
                    // true, so unmatched graphics come out as Deleted on the left and Added on the
                    // right.
                    filterPageGraphicsInfo(ref srcXObj, ref leftPageInfos, false);
                    filterPageGraphicsInfo(ref destXObj, ref rightPageInfos, true);
                }

                if (this.showAnnotMarker)
                {
                    // The left markers use the left-half offset and the right markers the
                    // right-half offset, so annotation coordinates land on the matching copy.
                    addMarkerAnnot(ref outputPage, ref leftPageInfos,
                    ref layerMain, ref layerLeftSide,
                    srcIndX, srcIndY, false, pageRotation, ref areaList);

                    addMarkerAnnot(ref outputPage, ref rightPageInfos,
                    ref layerMain, ref layerRightSide,
                    destIndX, destIndY, true, pageRotation, ref areaList);
                }

                if (this.showBandMarker)
                {
                    // Bands are filled only if at least one marker registered an area.
                    if (areaList.Count>0)
                    {
                    RectangleF rect = RectangleF.Empty;

                    // Multiply blending inside a saved state lets the band color tint the content
                    // under it, without the blend mode carrying over to later drawing.
                    gfxMain.SaveState();
                    ExtGState gs = new ExtGState();
                    gs.BlendMode = BlendModes.Multiply;
                    gfxMain.Elements.Add(gs);

                    int count = areaList.Count;

                    // Bands span the whole page: horizontal strips at 0 and 180 degrees, vertical
                    // strips at 90 and 270.
                    switch (leftPageRotation)
                    {
                        case 0:
                        case 180:
                            for (int unit = 0; unit < count; unit++)
                            {
                                rect = areaList[unit];
                                gfxMain.DrawRectangle(0, rect.Y, outputPage.Width, rect.Height, PDFColor.Transparent, this.bandMarkerColor, GraphicsMode.fill);
                            }
                            break;
                        case 90:
                        case 270:
                            for (int unit = 0; unit < count; unit++)
                            {
                                rect = areaList[unit];
                                gfxMain.DrawRectangle(rect.X, 0, rect.Width, outputPage.Height, PDFColor.Transparent, this.bandMarkerColor, GraphicsMode.fill);
                            }
                            break;
                    }
                    gfxMain.RestoreState();
                    }
                }
            }

            // Labels are written at the same insets as in `addNoPageMatch`, and in layer mode
            // empty sublayers named after the labels are added.
            if (isNoMatch)
            {
                PDFFont fontText = this.outputDocument.GetDefaultFont();
                outputGraphics.DrawString(srcIndX + 15, srcIndY + 25,
                leftSide, PDFColor.Red, fontText, 12);

                outputGraphics.DrawString(destIndX + 15, destIndY + 25,
                rightSide, PDFColor.Red, fontText, 12);

                if (isLayerMode)
                {
                    PDFLayer layerLeftSide = new PDFLayer(leftSide);
                    PDFLayer layerRightSide = new PDFLayer(rightSide);

                    layerMain.SubLayers.Add(layerLeftSide);
                    layerMain.SubLayers.Add(layerRightSide);

                    gfxMain.StartLayer(layerLeftSide);
                    gfxMain.EndLayer();
                    gfxMain.StartLayer(layerRightSide);
                    gfxMain.EndLayer();
                }
            }

            // Closes the main layer opened before the comparison branch.
            if (isLayerMode)
            {
                gfxMain.EndLayer();
            }
        }

        /// <summary>
        /// Stores the total number of graphics on one side, whatever their states, in the matching
        /// counter.
        /// </summary>
        private void setCountResults(ref PageState givenInfo, bool isLeftSide)
        {
            if (isLeftSide)
            {
                leftCountGraphics = givenInfo.GraphicsInfos.Count;
            }
            else
            {
                rightCountGraphics = givenInfo.GraphicsInfos.Count;
            }
        }

        /// <summary>
        /// Adds markers for one side. With an enabled content table it first walks every table
        /// entry that is not Equal, then the pending list; otherwise it walks the full graphics
        /// list. Text, table-free paths, images, inline images and XObjects each yield a label and
        /// geometry, and a marker is made only when there are vertices and a box with positive
        /// width and height.
        /// </summary>
        private void addMarkerAnnot(ref Page outPage, ref PageState pageInfos, ref PDFLayer layerMain, ref PDFLayer layerSide, float indX, float indY, bool isRightSide, int wkPageRotation, ref List<RectangleF> areaList)
        {
            PDFGraphics outGraphics = outPage.Graphics;
            if (isLayerMode)
            {
                outGraphics.StartLayer(layerSide);
            }

            bool isAddMarker = false;

            string outMarkerText = string.Empty;
            string outMarkerData = string.Empty;
            PdfRectangle outMarkerRect = new PdfRectangle();
            float[] outMarkerVertices = null;

            int pageInfoCount = 0;
            List<PageGraphicsInfo> graphicsList = null;
            bool isTableMode = pageInfos.IsEnabled;
            if (isTableMode)
            {
                Dictionary<float, LayerTable> _color1 = null;
                Dictionary<float, ItemList> _color2 = null;

                List<PageContentBuilder> _eqPathGraphicsArr = null;

                // Walks the nested tables: sections keyed by operator hash, layers by start X and
                // rows by start Y, as `matchPathGraphics` looks them up.
                Dictionary<int, SectionTable> _lineWidthArr = pageInfos.ContentTable.Sections;
                foreach (int _lineWidthKey in _lineWidthArr.Keys)
                {
                    _color1 = _lineWidthArr[_lineWidthKey].Layers;
                    foreach (float _color1Key in _color1.Keys)
                    {
                        _color2 = _color1[_color1Key].Rows;
                        foreach (float _color2Key in _color2.Keys)
                        {
                            _eqPathGraphicsArr = _color2[_color2Key].Entries;
                            pageInfoCount = _eqPathGraphicsArr.Count;

                            for (int unit = 0; unit < pageInfoCount; unit++)
                            {
                                PageContentBuilder pathInfo = _eqPathGraphicsArr[unit];
                                if (pathInfo.State != CompareState.Equal)
                                {
                                    StringBuilder pathMarkerData = new StringBuilder();
                                    StringBuilder pathMarkerText = new StringBuilder();

                                    getMarkerForPath(ref pathInfo, ref outMarkerRect, ref outMarkerVertices, ref pathMarkerData, ref pathMarkerText, indX, indY);

                                    // The marker title gets the state plus the segment kinds in
                                    // brackets, such as "Path-Added: (Line/Curve)"; the content
                                    // gets the state plus the list of segment end points.
                                    outMarkerText = "Path-" + getStateName(pathInfo.State, pathInfo.Detail, isRightSide) + ":";
                                    outMarkerData = outMarkerText + pathMarkerText.ToString();
                                    outMarkerText = outMarkerText + " (" + pathMarkerData.ToString() + ")";

                                    if (outMarkerVertices != null && outMarkerVertices.Length > 0)
                                    {
                                        if (outMarkerRect != null && outMarkerRect.Width > 0 && outMarkerRect.Height > 0)
                                        {
                                            addMarkerAnnot(ref outPage, ref layerMain, ref layerSide, wkPageRotation, ref areaList, ref outMarkerText, ref outMarkerData, ref outMarkerRect, ref outMarkerVertices);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Table mode then handles the pending non-path graphics; paths were already
                // covered by the table walk.
                graphicsList = pageInfos.PendingGraphics;
            }
            else
            {
                graphicsList = pageInfos.GraphicsInfos;
            }

            pageInfoCount = graphicsList.Count;

            for (int unit = 0; unit < pageInfoCount; unit++)
            {
                PageGraphicsInfo pageInfo = graphicsList[unit];
                // Null entries and Equal graphics get no marker.
                if (pageInfo == null) continue;
                if (pageInfo.State == CompareState.Equal) continue;

                isAddMarker = false;

                // Cleared per item so a box from the previous item cannot be reused for this one.
                outMarkerVertices = null;
                outMarkerRect = null;

                if (pageInfo.Kind == GraphicsKind.Text2)
                {
                    PageTextInfo textInfo = (PageTextInfo)pageInfo;

                    // Whitespace-only text is skipped here just as during matching, when
                    // whitespace skipping is on.
                    if (this.isSkipWhiteSpaces && isAllEmpty(ref textInfo.Content))
                    {
                        continue;
                    }

                    isAddMarker = true;

                    outMarkerText = "Text-" + getStateName(pageInfo.State, pageInfo.Detail, isRightSide) + ":";
                    outMarkerData = textInfo.Content;

                    getMarkerForText(textInfo.Vertices, ref outMarkerRect, ref outMarkerVertices, indX, indY);
                }
                else if (!isTableMode && pageInfo.Kind == GraphicsKind.Path)
                {
                    PageContentBuilder pathInfo = (PageContentBuilder)pageInfo;
                    // Paths with `IsStateChanged` set get no marker.
                    if (pathInfo.IsStateChanged) continue;

                    isAddMarker = true;

                    StringBuilder pathMarkerData = new StringBuilder();
                    StringBuilder pathMarkerText = new StringBuilder();

                    getMarkerForPath(ref pathInfo, ref outMarkerRect, ref outMarkerVertices, ref pathMarkerData, ref pathMarkerText, indX, indY);

                    outMarkerText = "Path-" + getStateName(pageInfo.State, pageInfo.Detail, isRightSide) + ":";
                    outMarkerData = outMarkerText + pathMarkerText.ToString();
                    outMarkerText = outMarkerText + " (" + pathMarkerData.ToString() + ")";
                }
                else if (pageInfo.Kind == GraphicsKind.Unknown)
                {
                    // Graphics of kind `Unknown` are read as `PageImageInfo` and labelled "Image".
                    PageImageInfo imageInfo = (PageImageInfo)pageInfo;

                    isAddMarker = true;

                    getMarkerForText(imageInfo.Vertices, ref outMarkerRect, ref outMarkerVertices, indX, indY);

                    outMarkerText = "Image-" + getStateName(pageInfo.State, pageInfo.Detail, isRightSide) + ":";
                    outMarkerData = outMarkerText;
                }
                else if (pageInfo.Kind == GraphicsKind.InlineImage)
                {
                    PageInlineImageInfo inlineImageInfo = (PageInlineImageInfo)pageInfo;

                    isAddMarker = true;

                    getMarkerForText(inlineImageInfo.Vertices, ref outMarkerRect, ref outMarkerVertices, indX, indY);

                    outMarkerText = "InlineImage-" + getStateName(pageInfo.State, pageInfo.Detail, isRightSide) + ":";
                    outMarkerData = outMarkerText;
                }
                else if (pageInfo.Kind == GraphicsKind.XObject)
                {
                    PageXObjectInfo xobjInfo = (PageXObjectInfo)pageInfo;

                    isAddMarker = true;

                    getMarkerForText(xobjInfo.Vertices, ref outMarkerRect, ref outMarkerVertices, indX, indY);

                    outMarkerText = "XObject-" + getStateName(pageInfo.State, pageInfo.Detail, isRightSide) + ":";
                    outMarkerData = outMarkerText;
                }
                else
                {
                    // Any other kind produces no marker.
                    continue;
                }

                if (isAddMarker)
                {
                    if (outMarkerVertices != null && outMarkerVertices.Length > 0)
                    {
                        if (outMarkerRect != null && outMarkerRect.Width > 0 && outMarkerRect.Height > 0)
                        {
                            addMarkerAnnot(ref outPage, ref layerMain, ref layerSide, wkPageRotation, ref areaList, ref outMarkerText, ref outMarkerData, ref outMarkerRect, ref outMarkerVertices);
                        }
                    }
                }
            }

            if (isLayerMode)
            {
                outGraphics.EndLayer();
            }
        }

        /// <summary>
        /// Creates one marker. In band mode the box is always recorded for bands, even when
        /// annotations are off; the method returns early if annotations are off. In layer mode the
        /// annotation gets its own sublayer named after its title, under the side layer.
        /// </summary>
        private void addMarkerAnnot(ref Page outputPage, ref PDFLayer layerMain, ref PDFLayer layerSide, int wkPageRotation, ref List<RectangleF> areaList, ref string outMarkerText, ref string outMarkerData, ref PdfRectangle outMarkerRect, ref float[] outMarkerVertices)
        {
            if (this.showBandMarker)
            {
                addRectangleArea(ref areaList, outMarkerRect.ToRectangleF(), outputPage.Width, outputPage.Height, wkPageRotation);
            }

            if (!this.showAnnotMarker) return;

            PDFGraphics outGraphics = outputPage.Graphics;

            PDFLayer layerMark = null;
            if (isLayerMode)
            {
                layerMark = new PDFLayer(outMarkerText);
                layerSide.SubLayers.Add(layerMark);

                outGraphics.StartLayer(layerMark);
            }

            PdfAnnot tmpAnnot = null;

            // Polygon templates take the raw vertex list and the box; any other template becomes
            // text markup whose `Bound` is the box.
            if (this.annotTemplate is PdfPolygonAnnot)
            {
                tmpAnnot = new PdfPolygonAnnot();
                // The copy is made from the template into a fresh annotation, so settings such as
                // color, opacity and blend mode carry over to every marker.
                tmpAnnot = this.annotTemplate.CopyTo(tmpAnnot);

                ((PdfPolygonAnnot)tmpAnnot).Vertices = outMarkerVertices;
                tmpAnnot.BoundRect = outMarkerRect;
            }
            else
            {
                tmpAnnot = new PdfTextMarkupAnnot();
                tmpAnnot = this.annotTemplate.CopyTo(tmpAnnot);

                ((PdfTextMarkupAnnot)tmpAnnot).Bound = outMarkerRect;

                if (this.buildAnnotAppearance)
                {
                    PdfAppearance tmpAppr = new PdfAppearance(outMarkerRect.Width, outMarkerRect.Height);

                    // An extended graphics state is added only when the blend mode is not Normal
                    // or the opacity is not 1. Otherwise the appearance draws with default
                    // blending and full opacity.
                    if ((tmpAnnot.BlendModes != BlendModes.Normal) || (tmpAnnot.Opacity != 1))
                    {
                        ExtGState gs = new ExtGState();
                        gs.BlendMode = tmpAnnot.BlendModes;
                        gs.NoneStrokeOpacity = tmpAnnot.Opacity;
                        gs.StrokeOpacity = tmpAnnot.Opacity;
                        tmpAppr.Graphics.Elements.Add(gs);
                    }

                    // Eight floats mean four corner points, as `getMarkerForText` produces for a
                    // four-vertex quad. Each point is moved into the appearance's own coordinates:
                    // X by minus `LowerLeftX`, Y by `Height` minus `LowerLeftY`. For a box with
                    // lower left (100, 200) and height 20, that is X − 100 and Y − 180.
                    if (outMarkerVertices != null && outMarkerVertices.Length == 8)
                    {
                        float leftX = outMarkerRect.LowerLeftX;
                        float topY = outMarkerRect.Height - outMarkerRect.LowerLeftY;

                        PointF[] tmpVertices = new PointF[] { 
                        new PointF(outMarkerVertices[0]-leftX,outMarkerVertices[1]+topY), 
                        new PointF(outMarkerVertices[2]-leftX,outMarkerVertices[3]+topY), 
                        new PointF(outMarkerVertices[4]-leftX,outMarkerVertices[5]+topY), 
                        new PointF(outMarkerVertices[6]-leftX,outMarkerVertices[7]+topY)};

                        tmpAppr.Graphics.DrawPolygon(tmpVertices, PDFColor.Transparent, tmpAnnot.Color, GraphicsMode.fill);
                    }
                    else
                    {
                        // Any other vertex count, including the one-element array from
                        // `getMarkerForPath`, fills the whole appearance box.
                        tmpAppr.Graphics.DrawRectangle(0, 0, outMarkerRect.Width, outMarkerRect.Height, PDFColor.Transparent, tmpAnnot.Color, GraphicsMode.fill);
                    }

                    tmpAnnot.SetAppearance(AppearanceType.Normal, tmpAppr);
                }
            }

            // Short label as the annotation title; coordinates or text content as its body.
            tmpAnnot.TitleText = outMarkerText;
            tmpAnnot.ContentText = outMarkerData;

            if (isLayerMode)
            {
                // In layer mode the annotation is tied to the main, side and marker layers, so
                // hiding any of them hides it.
                tmpAnnot.Layers = new List<PDFLayer>();
                tmpAnnot.Layers.Add(layerMain);
                tmpAnnot.Layers.Add(layerSide);
                tmpAnnot.Layers.Add(layerMark);
            }

            outGraphics.Elements.Add(tmpAnnot);

            if (isLayerMode)
            {
                outGraphics.EndLayer();
            }
        }

        /// <summary>
        /// True only when every character is PDF whitespace. Null gives false, and an empty string
        /// gives true because the loop never runs.
        /// </summary>
        private static bool isAllEmpty(ref string givenStr)
        {
            if (givenStr == null) return false;

            int strLen = givenStr.Length;
            for (int i = 0; i < strLen; i++)
            {
                if (!Helper.IsPdfWhitespace(givenStr[i])) return false;
            }

            return true;
        }
        /// <summary>
        /// Intersects the box with the given polygons using Clipper, with non-zero fill on both. It
        /// returns true when the intersection is non-empty, and also when no polygons are given.
        /// </summary>
        private static bool arePointsInsideBox(PdfRectangle bounds, ref List<List<IntPoint>> args)
        {
            if (args == null || args.Count == 0)
            {
                return true;
            }

            List<List<IntPoint>> _square = new List<List<IntPoint>>();
            List<List<IntPoint>> _intersection = new List<List<IntPoint>>();

            _square.Add(new List<IntPoint>() { 
            new IntPoint(bounds.Left, bounds.Top), 
            new IntPoint(bounds.Right, bounds.Top), 
            new IntPoint(bounds.Right, bounds.Bottom), 
            new IntPoint(bounds.Left, bounds.Bottom) 
            });

            Clipper _clipObj = new Clipper(0);

            _clipObj.AddPaths(_square, PolyType.ptSubject, true);
            _clipObj.AddPaths(args, PolyType.ptClip, true);

            bool res = _clipObj.Execute(ClipType.ctIntersection, _intersection, PolyFillType.pftNonZero, PolyFillType.pftNonZero);

            if (res && _intersection != null && _intersection.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Widens the box into a full-width band (0, 180 or any other angle) or a full-height band
        /// (90 and 270). It merges the band with every existing band it touches along that axis,
        /// removes the absorbed bands, and adds the result unless an existing band already contains
        /// it. Zero-height boxes are ignored.
        /// </summary>
        private static void addRectangleArea(ref List<RectangleF> areaList, RectangleF givenRect, float pageWidth, float pageHeight, int pageRotation)
        {
            if (givenRect.Height == 0) return;

            bool isVertical = true;
            switch (pageRotation)
            {
                case 0:
                case 180:
                    givenRect.X = 0;
                    givenRect.Width = pageWidth;
                    break;
                case 90:
                case 270:
                    isVertical = false;
                    givenRect.Y = 0;
                    givenRect.Height = pageHeight;
                    break;
                default:
                    givenRect.X = 0;
                    givenRect.Width = pageWidth;
                    break;
            }

            RectangleF listRect;
            int listCount = areaList.Count;
            bool hasParent = false;

            List<int> removeList = new List<int>();

            if (isVertical)
            {
                for (int unit = 0; unit < listCount; unit++)
                {
                    listRect = areaList[unit];

                    // Case where the new band starts at or before the listed one: if it reaches
                    // the listed band, the listed band is absorbed. For example, a new band 5–15
                    // against a listed 10–30 grows to 5–30 and the listed band is removed.
                    if (givenRect.Y <= listRect.Y)
                    {
                        // Bands that end before the listed one starts stay separate; touching
                        // bands still merge.
                        if (givenRect.Y + givenRect.Height < listRect.Y) continue;

                        if (givenRect.Y + givenRect.Height <= listRect.Y + listRect.Height)
                        {
                            givenRect.Height += (float)Math.Abs((listRect.Y + listRect.Height) - (givenRect.Y + givenRect.Height));

                            removeList.Add(unit);
                        }
                        else
                        {
                            removeList.Add(unit);
                        }

                    }
                    else if (givenRect.Y <= listRect.Y + listRect.Height)
                    {
                        if (givenRect.Y + givenRect.Height > listRect.Y + listRect.Height)
                        {
                            listRect.Height += (float)Math.Abs((givenRect.Y + givenRect.Height) - (listRect.Y + listRect.Height));

                            givenRect = listRect;
                            removeList.Add(unit);
                        }
                        else
                        {
                            // Contained in an existing band, so nothing new is added; absorbed
                            // bands, if any, are still removed below.
                            hasParent = true;
                        }
                    }
                }
            }
            else
            {
                for (int unit = 0; unit < listCount; unit++)
                {
                    listRect = areaList[unit];

                    // Same merge rules along X for vertical bands.
                    if (givenRect.X <= listRect.X)
                    {
                        if (givenRect.X + givenRect.Width < listRect.X) continue;

                        if (givenRect.X + givenRect.Width <= listRect.X + listRect.Width)
                        {
                            givenRect.Width += (float)Math.Abs((listRect.X + listRect.Width) - (givenRect.X + givenRect.Width));

                            removeList.Add(unit);
                        }
                        else
                        {
                            removeList.Add(unit);
                        }
                    }
                    else if (givenRect.X <= listRect.X + listRect.Width)
                    {
                        if (givenRect.X + givenRect.Width > listRect.X + listRect.Width)
                        {
                            listRect.Width += (float)Math.Abs((givenRect.X + givenRect.Width) - (listRect.X + listRect.Width));

                            givenRect = listRect;
                            removeList.Add(unit);
                        }
                        else
                        {
                            hasParent = true;
                        }
                    }
                }
            }

            int removeCount = removeList.Count;
            int removeIdx = 0;
            // Indices were collected in ascending order, so each earlier removal shifts later ones
            // down by one; the list [1, 3] removes positions 1 and then 2.
            for (int unit = 0; unit < removeCount; unit++)
            {
                areaList.RemoveAt(removeList[unit] - removeIdx);
                removeIdx++;
            }

            if (!hasParent)
            {
                areaList.Add(givenRect);
            }
        }

        /// <summary>
        /// A None state reads as "Added" on the right side and "Deleted" on the left; any detail is
        /// appended after a slash, as in "Modified/Format".
        /// </summary>
        private static string getStateName(CompareState state, CompareDetail state2, bool isRightSide)
        {
            string rs = string.Empty;

            if (state == CompareState.None)
            {
                rs += (isRightSide) ? "Added" : "Deleted";
            }
            else
            {
                rs += state.ToString();
            }

            if (state2 != CompareDetail.None)
            {
                rs = rs + "/" + state2.ToString();
            }

            return rs;
        }

        /// <summary>
        /// Shifts each vertex by the side offset, tracks the bounding box with `pinpoint`, and
        /// flattens the points into x, y pairs. The outputs are left untouched when there are no
        /// vertices.
        /// </summary>
        private void getMarkerForText(PointF[] infoVertices, ref PdfRectangle outMarkerRect, ref float[] outMarkerVertices, float indX, float indY)
        {
            if (infoVertices == null || infoVertices.Length == 0) return;

            bool pinpointFirst = false;

            PointF outMarkerLeftTop = PointF.Empty;
            PointF outMarkerRightBottom = PointF.Empty;

            List<float> tmpVertices = new List<float>();

            int vCount = infoVertices.Length;
            for (int unit = 0; unit < vCount; unit++)
            {
                PointF v = infoVertices[unit];

                float vertX = v.X + indX;
                float vertY = v.Y + indY;

                pinpoint(ref outMarkerLeftTop, ref outMarkerRightBottom, vertX, vertY, ref pinpointFirst);

                tmpVertices.Add(vertX);
                tmpVertices.Add(vertY);
            }

            if (tmpVertices.Count > 0)
            {
                // Passes minimum X, maximum Y, maximum X and minimum Y, in that order.
                outMarkerRect = new PdfRectangle(outMarkerLeftTop.X, outMarkerRightBottom.Y, outMarkerRightBottom.X, outMarkerLeftTop.Y);
                outMarkerVertices = tmpVertices.ToArray();
            }
        }

        /// <summary>
        /// Rebuilds the path from its operations in a `GraphicsPath`, up to the first end marker
        /// and skipping moves, with every point shifted by the side offset. It records each segment
        /// kind once in `outMarkerData` and every segment end point in `outMarkerText`; the box
        /// comes from the path bounds.
        /// </summary>
        private void getMarkerForPath(ref PageContentBuilder pathInfo, ref PdfRectangle outMarkerRect, ref float[] outMarkerVertices, ref StringBuilder outMarkerData, ref StringBuilder outMarkerText, float indX, float indY)
        {
            List<GraphicsOperation> _pathPoints = pathInfo.Operations;
            int _pathCount = _pathPoints.Count;

            GraphicsOperation pathPoint = null;

            List<string> _pathsList = new List<string>();

            GraphicsPath _gPath = new GraphicsPath();

            for (int unit = 0; unit < _pathCount; unit++)
            {
                pathPoint = _pathPoints[unit];

                if (pathPoint.IsEndMarker())
                {
                    break;
                }
                else if (!pathPoint.IsMoveTo())
                {
                    // Two-point operations are read as line segments; a line adds geometry only
                    // when there is a previous point to start from.
                    if (pathPoint.HasTwoPoints())
                    {
                        LineToOperation lineTo = (LineToOperation)pathPoint;

                        if (!_pathsList.Contains("Line"))
                        {
                            outMarkerData.Append((outMarkerData.Length > 0) ? "/Line" : "Line");
                            _pathsList.Add("Line");
                        }

                        // Coordinates are formatted through `runPoint`, such as " Line-(2x1.39),".
                        outMarkerText.Append(string.Format(" Line-({0}x{1}),",
                        runPoint(lineTo.X), runPoint(lineTo.Y)));

                        if (lineTo.Previous != null)
                        {
                            _gPath.AddLine(lineTo.Previous.PointX() + indX, lineTo.Previous.PointY() + indY, lineTo.X + indX, lineTo.Y + indY);
                        }
                    }
                    else if (pathPoint.IsRectangle())
                    {
                        RectangleOperation appendRect = (RectangleOperation)pathPoint;

                        if (!_pathsList.Contains("Rectangle"))
                        {
                            outMarkerData.Append((outMarkerData.Length > 0) ? "/Rectangle" : "Rectangle");
                            _pathsList.Add("Rectangle");
                        }

                        outMarkerText.Append(string.Format(" Rectangle-({0}x{1}x{2}x{3}),",
                        runPoint(appendRect.X), runPoint(appendRect.Y), runPoint(appendRect.Width), runPoint(appendRect.Height)));

                        float _x = appendRect.X + indX;
                        // The rectangle is added with its Y moved down by its height before it
                        // goes into the `GraphicsPath`.
                        float _y = (appendRect.Y - appendRect.Height) + indY;

                        _gPath.AddRectangle(new RectangleF(_x, _y, appendRect.Width, appendRect.Height));
                    }
                    else if (pathPoint.Shape() == SegmentShape.Curve)
                    {
                        // Full cubic segment: previous point, two control points and the end
                        // point.
                        CurveToOperation bezier4To = (CurveToOperation)pathPoint;

                        outMarkerText.Append(string.Format(" Curve-({0}x{1}),",
                        runPoint(bezier4To.X3), runPoint(bezier4To.Y3)));

                        if (bezier4To.Previous != null)
                        {
                            _gPath.AddBezier(bezier4To.Previous.PointX() + indX, bezier4To.Previous.PointY() + indY, bezier4To.X1 + indX, bezier4To.Y1 + indY, bezier4To.X2 + indX, bezier4To.Y2 + indY, bezier4To.X3 + indX, bezier4To.Y3 + indY);
                        }
                    }
                    else if (pathPoint.Shape() == SegmentShape.CurveV)
                    {
                        CurveVOperation bezier3To = (CurveVOperation)pathPoint;

                        outMarkerText.Append(string.Format(" Curve-({0}x{1}),",
                        runPoint(bezier3To.X2), runPoint(bezier3To.Y2)));

                        if (bezier3To.Previous != null)
                        {
                            float _x0 = bezier3To.Previous.PointX() + indX;
                            float _y0 = bezier3To.Previous.PointY() + indY;

                            // The first control point repeats the current point, as with the PDF v
                            // operator.
                            _gPath.AddBezier(_x0, _y0, _x0, _y0, bezier3To.X1 + indX, bezier3To.Y1 + indY, bezier3To.X2 + indX, bezier3To.Y2 + indY);
                        }
                    }
                    else if (pathPoint.Shape() == SegmentShape.CurveY)
                    {
                        CurveYOperation bezier2To = (CurveYOperation)pathPoint;

                        outMarkerText.Append(string.Format(" Curve-({0}x{1}),",
                        runPoint(bezier2To.X2), runPoint(bezier2To.Y2)));

                        if (bezier2To.Previous != null)
                        {
                            // The second control point repeats the end point, as with the PDF y
                            // operator.
                            _gPath.AddBezier(bezier2To.Previous.PointX() + indX, bezier2To.Previous.PointY() + indY, bezier2To.X1 + indX, bezier2To.Y1 + indY, bezier2To.X2 + indX, bezier2To.Y2 + indY, bezier2To.X2 + indX, bezier2To.Y2 + indY);
                        }
                    }

                    // The kind name "Curve" is recorded once for any curve shape.
                    if (pathPoint.IsCurve() && (!_pathsList.Contains("Curve")))
                    {
                        outMarkerData.Append((outMarkerData.Length > 0) ? "/Curve" : "Curve");
                        _pathsList.Add("Curve");
                    }
                }
            }

            if (_gPath.PointCount > 0)
            {
                RectangleF _gBounds = _gPath.GetBounds();
                outMarkerRect = new PdfRectangle(_gBounds.Left, _gBounds.Bottom, _gBounds.Right, _gBounds.Top);
                // A one-element array only signals to callers that geometry exists; it never has 8
                // entries, so appearance streams fill the whole box.
                outMarkerVertices = new float[1];
            }

            // The `GraphicsPath` holds a native GDI+ object, so it is disposed once the bounds
            // have been read.
            if (_gPath != null)
            {
                _gPath.Dispose();
            }
        }

        /// <summary>
        /// Grows a bounding box one point at a time. The first point sets both corners, and later
        /// points lower the minimum or raise the maximum. For (5,2), (1,8) and (9,4) the box is X
        /// 1..9, Y 2..8.
        /// </summary>
        private void pinpoint(ref PointF firstPoint, ref PointF lastPoint, float pointX, float pointY, ref bool pinpointFirst)
        {
            if (!pinpointFirst)
            {
                pinpointFirst = true;

                firstPoint.X = pointX;
                firstPoint.Y = pointY;

                lastPoint = firstPoint;
            }
            else
            {
                if (pointX < firstPoint.X)
                {
                    firstPoint.X = pointX;
                }
                else if (pointX > lastPoint.X)
                {
                    lastPoint.X = pointX;
                }

                if (pointY < firstPoint.Y)
                {
                    firstPoint.Y = pointY;
                }
                else if (pointY > lastPoint.Y)
                {
                    lastPoint.Y = pointY;
                }
            }
        }
        /// <summary>
        /// Pass one matches each source graphic. Paths are matched only if their start point lies
        /// in `commonRect`, through the target table; other graphics go through
        /// `matchPageGraphics`. Pass two pairs each target path still at None with a remaining
        /// partial candidate, and pass three pairs each target non-path still at None with its
        /// nearest remaining candidate; both mark the pair Modified.
        /// </summary>
        private void comparePageGraphicsInfo(ref PageState leftPageInfo, ref PageState rightPageInfo, bool isLeftSmall)
        {
            PageGraphicsInfo _source_pageInfo;

            Dictionary<PageContentBuilder, List<OrderedItem>> _pathOverlapper_Result = new Dictionary<PageContentBuilder, List<OrderedItem>>();
            Dictionary<PageGraphicsInfo, List<PageGraphicsInfo>> _overlapper_Result = new Dictionary<PageGraphicsInfo, List<PageGraphicsInfo>>();

            List<PageGraphicsInfo> _srcPageGraphics = leftPageInfo.GraphicsInfos;

            int _srcPageGraphicsCount = _srcPageGraphics.Count;
            // Target indices already used or ruled out, shared by every `matchPageGraphics` call
            // for this page so a target is not matched twice.
            Dictionary<int, bool> _dstPageGraphicsIndexes = new Dictionary<int, bool>(rightPageInfo.GraphicsInfos.Count);

            for (int unit = 0; unit < _srcPageGraphicsCount; unit++)
            {
                _source_pageInfo = _srcPageGraphics[unit];
                if (_source_pageInfo.Kind == GraphicsKind.Path)
                {
                    PageContentBuilder srcPathGraphics = (PageContentBuilder)_source_pageInfo;

                    // Source paths that start outside the shared box keep state None, which the
                    // later steps treat as Added or Deleted.
                    if (this.commonRect.Contains(srcPathGraphics.StartX, srcPathGraphics.StartY))
                    {
                        matchPathGraphics(ref srcPathGraphics, ref rightPageInfo, ref _pathOverlapper_Result, isLeftSmall);
                    }
                }
                else
                {
                    matchPageGraphics(ref _source_pageInfo, ref rightPageInfo, ref _overlapper_Result, ref _dstPageGraphicsIndexes, isLeftSmall);
                }
            }

            foreach (PageContentBuilder _pathOverlapperKey in _pathOverlapper_Result.Keys)
            {
                if (_pathOverlapperKey.State == CompareState.None)
                {
                    List<OrderedItem> _possible_matches = _pathOverlapper_Result[_pathOverlapperKey];
                    int _possible_matches_count = _possible_matches.Count;

                    if (_possible_matches_count > 1)
                    {
                        // After sorting, candidates are walked from the end, and the first one
                        // still at None is paired with this target.
                        _possible_matches.Sort();
                    }

                    for (int unit = (_possible_matches_count - 1); unit >= 0; unit--)
                    {
                        OrderedItem _possible_match = _possible_matches[unit];
                        if (_possible_match.Owner.State != CompareState.None) continue;

                        _pathOverlapperKey.State = CompareState.Modified;
                        _possible_match.Owner.State = CompareState.Modified;
                        break;
                    }
                }
            }

            foreach (PageGraphicsInfo _overlapperKey in _overlapper_Result.Keys)
            {
                if (_overlapperKey.State == CompareState.None)
                {
                    // Only the first vertex is used for distance.
                    PointF _srcIndex = _overlapperKey.Vertices[0];
                    List<PageGraphicsInfo> _possible_matches = _overlapper_Result[_overlapperKey];
                    int _possible_matches_count = _possible_matches.Count;
                    PageGraphicsInfo _bestResult = null;

                    double _bestDistance = Double.MaxValue;
                    for (int unit2 = 0; unit2 < _possible_matches_count; unit2++)
                    {
                        PageGraphicsInfo _trgGraphics = _possible_matches[unit2];
                        if (_trgGraphics.State != CompareState.None) continue;

                        PointF _trgIndex = _trgGraphics.Vertices[0];

                        // Squared distance is enough for picking the nearest; a target at (0,0)
                        // and a candidate at (3,4) give 25.
                        double xs = _srcIndex.X - _trgIndex.X;
                        double ys = _srcIndex.Y - _trgIndex.Y;
                        double _beforeQ = ((xs * xs) + (ys * ys));

                        if (_beforeQ < _bestDistance)
                        {
                            _bestResult = _trgGraphics;
                            _bestDistance = _beforeQ;
                        }
                    }

                    if (_bestResult != null)
                    {
                        _overlapperKey.State = CompareState.Modified;
                        _bestResult.State = CompareState.Modified;
                    }
                }
            }
        }
        /// <summary>
        /// For each drawing operation on the left, up to the end marker, scans the right operations
        /// not yet used. Moves are consumed, an end marker is consumed and ends the scan, and the
        /// first operation with the same shape and hash counts as a match and is consumed. The
        /// result is true when every left drawing operation found a partner; extra right operations
        /// do not matter. Left line, line, curve against right line, curve gives `outMatch` 2 and
        /// false.
        /// </summary>
        private bool isPageGraphicsEqual(ref PageContentBuilder leftPath, ref PageContentBuilder rightPath, out int outMatch)
        {
            outMatch = 0;

            int _cnt = 0;

            GraphicsOperation leftPathPoint = null;
            GraphicsOperation rightPathPoint = null;

            List<GraphicsOperation> _leftPath = leftPath.Operations;
            List<GraphicsOperation> _rightPath = rightPath.Operations;

            int _leftPathCount = _leftPath.Count;
            int rightPathCount = _rightPath.Count;

            Dictionary<int, bool> _wkPath = new Dictionary<int, bool>(rightPathCount);

            for (int unit = 0; unit < _leftPathCount; unit++)
            {
                leftPathPoint = _leftPath[unit];

                if (leftPathPoint.IsEndMarker())
                {
                    break;
                }
                else if (!leftPathPoint.IsMoveTo())
                {
                    _cnt++;

                    for (int unit2 = 0; unit2 < rightPathCount; unit2++)
                    {
                        if (!_wkPath.ContainsKey(unit2))
                        {
                            rightPathPoint = _rightPath[unit2];

                            if (rightPathPoint.IsEndMarker())
                            {
                                _wkPath.Add(unit2, true);
                                break;
                            }
                            else if (rightPathPoint.IsMoveTo())
                            {
                                _wkPath.Add(unit2, true);
                                continue;
                            }

                            if ((leftPathPoint.Shape() == rightPathPoint.Shape()) && (leftPathPoint.Hash() == rightPathPoint.Hash()))
                            {
                                _wkPath.Add(unit2, true);
                                outMatch++;
                                break;
                            }
                        }
                    }
                }
            }

            return (_cnt == outMatch);
        }
        /// <summary>
        /// Looks up target paths by exact operator hash, start X and start Y, with no tolerance.
        /// Among targets still at None, the first full match sets both sides to Equal, or to
        /// Modified/Format under the style check, and stops. Partial matches are stored as
        /// candidates keyed by the target. A path that finds neither is marked Deleted or Added.
        /// </summary>
        private void matchPathGraphics(ref PageContentBuilder srcPathGraphics, ref PageState rightPageInfo, ref Dictionary<PageContentBuilder, List<OrderedItem>> _pathOverlapper_Result, bool isLeftSmall)
        {
            bool _isSearched = false;

            CompareState _state = CompareState.None;
            CompareDetail _detail = CompareDetail.None;

            PageTable _pathsList = rightPageInfo.ContentTable;

            SectionTable _lineWidth = null;
            LayerTable _color1 = null;
            ItemList _color2 = null;

            if (_pathsList.Sections.TryGetValue(srcPathGraphics.OperatorHash, out _lineWidth))
            {
                if (_lineWidth.Layers.TryGetValue(srcPathGraphics.StartX, out _color1))
                {
                    if (_color1.Rows.TryGetValue(srcPathGraphics.StartY, out _color2))
                    {
                        List<PageContentBuilder> _eqPathGraphicsArray = _color2.Entries;

                        int _eqPathGraphicsArrayCount = _eqPathGraphicsArray.Count;
                        PageContentBuilder _trgPageInfo;
                        for (int unit = 0; unit < _eqPathGraphicsArrayCount; unit++)
                        {
                            _trgPageInfo = _eqPathGraphicsArray[unit];
                            if (_trgPageInfo.State != CompareState.None) continue;

                            int _chcMatch = 0;
                            if (this.isPageGraphicsEqual(ref srcPathGraphics, ref _trgPageInfo, out _chcMatch))
                            {
                                if (this.isCheckPathStyle && srcPathGraphics.FormatHash != _trgPageInfo.FormatHash)
                                {
                                    _state = CompareState.Modified;
                                    _detail = CompareDetail.Format;
                                }
                                else
                                {
                                    _state = CompareState.Equal;
                                    this.countEqualGraphics++;
                                }

                                srcPathGraphics.State = _state;
                                srcPathGraphics.Detail = _detail;

                                _trgPageInfo.State = _state;
                                _trgPageInfo.Detail = _detail;

                                _isSearched = true;
                                break;
                            }
                            else if (_chcMatch > 0)
                            {
                                // A partial match stops the source from being marked Added or
                                // Deleted here; it stays None unless the candidate pass pairs it.
                                _isSearched = true;

                                List<OrderedItem> _possible_matches = null;
                                if (_pathOverlapper_Result.ContainsKey(_trgPageInfo))
                                {
                                    _possible_matches = _pathOverlapper_Result[_trgPageInfo];
                                }
                                else
                                {
                                    _possible_matches = new List<OrderedItem>();
                                    _pathOverlapper_Result.Add(_trgPageInfo, _possible_matches);
                                }

                                _possible_matches.Add(new OrderedItem(srcPathGraphics, _chcMatch));
                            }


                        }
                    }
                }
            }

            if (!_isSearched)
            {
                srcPathGraphics.State = (isLeftSmall) ? CompareState.Deleted : CompareState.Added;
            }
        }
        /// <summary>
        /// Scans the target's pending list for the first unused target with the same match key and
        /// non-zero content hashes on both sides. Targets already decided, or whitespace-only text
        /// when skipping, are set aside permanently. An equal hash or a first vertex within
        /// tolerance makes a match; otherwise the source becomes a candidate for that target.
        /// Either way the scan ends at that target.
        /// </summary>
        private void matchPageGraphics(ref PageGraphicsInfo srcPageGraphics, ref PageState rightPageInfo, ref Dictionary<PageGraphicsInfo, List<PageGraphicsInfo>> _overlapper_Result, ref Dictionary<int, bool> dstPageGraphicsIndexes, bool isLeftSmall)
        {
            bool _isOverlapped = false;

            PageGraphicsInfo _destination_pageInfo;

            List<PageGraphicsInfo> _dstPageGraphics = rightPageInfo.PendingGraphics;

            int _dstPageGraphicsCount = _dstPageGraphics.Count;
            for (int unit = 0; unit < _dstPageGraphicsCount; unit++)
            {
                if (!dstPageGraphicsIndexes.ContainsKey(unit))
                {
                    _destination_pageInfo = _dstPageGraphics[unit];
                    if (_destination_pageInfo.State != CompareState.None)
                    {
                        dstPageGraphicsIndexes.Add(unit, false);
                        continue;
                    }
                    else if (_destination_pageInfo.Kind == GraphicsKind.Text2 && this.isSkipWhiteSpaces && isAllEmpty(ref ((PageTextInfo)_destination_pageInfo).Content))
                    {
                        // Whitespace-only target text is marked `SkipSpace` and is never compared
                        // again.
                        _destination_pageInfo.State = CompareState.SkipSpace;
                        dstPageGraphicsIndexes.Add(unit, false);
                        continue;
                    }

                    if ((srcPageGraphics.MatchKey == _destination_pageInfo.MatchKey) && (srcPageGraphics.ContentHash != 0) && (_destination_pageInfo.ContentHash != 0))
                    {
                        _isOverlapped = true;

                        PointF _srcPoint = srcPageGraphics.Vertices[0];
                        PointF _dstPoint = _destination_pageInfo.Vertices[0];

                        // A match needs either the same content hash, or first vertices within
                        // `tolX` and `tolY`; with 0.5, (100, 200) and (100.4, 199.7) match even
                        // when their hashes differ.
                        if ((srcPageGraphics.ContentHash == _destination_pageInfo.ContentHash) || (((Math.Abs(_srcPoint.X - _dstPoint.X) <= this.tolX) && (Math.Abs(_srcPoint.Y - _dstPoint.Y) <= this.tolY))))
                        {
                            if (this.isCheckTextFormat && _destination_pageInfo.Kind == GraphicsKind.Text2 && (srcPageGraphics.FormatHash != _destination_pageInfo.FormatHash))
                            {
                                srcPageGraphics.State = CompareState.Modified;
                                srcPageGraphics.Detail = CompareDetail.Format;

                                _destination_pageInfo.State = CompareState.Modified;
                                _destination_pageInfo.Detail = CompareDetail.Format;
                            }
                            else
                            {
                                srcPageGraphics.State = CompareState.Equal;
                                srcPageGraphics.Detail = CompareDetail.None;

                                _destination_pageInfo.State = CompareState.Equal;
                                _destination_pageInfo.Detail = CompareDetail.None;

                                this.countEqualGraphics++;
                            }

                            // Only a decided match consumes the target index; a target that only
                            // got a candidate stays open for later sources.
                            dstPageGraphicsIndexes.Add(unit, false);

                            break;
                        }
                        else
                        {
                            List<PageGraphicsInfo> _possible_matches = null;
                            if (_overlapper_Result.ContainsKey(_destination_pageInfo))
                            {
                                _possible_matches = _overlapper_Result[_destination_pageInfo];
                            }
                            else
                            {
                                _possible_matches = new List<PageGraphicsInfo>();
                                _overlapper_Result.Add(_destination_pageInfo, _possible_matches);
                            }

                            _possible_matches.Add(srcPageGraphics);

                            break;
                        }
                    }
                }
            }

            if (!_isOverlapped)
            {
                // Unmatched whitespace-only source text is `SkipSpace`; other unmatched sources
                // are Deleted when the left side drives the loop and Added when the right does.
                if (srcPageGraphics.Kind == GraphicsKind.Text2 && this.isSkipWhiteSpaces && isAllEmpty(ref ((PageTextInfo)srcPageGraphics).Content))
                {
                    srcPageGraphics.State = CompareState.SkipSpace;
                }
                else
                {
                    srcPageGraphics.State = (isLeftSmall) ? CompareState.Deleted : CompareState.Added;
                }
            }
        }

        /// <summary>
        /// Rewrites the XObject's content. It copies the original stream bytes in order and, before
        /// each graphic's byte range, inserts the stroke and fill color operators for its state.
        /// The result is compressed into one Flate stream that replaces all parts. Graphics must be
        /// listed in stream order with ascending offsets.
        /// </summary>
        private void filterPageGraphicsInfo(ref PageXObject pageObject, ref PageState pageInfo, bool isRightSide)
        {
            if (pageObject.Contents == null || pageObject.Contents.Count == 0) return;

            string _spl = " ";
            string _splj = "\n";

            // Each state gets two byte strings: `GetColorOperator(true)` output, written when
            // stroke or text coloring is on, and `GetColorOperator(false)` output, written when
            // fill or text coloring is on. Each is padded with a leading space and a trailing
            // newline.
            byte[] _modifyLeft_ColorOnFormat_Stroke = this.IsModifyColorCode != PDFColor.Transparent ? Helper.StringToBytes(_spl + this.IsModifyColorCode.GetColorOperator(true) + _splj) : null;
            byte[] _modifyRight_ColorOnFormat_Stroke = this.IsModifyColorCode != PDFColor.Transparent ? Helper.StringToBytes(_spl + this.IsModifyColorCode.GetColorOperator(false) + _splj) : null;

            byte[] _equalLeft_ColorOnFormat_Stroke = this.IsEqualColorCode != PDFColor.Transparent ? Helper.StringToBytes(_spl + this.IsEqualColorCode.GetColorOperator(true) + _splj) : null;
            byte[] _equalRight_ColorOnFormat_Stroke = this.IsEqualColorCode != PDFColor.Transparent ? Helper.StringToBytes(_spl + this.IsEqualColorCode.GetColorOperator(false) + _splj) : null;

            byte[] _addedLeft_ColorOnFormat_Stroke = this.IsAddColorCode != PDFColor.Transparent ? Helper.StringToBytes(_spl + this.IsAddColorCode.GetColorOperator(true) + _splj) : null;
            byte[] _addedRight_ColorOnFormat_Stroke = this.IsAddColorCode != PDFColor.Transparent ? Helper.StringToBytes(_spl + this.IsAddColorCode.GetColorOperator(false) + _splj) : null;

            byte[] _deletedLeft_ColorOnFormat_Stroke = this.IsDeleteColorCode != PDFColor.Transparent ? Helper.StringToBytes(_spl + this.IsDeleteColorCode.GetColorOperator(true) + _splj) : null;
            byte[] _deletedRight_ColorOnFormat_Stroke = this.IsDeleteColorCode != PDFColor.Transparent ? Helper.StringToBytes(_spl + this.IsDeleteColorCode.GetColorOperator(false) + _splj) : null;

            // `All` switches every category on; otherwise each bit is tested on its own.
            bool isCheckText = ((this.compareColorCode == CompareColorCode.All) || ((this.compareColorCode & CompareColorCode.Text) == CompareColorCode.Text));
            bool isCheckPathStroke = ((this.compareColorCode == CompareColorCode.All) || ((this.compareColorCode & CompareColorCode.PathStroke) == CompareColorCode.PathStroke));
            bool isCheckPathFill = ((this.compareColorCode == CompareColorCode.All) || ((this.compareColorCode & CompareColorCode.PathFill) == CompareColorCode.PathFill));

            CompareState _comparisonType;
            PageGraphicsInfo _graphics_info;

            List<PageGraphicsInfo> arrGraphics = pageInfo.GraphicsInfos;
            int arrGraphicsCount = arrGraphics.Count;

            // Capacity is the sum of all part lengths plus 1024, with a quarter extra for the
            // inserted operators; parts of 4000 and 2000 bytes give 7024, then 8780.
            int bufLen = 1024;
            foreach (PdfObject part in pageObject.Contents)
            {
                if (part.StreamBytes != null) bufLen += part.StreamBytes.Length;
            }

            MemoryStreamWriter bfield = new MemoryStreamWriter((int)(bufLen * 1.25F));

            ushort bufIndx = 0;

            byte[] _srcBuffer = pageObject.Contents[bufIndx].StreamBytes;
            int _srcBufferCount = _srcBuffer.Length;

            bool _isText = false;

            int trgBufIndx = 0;
            for (int unit = 0; unit < arrGraphicsCount; unit++)
            {
                _graphics_info = arrGraphics[unit];
                // Graphics with stream index -1 are not tied to any stream and are skipped.
                if (_graphics_info.StreamIndex == -1) continue;

                // When the graphic belongs to another part, the rest of the current part is
                // flushed and the index moves forward to the next part that has bytes.
                if (bufIndx != _graphics_info.StreamIndex)
                {
                    if (trgBufIndx < _srcBufferCount)
                    {
                        bfield.WriteBytes(_srcBuffer, trgBufIndx, (_srcBufferCount - trgBufIndx));
                    }
                    trgBufIndx = 0;

                    _srcBuffer = null;
                    _srcBufferCount = 0;

                    while (_srcBuffer == null && (bufIndx + 1) < pageObject.Contents.Count)
                    {
                        bufIndx = (ushort)(bufIndx + 1);
                        _srcBuffer = pageObject.Contents[bufIndx].StreamBytes;

                        if (_srcBuffer != null)
                        {
                            _srcBufferCount = _srcBuffer.Length;
                        }
                        else
                        {
                            _srcBufferCount = 0;
                        }
                    }
                }

                // Running out of parts ends the rewrite; the graphics left over get no color
                // operators.
                if (_srcBuffer == null)
                {
                    break;
                }
                else if (_graphics_info.StartOffset >= 1 && _graphics_info.EndOffset >= 1)
                {
                    // Ranges that start or end before the copy position would overlap bytes
                    // already written, so they are skipped.
                    if ((_graphics_info.StartOffset < trgBufIndx) || (_graphics_info.EndOffset < trgBufIndx)) continue;
                    _isText = (_graphics_info.Kind == GraphicsKind.Text2);

                    //write buff up to color information
                    _comparisonType = _graphics_info.State;
                    bfield.WriteBytes(_srcBuffer, trgBufIndx, (_graphics_info.StartOffset - trgBufIndx));

                    if (_comparisonType == CompareState.Equal)
                    {
                        if (isCheckPathStroke || (_isText && isCheckText))
                        {
                            if (_equalLeft_ColorOnFormat_Stroke != null)
                            {
                                bfield.WriteBytes(_equalLeft_ColorOnFormat_Stroke);
                            }
                        }
                        if ((isCheckPathFill || (_isText && isCheckText)) && _equalRight_ColorOnFormat_Stroke != null)
                        {
                            bfield.WriteBytes(_equalRight_ColorOnFormat_Stroke);
                        }
                    }
                    else if (_comparisonType == CompareState.Modified)
                    {
                        if (isCheckPathStroke || (_isText && isCheckText))
                        {
                            if (_modifyLeft_ColorOnFormat_Stroke != null)
                            {
                                bfield.WriteBytes(_modifyLeft_ColorOnFormat_Stroke);
                            }
                        }
                        if ((isCheckPathFill || (_isText && isCheckText)) && _modifyRight_ColorOnFormat_Stroke != null)
                        {
                            bfield.WriteBytes(_modifyRight_ColorOnFormat_Stroke);
                        }
                    }
                    else
                    {
                        if (_comparisonType == CompareState.None)
                        {
                            // Still-unmatched graphics are colored as Added on the right copy and
                            // Deleted on the left. `SkipSpace` and other states fall through with
                            // no color written.
                            _comparisonType = (isRightSide) ? CompareState.Added : CompareState.Deleted;
                        }

                        if (_comparisonType == CompareState.Added)
                        {
                            if (isCheckPathStroke || (_isText && isCheckText))
                            {
                                if (_addedLeft_ColorOnFormat_Stroke != null)
                                {
                                    bfield.WriteBytes(_addedLeft_ColorOnFormat_Stroke);
                                }
                            }
                            if ((isCheckPathFill || (_isText && isCheckText)) && _addedRight_ColorOnFormat_Stroke != null)
                            {
                                bfield.WriteBytes(_addedRight_ColorOnFormat_Stroke);
                            }
                        }
                        else if (_comparisonType == CompareState.Deleted)
                        {
                            if (isCheckPathStroke || (_isText && isCheckText))
                            {
                                if (_deletedLeft_ColorOnFormat_Stroke != null)
                                {
                                    bfield.WriteBytes(_deletedLeft_ColorOnFormat_Stroke);
                                }
                            }
                            if ((isCheckPathFill || (_isText && isCheckText)))
                            {
                                if (_deletedRight_ColorOnFormat_Stroke != null)
                                {
                                    bfield.WriteBytes(_deletedRight_ColorOnFormat_Stroke);
                                }
                            }
                        }
                    }

                    // `EndOffset` is inclusive: start 120 and end 135 copy 16 bytes, and the next
                    // copy begins at 136.
                    bfield.WriteBytes(_srcBuffer, _graphics_info.StartOffset, ((_graphics_info.EndOffset - _graphics_info.StartOffset) + 1));
                    trgBufIndx = _graphics_info.StartOffset + ((_graphics_info.EndOffset - _graphics_info.StartOffset) + 1);
                }
            }

            // Flushes the tail of the part in use when the loop ended.
            if (trgBufIndx < _srcBufferCount)
            {
                bfield.WriteBytes(_srcBuffer, trgBufIndx, (_srcBufferCount - trgBufIndx));
            }

            PdfResource buffer_object = new PdfResource(null);

            // The new stream is compressed, and its `Length` and `Filter` entries are set to match
            // the compressed bytes.
            MemoryStreamWriter viewerBuff = Helper.CompressBytes(bfield.Buffer, (int)bfield.Length);
            buffer_object.StreamBytes = viewerBuff.Content;

            buffer_object.SetDictionaryItem("Length", new PdfNumber((int)viewerBuff.Length));
            buffer_object.SetDictionaryItem("Filter", new PdfName("FlateDecode"));

            // All original parts are replaced by this single stream.
            pageObject.Contents.Clear();
            pageObject.Contents.Add(buffer_object);
        }

        #endregion
    }
}
