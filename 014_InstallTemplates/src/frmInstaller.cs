namespace InstallTemplates
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The form of a command-line run: installs (install = true) or uninstalls as soon as it is
    /// shown, shows what it is doing, and closes when done, which ends the program.
    /// </summary>
    public class frmInstaller : Form
    {
        private bool install;
        private Label lblStatus;

        public frmInstaller(bool install)
        {
            this.install = install;
            this.lblStatus = new Label();
            this.lblStatus.Dock = DockStyle.Fill;
            this.lblStatus.TextAlign = ContentAlignment.MiddleCenter;
            this.lblStatus.Text = install ? "Installing the DataReports.NET templates..." : "Removing the DataReports.NET templates...";
            this.Controls.Add(this.lblStatus);
            this.ClientSize = new Size(380, 80);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DataReports.NET templates";
            this.Shown += new EventHandler(this.frmInstaller_Shown);
        }

        private void frmInstaller_Shown(object sender, EventArgs e)
        {
            this.lblStatus.Refresh();
            this.lblStatus.Text = InstallTemplates.Run(this.install);
            this.lblStatus.Refresh();
            // The outcome also goes to the console, where a command-line run can read it.
            Console.WriteLine(this.lblStatus.Text);
            this.Close();
        }
    }
}
