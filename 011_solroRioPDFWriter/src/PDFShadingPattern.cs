using System;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Summary description for PDFShadingPattern.
	/// </summary>
	public class PDFShadingPattern : PdfObject
	{
		#region Internal Members
		internal PDFShading shading;

		private string m_name;
		#endregion

		/// <summary>
		/// The constructor for the PDFShadingPattern
		/// </summary>
		/// <param name="shade">the PDFShade attribute</param>
		public PDFShadingPattern(PDFShading shade)
		{
			this.shading = shade;
			isReferenced = true;
		}

		/// <summary>
		/// PDF name of the pattern (ex. Ps12)
		/// </summary>
		public override string Name
		{
			get
			{
				return m_name;
			}
		}

		#region Internal Methods
		/// <summary>
		/// Sets the name of the pattern. (m_name = Ps + document prefix + number)
		/// </summary>
		/// <param name="n">Index number of the pattern</param>
		internal void SetName(int n)
		{
			m_name = "Ps" + (document != null ? this.document.fileId : string.Empty) + n.ToString();
		}

		/// <summary>
		/// Makes sure the spot color of the shading is registered.
		/// </summary>
		/// <param name="pdf">the content that uses the pattern</param>
		internal void ApplyShading(ref PdfRawData pdf)
		{
			if(shading != null)
				shading.EnsureSpotColor(ref pdf);
		}

		/// <summary>
		/// Calls the PDFShading.PrepareForSave method.
		/// </summary>
		/// <param name="pdf">the content that uses the pattern</param>
		/// <param name="dummy">the Memory Stream that we need to make up into the pdf that is in turn used as part of the content stream of the PDF.</param>
		internal override void PrepareForSave(ref PdfRawData pdf, ref MemoryStreamWriter dummy)
		{
			if(this.shading != null)
				this.shading.PrepareForSave(ref pdf, ref dummy);
		}

		/// <summary>
		/// Writes a PdfColorShadingPattern object to the real PDF document.
		/// This is an internal method and shouldn't be called by the user.
		/// </summary>
		/// <param name="pdf">Object that we are to add the PDFColorShadingPattern to</param>
		public override void PreSave(ref PdfStreamWriter pdf)
		{
			this.document.OffsetTable(_n, (int)pdf.Position);
			pdf.Write(string.Format("{0} 0 obj", _n));
			pdf.Write("<<");
			pdf.Write("/PatternType 2");
			if (this.shading.Transform != null)
				pdf.Write(string.Format("/Matrix [{0}]", Helper.ToString(this.shading.Transform.Elements)));
			else
				pdf.Write("/Matrix [1 0 0 1 0 0]");
			pdf.Write(string.Format("/Shading {0} 0 R", this.shading._n));
			pdf.Write(">>");
			pdf.Write("endobj");
			saved = true;			
		}
		#endregion

		#region Public Properties
        /// <summary>
        /// Determines whether this object has changes since the last saving.
        /// </summary>
        public override bool IsModified
        {
            get
            {
                return modified;
            }
            set
            {
                modified = value;
            }
        }
		#endregion

		#region Private Methods
        /// <summary>
        /// Writes the Shading pattern to the PDF output
        /// if it is referenced.
        /// </summary>
        /// <param name="pdf">the output containing the PDFDocument</param>
        public override void Save(ref PdfStreamWriter pdf)
        {
            if (this.IsClosed)
                return;
            //the object must be saved but it only needs to be written out
            //if it is being used.
            if (isReferenced)
                this.PreSave(ref pdf);

            saved = true;
        }
		#endregion
	}
}
