/*
 * A dialog for PDF export options that starts from reset PdfExportSettings and, on OK, copies the
 * title, the passwords and the compression, font and permission check boxes into them before
 * closing with a true result.
 */
using System.Windows;
using System.Windows.Controls;

namespace solroRio.DataReports.WpfViewer
{
	/// <summary>
	/// frmPDFExport.xaml çš„äº¤äº’é€»è¾‘
	/// </summary>
	public partial class frmPDFExport : Window
	{
		internal PdfExportSettings pdfSettings;

		public frmPDFExport()
		{
			InitializeComponent();
			pdfSettings = new PdfExportSettings();
			pdfSettings.Reset();
		}

		private void cbOK_Click(object sender, RoutedEventArgs e)
		{
			pdfSettings.Title = tbxTitle.Text;
			// Comparing with true turns an unchecked or indeterminate (null) box into false.
			pdfSettings.Compress = cbxCompress.IsChecked == true;
			pdfSettings.EmbedFont = cbxEmbedFonts.IsChecked == true;
			pdfSettings.UserPassword = tbxUserPwd.Text;
			pdfSettings.OwnerPassword = tbxOwnerPwd.Text;
			pdfSettings.AllowCopy = cbxAllowCopy.IsChecked == true;
			pdfSettings.AllowEdit = cbxAllowEdit.IsChecked == true;
			pdfSettings.AllowPrint = cbxAllowPrint.IsChecked == true;
			pdfSettings.AllowFormFilling = cbxAllowFromFilling.IsChecked == true;
			DialogResult = true;
		}

		private void cbCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
