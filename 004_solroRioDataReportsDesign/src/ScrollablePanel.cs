/*
 * A double-buffered panel that scrolls its content by hand, with a horizontal bar docked at the
 * bottom and a vertical bar wrapped in a panel docked at the right. ContentOffset is where the
 * owner should draw its content: 22 minus the scroll position on each axis, so 22 when unscrolled.
 * Setting ContentSize or resizing decides which bars are shown, and scrolling updates the offset
 * and raises HorizontalScroll or VerticalScroll so the owner can redraw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;

namespace solroRio.DataReports.Design
{
	internal class ScrollablePanel : System.Windows.Forms.Panel
	{
        private System.Windows.Forms.ScrollEventHandler _horizontalScroll;
		private System.Windows.Forms.ScrollEventHandler _verticalScroll;
        private VerticalScrollPanel _verticalBar;
        private HScrollBar _horizontalBar;
        private Size _contentSize;
        /// <summary>
        /// Each axis is 22 minus that axis's scroll value, or 22 when its bar is hidden.
        /// </summary>
        private Point _contentOffset;

		private void InitializeStyles()
		{
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            _contentSize = Size.Empty;
            _contentOffset = Point.Empty;		
		}

        private void InitializeComponent()
        {
            _verticalBar = new VerticalScrollPanel();
            _horizontalBar = new HScrollBar();
            SuspendLayout();

            _verticalBar.Minimum = 0;
            _verticalBar.SmallChange = 12;
            _verticalBar.Dock = DockStyle.Right;
            _verticalBar.Location = new Point(584, 0);
            _verticalBar.Size = new Size(16,600);
            _verticalBar.Scroll += new System.Windows.Forms.ScrollEventHandler(OnVScroll);

            _horizontalBar.Minimum = 0;
            _horizontalBar.SmallChange = 12;
            _horizontalBar.Dock = DockStyle.Bottom; 
            _horizontalBar.Location = new Point(0, 584);
            _horizontalBar.Size = new Size(600, 16);
            _horizontalBar.Scroll += new System.Windows.Forms.ScrollEventHandler(OnHScroll);
            _horizontalBar.MouseEnter +=new EventHandler(OnScrollBarMouseEnter);

            Controls.AddRange(new Control[]{_horizontalBar, _verticalBar});
            Size = new Size(600, 600);
            ResumeLayout(false);        
        }

        internal Size ContentSize
        {
            get {return _contentSize;}
            set 
            { 
                _contentSize = value; 
                UpdateScrollBars();
            }
        }

		internal Point ContentOffset
		{
			get {return _contentOffset;}
		}

        /// <summary>
        /// Jumps to the bottom when content is taller than the panel. For example, content 1000 and
        /// Height 600 give dy 400, offset Y -378 and bar value 400.
        /// </summary>
        internal void UpdateVerticalScroll()
		{
            if(Height > 0 && _contentSize.Height > Height)
            {
                int dy = _contentSize.Height - Height;
                _contentOffset.Y = 22 - dy;
                _verticalBar.Value = dy;
            }		
        }

        /// <summary>
        /// Horizontal counterpart of UpdateVerticalScroll; it does nothing when the content fits.
        /// </summary>
        internal void UpdateHorizontalScroll()
        {
            if(Width > 0 && _contentSize.Width > Width)
            {
                int dx = _contentSize.Width - Width;
                _contentOffset.X = 22 - dx;
                _horizontalBar.Value = dx;
            }
        }

        /// <summary>
        /// Maximum is the content size and LargeChange the visible size, so with content 1000 and
        /// panel 600 the bar's reachable top value is 401. An axis whose content fits has its bar
        /// hidden and is reset to offset 22.
        /// </summary>
        private void UpdateScrollBars()
        {
            if(Width > 0 && _contentSize.Width > Width)
            {
                _horizontalBar.Maximum = _contentSize.Width;
                _horizontalBar.LargeChange = Width;
                _horizontalBar.Visible = true;
            }
            else
            {
                _contentOffset.X = 22;
                _horizontalBar.Value = 0;
                _horizontalBar.Visible =false;
            }
            if(Height > 0 && _contentSize.Height > Height)
            {
                _verticalBar.Maximum = _contentSize.Height;
                _verticalBar.LargeChange = Height;
                // The horizontal bar is handled first so the vertical bar knows whether to leave
                // 16 pixels at the bottom for it.
                _verticalBar.SetBottomPadding(_horizontalBar.Visible);
                _verticalBar.Visible =true;
            }
            else
            {
                _contentOffset.Y = 22;
                _verticalBar.Value = 0;
                _verticalBar.Visible = false;
            }
        }

		protected void OnVScroll(Object sender, ScrollEventArgs e)
		{
            // For example, NewValue 100 gives offset Y -78.
            _contentOffset.Y = 22 - e.NewValue;
            if(_verticalScroll != null) _verticalScroll(this, e);
		}
		protected virtual void OnHScroll(Object sender, ScrollEventArgs e)
		{			
            _contentOffset.X = 22 - e.NewValue;
            if(_horizontalScroll != null) _horizontalScroll(sender, e);
		}

		protected override void OnResize(EventArgs e)
		{
            // Recomputes the bars before base.OnResize, so Resize handlers see the updated
            // offsets.
            UpdateScrollBars();
			base.OnResize(e);
		}

		/// <summary>
		/// The new keyword hides the inherited ScrollableControl events with this panel's own
		/// relay.
		/// </summary>
		internal new event ScrollEventHandler HorizontalScroll
		{
			add { _horizontalScroll += value; }
			remove { _horizontalScroll -= value; }
		}

		internal new event ScrollEventHandler VerticalScroll
		{
			add { _verticalScroll += value; }
			remove { _verticalScroll -= value; }
		}

		internal ScrollablePanel()
		{
            InitializeStyles();
            InitializeComponent();
		}

        /// <summary>
        /// Puts back the default cursor over the bar, so a cursor the panel set for its content
        /// does not stay.
        /// </summary>
        private void OnScrollBarMouseEnter(object sender, EventArgs e)
        {
            if(Cursor != Cursors.Default)
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Wraps a VScrollBar in a panel so its bottom dock padding can leave a gap in the corner
        /// beside the horizontal bar, and relays the bar's Scroll event.
        /// </summary>
        private class VerticalScrollPanel : System.Windows.Forms.Panel
		{
            private System.Windows.Forms.VScrollBar _scrollBar;
			private System.Windows.Forms.ScrollEventHandler _scroll;

			internal event System.Windows.Forms.ScrollEventHandler Scroll
			{
				add { _scroll += value; }
				remove { _scroll -= value; }
			}
			internal VerticalScrollPanel()
			{
                InitializeComponent();
			}

            private void InitializeComponent()
            {
                _scrollBar = new VScrollBar();
                SuspendLayout();

                _scrollBar.Dock = DockStyle.Fill;
                _scrollBar.Location = new Point(0,0);
                _scrollBar.Size = new Size(16, 584);

                _scrollBar.Scroll +=new ScrollEventHandler(OnScrollBarScroll);
                _scrollBar.MouseEnter +=new EventHandler(OnPanelMouseEnter);
                MouseEnter += new EventHandler(OnPanelMouseEnter);
                Width = 16;
                BackColor = SystemColors.Control;
                Size = new Size(16, 600);
                DockPadding.Bottom = 16;
                Controls.Add(_scrollBar);
                ResumeLayout(false);        
            }

			internal int Minimum
			{
				get {return _scrollBar.Minimum;}
				set {_scrollBar.Minimum = value;}
			}

            internal int Maximum
			{
                get {return _scrollBar.Maximum;}
				set {_scrollBar.Maximum = value;} 
			}

			internal int SmallChange
			{
				get {return _scrollBar.SmallChange; }
				set {_scrollBar.SmallChange = value; }
			}

			internal int LargeChange
			{
				get { return _scrollBar.LargeChange; }
				set { _scrollBar.LargeChange = value; }
			}

			internal int Value
			{
				get {return _scrollBar.Value;}
				set {_scrollBar.Value = value;}
			}

            /// <summary>
            /// Sixteen pixels matches the horizontal bar's height.
            /// </summary>
            internal void SetBottomPadding(bool bottomscroll)
            {
                if(bottomscroll)
                {
                    DockPadding.Bottom = 16;
                }
                else
                {
                    DockPadding.Bottom = 0;
                }
            }

			/// <summary>
			/// Relays with the inner VScrollBar as the sender.
			/// </summary>
			private void OnScrollBarScroll(object sender, ScrollEventArgs e)
			{
				if(_scroll != null) _scroll(sender, e);
			}

            private void OnPanelMouseEnter(object sender, EventArgs e)
            {
                if(Cursor != Cursors.Default)
                {
                    Cursor = Cursors.Default;
                }
            }
		}
	}
}
