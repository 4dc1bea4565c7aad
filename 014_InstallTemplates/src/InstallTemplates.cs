/*
 * Builds the dialog shown when the program runs without arguments: three buttons set in one row by
 * NewButton, with a status label beneath them. Install and Uninstall both go through RunAndShow.
 * It shows a busy text, calls the static Run on the UI thread, and then puts Run's one-line
 * outcome in the label. Run wraps Installer and UnInstaller and turns any exception into a failure
 * line. frmInstaller calls the same Run for command-line runs.
 */
namespace InstallTemplates
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The form of a run without arguments: Install, Uninstall and Close, and a status line with
    /// the outcome of the last action.
    /// </summary>
    public class InstallTemplates : Form
    {
        private Button btnInstall;
        private Button btnUninstall;
        private Button btnClose;
        private Label lblStatus;

        public InstallTemplates()
        {
            // Buttons start 120 pixels apart (12, 132, 252) and are 110 wide, leaving 10-pixel
            // gaps. The last ends at 362, inside the 374-wide client area.
            this.btnInstall = NewButton("&Install", 12);
            this.btnInstall.Click += new EventHandler(this.btnInstall_Click);
            this.btnUninstall = NewButton("&Uninstall", 132);
            this.btnUninstall.Click += new EventHandler(this.btnUninstall_Click);
            this.btnClose = NewButton("&Close", 252);
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.lblStatus = new Label();
            this.lblStatus.Bounds = new Rectangle(12, 56, 350, 40);
            this.lblStatus.Text = "Installs or removes the DataReports.NET Visual Studio templates.";
            this.Controls.Add(this.lblStatus);
            // Enter runs Install and Escape runs Close.
            this.AcceptButton = this.btnInstall;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(374, 108);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DataReports.NET templates";
        }

        private Button NewButton(string text, int left)
        {
            Button button = new Button();
            button.Text = text;
            button.Bounds = new Rectangle(left, 16, 110, 28);
            this.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Runs the install or the uninstall and returns the outcome as one line. A failed run
        /// also sets the exit code to 1.
        /// </summary>
        internal static string Run(bool install)
        {
            try
            {
                if (!install)
                {
                    // UnInstall ends silently at its first failure, so it reports nothing more.
                    new UnInstaller().UnInstall();
                    return "Uninstall done.";
                }
                Installer installer = new Installer();
                installer.Install();
                // Count adds up the files, folders and registry keys the installer set up. Zero
                // means no source file or target folder was found.
                if (installer.Count == 0)
                    return "Install done: nothing to install was found.";
                return "Install done: " + installer.Count + " item(s) set up.";
            }
            catch (Exception ex)
            {
                Environment.ExitCode = 1;
                return (install ? "Install" : "Uninstall") + " failed: " + ex.Message;
            }
        }

        private void RunAndShow(bool install)
        {
            this.lblStatus.Text = install ? "Installing..." : "Uninstalling...";
            // Run blocks the UI thread, so the busy text must be painted now. Without this refresh
            // it would never appear before the outcome replaces it.
            this.lblStatus.Refresh();
            this.Cursor = Cursors.WaitCursor;
            this.lblStatus.Text = Run(install);
            this.Cursor = Cursors.Default;
        }

        private void btnInstall_Click(object sender, EventArgs e)
        {
            RunAndShow(true);
        }

        private void btnUninstall_Click(object sender, EventArgs e)
        {
            RunAndShow(false);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
