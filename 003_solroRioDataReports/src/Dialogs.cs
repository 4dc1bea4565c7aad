using System.Windows.Forms;

namespace solroRio.DataReports
{
	/// <summary>Dialog UITypeEditorList shows to edit a string list.</summary>
	public interface IListEditorDialog
	{
		string Caption { set; }
		string[] ListData { get; set; }
		DialogResult ShowDialogEx();
	}

	/// <summary>Dialog UITypeEditorOutputFormat shows to pick a text box output format.</summary>
	public interface IOutputFormatDialog
	{
		string FormatString { get; }
		DialogResult ShowDialogEx();
	}
}
