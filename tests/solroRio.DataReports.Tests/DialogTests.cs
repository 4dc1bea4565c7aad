using System.Linq;
using System.Windows.Forms;
using solroRio.DataReports;
using Xunit;

public class DialogTests
{
	// The list editor loads its arrow images from the embedded resources and hands back the edited list.
	[Fact]
	public void ListEditorKeepsTheListItWasGiven()
	{
		using (var editor = new frmUIListEditor())
		{
			IListEditorDialog dialog = editor;
			dialog.ListData = new[] { "Region", "City" };

			Assert.Equal(new[] { "Region", "City" }, dialog.ListData);
			Assert.Equal(2, editor.Controls.OfType<Button>().Count(b => b.Image != null));
		}
	}

	[Fact]
	public void OutputFormatDialogReturnsTheChosenFormat()
	{
		using (var form = new frmOutputFormat())
		{
			form.Controls.OfType<ListBox>().Single().SelectedIndex = 2;

			Assert.Equal("N2", ((IOutputFormatDialog)form).FormatString);
		}
	}
}
