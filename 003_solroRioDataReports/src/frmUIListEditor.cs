/*
 * A modal dialog for editing an ordered list of strings. The caller sets ListData, the user adds,
 * deletes and reorders entries, and the caller reads ListData back. Every edit changes the
 * listItems ArrayList first, and RefreshListBox then rebuilds the owner-drawn list box from it, so
 * the box is only a view of that list. Reordering uses the up and down buttons, which swap
 * neighbours, or drag and drop: mouse-down records _dragIndex, drop records _dropIndex, and
 * MoveDragItem shifts the items between them. OK and Cancel only close the form; the result comes
 * from each button's DialogResult, and ListData returns the edited list either way.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

namespace solroRio.DataReports
{
	public partial class frmUIListEditor : System.Windows.Forms.Form, IListEditorDialog
    {
        #region Instance Fields Below

        internal System.Windows.Forms.Button CancelButton;
        internal System.Windows.Forms.Button OkButton;
        internal System.Windows.Forms.Button MoveDownButton;
        internal System.Windows.Forms.Button MoveUpButton;
        internal System.Windows.Forms.Button DeleteButton;
        internal System.Windows.Forms.Button AddButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbxNewItem;
        /// <summary>
        /// Working copy of the list, holding strings only, since GetItemList casts every element to
        /// string.
        /// </summary>
        private ArrayList listItems;
        public bool IsModified = false;

        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Created in code by CreateListBox rather than in InitializeComponent.
        /// </summary>
        private DoubleBufferedListBox lbGroupOrder;
        /// <summary>
        /// _dragIndex is set on mouse-down and _dropIndex on drop. MoveDragItem reads both, so they
        /// must be set in that order.
        /// </summary>
        private int _dragIndex;
        private int _dropIndex;

        #endregion

        #region Instance Properties
        /// <summary>
        /// Replaces the whole list; a null or empty array leaves it empty. The getter returns a new
        /// array, so changing that array does not change the dialog.
        /// </summary>
        public string[] ListData {
            set {
                listItems.Clear();
                if (value != null && value.Length != 0) {
                    listItems.AddRange(value);
                }
                RefreshListBox();
            }
            get {
                return GetItemList();
            }
        }

        public string Caption {
            set { this.Text = value;}
        }
        #endregion
          
        #region Constructor
        public frmUIListEditor()
        {
            // Must exist before anything calls RefreshListBox or the ListData setter.
            listItems = new ArrayList();
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Creates lbGroupOrder, which RefreshListBox needs. The ListData setter refreshes the
            // box, so setting it before the dialog is shown is valid once the constructor has run.
            CreateListBox();
            
            this.Load += new EventHandler(OnFormLoad);
        }
        #endregion

        #region Event Handlers
        private void OnFormLoad(object sender, EventArgs e)
        {
            RefreshListBox();
        }
        #endregion Event Handlers

        #region CreateListBox
        private void CreateListBox()
        {
            lbGroupOrder = new DoubleBufferedListBox();
            lbGroupOrder.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lbGroupOrder.DisplayMember = "Name";
            lbGroupOrder.AllowDrop=true;
            // Owner drawing with a fixed 22-pixel row height routes every row through
            // OnDrawLBItem.
            lbGroupOrder.DrawMode=DrawMode.OwnerDrawFixed;
            lbGroupOrder.ItemHeight=22;
            lbGroupOrder.Location=new Point(16, 40);
            lbGroupOrder.Name="lbGroupOrder";
            lbGroupOrder.Size=new Size(408, 232);
            lbGroupOrder.DrawItem+=new DrawItemEventHandler(OnDrawLBItem);
            lbGroupOrder.MouseDown+=new MouseEventHandler(OnLBMouseDown);
            lbGroupOrder.DragEnter+=new DragEventHandler(OnLBDragEnter);
            lbGroupOrder.DragDrop+=new DragEventHandler(OnLBDragDrop);
            Controls.Add(lbGroupOrder);
        }
        #endregion

        #region GetItemList
        /// <summary>
        /// Copies item by item with a cast, so an element that is not a string would throw
        /// InvalidCastException.
        /// </summary>
        private string[] GetItemList() {
            string[] strItems = new string[listItems.Count];
            for (int i = 0; i < listItems.Count; i++) {
                strItems[i] = (string)listItems[i];
            }
            return strItems;
        }
        #endregion GetItemList

        #region Data List Management
        # region RefreshListBox
        /// <summary>
        /// Clearing the items drops the selection, so callers that want to keep one set
        /// SelectedIndex after this call.
        /// </summary>
        private void RefreshListBox()
        {
            lbGroupOrder.BeginUpdate();
            lbGroupOrder.Items.Clear();
            lbGroupOrder.Items.AddRange(listItems.ToArray());
            lbGroupOrder.EndUpdate();
        }
        # endregion RefreshListBox

        #region OnDrawLBItem
        /// <summary>
        /// Each row gets a 20-pixel bevelled gutter showing its zero-based index, with the item
        /// text drawn from 25 pixels in. An index of -1, raised for an empty box, draws nothing.
        /// </summary>
        private void OnDrawLBItem(object sender, DrawItemEventArgs e)
        {
            if (e == null) return;
            if (e.Index < 0 || this.lbGroupOrder.Items.Count == 0) return;

            Rectangle bounds = e.Bounds;
            Rectangle textRect = new Rectangle(e.Bounds.X + 20,
                                               e.Bounds.Y,
                                               e.Bounds.Width - 20,
                                               e.Bounds.Height);

            Rectangle bevelRect = new Rectangle(e.Bounds.X,
                                                e.Bounds.Y,
                                                20,
                                                e.Bounds.Height);
            // Light line along the top and left of the gutter and dark line along its bottom and
            // right, giving a raised look.
            Point[] topLine = new Point[]{new Point(20, e.Bounds.Y),
                                             new Point(e.Bounds.X, e.Bounds.Y),
                                             new Point(e.Bounds.X, e.Bounds.Y + e.Bounds.Height -1)};

            Point[] bottomLine = new Point[]{new Point(e.Bounds.X, e.Bounds.Y + e.Bounds.Height -1),
                                                new Point(e.Bounds.X + 20, e.Bounds.Y + e.Bounds.Height -1),
                                                new Point(20, e.Bounds.Y)};

            Brush backBrush;
            // A selected row is highlighted only in the text area; the gutter keeps its control
            // colour.
            if ((e.State & DrawItemState.Selected) > 0)
            {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, textRect);
                backBrush = SystemBrushes.HighlightText;

            }
            else
            {
                e.Graphics.FillRectangle(SystemBrushes.Window, bounds);
                backBrush = SystemBrushes.ControlText;
            }

            e.Graphics.FillRectangle(SystemBrushes.Control, bevelRect);
            e.Graphics.DrawLines(SystemPens.ControlLightLight, topLine);
            e.Graphics.DrawLines(SystemPens.ControlDark, bottomLine);

            // Centres the index in the gutter at x = 10 minus half its width, for example a text 8
            // pixels wide starts at x = 6.
            e.Graphics.DrawString(e.Index.ToString(), e.Font,
                                  SystemBrushes.ControlText, 10.0f - e.Graphics.MeasureString(e.Index.ToString(), e.Font, 20).Width / 2, bounds.Y + 4);

            e.Graphics.DrawString(lbGroupOrder.Items[e.Index].ToString(), e.Font,
                                  backBrush, bounds.X + 25, bounds.Y + 4);
        } // OnDrawLBItem
        #endregion OnDrawLBItem

        #region OnMoveUpClick
        /// <summary>
        /// Swaps the selected item with the one above it. The first item (0) and no selection (-1)
        /// are ignored. The selection is set again after the refresh so it follows the moved item.
        /// </summary>
        private void OnMoveUpClick(object sender, System.EventArgs e)
        {
            int iDrag = lbGroupOrder.SelectedIndex;

            if (iDrag > 0)
            {
                object oTemp;

                oTemp = listItems[iDrag];
                listItems[iDrag]=listItems[iDrag - 1];
                listItems[iDrag - 1]=oTemp;
                RefreshListBox();
                lbGroupOrder.SelectedIndex = iDrag - 1;
            }
        } // OnMoveUpClick
        #endregion OnMoveUpClick

        #region OnMoveDownClick
        private void OnMoveDownClick(object sender, System.EventArgs e)
        {
            int iDrop = lbGroupOrder.SelectedIndex;

            // Ignores no selection and the last item, for example index 2 in a list of 3.
            if (iDrop >= 0 && iDrop < (int)(listItems.Count - 1))
            {
                object oTemp;

                oTemp = listItems[iDrop];
                listItems[iDrop]=listItems[iDrop + 1];
                listItems[iDrop + 1]=oTemp;
                RefreshListBox();
                lbGroupOrder.SelectedIndex = iDrop+1;
            }
        } // OnMoveDownClick
        #endregion OnMoveDownClick

        #region OnLBMouseDown
        /// <summary>
        /// Any press on an item starts a drag. The payload is the text "dragGroup." followed by the
        /// item text, while the item actually moved is identified by _dragIndex.
        /// </summary>
        private void OnLBMouseDown(object sender, MouseEventArgs e)
        {
            Point point = new Point(e.X, e.Y);
            ListBox lb = (ListBox)sender;

            _dragIndex = lb.IndexFromPoint(point);

            if (_dragIndex >= 0)
            {
                string lbGroupOrderDragIndex = "dragGroup." + lb.Items[_dragIndex].ToString();
                lb.DoDragDrop(lbGroupOrderDragIndex, DragDropEffects.Move);
            }
        } // OnLBMouseDown
        #endregion OnLBMouseDown

        #region OnLBDragEnter
        private void OnLBDragEnter(object sender, DragEventArgs e)
        {
            // Accepts only text whose part before the first '.' is "dragGroup". An item "a.b"
            // gives "dragGroup.a.b", which still splits to "dragGroup".
            string dragData = e.Data.GetData(DataFormats.Text) as string;
            if (dragData != null && dragData.Split(new char[] { '.' })[0].Equals("dragGroup"))
                e.Effect = DragDropEffects.Move;
            else
                e.Effect = DragDropEffects.None;
        } //OnLBDragEnter
        #endregion OnLBDragEnter

        #region OnLBDragDrop
        private void OnLBDragDrop(object sender, DragEventArgs e)
        {
            ListBox lb = (ListBox)sender;
            string[] args = ((string)e.Data.GetData(DataFormats.Text)).Split(new char[] { '.' });
            // Drag coordinates are in screen space and must be converted before hit-testing. A
            // drop below the last row gives -1 and is ignored.
            Point point = lb.PointToClient(new Point(e.X, e.Y));

            _dropIndex = lb.IndexFromPoint(point);

            if (_dropIndex >= 0)
            {
                if (args[0].Equals("dragGroup"))
                {
                    MoveDragItem();
                    RefreshListBox();
                    lbGroupOrder.SelectedIndex = _dropIndex;
                }
            }
        } // OnLBDragDrop
        #endregion OnLBDragDrop

        #region MoveDragItem
        /// <summary>
        /// Moves the item at _dragIndex to _dropIndex and shifts the items between them one place
        /// toward the gap; equal indices change nothing. Example: [A,B,C,D] with drag 3 and drop 1
        /// sets slot 1 to D, then carries B into 2 and C into 3, giving [A,D,B,C].
        /// </summary>
        private void MoveDragItem()
        {
            object oTemp;

            if (_dropIndex < _dragIndex)
            {
                oTemp = listItems[_dropIndex];
                listItems[_dropIndex]=listItems[_dragIndex];
                for (int i = _dropIndex + 1; i <= _dragIndex; i++)
                {
                    object holder = listItems[i];
                    listItems[i] = oTemp;
                    oTemp = holder;
                }
            }
            else if (_dropIndex > _dragIndex)
            {
                // Downward case: [A,B,C,D] with drag 0 and drop 2 sets slot 2 to A, then carries C
                // into 1 and B into 0, giving [B,C,A,D].
                oTemp = listItems[_dropIndex];
                listItems[_dropIndex]=listItems[_dragIndex];
                for (int i = (_dropIndex - 1); i >= _dragIndex; i--)
                {
                    object holder = listItems[i];
                    listItems[i] = oTemp;
                    oTemp = holder;
                }
            }
        } // MoveDragItem
        #endregion MoveDragItem

        #region OnAddClick
        /// <summary>
        /// The text is rejected when Helper.IsNullString returns true. Otherwise it is appended at
        /// the end without any duplicate check, and the input box is cleared.
        /// </summary>
        private void OnAddClick(object sender, EventArgs e) {
            string newItem = tbxNewItem.Text;
            if (Helper.IsNullString(newItem)) return;
            listItems.Add(newItem);
            RefreshListBox();
            tbxNewItem.Text = string.Empty;
        }
        #endregion OnAddClick

        #region OnDelClick
        private void OnDelClick(object sender, EventArgs e)
        {
            int iIndex = lbGroupOrder.SelectedIndex;
            // Warns instead of deleting when nothing is selected.
            if (iIndex < 0 || iIndex >= listItems.Count)
            {
                MessageBox.Show("Select Item to Delete", "Delete Item", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            listItems.RemoveAt(iIndex);
            RefreshListBox();
        }
        #endregion OnDelClick

        #region OnCancelClick
        private void OnCancelClick(object sender, EventArgs e)
        {
            // Closing is all this does. Edits already made to listItems stay in place, and the
            // caller tells Cancel from OK by the DialogResult.
            Close();
        }
        #endregion OnCancelClick

        #region OnOKClick
        private void OnOKClick(object sender, EventArgs e)
        {
            Close();
        }
        #endregion OnOKClick
        #endregion Data List Management

        #region ShowDialogEx
        public DialogResult ShowDialogEx() {
            // Satisfies IListEditorDialog by showing the form modally.
            return ShowDialog();
        }
        #endregion

        #region SetLocalization
        public void SetLocalization(Languages languages) {
        }
        #endregion

        #region DoubleBufferedListBox
        /// <summary>
        /// List box with double buffering and full repaint on resize, so rebuilding or redrawing
        /// the owner-drawn rows does not flicker.
        /// </summary>
        internal class DoubleBufferedListBox : ListBox {
            internal DoubleBufferedListBox() {
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.DoubleBuffer, true);
                SetStyle(ControlStyles.ResizeRedraw, true);
            }
        }
        #endregion DoubleBufferedListBox
    } // frmUIListEditor
}
