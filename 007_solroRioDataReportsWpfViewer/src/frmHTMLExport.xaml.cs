/*
 * A dialog that collects HTML export options: the constructor resets a fresh HtmlExportSettings
 * and fills the form with defaults, and OK copies the title, multi-page flag and chosen character
 * set into it before closing with a true result.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace solroRio.DataReports.WpfViewer
{
	/// <summary>
	/// frmHTMLExport.xaml çš„äº¤äº’é€»è¾‘
	/// </summary>
	public partial class frmHTMLExport : Window
	{
		internal HtmlExportSettings htmlSettings;

		public frmHTMLExport()
		{
			InitializeComponent();
			htmlSettings = new HtmlExportSettings();
			htmlSettings.Reset();
			InitializeFields();
		}

		private void InitializeFields()
		{
			tbxTitle.Text = "";
			cbxIsMultiPage.IsChecked = false;
			cbxCharacterSet.Items.Clear();
			int index = 0;

			// The list shows every HtmlCharacterSet name in declaration order and preselects
			// Unicode.
			foreach (string name in Enum.GetNames(typeof(HtmlCharacterSet)))
			{
				cbxCharacterSet.Items.Add(name);

				if (name == HtmlCharacterSet.Unicode.ToString())
				{
					cbxCharacterSet.SelectedIndex = index;
				}
				index++;
			}
		}

		private void cbOK_Click(object sender, RoutedEventArgs e)
		{
			htmlSettings.Title = tbxTitle.Text;
			htmlSettings.IsMultiPage = cbxIsMultiPage.IsChecked == true;
			// Parsing the combo text works because the items are exactly the enum names added
			// above.
			htmlSettings.CharSet = (HtmlCharacterSet)Enum.Parse(typeof(HtmlCharacterSet), cbxCharacterSet.Text);
			DialogResult = true;
		}

		private void cbCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
