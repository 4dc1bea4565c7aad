/*
 * A dialog that lists the ImageType names in a combo box with Bmp preselected and, on OK, stores
 * the parsed choice in imgSettings.Format and closes with a true result; Cancel closes with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace solroRio.DataReports.WpfViewer
{
	/// <summary>
	/// frmImageExport.xaml çš„äº¤äº’é€»è¾‘
	/// </summary>
	public partial class frmImageExport : Window
	{
		internal ImgExportSettings imgSettings;

		public frmImageExport()
		{
			InitializeComponent();
			InitializeFields();
		}

		private void InitializeFields()
		{
			int index = 0;
			cbxImageType.Items.Clear();
			// The settings object is created before the list is filled, so it exists even if the
			// dialog is cancelled.
			imgSettings = new ImgExportSettings();

			foreach (string name in Enum.GetNames(typeof(ImageType)))
			{
				cbxImageType.Items.Add(name);

				if (name == ImageType.Bmp.ToString())
				{
					cbxImageType.SelectedIndex = index;
				}
				index++;
			}
		}

		private void cbOK_Click(object sender, RoutedEventArgs e)
		{
			imgSettings.Format = (ImageType)Enum.Parse(typeof(ImageType), cbxImageType.Text);
			DialogResult = true;
		}

		private void cbCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
