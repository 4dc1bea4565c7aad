/*
 * Base of batch PDF writers: it creates the output PDFEditor and a PDFGraphics template in its
 * constructor, keeps three event handlers, and leaves Intialize and Close to subclasses.
 * Subclasses invoke startHandler, endHandler and pageInitHandler directly, because the public
 * events only add and remove.
 */
using System;

namespace solroRio.PDFWriter
{
	public abstract class PdfBatchProcessor
	{
		#region Member Variable

		/// <summary>
		/// Graphics that subclasses apply to pages; it starts as a PDFGraphics built with null.
		/// </summary>
		internal Graphics.PDFGraphics graphicsTemplate;
		/// <summary>
		/// The output document; Document returns it, and SecurityManager and DigitalSignature read
		/// and write its properties, so values set before Intialize land on it.
		/// </summary>
		internal PDFEditor pdfEditor;

		internal EventHandler startHandler;
		internal EventHandler endHandler;
		internal EventHandler pageInitHandler;

		#endregion

        #region Public Properties

        /// <summary>
        /// Custom accessors keep the handlers in the internal fields, where subclasses can invoke
        /// them.
        /// </summary>
        public event EventHandler OnStart
        {
            add { startHandler += value; }
            remove { startHandler -= value; }
        }

        public event EventHandler OnEnd
        {
            add { endHandler += value; }
            remove { endHandler -= value; }
        }

        public event EventHandler OnPageIntialize
        {
            add { pageInitHandler += value; }
            remove { pageInitHandler -= value; }
        }

        #endregion

		#region Constructor

		/// <summary>
		/// Internal, so only this assembly can derive new processors.
		/// </summary>
		internal PdfBatchProcessor(EditorMode product)
		{
            this.graphicsTemplate = new solroRio.PDFWriter.Graphics.PDFGraphics(null);
			this.pdfEditor = new PDFEditor(product);
		}

        #endregion

		#region Public Properties

		/// <summary>
		/// gets the <see cref="PDFEditor"/>
		/// </summary>
		public PDFEditor Document
		{
			get { return pdfEditor; }
		}

		/// <summary>
		/// Gets or sets a value indicating the <see cref="TemplateGraphics"/> 
		/// </summary>
		public Graphics.PDFGraphics TemplateGraphics
		{
			get { return graphicsTemplate; }
			set { graphicsTemplate = value; }
		}

        public SecurityManager SecurityManager
        {
            get { return pdfEditor.SecurityManager; }
            set { pdfEditor.SecurityManager = value; }
        }

        public PDFDigitalSignature DigitalSignature
        {
            get { return pdfEditor.DigitalSignature; }
            set { pdfEditor.DigitalSignature = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Intializes the <see cref="PdfBatchProcessor"/> with the specified output stream.
        /// </summary>
        /// <param name="outputStream">output stream to intialize</param>
        public abstract void Intialize(System.IO.Stream outputStream);

        /// <summary>
        /// Closes the stream.
        /// </summary>
        public abstract void Close();
		
		#endregion
	}
}
