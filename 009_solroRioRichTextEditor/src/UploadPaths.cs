namespace solroRio.RichTextEditor
{
	/// <summary>
	/// Paths the upload dialogs receive from the editor.
	/// </summary>
	public class UploadPaths
	{
		/// <summary>
		/// The editor's client folder (virtual path) from the ClientFolder value the dialog is given, with "/"
		/// separators and a trailing "/"; null when the value is empty.
		/// </summary>
		public static string ExtractClientFolder(string value)
		{
			if (value == null || value.Trim().Length == 0)
				return null;
			string folder = value.Trim().Replace('\\', '/');
			return folder.EndsWith("/") ? folder : folder + "/";
		}
	}
}
