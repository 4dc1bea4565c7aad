/*
 * Adapts SvgWindow for PDF output. Float sizes are truncated to the long sizes the base window
 * uses. Setting Source loads an SVG document from a location resolved against the running
 * executable, and alerts appear in a message box. Owned windows are created as this same class
 * with the current window as parent.
 */
using System;
using System.IO;
using System.Windows.Forms;

using SvgEngine.Dom;
using SvgEngine.Dom.Css;

using SvgEngine.Dom.Svg;

namespace solroRio.PDFWriter.Svg
{
    /// <summary>
    /// Summary description for PdfSvgWindow.
    /// </summary>
    public class PdfSvgWindow : SvgWindow
    {
        /// <summary>
        /// The long cast truncates toward zero, so a width of 99.7 becomes 99.
        /// </summary>
        public PdfSvgWindow(float innerWidth, float innerHeight, IRenderer renderer)
            : base((long)innerWidth, (long)innerHeight, renderer)
        {

        }

        public PdfSvgWindow(SvgWindow parentWindow, float innerWidth, float innerHeight)
            : base(parentWindow, (long)innerWidth, (long)innerHeight)
        {
        }

        #region Public Properties
        public override long InnerWidth
        {
            get
            {
                return base.InnerWidth;
            }
            set
            {
                base.InnerWidth = value;
            }
        }

        public override long InnerHeight
        {
            get
            {
                return base.InnerHeight;
            }
            set
            {
                base.InnerHeight = value;
            }
        }

        public override string Source
        {
            get
            {
                // Document is cast through object so that a null or non-SvgDocument value reaches
                // this cast directly.
                SvgDocument currDoc = (SvgDocument)(object)this.Document;
                if(currDoc == null)
                {
                    return string.Empty;
                }
                return currDoc.AbsoluteUri();
            }
            set
            {
                // A relative value resolves against the executable's folder, so "img/a.svg" points
                // into an img folder beside it, while an absolute URI replaces the base.
                Uri codeBase = new Uri(new Uri(Application.ExecutablePath), value);
                SvgDocument newDoc = new SvgDocument(this);
                // The document is loaded before it is assigned, so if Load throws, Document keeps
                // its previous value.
                newDoc.Load(codeBase.AbsoluteUri);

                this.Document = newDoc;
            }
        }

        public override DirectoryInfo WorkingDir
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region Public Methods

        public override void Alert(string message)
        {
            // Null or empty messages are dropped, so no empty dialog is shown.
            if(string.IsNullOrEmpty(message))
            {
                return;
            }
            MessageBox.Show(message);
        }

        public override SvgWindow CreateOwnedWindow(long innerWidth, long innerHeight)
        {
            return new PdfSvgWindow(this, (float)innerWidth, (float)innerHeight);
        }
        #endregion
    }
}
