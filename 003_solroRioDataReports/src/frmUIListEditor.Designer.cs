using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace solroRio.DataReports
{
	public partial class frmUIListEditor : System.Windows.Forms.Form, IListEditorDialog
    {
        #region Override Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmUIListEditor));
            this.CancelButton = new System.Windows.Forms.Button();
            this.OkButton = new System.Windows.Forms.Button();
            this.DeleteButton = new System.Windows.Forms.Button();
            this.AddButton = new System.Windows.Forms.Button();
            this.MoveDownButton = new System.Windows.Forms.Button();
            this.MoveUpButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbxNewItem = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cbCancel
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CancelButton.Location = new System.Drawing.Point(360, 344);
            this.CancelButton.Name = "cbCancel";
            this.CancelButton.Size = new System.Drawing.Size(64, 24);
            this.CancelButton.TabIndex = 19;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // cbOK
            // 
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OkButton.Location = new System.Drawing.Point(264, 344);
            this.OkButton.Name = "cbOK";
            this.OkButton.Size = new System.Drawing.Size(64, 24);
            this.OkButton.TabIndex = 18;
            this.OkButton.Text = "OK";
            this.OkButton.Click += new System.EventHandler(this.OnOKClick);
            // 
            // cbDelete
            // 
            this.DeleteButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DeleteButton.Location = new System.Drawing.Point(104, 344);
            this.DeleteButton.Name = "cbDelete";
            this.DeleteButton.Size = new System.Drawing.Size(64, 24);
            this.DeleteButton.TabIndex = 23;
            this.DeleteButton.Text = "Delete";
            this.DeleteButton.Click += new System.EventHandler(this.OnDelClick);
            // 
            // cbAdd
            // 
            this.AddButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AddButton.Location = new System.Drawing.Point(16, 344);
            this.AddButton.Name = "cbAdd";
            this.AddButton.Size = new System.Drawing.Size(64, 24);
            this.AddButton.TabIndex = 22;
            this.AddButton.Text = "Add";
            this.AddButton.Click += new System.EventHandler(this.OnAddClick);
            // 
            // cbMoveDown
            // 
            this.MoveDownButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MoveDownButton.Image = ((System.Drawing.Image)(resources.GetObject("cbMoveDown.Image")));
            this.MoveDownButton.Location = new System.Drawing.Point(440, 80);
            this.MoveDownButton.Name = "cbMoveDown";
            this.MoveDownButton.Size = new System.Drawing.Size(24, 32);
            this.MoveDownButton.TabIndex = 25;
            this.MoveDownButton.Click += new System.EventHandler(this.OnMoveDownClick);
            // 
            // cbMoveUp
            // 
            this.MoveUpButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MoveUpButton.Image = ((System.Drawing.Image)(resources.GetObject("cbMoveUp.Image")));
            this.MoveUpButton.Location = new System.Drawing.Point(440, 40);
            this.MoveUpButton.Name = "cbMoveUp";
            this.MoveUpButton.Size = new System.Drawing.Size(24, 32);
            this.MoveUpButton.TabIndex = 24;
            this.MoveUpButton.Click += new System.EventHandler(this.OnMoveUpClick);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.TabIndex = 26;
            this.label1.Text = "Members:";
            // 
            // tbxNewItem
            // 
            this.tbxNewItem.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxNewItem.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbxNewItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbxNewItem.Location = new System.Drawing.Point(16, 304);
            this.tbxNewItem.Name = "tbxNewItem";
            this.tbxNewItem.Size = new System.Drawing.Size(408, 23);
            this.tbxNewItem.TabIndex = 28;
            this.tbxNewItem.Text = "";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(16, 280);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(392, 23);
            this.label2.TabIndex = 29;
            this.label2.Text = "To Add New Item Enter Data Below And Use Add Button";
            // 
            // frmUIListEditor
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(482, 391);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbxNewItem);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.MoveDownButton);
            this.Controls.Add(this.MoveUpButton);
            this.Controls.Add(this.DeleteButton);
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmUIListEditor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmUIListEditor";
            this.ResumeLayout(false);

        }
        #endregion

    }
}
