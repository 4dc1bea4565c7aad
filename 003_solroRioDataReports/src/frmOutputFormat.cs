/*
 * Offers a dialog for choosing a format string: picking a preset in the list copies it into the
 * text box, and every text change redraws a sample number and date through
 * ReportLayouter.FormatValue. FormatString returns the text box's contents, whichever button
 * closed the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace solroRio.DataReports
{
	/// <summary>
	/// Picks the output format of a text box: a common .NET format string from the list, or one typed
	/// in. The sample shows a number and a date formatted with it as the report would.
	/// </summary>
	public class frmOutputFormat : Form, IOutputFormatDialog
	{
		/// <summary>
		/// The empty entry, listed as "(none)", stands for no format; list indexes match this
		/// array, which the selection handler relies on.
		/// </summary>
		private static readonly string[] formats = { "", "N0", "N2", "C", "P", "E", "0.00", "#,##0.00", "d", "D", "g", "yyyy-MM-dd", "HH:mm:ss" };
		private static readonly object sampleNumber = 1234.5678;
		private static readonly object sampleDate = new DateTime(2001, 2, 3, 14, 5, 6);

		private readonly ListBox lbFormats = new ListBox();
		private readonly TextBox tbxFormat = new TextBox();
		private readonly Label lblSample = new Label();

		public frmOutputFormat()
		{
			Text = "Output Format";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 260);
			lbFormats.SetBounds(8, 8, 304, 150);
			foreach (string format in formats)
				lbFormats.Items.Add(format.Length == 0 ? "(none)" : format);
			lbFormats.SelectedIndexChanged += (s, e) => tbxFormat.Text = formats[lbFormats.SelectedIndex];
			tbxFormat.SetBounds(8, 166, 304, 20);
			tbxFormat.TextChanged += (s, e) => ShowSample();
			lblSample.SetBounds(8, 192, 304, 32);
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(156, 228, 75, 24) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(237, 228, 75, 24) };
			Controls.AddRange(new Control[] { lbFormats, tbxFormat, lblSample, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
			// Called once here so the samples show before any text change.
			ShowSample();
		}

		public string FormatString
		{
			get { return tbxFormat.Text; }
		}

		public DialogResult ShowDialogEx()
		{
			return ShowDialog();
		}

		private void ShowSample()
		{
			string format = FormatString;
			object number = sampleNumber, date = sampleDate;
			// Locals are passed because FormatValue takes value and format by ref; the date line
			// uses whatever format the number call left behind.
			lblSample.Text = ReportLayouter.FormatValue(ref number, ref format) + "\n" + ReportLayouter.FormatValue(ref date, ref format);
		}
	}
}
