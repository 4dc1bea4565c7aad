using System;

namespace solroRio.RichTextEditor
{
	/// <summary>
	/// Handles FileUpload.OnUpload, raised when a posted file has been saved.
	/// </summary>
	public delegate void UploadHandler(object sender, EventArgs e);
}
