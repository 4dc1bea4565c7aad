/*
 * Holds the option values for PDF export, from document metadata and compression to passwords and
 * permission flags. The constructor only calls Reset, which assigns every field, so Reset also
 * returns an existing instance to its defaults. The bool properties declare DefaultValue
 * attributes equal to what Reset assigns, while the string properties use ShouldSerialize methods,
 * and both decide whether the designer persists a value.
 */
using System;
using System.Drawing.Imaging;

namespace solroRio.DataReports {
    public class PdfExportSettings {
        private string _Title;
        private bool _Compress;
        private bool _EmbedFont;
        /// <summary>
        /// The setters store whatever they are given, so these passwords, like the title, can hold
        /// null even though Reset starts them as String.Empty.
        /// </summary>
        private string _OwnerPassword;
        private string _UserPassword;
        private bool _AllowCopy;
        private bool _AllowEdit;
        private bool _AllowPrint;
        private bool _AllowFormFilling;


        public PdfExportSettings() {
            this.Reset ();
        }

        /// <summary>
        /// These values and the DefaultValue attributes below must stay in step; if they differ,
        /// the property grid shows a freshly reset property as changed and the designer writes it
        /// out.
        /// </summary>
        public void Reset() {
            this._Title = String.Empty;
            this._Compress = true;
            this._EmbedFont = true;
            this._OwnerPassword = String.Empty;
            this._UserPassword = String.Empty;
            // All four permission flags start false, so a reset instance allows none of copy,
            // edit, print or form filling.
            this._AllowCopy = false;
            this._AllowEdit = false;
            this._AllowPrint = false;
            this._AllowFormFilling = false;
        }


        [
        LocalizedDescription("g1", "Title of the PDF Document."),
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
        /// <summary>
        /// Tests only for null, so the String.Empty that Reset assigns still counts as a value: a
        /// blank title is serialized, and only a null one is skipped.
        /// </summary>
        public bool ShouldSerializeTitle() {
            return _Title != null;
        }

        /// <summary>
        /// No ShouldSerialize method here; DefaultValue(true) alone tells the designer to skip the
        /// value when it equals the true that Reset assigns.
        /// </summary>
        [
        LocalizedDescription("g2", "Determines whether to compress content stream."),
        System.ComponentModel.Category("General Settings"),
        System.ComponentModel.DefaultValue(true)
        ]
        public bool Compress {
            get {
                return _Compress;
            }
            set {
                _Compress = value;
            }
        }


        [
        LocalizedDescription("g3", "Determines whether to embed font file into PDF."),
        System.ComponentModel.Category("General Settings"),
        System.ComponentModel.DefaultValue(true)
        ]
        public bool EmbedFont {
            get {
                return _EmbedFont;
            }
            set {
                _EmbedFont = value;
            }
        }

        [
        LocalizedDescription("g4", "User password used to encrypt the PDF file."),
        System.ComponentModel.Category("User Security Settings"),
        ]
        public string UserPassword {
            get {
                return _UserPassword;
            }
            set {
                _UserPassword = value;
            }
        }
        /// <summary>
        /// Same null-only test as the title, so an empty user password is still serialized.
        /// </summary>
        public bool ShouldSerializeUserPassword() {
            return _UserPassword != null;
        }

        [
        LocalizedDescription("g5", "Owner password for the PDF Document."),
        System.ComponentModel.Category("Owner Security Settings"),
        ]
        public string OwnerPassword {
            get {
                return _OwnerPassword;
            }
            set {
                _OwnerPassword = value;
            }
        }
        public bool ShouldSerializeOwnerPassword() {
            return _OwnerPassword != null;
        }

        /// <summary>
        /// The permission flags share the owner security category with OwnerPassword; their
        /// DefaultValue(false) matches Reset.
        /// </summary>
        [
        LocalizedDescription("g6", "Determines whether to AllowCopy."),
        System.ComponentModel.Category("Owner Security Settings"),
        System.ComponentModel.DefaultValue(false)
        ]
        public bool AllowCopy {
            get {
                return _AllowCopy;
            }
            set {
                _AllowCopy = value;
            }
        }

        [
        LocalizedDescription("g7", "Determines whether to AllowEdit."),
        System.ComponentModel.Category("Owner Security Settings"),
        System.ComponentModel.DefaultValue(false)
        ]
        public bool AllowEdit {
            get {
                return _AllowEdit;
            }
            set {
                _AllowEdit = value;
            }
        }

        [
        LocalizedDescription("g8", "Determines whether to AllowPrint."),
        System.ComponentModel.Category("Owner Security Settings"),
        System.ComponentModel.DefaultValue(false)
        ]
        public bool AllowPrint {
            get {
                return _AllowPrint;
            }
            set {
                _AllowPrint = value;
            }
        }

        [
        LocalizedDescription("g9", "Determines whether to AllowFormFilling."),
        System.ComponentModel.Category("Owner Security Settings"),
        System.ComponentModel.DefaultValue(false)
        ]
        public bool AllowFormFilling {
            get {
                return _AllowFormFilling;
            }
            set {
                _AllowFormFilling = value;
            }
        }



    }
}
