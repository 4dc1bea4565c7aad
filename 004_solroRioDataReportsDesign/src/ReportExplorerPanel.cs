/*
 * A docked explorer panel that switches between a report tree and a data-field tree, with a
 * caption band on top and a tab strip at the bottom. InitializeComponent reads buttonImages and
 * treeImages, so both must be assigned before it runs. A click on the tab strip only sets
 * activeTab and invalidates the bands. The tab-strip paint handler then swaps which tree is
 * visible and redraws the tabs, and every resize recomputes the tab rectangles. Tree selection,
 * field drags and caption-button clicks are passed on to subscribers through the internal events,
 * while the minimize button folds the panel to its caption height and Restore unfolds it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Resources;

namespace solroRio.DataReports.Design {
    internal class ReportExplorerPanel : System.Windows.Forms.ContainerControl {
        /// <summary>
        /// Reports is the zero member, so activeTab starts on the report tab until a tab is
        /// clicked.
        /// </summary>
        enum ExplorerTab {
            Reports,
            Fields
        }
        ImageList treeImages;
        ImageList buttonImages;
        StringFormat captionFormat;
        /// <summary>
        /// Rectangles in toggleBand coordinates used both for click hit-testing and for painting;
        /// LayoutTabs sets their widths and the field tab's X, and the report tab stays at X 0.
        /// </summary>
        Rectangle reportTabBounds;
        Rectangle fieldTabBounds;
        ExplorerTab activeTab;
        CaptionButton captionState;
        /// <summary>
        /// Panel height saved when folding; it is zero until the first fold.
        /// </summary>
        int restoreHeight;
        /// <summary>
        /// Backing delegates for the internal events below; the private handlers further down
        /// invoke them directly.
        /// </summary>
        TreeViewEventHandler reportNodeSelected;
        TreeViewEventHandler fieldNodeSelected;
        ItemDragEventHandler fieldItemDrag;
        CaptionDownHandler captionButtonClicked;
        BandPanel toggleBand;
        BandPanel topBand;
        BandPanel treePanel;
        WindowButton closeButton;
        WindowButton minimizeButton;
        internal TreeView FieldTree;
        internal TreeView ReportTree;

        internal event TreeViewEventHandler ReportNodeSelected { 
            add { 
                reportNodeSelected += value; 
            } 
            remove { 
                reportNodeSelected -= value; 
            } 
        }

        internal event TreeViewEventHandler FieldNodeSelected { 
            add { 
                fieldNodeSelected += value; 
            } 
            remove { 
                fieldNodeSelected -= value; 
            } 
        }

        internal event ItemDragEventHandler FieldItemDrag {
            add {
                fieldItemDrag += value;
            } 
            remove {
                fieldItemDrag -= value;
            } 
        }

        internal event CaptionDownHandler CaptionButtonClicked {
            add {
                captionButtonClicked += value;
            } 
            remove {
                captionButtonClicked -= value;
            } 
        }

        /// <summary>
        /// Maximize means unfolded, Minimize folded and Close hidden; assigning this property
        /// changes neither the button image nor the height.
        /// </summary>
        internal CaptionButton CaptionState {
			get {
				return captionState;
			}	

			set {
				captionState = value;
			}	
		}

        /// <summary>
        /// treePanel is added before the two bands so that, with WinForms docking order, its Fill
        /// dock takes only the space left by the Top and Bottom bands.
        /// </summary>
        void InitializeComponent() {

            this.toggleBand = new BandPanel();
            this.topBand = new BandPanel();
            this.treePanel = new BandPanel();
            this.FieldTree = new TreeView();
            this.ReportTree = new TreeView();
            this.topBand.SuspendLayout();
            this.toggleBand.SuspendLayout();
            this.FieldTree.SuspendLayout();
            this.ReportTree.SuspendLayout();
            this.SuspendLayout();

            this.closeButton = new WindowButton("Hide", "Close", new Size(14, 14));
            this.closeButton.ButtonImage = this.buttonImages.Images[0];
            this.closeButton.Dock = DockStyle.Right;
            this.closeButton.MouseDown += new MouseEventHandler(this.CloseButton_MouseDown);

            this.minimizeButton = new WindowButton("Hide", "Minimize", new Size(14, 14));
            this.minimizeButton.ButtonImage = this.buttonImages.Images[2];
            this.minimizeButton.Dock = DockStyle.Right;
            this.minimizeButton.MouseDown += new MouseEventHandler(this.MinimizeButton_MouseDown);

            this.topBand.Dock = DockStyle.Top;
            this.topBand.Name = "TopBand";
            this.topBand.Size = new Size(200, 18);
            this.topBand.BackColor = SystemColors.ActiveCaption;
            this.topBand.DockPadding.Top = 2;
            this.topBand.DockPadding.Bottom = 2;
            this.topBand.DockPadding.Right = 4;
            this.topBand.Paint += new PaintEventHandler(this.TopBand_Paint);
            this.topBand.Controls.AddRange(new Control[]{this.minimizeButton, this.closeButton});

            this.toggleBand.Dock = DockStyle.Bottom;
            this.toggleBand.Name = "Toggle";
            this.toggleBand.Size = new Size(200, 24);
            this.toggleBand.BackColor = Color.FromArgb(247, 243, 233);
            this.toggleBand.MouseDown += new MouseEventHandler(this.ToggleBand_MouseDown);
            this.toggleBand.Paint += new PaintEventHandler(this.ToggleBand_Paint);

            this.treePanel.Dock = DockStyle.Fill;
            this.treePanel.Name = "PanelTreeView";
            this.treePanel.DockPadding.Top = 4;
            this.treePanel.DockPadding.Bottom = 4;
            this.treePanel.DockPadding.Left = 1;
            this.treePanel.DockPadding.Right = 1;
            this.treePanel.Paint += new PaintEventHandler(this.TreePanel_Paint);

            this.FieldTree.BorderStyle = BorderStyle.None;
            this.FieldTree.ImageList = this.treeImages;
            this.FieldTree.Size = new Size(200, 152);
            this.FieldTree.Dock = DockStyle.Fill;
            this.FieldTree.ItemDrag += new ItemDragEventHandler(this.FieldTree_ItemDrag);

            this.ReportTree.BorderStyle = BorderStyle.None;
            this.ReportTree.ImageList = this.treeImages;
            this.ReportTree.Size = new Size(200, 152);
            this.ReportTree.Dock = DockStyle.Fill;
            this.ReportTree.AfterSelect += new TreeViewEventHandler(this.ReportTree_AfterSelect);

            this.treePanel.Controls.AddRange(new Control[]{this.FieldTree, this.ReportTree});

            this.Controls.AddRange(new Control[]{this.treePanel, this.topBand, this.toggleBand});

            this.Resize += new EventHandler(this.OnPanelResize);
            this.topBand.ResumeLayout(false);
            this.toggleBand.ResumeLayout(false);
            this.FieldTree.ResumeLayout(false);
            this.ReportTree.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        /// <summary>
        /// A click outside both tabs leaves activeTab unchanged but still repaints. Both bands are
        /// invalidated because the caption text depends on activeTab and the tree swap happens in
        /// ToggleBand_Paint.
        /// </summary>
        void ToggleBand_MouseDown(object sender, MouseEventArgs e) {
            Point point = new Point(e.X, e.Y);
            if (reportTabBounds.Contains(point)) {
                this.activeTab = ExplorerTab.Reports;
            }
            else if (fieldTabBounds.Contains(point)) {
                this.activeTab = ExplorerTab.Fields;
            }
            this.toggleBand.Invalidate();
            this.topBand.Invalidate();
        }

        void OnPanelResize(object sender, EventArgs e) {
            LayoutTabs();
            Invalidate();
        }

        /// <summary>
        /// Examples: width 250 gives 105 and 85 with the field tab at x 105; width 190 gives 97 and
        /// 85 at x 97 (190-93=97 &gt; 85); width 150 gives (150-8)/2 = 71 for each tab, with the
        /// field tab at x 71.
        /// </summary>
        void LayoutTabs() {
            int c = this.toggleBand.Width;
            if (c >= 198) {
                this.reportTabBounds.Width = 105;
                this.fieldTabBounds.Width = 85;
                this.fieldTabBounds.Location = new Point(this.reportTabBounds.Right, 0);
            }
            else if (c - 93 > 85) {
                this.reportTabBounds.Width = c - 93;
                this.fieldTabBounds.Width = 85;
                this.fieldTabBounds.Location = new Point(this.reportTabBounds.Right, 0);
            }
            else {
                this.reportTabBounds.Width = (c - 8) / 2;
                this.fieldTabBounds.Width = this.reportTabBounds.Width;
                this.fieldTabBounds.Location = new Point(this.reportTabBounds.Right, 0);
            }
        }

        void TopBand_Paint(object sender, PaintEventArgs e) {

            Graphics g = e.Graphics;
            // Leaves 32 pixels on the right for the two 14-pixel caption buttons and the right
            // padding.
            RectangleF r = new RectangleF(2, 1, this.topBand.Width - 32, 14);

            if (this.activeTab == ExplorerTab.Reports) {
                g.DrawString("Report Explorer", this.Font, SystemBrushes.ActiveCaptionText, r, this.captionFormat);
            }
            else if (this.activeTab == ExplorerTab.Fields) {
                g.DrawString("Data Fields", this.Font, SystemBrushes.ActiveCaptionText, r, this.captionFormat);
            }

        }

        void ToggleBand_Paint(object sender, PaintEventArgs e) {

            Graphics g = e.Graphics;
            // Text starts 20 pixels in, past the tab icon. On a narrow tab the width can be zero
            // or negative (a 20-wide tab gives -2), and the label is then skipped below.
            RectangleF r1 = new RectangleF(this.reportTabBounds.X + 20, this.reportTabBounds.Y + 4, this.reportTabBounds.Width - 22, 16);
            RectangleF r2 = new RectangleF(this.fieldTabBounds.X + 20, this.fieldTabBounds.Y + 4, this.fieldTabBounds.Width - 22, 16);

            this.ReportTree.SuspendLayout();
            this.FieldTree.SuspendLayout();

            g.DrawLine(SystemPens.ControlDarkDark, 0, 0, this.toggleBand.Width, 0);

            // Tree visibility is switched here, during paint, so a tab click takes effect on the
            // repaint that the click handler requests.
            if (this.activeTab == ExplorerTab.Reports) {

                this.ReportTree.Visible = true;
                this.FieldTree.Visible = false;

                g.FillRectangle(SystemBrushes.Control, this.reportTabBounds);
                g.DrawLine(SystemPens.ControlDarkDark, reportTabBounds.Right, reportTabBounds.Y, reportTabBounds.Right, reportTabBounds.Bottom);
                g.DrawLine(SystemPens.ControlDarkDark, reportTabBounds.X, reportTabBounds.Bottom, reportTabBounds.Right, reportTabBounds.Bottom);
                g.DrawLine(SystemPens.ControlLightLight, reportTabBounds.X - 1, reportTabBounds.Y, reportTabBounds.X - 1, reportTabBounds.Bottom);
                // In report mode this draws a short separator on the right edge of the inactive
                // field tab.
                g.DrawLine(SystemPens.ControlDark, fieldTabBounds.Right, fieldTabBounds.Y + 3, fieldTabBounds.Right, fieldTabBounds.Bottom - 3);

                if (r1.Width > 0)
                    g.DrawString("Report Explorer", this.Font, SystemBrushes.ControlText, r1, this.captionFormat);
                if (r2.Width > 0)
                    g.DrawString("Data Fields", this.Font, SystemBrushes.FromSystemColor(SystemColors.GrayText), r2, this.captionFormat);
            }
            else if (this.activeTab == ExplorerTab.Fields) {

                this.ReportTree.Visible = false;
                this.FieldTree.Visible = true;

                g.FillRectangle(SystemBrushes.Control, this.fieldTabBounds);
                g.DrawLine(SystemPens.ControlDarkDark, fieldTabBounds.Right, fieldTabBounds.Y, fieldTabBounds.Right, fieldTabBounds.Bottom);
                g.DrawLine(SystemPens.ControlDarkDark, fieldTabBounds.X, fieldTabBounds.Bottom, fieldTabBounds.Right, fieldTabBounds.Bottom);
                g.DrawLine(SystemPens.ControlLightLight, fieldTabBounds.X - 1, fieldTabBounds.Y, fieldTabBounds.X - 1, fieldTabBounds.Bottom);

                if (r2.Width > 0)
                    g.DrawString("Data Fields", this.Font, SystemBrushes.ControlText, r2, this.captionFormat);
                if (r1.Width > 0)
                    g.DrawString("Report Explorer", this.Font, SystemBrushes.FromSystemColor(SystemColors.GrayText), r1, this.captionFormat);
            }

            // The icon is drawn only when the tab is at least 20 pixels wide.
            if (this.reportTabBounds.X + 20 <= this.reportTabBounds.Right)
                g.DrawImage(this.treeImages.Images[10], this.reportTabBounds.X + 2, this.reportTabBounds.Y + 2);

            if (this.fieldTabBounds.X + 20 <= this.fieldTabBounds.Right)
                g.DrawImage(this.treeImages.Images[15], this.fieldTabBounds.X + 2, this.fieldTabBounds.Y + 2);

            this.ReportTree.ResumeLayout(false);
            this.FieldTree.ResumeLayout(false);

        }

        void TreePanel_Paint(object sender, PaintEventArgs e) {
            // The frame starts at y 3 and is 7 pixels shorter than the panel, so it sits inside
            // the 4-pixel top and bottom padding around the tree.
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 3, this.treePanel.Width - 1, this.treePanel.Height - 7);
        }


        /// <summary>
        /// Passes the tree's sender and args on unchanged to ReportNodeSelected subscribers.
        /// </summary>
        void ReportTree_AfterSelect(object sender, TreeViewEventArgs e) {
            this.reportNodeSelected(sender, e);
        }

        void FieldTree_ItemDrag(object sender, ItemDragEventArgs e) {
            this.fieldItemDrag(sender, e);
        }

        /// <summary>
        /// Hides the whole panel and reports Close; Restore is what brings it back.
        /// </summary>
        void CloseButton_MouseDown(object sender, MouseEventArgs e) {
            this.Hide();
            this.captionState = CaptionButton.Close;
            this.captionButtonClicked(CaptionButton.Close);
        }

        /// <summary>
        /// Folds when unfolded and unfolds when folded. In any other state, such as Close, it only
        /// repaints the button. Folding saves the height, shrinks the panel to the caption band's
        /// 18 pixels and swaps the button to image 1 with a Maximize tooltip.
        /// </summary>
        void MinimizeButton_MouseDown(object sender, MouseEventArgs e) {
            if (this.captionState == CaptionButton.Maximize) {
                this.captionState = CaptionButton.Minimize;
                this.minimizeButton.ButtonImage = this.buttonImages.Images[1];
                this.minimizeButton.ToolTipText = "Maximize";
                this.restoreHeight = this.Height;
                this.Height = this.topBand.Height;
                this.toggleBand.Hide();
                this.treePanel.Hide();
                this.captionButtonClicked(CaptionButton.Minimize);
            }
            else if (this.captionState == CaptionButton.Minimize) {
                this.Restore();
                this.captionButtonClicked(CaptionButton.Maximize);
            }
            this.minimizeButton.Invalidate();
        }

        /// <summary>
        /// Unfolds the panel with image 2 and a Minimize tooltip. It also shows a panel hidden by
        /// Close, so callers can use it to reopen the explorer.
        /// </summary>
        internal void Restore() {
            this.captionState = CaptionButton.Maximize;
            this.minimizeButton.ButtonImage = this.buttonImages.Images[2];
            this.minimizeButton.ToolTipText = "Minimize";
            // Uses the height saved by the last fold; before any fold the current height is kept.
            if (this.restoreHeight > 0)
                this.Height = this.restoreHeight;
            this.toggleBand.Show();
            this.treePanel.Show();
            if (!this.Visible)
                this.Show();
        }

        /// <summary>
        /// Only the minimize button is hidden; the close button stays.
        /// </summary>
        internal void HideMinimizeButton() {
            this.minimizeButton.Hide();
        }

        internal void ShowMinimizeButton() {
            this.minimizeButton.Show();
        }
    }
}
