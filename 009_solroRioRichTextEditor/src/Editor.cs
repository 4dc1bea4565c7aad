using System.IO;

namespace solroRio.RichTextEditor
{
	/// <summary>
	/// The rich-text editor control. The editor itself is absent from this part; only the member its upload
	/// dialog (FileUpload) calls is here.
	/// </summary>
	public class Editor
	{
		/// <summary>
		/// Returns the text of an embedded resource of the editor (such as "uploadstyle.html"), or null when the
		/// assembly holds none of that name.
		/// </summary>
		public static string getuploadstyle(string name)
		{
			using (Stream stream = typeof(Editor).Assembly.GetManifestResourceStream("solroRio.RichTextEditor.Resources." + name))
			{
				if (stream == null)
					return null;
				using (StreamReader reader = new StreamReader(stream))
					return reader.ReadToEnd();
			}
		}
	}
}
