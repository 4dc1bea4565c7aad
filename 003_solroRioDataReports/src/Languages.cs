using System.Resources;

namespace solroRio.DataReports
{
    /// <summary>
    /// Localized texts for descriptions and dialogs, looked up by key in a resource table. A key the
    /// table lacks gives the default text.
    /// </summary>
    public class Languages
    {
        private readonly ResourceManager resources;

        public Languages(ResourceManager resources)
        {
            this.resources = resources;
        }

        public string GetResText(string key, string defaultText)
        {
            string text = resources == null ? null : resources.GetString(key);
            return text ?? defaultText;
        }
    }
}
