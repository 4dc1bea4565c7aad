using System;

namespace solroRio.DataReports {
    /// <summary>
    /// Character set of an HTML export. Unicode writes UTF-8 and says so in the page; UserDefined declares no
    /// character set and writes every non-ASCII character as a numeric reference, so the page reads the same in
    /// whatever encoding its host serves it.
    /// </summary>
    public enum HtmlCharacterSet {
        UserDefined,
        Unicode
    }

    /// <summary>
    /// Defines the methods and properties for HTML export settings.
    /// </summary>
    public class HtmlExportSettings {
        private string _Title;
        private bool _IsMultiPage;
        private HtmlCharacterSet _CharSet;

        public HtmlExportSettings() {
            this.Reset ();
        }

        /// <summary>
        /// The defaults: empty title, all pages in one file, Unicode.
        /// </summary>
        public void Reset() {
            this._Title = String.Empty;
            this._IsMultiPage = false;
            this._CharSet = HtmlCharacterSet.Unicode;
        }

        [
        LocalizedDescription("i1", "Title of the HTML Document."),
        System.ComponentModel.Category("General Settings"),
        ]
        public string Title {
            get {
                return _Title;
            }
            set {
                _Title = value;
            }
        }
        public bool ShouldSerializeTitle() {
            return _Title != null;
        }

        [
        LocalizedDescription("i2", "Determines whether to write each page into its own HTML file."),
        System.ComponentModel.Category("General Settings"),
        System.ComponentModel.DefaultValue(false)
        ]
        public bool IsMultiPage {
            get {
                return _IsMultiPage;
            }
            set {
                _IsMultiPage = value;
            }
        }

        [
        LocalizedDescription("i3", "Character set of the HTML Document."),
        System.ComponentModel.Category("General Settings"),
        ]
        public HtmlCharacterSet CharSet {
            get {
                return _CharSet;
            }
            set {
                _CharSet = value;
            }
        }
        public bool ShouldSerializeCharSet() {
            return _CharSet != HtmlCharacterSet.Unicode;
        }
    }
}
