namespace solroRio.DataReports
{
    /// <summary>
    /// Holds PDF export settings. Reset sets the values that the DefaultValue attributes declare.
    /// </summary>
    public class PdfExportOptions
    {
        private string title;
        private bool compress;
        private bool embedFont;
        private string ownerPassword;
        private string userPassword;
        private bool allowCopy;
        private bool allowEdit;
        private bool allowPrint;
        private bool allowFormFilling;
        /// <summary>
        /// Create an Instance of PDF Export Options class.
        /// </summary>
        public PdfExportOptions()
        {
            Reset();
        }
        /// <summary>
        /// Reset all properties to default.
        /// </summary>
        public void Reset()
        {
            title = string.Empty;
            compress = true;
            embedFont = true;
            ownerPassword = string.Empty;
            userPassword = string.Empty;
            allowCopy = false;
            allowEdit = false;
            allowPrint = false;
            allowFormFilling = false;
        }
        /// <summary>
        /// Gets or Sets the Title of the PDF Document.
        /// </summary>
        [ResourceDescription("g1", "Title of the PDF Document.")]
        [System.ComponentModel.Category("General Settings")]
        public string Title {
            get { return title; }
            set { title = value; }
        }
        /// <summary>
        /// Determines whether Title is changed or serialize to code.
        /// </summary>
        /// <returns>Whether to serialize title.</returns>
        public bool ShouldSerializeTitle()
        {
            return !(title == null);
        }
        /// <summary>
        /// Gets or sets the Determines whether to compress content stream.
        /// </summary>
        [ResourceDescription("g2", "Determines whether to compress content stream.")]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Category("General Settings")]
        public bool Compress {
            get { return compress; }
            set { compress = value; }
        }
        /// <summary>
        /// Gets or sets the Determines whether to embed font file into PDF.
        /// </summary>
        [System.ComponentModel.Category("General Settings")]
        [ResourceDescription("g3", "Determines whether to embed font file into PDF.")]
        [System.ComponentModel.DefaultValue(true)]
        public bool EmbedFont {
            get { return embedFont; }
            set { embedFont = value; }
        }
        /// <summary>
        /// Gets or sets the User password used to encrypt the PDF file.
        /// </summary>
        [System.ComponentModel.Category("User Security Settings")]
        [ResourceDescription("g4", "User password used to encrypt the PDF file.")]
        public string UserPassword {
            get { return userPassword; }
            set { userPassword = value; }
        }
        /// <summary>
        /// Determines whether to serialize user password to code.
        /// </summary>
        /// <returns>Whether to serialize user password.</returns>
        public bool ShouldSerializeUserPassword()
        {
            return !(userPassword == null);
        }
        /// <summary>
        /// Gets or sets the Owner password for the PDF Document.
        /// </summary>
        [System.ComponentModel.Category("Owner Security Settings")]
        [ResourceDescription("g5", "Owner password for the PDF Document.")]
        public string OwnerPassword {
            get { return ownerPassword; }
            set { ownerPassword = value; }
        }
        /// <summary>
        /// Determines whether to serialize owner password.
        /// </summary>
        /// <returns>Whether to serialize owner password.</returns>
        public bool ShouldSerializeOwnerPassword()
        {
            return !(ownerPassword == null);
        }
        /// <summary>
        /// Gets or sets the Determines whether to AllowCopy.
        /// </summary>
        [System.ComponentModel.Category("Owner Security Settings")]
        [ResourceDescription("g6", "Determines whether to AllowCopy.")]
        [System.ComponentModel.DefaultValue(false)]
        public bool AllowCopy {
            get { return allowCopy; }
            set { allowCopy = value; }
        }
        /// <summary>
        /// Gets or sets the Determines whether to AllowEdit.
        /// </summary>
        [System.ComponentModel.Category("Owner Security Settings")]
        [ResourceDescription("g7", "Determines whether to AllowEdit.")]
        [System.ComponentModel.DefaultValue(false)]
        public bool AllowEdit {
            get { return allowEdit; }
            set { allowEdit = value; }
        }
        /// <summary>
        /// Gets or sets the Determines whether to AllowPrint.
        /// </summary>
        [System.ComponentModel.Category("Owner Security Settings")]
        [ResourceDescription("g8", "Determines whether to AllowPrint.")]
        [System.ComponentModel.DefaultValue(false)]
        public bool AllowPrint {
            get { return allowPrint; }
            set { allowPrint = value; }
        }
        /// <summary>
        /// Gets or sets the Determines whether to AllowFormFilling.
        /// </summary>
        [System.ComponentModel.Category("Owner Security Settings")]
        [System.ComponentModel.DefaultValue(false)]
        [ResourceDescription("g9", "Determines whether to AllowFormFilling.")]
        public bool AllowFormFilling {
            get { return allowFormFilling; }
            set { allowFormFilling = value; }
        }
    }
}
