/*
 * Builds a vertical strip of page thumbnails for a document and hit-tests points against it. Every
 * page takes one slot of the same height: the thumbnail image plus the top and bottom margins,
 * twice the padding and one line of the font. SetDocument sizes the whole strip from that slot
 * height and the page count. SetPageRange works out which slots a client rectangle covers and
 * appends thumbnail items up to the last of them, so the list only grows until SetDocument clears
 * it. GetPageThumbnail calls SetPageRange before searching. List item i sits in slot i − 1, and
 * the node classes are plain field holders.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing;

namespace solroRio.DataReports
{
    internal class ReportNode
    {
        internal ReportItem Column;
        internal int Order;
    }

    internal class NodeInfo
    {
        internal SectionLayout Band;
        internal int Level;
    }

    internal class LayoutNode : ReportNode
    {
        internal LayoutNode Parent;
        internal NodeInfo Info;
        internal ReportNode Cell;
        internal float Left;
        internal float Top;

        /// <summary>
        /// Links the node to the given parent and always creates a fresh NodeInfo; parent is not
        /// checked.
        /// </summary>
        internal LayoutNode(LayoutNode parent)
        {
            Parent = parent;
            Info = new NodeInfo();
        }
    }

    public class PageThumbnailItem
    {
        public Image PageImage;
        public RectangleF PageBound;
        public PointF TextLocation;
    }

    public class PageThumbnail
    {
        private int _SelectedPageNo = 1;
        private Margins _Margin;
        private int _Padding;
        private ThumbnailGenerator _Thumbnail = null;
        private Document document = null;
        private Font _Font;
        private StringFormat _format;
        private List<PageThumbnailItem> _PageThumbnailList = new List<PageThumbnailItem>();
        private int _startPageNo = 0;
        private int _endPageNo = 0;
        private EventHandler _SelectionChanged;
        private int _Width = 0;
        private int _Height = 0;

        /// <summary>
        /// The default font is 7 pt Arial. The format aligns text at the top left, and LineLimit
        /// drops a partly visible last line.
        /// </summary>
        public PageThumbnail()
        {
            _Padding = 4;
            _Margin = new Margins(50, 10, 50, 10);
            _Thumbnail = new ThumbnailGenerator();
            _PageThumbnailList = new List<PageThumbnailItem>();
            _Font = new Font("Arial", 7, FontStyle.Regular);
            _format = (StringFormat)StringFormat.GenericTypographic.Clone();
            _format.LineAlignment = StringAlignment.Near;
            _format.Alignment = StringAlignment.Near;
            _format.FormatFlags = StringFormatFlags.LineLimit;
        }

        public List<PageThumbnailItem> PageThumbnailList
        {
            get
            {
                return _PageThumbnailList;
            }
        }

        public int SelectedPageNo
        {
            get
            {
                return _SelectedPageNo;
            }
            set
            {
                // SelectionChanged is raised only when the value actually changes.
                if (_SelectedPageNo != value)
                {
                    _SelectedPageNo = value;
                    if (_SelectionChanged != null)
                    {
                        _SelectionChanged(this, new EventArgs());
                    }
                }
            }
        }

        public int FromPageNo
        {
            get
            {
                return _startPageNo;
            }
            set
            {
                _startPageNo = value;
            }
        }

        public int ToPageNo
        {
            get
            {
                return _endPageNo;
            }
            set
            {
                _endPageNo = value;
            }
        }

        public int Width
        {
            get
            {
                return _Width;
            }
            set
            {
                _Width = value;
            }
        }

        public int Height
        {
            get
            {
                return _Height;
            }
            set
            {
                _Height = value;
            }
        }

        public Margins Margin
        {
            get
            {
                return _Margin;
            }
            set
            {
                _Margin = value;
            }
        }

        public int Padding
        {
            get
            {
                return _Padding;
            }
            set
            {
                _Padding = value;
            }
        }

        public Font Font
        {
            get
            {
                return _Font;
            }
            set
            {
                _Font = value;
            }
        }

        public event EventHandler SelectionChanged
        {
            add
            {
                _SelectionChanged += value;
            }
            remove
            {
                _SelectionChanged -= value;
            }
        }

        public PageThumbnailItem GetPageThumbnail(Point pt, Rectangle clientRectangle, bool setSelected)
        {
            // Points left of the left margin or right of the thumbnail column hit nothing, and
            // they also clear the page range and the cached thumbnails.
            if (document == null || pt.X < _Margin.Left || pt.X > (_Margin.Left + _Padding + _Thumbnail.ImageWidth))
            {
                _startPageNo = -1;
                _endPageNo = -1;
                _PageThumbnailList.Clear();
                return null;
            }
            SetPageRange(clientRectangle);
            for (int i = _startPageNo; i <= _endPageNo; i++)
            {
                PageThumbnailItem dpi = _PageThumbnailList[i];
                if (dpi.PageBound.Contains(pt))
                {
                    if (setSelected)
                    {
                        // Writes the field directly, so SelectionChanged fires on every selecting
                        // hit, even when that page was already selected.
                        _SelectedPageNo = i;
                        if (_SelectionChanged != null)
                        {
                            _SelectionChanged(this, new EventArgs());
                        }

                    }
                    return dpi;
                }
            }
            return null;
        }

        private int GetScrollHeight(int pageCount)
        {
            // Slot height times page count, truncated to int. Example: image height 150, top and
            // bottom margins summing to 60, padding 4 and a font height of 11 give 229 per page.
            return (int)((_Thumbnail.ImageHeight + _Margin.Top + _Margin.Bottom + _Padding * 2 + _Font.GetHeight()) * pageCount);
        }

        public void SetDocument(Document doc)
        {
            this._PageThumbnailList.Clear();
            document = doc;
            _Thumbnail.Document = doc;
            if (document != null)
            {
                // The width covers the image, both side margins and the padding on each side.
                _Width = _Thumbnail.ImageWidth + (int)_Margin.Left + (int)_Margin.Right + _Padding * 2;
                _Height = GetScrollHeight((int)document.MaxPages);
            }
            else
            {
                _startPageNo = -1;
                _endPageNo = -1;
                _PageThumbnailList.Clear();
            }
        }/// <summary>
        /// Generates the thumbnails for the pages visible in the given client rectangle.
        /// </summary>
        public void SetPageRange(Rectangle clientRectangle)
        {
            if (document == null)
            {
                _startPageNo = -1;
                _endPageNo = -1;
                _PageThumbnailList.Clear();
                return;
            }
            float height = GetScrollHeight(1);
            // Example: slot height 229, client top 500 and bottom 1000 give start floor(2.18) = 2
            // and end ceil(4.37) = 5, capped at MaxPages. The start is never below 1.
            _startPageNo = (int)Math.Max(Math.Floor(clientRectangle.Top / height), 1);
            _endPageNo = (int)(Math.Min(Math.Ceiling(clientRectangle.Bottom / height), document.MaxPages));
            if (_endPageNo < _startPageNo)
            {
                _endPageNo = _startPageNo;
            }
            // Existing items are kept, and only indexes from the list's count up to the end page
            // are created, in order, so each index is generated once per document.
            if (_endPageNo >= _PageThumbnailList.Count)//if more pages required
            {
                // Item i is placed (i − 1) slot heights down, so index 0 lands one slot above the
                // strip and page 1 starts at its top.
                float topOffset = height * (_PageThumbnailList.Count - 1);
                Graphics g = ReportDrawing.GetMeasureGraphics();
                GraphicsUnit pageUnit = g.PageUnit;
                // Measures in points and restores the original unit after the loop, so the shared
                // measuring graphics keeps its unit.
                g.PageUnit = GraphicsUnit.Point;
                float w;
                for (int i = _PageThumbnailList.Count; i <= _endPageNo; i++)
                {
                    PageThumbnailItem tn = new PageThumbnailItem();
                    tn.PageImage = _Thumbnail.GetThumbnail(i);
                    RectangleF bound = new RectangleF(_Margin.Left + _Padding, topOffset + _Margin.Top + _Padding, (float)_Thumbnail.ImageWidth, (float)(_Thumbnail.ImageHeight));
                    tn.PageBound = bound;
                    w = 0f;
                    try
                    {
                        w = g.MeasureString(i.ToString(), _Font, new SizeF(bound.Width, _Font.SizeInPoints * 3), _format).Width;
                    }
                    catch
                    {
                        // If measuring fails, the width falls back to the font size in points.
                        w = _Font.SizeInPoints;
                    }
                    // Converts points to pixels at 96 per inch (9 pt becomes 12 px), so the page
                    // number can be centred under the image.
                    w = w / 72 * 96;
                    tn.TextLocation = new PointF(bound.X + (bound.Width - w) / 2f, bound.Bottom + _Padding + 1);
                    _PageThumbnailList.Add(tn);
                    topOffset += height;
                }
                g.PageUnit = pageUnit;
            }
        }
    }
}
