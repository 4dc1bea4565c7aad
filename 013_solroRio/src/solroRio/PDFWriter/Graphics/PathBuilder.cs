/*
 * Builds one drawable path in two parallel forms: a GDI+ GraphicsPath used for bounds and fill
 * mode, and a list of GraphicsElement pieces that à55 writes in order before painting once with
 * GraphicsMode. Every Add method appends to both, records the figure's first and last point, and
 * sets NoMove on every element after the first of a figure. StartFigure and CloseFigure reset that
 * per-figure tracking, and CloseFigure can add a line from the last point back to the first. The
 * builder owns its GraphicsPath, which Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Graphics
{
    class PathBuilder : GraphicsElement
    {

        #region Internal Class Fields
        /// <summary>
        /// Used here only for fill mode and bounds; the PDF output comes from elements.
        /// </summary>
        internal GraphicsPath path;

        internal List<GraphicsElement> elements;

        /// <summary>
        /// How à55 paints the path once its elements are written (fill, stroke, even-odd; None leaves it unpainted).
        /// </summary>
        internal GraphicsMode GraphicsMode;

        internal bool IsClosed;

        /// <summary>
        /// True until something is added to the current figure; the element added while it is true
        /// is the one written with NoMove false.
        /// </summary>
        private bool isFirstPoint = true;
        /// <summary>
        /// Start and end of the current figure; null right after StartFigure or CloseFigure, which
        /// stops CloseFigure from adding a closing line when nothing was drawn.
        /// </summary>
        private Nullable<PointF> firstPoint;
        private Nullable<PointF> lastPoint;
        #endregion
        internal PathBuilder()
        {
            isFirstPoint = true;
            elements = new List<GraphicsElement>();
            path = new GraphicsPath();
        }

        internal FillMode GetFillMode()
        {
            return path.FillMode;
        }

        internal void SetFillMode(FillMode fillMode)
        {
            path.FillMode = fillMode;
        }

        internal Nullable<PointF> GetStartPoint()
        {
            return firstPoint;
        }

        internal Nullable<PointF> GetEndPoint()
        {
            return lastPoint;
        }

        /// <summary>
        /// Comes from the GraphicsPath, so it covers every figure added since construction.
        /// </summary>
        internal RectangleF GetBounds()
        {
            return path.GetBounds();
        }

        internal void AddRectangle(RectangleF r)
        {
            path.AddRectangle(r);
            RectanglePath element = new RectanglePath(r.X, r.Y, r.Width, r.Height,null);
            element.NoMove = !isFirstPoint;
            elements.Add(element);
            if (isFirstPoint)
            {
                firstPoint = new PointF(r.X, r.Y);
            }
            // When the rectangle starts the figure, start and end are the same top-left corner, so
            // a closing line from CloseFigure has zero length.
            lastPoint = new PointF(r.X, r.Y);
            this.isFirstPoint = false;

        }

        /// <summary>
        /// A zero radius on one axis takes the other, then each is clamped to half the side: a 100
        /// x 40 rectangle with radii 30 and 0 gets yRadius 30, then xr = 30 and yr = 20.
        /// </summary>
        internal void AddRoundedRectangle(RectangleF r, float xRadius, float yRadius)
        {
            if (xRadius == 0F)
            {
                xRadius = yRadius;
            }
            else if (yRadius == 0F)
            {
                yRadius = xRadius;
            }
            float xr = (xRadius > (r.Width / 2F)) ? (r.Width / 2F) : xRadius;
            float yr = (yRadius > (r.Height / 2F)) ? (r.Height / 2F) : yRadius;

            // The GraphicsPath gets the outline as four lines and four quarter arcs, going right
            // along the top edge, then down, left and up, while elements gets one
            // RoundRectanglePath with the clamped radii.
            float right = r.X + r.Width - xr;
            this.path.AddLine(r.X + xr, r.Y, right, r.Y);
            this.path.AddArc(right - xr, r.Y, xr * 2F, yr * 2F, 270F, 90F);

            float right2 = r.X + r.Width;
            float bottom = r.Y + r.Height - yr;

            this.path.AddLine(right2, r.Y + yr, right2, bottom);
            this.path.AddArc(right2 - (xr * 2F), bottom - yr, xr * 2F, yr * 2F, 0F, 90F);
            this.path.AddLine(right2 - xr, r.Y + r.Height, r.X + xr, r.Y + r.Height);
            this.path.AddArc(r.X, bottom - yr, xr * 2F, yr * 2F, 90F, 90F);
            this.path.AddLine(r.X, bottom, r.X, r.Y + yr);
            this.path.AddArc(r.X, r.Y, xr * 2F, yr * 2F, 180F, 90F);

            {
                RoundRectanglePath element = new RoundRectanglePath(r.X, r.Y, r.Width, r.Height, xr, yr, null);
                element.NoMove = !isFirstPoint;
                elements.Add(element);
                if (isFirstPoint)
                {
                    firstPoint = new PointF(r.X, r.Y);
                }
                // Start and end points are the bounding box's top-left corner, not a point on the
                // curved outline.
                lastPoint = new PointF(r.X, r.Y);
                this.isFirstPoint = false;
            }

        }

        internal void AddEllipse(float x, float y, float width, float height)
        {
            this.path.AddEllipse(x, y, width, height);
            {
                EllipsePath element = new EllipsePath(x, y, width, height, null);
                element.NoMove = !isFirstPoint;
                elements.Add(element);

                if (isFirstPoint)
                {
                    firstPoint = new PointF(x, y);
                }
                // Start and end are the bounding box's top-left corner, not a point on the
                // ellipse.
                lastPoint = new PointF(x, y);
                this.isFirstPoint = false;
            }
        }

        internal void AddLine(float x1, float y1, float x2, float y2)
        {
            this.path.AddLine(x1, y1, x2, y2);
            {
                LinePath element = new LinePath(x1, y1, x2, y2, null);
                element.NoMove = !isFirstPoint;
                elements.Add(element);
                if (isFirstPoint)
                {
                    firstPoint = new PointF(x1, y1);
                }
                // The end point becomes (x2, y2), so a later CloseFigure(true) draws back from
                // there to the figure's first point.
                lastPoint = new PointF(x2, y2);
                this.isFirstPoint = false;
            }
        }

        internal void AddPolyline(System.Drawing.PointF[] points)
        {
            // Fewer than two points add nothing and leave the figure tracking as it was.
            if (points == null || points.Length < 2)
            {
                return;
            }
            this.path.AddPolygon(points);
            {
                LinesPath element = new LinesPath(points, null);
                element.NoMove = !isFirstPoint;
                elements.Add(element);
                if (isFirstPoint)
                {
                    firstPoint = points[0];
                }
                lastPoint = points[points.Length - 1];
                this.isFirstPoint = false;
            }
        }

        internal void AddPolygon(System.Drawing.PointF[] points)
        {
            if (points == null || points.Length < 2)
            {
                return;
            }
            this.path.AddPolygon(points);
            {
                LinesPath element = new LinesPath(points, null);
                element.NoMove = !isFirstPoint;
                elements.Add(element);
                if (isFirstPoint)
                {
                    firstPoint = points[0];
                }
                // The end point is set to the first point, so CloseFigure(true) after a polygon
                // adds a zero-length line.
                lastPoint = points[0];
                this.isFirstPoint = false;
            }
        }

        internal void AddBezier(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
        {
            this.path.AddBezier(x1, y1, x2, y2, x3, y3, x4, y4);
            BezierPath element = new BezierPath(x1, y1, x2, y2, x3, y3, x4, y4,null);
            element.NoMove = !isFirstPoint;
            this.elements.Add(element);
            if (isFirstPoint)
            {
                firstPoint = new PointF(x1, y1);
            }
            // The end point is the last anchor (x4, y4); the control points are not tracked.
            lastPoint = new PointF(x4, y4);
            this.isFirstPoint = false;
        }

        /// <summary>
        /// Adds the outline  of a GraphicsPath to this path.
        /// </summary>
        /// <param name="addingPath">The GraphicsPath to add.</param>
        /// <param name="connect">If true, the start of the specified path is connected 
        /// to the end of the current path; otherwise, the path is not connected.</param>
        public void AddPath(GraphicsPath addingPath, bool connect)
        {
            // Closure is judged on the combined path: more than 3 points with equal first and last
            // point. Flatten then changes addingPath in place, turning its curves into line
            // segments.
            this.path.AddPath(addingPath, connect);
            bool isclosed=(this.path.PointCount > 3 && this.path.PathPoints[0].Equals(this.path.PathPoints[this.path.PointCount - 1]));
            addingPath.Flatten();
            PointF[] ps = addingPath.PathPoints;
            // When that holds, the last flattened point is dropped before the LinesPath is built,
            // e.g. 5 points become 4.
            if (isclosed)
            {
                PointF[] nps = new PointF[ps.Length - 1];
                Array.ConstrainedCopy(ps, 0, nps, 0, ps.Length - 1);
                ps = nps;
            }
            LinesPath element = new LinesPath(ps, null);
                element.NoMove = !isFirstPoint;
                elements.Add(element);
            // An empty flattened path still adds an element but leaves first and last points as
            // they were.
            if (ps != null && ps.Length > 0)
            {
                if (isFirstPoint)
                {
                    firstPoint = ps[0];
                }
                lastPoint = ps[ps.Length-1];
            }
            this.isFirstPoint = false;
        }

        /// <summary>
        /// Clears tracking and IsClosed, so a builder closed earlier reports open again.
        /// </summary>
        internal void StartFigure()
        {
            this.path.StartFigure();
            this.isFirstPoint = true;
            this.firstPoint = null;
            this.lastPoint = null;
            this.IsClosed = false;
        }

        /// <summary>
        /// Always marks the builder closed and starts fresh tracking; the closing LinePath is added
        /// only when connect is true and the figure has both points, with NoMove true so it
        /// continues from the current point.
        /// </summary>
        internal void CloseFigure(bool connect)
        {
            this.isFirstPoint = true;
            this.path.CloseFigure();
            if (connect 
                && firstPoint.HasValue 
                && lastPoint.HasValue)
            {
                LinePath element = new LinePath(lastPoint.Value.X, lastPoint.Value.Y,
                    firstPoint.Value.X, firstPoint.Value.Y, null);
                element.NoMove = true;
                elements.Add(element);
            }

            // IsClosed is one flag for the whole builder and is passed to à393, so the last
            // StartFigure or CloseFigure call decides it.
            IsClosed = true;
            firstPoint = null;
            lastPoint = null;

        }

        #region Interface IDisposable Members

        internal override void à55(ref à88 svgToPDFDoc, ref à14 docStream)
        {
            // All elements are emitted before the path is painted once by its GraphicsMode.
            int count = this.elements.Count;
            // One element per Add call plus any closing lines, in the order they were added.
            for (int i = 0; i < count; i++)
            {
                this.elements[i].à55(ref svgToPDFDoc, ref docStream);
            }
            à393(docStream, GraphicsMode, IsClosed);
        }

         /// <summary>
        /// Releases the resources associated with this object.
        /// </summary>
        public void Dispose()
        {
            // Releases only the GraphicsPath; the elements stay in the list.
            this.path.Dispose();
        }
        #endregion
    }
}
