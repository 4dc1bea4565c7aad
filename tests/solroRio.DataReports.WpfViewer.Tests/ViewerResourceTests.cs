/*
 * Loads the built viewer assembly from the test's base directory and unpacks its WPF resource
 * table into a map from name to bytes. It then checks, by raw byte search, that the compiled theme
 * names every template part and that each toolbar picture decodes at its expected height. Holds
 * matches only exact UTF-8 byte runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using Xunit;

namespace solroRio.DataReports.WpfViewer.Tests
{
    // The viewer's control templates and toolbar pictures are WPF resources ("<assembly>.g.resources"): without them
    // the control has no parts (GoToPage throws) and `new BitmapImage(GetUri(name))` throws. WPF cannot run under
    // Mono, so the assembly is read as a file.
    public class ViewerResourceTests
    {
        static readonly string AssemblyFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "solroRio.DataReports.WpfViewer.dll");

        /// <summary>
        /// Copies each table entry into a byte array under its resource name; an entry with a
        /// repeated key overwrites the earlier one. The NotNull check makes a build without WPF
        /// resources fail here.
        /// </summary>
        static Dictionary<string, byte[]> ReadWpfResources()
        {
            var assembly = Assembly.LoadFile(AssemblyFile);
            var entries = new Dictionary<string, byte[]>();
            using (var stream = assembly.GetManifestResourceStream("solroRio.DataReports.WpfViewer.g.resources"))
            {
                Assert.NotNull(stream);
                using (var reader = new ResourceReader(stream))
                {
                    foreach (DictionaryEntry entry in reader)
                    {
                        var value = entry.Value as Stream;
                        var bytes = new MemoryStream();
                        value.CopyTo(bytes);
                        entries[(string)entry.Key] = bytes.ToArray();
                    }
                }
            }
            return entries;
        }

        /// <summary>
        /// Brute-force search: at each start offset i it counts matching bytes in j, and a full
        /// match returns true. The bound i + pattern.Length &lt;= data.Length keeps reads in range;
        /// for 5 data bytes and a 3-byte pattern it tries i = 0, 1, 2. An empty text matches at
        /// once.
        /// </summary>
        static bool Holds(byte[] data, string text)
        {
            var pattern = Encoding.UTF8.GetBytes(text);
            for (int i = 0; i + pattern.Length <= data.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return true;
            }
            return false;
        }

        [Fact]
        public void ThemeHoldsEveryTemplatePartAndTheToolbarPicturesLoad()
        {
            var resources = ReadWpfResources();

            // WPF finds the default styles only in themes/generic.baml, and only when the assembly says so (ThemeInfo).
            Assert.True(Holds(File.ReadAllBytes(AssemblyFile), "ThemeInfoAttribute"));
            // On failure the message lists every key that was found.
            Assert.True(resources.ContainsKey("themes/generic.baml"), string.Join(", ", resources.Keys));
            var theme = resources["themes/generic.baml"];
            foreach (var part in new[] { "OuterBorder", "RootPanel", "Header", "ToolBox", "Viewer", "Footer", "BusyIndicator",
                                         "ToolPanel", "LoadingText", "MouseOver", "Pressed", "Disabled" })
                Assert.True(Holds(theme, part), part);

            // WpfViewer.GetUri: component/Images/{name}.png (WPF keys its resources in lower case).
            foreach (var name in new[] { "loading", "separator", "LeftSpacer", "FirstPage", "PreviousPage", "NextPage",
                                         "LastPage", "Print", "PrintCurrent", "Save" })
            {
                // For example "FirstPage" becomes "images/firstpage.png".
                var key = ("images/" + name + ".png").ToLowerInvariant();
                Assert.True(resources.ContainsKey(key), key);
                // Decoding with System.Drawing proves the bytes are a readable picture; the
                // loading picture must be 16 pixels high and every other one 21.
                using (var image = Image.FromStream(new MemoryStream(resources[key])))
                    Assert.True(image.Width > 0 && image.Height == (name == "loading" ? 16 : 21), name);
            }
        }
    }
}
