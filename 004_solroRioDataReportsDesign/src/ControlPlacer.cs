/*
 * Tracks a drag on a report section in the designer and turns it into a new report control. The
 * caller sets ControlKind, Section, DataField and StartPoint, then sets EndPoint as the pointer
 * moves; each EndPoint set recomputes a normalized rectangle from the two points. Draw paints a
 * preview line or outline, and InvalidateArea repaints that part of the design surface.
 * CreateControl then creates the component in a designer transaction, copies the geometry onto it
 * and adds it to the section's µ393 container. No control is created until EndPoint has been set
 * at least once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace solroRio.DataReports.Design
{
	internal class ControlPlacer
	{
        private string _dataField;
        private float _left;
        private float _top, _width, _height;
        /// <summary>
        /// _hasEndPoint is set only by the EndPoint setter and is not cleared anywhere in this
        /// class.
        /// </summary>
        private bool _showHandles, _allowResize, _hasEndPoint;
        private PointF _startPoint, _endPoint;
        private ReportSection _section;
        private ControlType _controlKind;
        /// <summary>
        /// Union, in design-surface coordinates, of every rectangle invalidated so far; it only
        /// grows.
        /// </summary>
        private Rectangle _invalidArea;
        private DesignSurface _designer;
        private IDesignerHost _host;

		internal ControlPlacer(DesignSurface designer, IDesignerHost host)
		{
            _designer = designer;
            _host = host;
        }

        internal ControlType ControlKind
        {
            get { return _controlKind;}
            set { _controlKind = value;}
        }

        internal bool ShowHandles
        {
            get{ return _showHandles;}
            set{ _showHandles = value;}
        }

        internal bool AllowResize
        {
            get{ return _allowResize;}
            set { _allowResize = value;}
        }

        internal ReportSection Section
        {
            get{ return _section;}
            set{ _section = value;}
        }

        internal string DataField
        {
            get{ return _dataField;}
            set{ _dataField = value;}
        }

        /// <summary>
        /// Setting StartPoint alone does not recompute the bounds; they follow only on the next
        /// EndPoint set.
        /// </summary>
        internal PointF StartPoint
        {
            get {return _startPoint;}
            set {_startPoint = value;}
        }

        internal PointF EndPoint
        {                            
            get{ return _endPoint;}
            set
            {
                _endPoint = value;
                _hasEndPoint = true;
                UpdateBounds();
            }
        }

        /// <summary>
        /// Returns with c null when the drag is rejected: a line needs distinct end points, a page
        /// break is accepted at any size, and every other kind needs nonzero width and height.
        /// </summary>
        internal void CreateControl(int page_index, string data_field, out obtaDexControl c, ref bool page_is_empty)
        {
            c = null;
            if(!_hasEndPoint) return;
            if(_controlKind == ControlType.Line)
            {
                if(_startPoint.Equals(_endPoint)) return;
            }
            else
            {
                if(_controlKind != ControlType.PageBreak)
                {
                    // Uses the non-short-circuit or, so both are tested; a click without a drag
                    // gives width 0 and creates nothing.
                    if(_width == 0f | _height == 0f) return;
                }
            }

            // The transaction name is built from the kind, for example "Add-Label", so the
            // creation forms one undoable unit.
            using(DesignerTransaction transaction = _host.CreateTransaction(
                "Add-" + _controlKind.ToString()))
            {
                page_is_empty = false;
                c = (obtaDexControl)CreateComponentForKind();
                transaction.Commit();
                page_is_empty = true;
            }
            // c stays null when CreateComponentForKind reaches its default case.
            if(c != null)
            {
                if(_controlKind == ControlType.Line)
                {
                    obtaDexLine l = (obtaDexLine)c;
                    l.X1 = _startPoint.X;
                    l.Y1 = _startPoint.Y;
                    l.X2 = _endPoint.X;
                    l.Y2 = _endPoint.Y;
                }
                else if(_controlKind == ControlType.PageBreak)
                {
                    c.Top = _top;
                }
                else
                {
                    c.DataField = _dataField;
                    c.Location = new PointF(_left, _top);
                    c.Size = new SizeF(_width, _height);
                }
                // The control gets its Parent set and is also added to the Controls collection of
                // the same µ393 object.
                c.Parent = _section.µ393;
                _section.µ393.Controls.Add(c);
            }
        }

        /// <summary>
        /// Maps each ControlType to the component type the host creates; Memo maps to
        /// obtaDexRichText, and any unlisted kind returns null.
        /// </summary>
        private IComponent CreateComponentForKind()
        {
            switch(_controlKind)
            {
                case ControlType.Label:
                    return _host.CreateComponent(typeof(obtaDexLabel));
                case ControlType.TextBox:
                    return _host.CreateComponent(typeof(obtaDexTextBox));
                case ControlType.Line:
                    return _host.CreateComponent(typeof(obtaDexLine));
                case ControlType.Shape:
                    return _host.CreateComponent(typeof(obtaDexShape));
                case ControlType.Picture:
                    return _host.CreateComponent(typeof(obtaDexPicture));
                case ControlType.PageBreak:
                    return _host.CreateComponent(typeof(obtaDexPageBreak));
                case ControlType.CheckBox:
                    return _host.CreateComponent(typeof(obtaDexCheckBox));
                case ControlType.Memo:
                    return _host.CreateComponent(typeof(obtaDexRichText));
                case ControlType.SubReport:
                    return _host.CreateComponent(typeof(obtaDexSubReport));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Normalizes a drag in any direction to a top-left corner and a positive size. For
        /// example, start (50,40) and end (10,70) give left 10, width 40, top 40, height 30.
        /// </summary>
        private void UpdateBounds()
        {
            if(_startPoint.X > _endPoint.X)
            {
                _left = _endPoint.X;
                _width = _startPoint.X - _endPoint.X;
            }
            else
            {
                _left = _startPoint.X;
                _width = _endPoint.X - _startPoint.X;
            }
            if(_startPoint.Y > _endPoint.Y)
            {
                _top = _endPoint.Y;
                _height = StartPoint.Y - EndPoint.Y;
            }
            else
            {
                _top = _startPoint.Y;
                _height = _endPoint.Y - _startPoint.Y;
            }
        }

		internal void Draw(Graphics g)
		{
            if(_hasEndPoint)
            {
                if(_controlKind == ControlType.Line)
                {
                    g.DrawLine(SystemPens.WindowFrame, _startPoint, _endPoint);
                }
                else
                {
                    // A 2-pixel black pen with alpha 200, so the outline is slightly translucent;
                    // it is disposed after each draw.
                    using(Pen p = new Pen(Color.FromArgb(200, Color.Black), 2.0f))
                    {
                        // The float bounds are truncated to whole pixels for drawing.
                        Rectangle r = new Rectangle((int)_left, (int)_top, (int)_width, (int)_height);
                        g.DrawRectangle(p, r);        
                    }
                }
            }
		}

        internal void InvalidateArea()
        {
            // Shifts the section-relative bounds by _section.µ478 to get design-surface
            // coordinates.
            Rectangle r = new Rectangle((int)(_left + _section.µ478.X), (int)(_top + _section.µ478.Y), (int)_width, (int)_height);
            // Merging with the stored area means pixels covered by an earlier, larger preview are
            // repainted too when the drag shrinks.
            r = Rectangle.Union(r, _invalidArea);
            _invalidArea = r;
            // Grows the area by 12 on each side, so a 10x10 area at (5,5) becomes 34x34 at
            // (-7,-7), leaving a margin around the 2-pixel outline.
            r.Inflate(12,12);
            _designer.Invalidate(r);
            // Update forces the invalidated area to repaint at once rather than waiting for the
            // next paint message.
            _designer.Update();
        }
	}
}
