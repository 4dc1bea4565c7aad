/*
 * A panel with a caption strip holding minimize and close buttons above a PropertyGrid. Close
 * hides the panel and reports Close through CaptionDown. The minimize button switches between a
 * collapsed state showing only the caption and an expanded one, saving and restoring the height,
 * and reports the new state. Grid value changes are passed on through PropertyValueChanged.
 */
using System.Windows.Forms;
using System.Drawing;


namespace solroRio.DataReports.Design
{
	internal class PropertyPanel : System.Windows.Forms.ContainerControl
	{
		private System.Windows.Forms.ImageList _images;
		private System.Drawing.StringFormat _captionFormat;
		private System.Drawing.Rectangle _captionBounds, _buttonBounds;
		/// <summary>
		/// Height saved when the panel collapses, so Minimize can restore it.
		/// </summary>
		private int _restoreHeight;
		/// <summary>
		/// Maximize here means the grid is shown, Minimize means collapsed to the caption, and
		/// Close is set after closing.
		/// </summary>
		private System.Windows.Forms.CaptionButton _buttonState;

		private CaptionDownHandler _captionDown;
		private PropertyValueChangedEventHandler _propertyValueChanged;
		private BandPanel _titleBand;
		private System.Windows.Forms.PropertyGrid  _grid;
		private WindowButton _closeButton;
		private WindowButton _minimizeButton;

		internal event CaptionDownHandler CaptionDown
		{
			add { _captionDown += value; }
			remove { _captionDown -= value; }
		}	
		internal event PropertyValueChangedEventHandler PropertyValueChanged
		{
			add { _propertyValueChanged += value; }
			remove { _propertyValueChanged -= value; }
		}

		/// <summary>
		/// Reads _images.Images[0] and [2], so the image list must be filled before this runs.
		/// </summary>
		private void InitializeComponent()
		{
            _titleBand = new BandPanel();
            _grid = new System.Windows.Forms.PropertyGrid();
            _titleBand.SuspendLayout();
            _grid.SuspendLayout();
            SuspendLayout();
            _closeButton = new WindowButton("Hide", "Close", new Size(14,14));
            _closeButton.µ9 = _images.Images[0];
			_closeButton.Dock = DockStyle.Right;
			_closeButton.MouseDown +=new System.Windows.Forms.MouseEventHandler(OnCloseMouseDown);

            _minimizeButton = new WindowButton("Hide", "Minimize", new Size(14,14));
            _minimizeButton.µ9 = _images.Images[2];
			_minimizeButton.Dock = DockStyle.Right;
			_minimizeButton.MouseDown +=new System.Windows.Forms.MouseEventHandler(OnMinimizeMouseDown);

            // 
            // TopBand
            // 
			_titleBand.Dock = DockStyle.Top;
			_titleBand.Name = "TopBand";
			_titleBand.Size = new System.Drawing.Size(200, 18);
			_titleBand.BackColor = SystemColors.ActiveCaption;
			_titleBand.DockPadding.Top = 2;
			_titleBand.DockPadding.Bottom = 2;
			_titleBand.DockPadding.Right = 4;
			_titleBand.Paint +=new PaintEventHandler(OnTitlePaint);
			_titleBand.Controls.AddRange(new Control[]{_minimizeButton, _closeButton});

            // 
            // Properties
            //
			_grid.Dock = DockStyle.Fill;
			_grid.Name = "Properties";
			_grid.PropertyValueChanged +=new PropertyValueChangedEventHandler(OnGridPropertyValueChanged);

            Controls.AddRange(new Control[]{_grid, _titleBand});
            _titleBand.ResumeLayout(false);
            _grid.ResumeLayout(false);
            ResumeLayout(false);
		}

		internal System.Windows.Forms.PropertyGrid Grid
		{
			get {return _grid;}
			set {_grid = value;}
		}

		internal System.Windows.Forms.CaptionButton ButtonState
		{
			get {return _buttonState;}
			set {_buttonState = value;}
		}

		private void OnTitlePaint(object sender, PaintEventArgs e)
		{
			// Leaves 32 pixels at the right of the caption for the two 14-pixel buttons.
			RectangleF r = new RectangleF(2f, 1f, _titleBand.Width - 32f, 14f);
			e.Graphics.DrawString("Properties", Font, SystemBrushes.ActiveCaptionText, r, _captionFormat);
		}

		private void OnCloseMouseDown(object sender, MouseEventArgs e)
		{
			Hide();
			_buttonState = CaptionButton.Close;
			// The delegate is invoked directly, so a CaptionDown handler must be attached.
			_captionDown(CaptionButton.Close);
		}

		/// <summary>
		/// Toggles state: from Maximize it saves the height, hides the grid and shrinks to the
		/// 18-pixel caption; from Minimize it calls Minimize to expand again.
		/// </summary>
		private void OnMinimizeMouseDown(object sender, MouseEventArgs e)
		{
			if(_buttonState == CaptionButton.Maximize)
			{
				_buttonState = CaptionButton.Minimize;
				_minimizeButton.µ9 = _images.Images[1];
                _minimizeButton.µ6 = "Maximize";
				_restoreHeight = Height;
                _grid.Hide();
                Height = _titleBand.Height;
				_captionDown(CaptionButton.Minimize);
			}
			else if(_buttonState == CaptionButton.Minimize)
			{
				Minimize();
				_captionDown(CaptionButton.Maximize);
			}
			_minimizeButton.Invalidate();
		}

		/// <summary>
		/// Despite its name, this expands the panel: it shows the grid, restores the icon and
		/// tooltip, and re-shows the panel if Close hid it.
		/// </summary>
		internal void Minimize()
		{
			_buttonState = CaptionButton.Maximize;
			_minimizeButton.µ9 = _images.Images[2];
            _minimizeButton.µ6 = "Minimize";
            // Uses the height saved by the last collapse; before any collapse the current height is kept.
            if(_restoreHeight > 0)
            {
                Height = _restoreHeight;
            }
            _grid.Show();
            if(!Visible)
			{
				Show();
			}
		}

		private void OnGridPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			if(_propertyValueChanged != null)
			{
				_propertyValueChanged(sender, e);
			}
		}

		internal void HideMinimizeButton()
		{
			_minimizeButton.Hide();
		}

		internal void ShowMinimizeButton()
		{
			_minimizeButton.Show();
		}
	}
}
