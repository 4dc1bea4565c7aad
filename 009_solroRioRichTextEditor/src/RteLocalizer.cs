using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Xml;

namespace solroRio.RichTextEditor
{
	/// <summary>
	/// The editor's user-interface strings in the user's language. They come from a language file under the
	/// client folder, {clientFolder}Languages/{name}.xml:
	///   &lt;Strings&gt;&lt;String ID="Upload"&gt;Upload&lt;/String&gt;...&lt;/Strings&gt;
	/// The first file found is used, trying for {name}: the culture setting (a language file the editor's settings
	/// name), the culture name ("de-DE"), its neutral culture ("de"), then "en". A key the file lacks, or no file,
	/// gives the default the caller passes, or the key itself when the caller passes none.
	/// </summary>
	public class RteLocalizer
	{
		private readonly Dictionary<string, string> _strings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public RteLocalizer(HttpContext context, string clientFolder, string cultureName, string cultureSetting)
		{
			if (context == null || string.IsNullOrEmpty(clientFolder))
				return;
			List<string> names = new List<string>();
			names.Add(cultureSetting);
			names.Add(cultureName);
			if (cultureName != null && cultureName.IndexOf('-') > 0)
				names.Add(cultureName.Substring(0, cultureName.IndexOf('-')));
			names.Add("en");
			foreach (string name in names)
			{
				if (string.IsNullOrEmpty(name))
					continue;
				string file = context.Server.MapPath(clientFolder + "Languages/" + name + ".xml");
				if (!File.Exists(file))
					continue;
				XmlDocument doc = new XmlDocument();
				doc.Load(file);
				foreach (XmlElement e in doc.DocumentElement.SelectNodes("String"))
					_strings[e.GetAttribute("ID")] = e.InnerText;
				return;
			}
		}

		/// <summary>
		/// The string of the key in the user's language, or defaultValue (the key when null) when the language file has none.
		/// </summary>
		public string getString(string key, string defaultValue)
		{
			string value;
			return _strings.TryGetValue(key, out value) ? value : defaultValue ?? key;
		}

		/// <summary>
		/// As getString, and defaultValue when there is no localizer.
		/// </summary>
		public static string SafeGetString(RteLocalizer localizer, string key, string defaultValue)
		{
			return localizer == null ? defaultValue : localizer.getString(key, defaultValue);
		}
	}
}
