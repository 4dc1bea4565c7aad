using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Summary description for PDFShading.
	/// </summary>
    public abstract class PDFShading : PdfObject
	{
		#region Internal Members
		internal int shadingType;
		internal SeparationColorObject colorSpaceObject;
		internal PDFColor colorSpace;
		internal PDFFunction function;
		#endregion

		#region Private Members
		private float[] m_Bbox;
		private bool m_AntiAlias = false;
		private string m_name;
		private Matrix m_pTransform;
		#endregion

		#region Internal Constructors
		/// <summary>
		///Constructor for PDFShading.
		/// </summary>
		internal PDFShading()
		{
			isReferenced = true;
			m_pTransform = null;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Sets and Gets the bounding box of the shade. This helps
		/// PDFWriter clip the shade to an area. The bounding box
		/// is the value of the travel area instead of the values
		/// in the shade. This helps conserve space. You also create 
		/// a shade where the point for travel needs be outside of 
		/// the bounding box.
		/// </summary>
		public float[] BBox
		{
			get
			{
				return this.m_Bbox;
			}
			set
			{
				m_Bbox = value;
			}
		}

		/// <summary>
		/// TRUE to anti-alias.
		/// </summary>
		public bool AntiAlias
		{
			get
			{
				return m_AntiAlias;
			}
			set
			{
				m_AntiAlias = value;
			}
		}

		/// <summary>
		/// Sets or Gets the colorspace that the shade is in.
		/// (/DeviceRGB for example)
		/// </summary>
		public PDFColor ColorSpace
		{
			get
			{
				return colorSpace;
			}
			set
			{
				colorSpace = value;
			}
		}

        /// <summary>
        /// Gets or sets the transform matrix.
        /// </summary>
		public Matrix Transform
		{
			get
			{
				return m_pTransform;
			}
			set
			{
				m_pTransform = value;
			}
		}

		/// <summary>
		/// The name of this instance of PDFObject
		/// in the PDF
		/// </summary>
		public override string Name
		{
			get
			{
				return this.m_name;
			}
		}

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

		#region Internal Methods
		internal override void PrepareForSave(DocumentBase doc)
		{
			//now put the necessary info into the shade
            SetDocument(doc);

            if (this._n > 0)
			    return;

			this._n = this.document.AllocateObjectNumber();

            this.function.PrepareForSave(doc);
		}

		/// <summary>
		/// Sets the shade name to be used by PDFWriter.
		/// they are also used as the shade name in the PDF.
		/// </summary>
		/// <param name="n">Identifier for n or Path.</param>
		internal void SetName(int n)
		{
			this.m_name = "Sh" + (this.document != null ? this.document.fileId : string.Empty) + n.ToString();
		}

		/// <summary>
		/// Gets a text representation of the internal colorspace.
		/// </summary>
		/// <returns>Color space representation</returns>
		internal string GetColorSpaceName()
		{
			string cs = "/DeviceRGB";

			if (this.colorSpace.Kind != ColorSpaceKind.RGB)
			{
				if (this.colorSpace.Kind == ColorSpaceKind.Grayscale)
				{
					cs = "/DeviceGray";
				}
				else if(this.colorSpace.Kind == ColorSpaceKind.CMYK)
				{
					cs = "/DeviceCMYK";
				}
				else if (this.colorSpace.Kind == ColorSpaceKind.Spot)
				{
					cs = string.Format("{0} 0 R", this.colorSpaceObject._n);
				}
			}

			return cs;
		}

		internal static void ValidateColors(PDFColor first, PDFColor second)
		{
			if (first.Kind != second.Kind)
			{
				throw new ArgumentException("Both colors must be of the same type.");
			}
			if (first.Kind == ColorSpaceKind.Spot)
			{
				if (((SpotColor)first).AlternateColor != ((SpotColor)second).AlternateColor)
				{
					throw new ArgumentException("The spot color must be the same, only the tint can vary.");
				}
			}
			if ((first.Kind == ColorSpaceKind.Auto) || (first.Kind == ColorSpaceKind.NamedColor))
			{
				throw new ArgumentException("Invalid Color.");
			}
		}

		/// <summary>
		/// Used to parse the Color into a float array.
		/// Used to get the data from the color.
		/// </summary>
		/// <param name="color">The items that you wish to get.</param>
		/// <returns>Float Array of color information</returns>
		internal static float[] GetComponents(PDFColor color)
		{
			if (color.Kind == ColorSpaceKind.RGB)
			{
				RGBColor colorSpaceRGB = (RGBColor)color;
				return new float[3] { colorSpaceRGB.R, colorSpaceRGB.G, colorSpaceRGB.B };
			}
			else if (color.Kind == ColorSpaceKind.Grayscale)
			{
				return new float[1] { ((Grayscale)color).GrayLevel };
			}
			else if (color.Kind == ColorSpaceKind.CMYK)
			{
				CMYKColor colorSpaceCMYK = (CMYKColor)color;

				return new float[4] { colorSpaceCMYK.C, colorSpaceCMYK.M, colorSpaceCMYK.Y, colorSpaceCMYK.B };
			}
			else if (color.Kind == ColorSpaceKind.Spot)
			{
				return new float[1] { ((SpotColor)color).Tint };
			}

			throw new ArgumentException("Invalid Color.");
		}

		/// <summary>
		/// Registers the spot color of the shading once.
		/// </summary>
		/// <param name="pdf">the content that uses the shading</param>
		internal void EnsureSpotColor(ref PdfRawData pdf)
		{
			if (this.colorSpaceObject == null && colorSpace.Kind == ColorSpaceKind.Spot)
				this.colorSpaceObject = pdf.AddSpotColor((SpotColor)colorSpace);
		}

		/// <summary>
		/// Adds the shading to the resources and writes
		/// the paint operator to the content stream.
		/// </summary>
		/// <param name="pdf">the content that uses the shading</param>
		/// <param name="content">the content stream</param>
		internal override void PrepareForSave(ref PdfRawData pdf, ref MemoryStreamWriter content)
		{
            pdf.AddShading(this);
            EnsureSpotColor(ref pdf);
            content.Write(string.Format("/{0} sh", Name));
		}

        /// <summary>
        /// Writes the shading to the PDF output
        /// if it is referenced.
        /// </summary>
        /// <param name="pdf">the output containing the PDFDocument</param>
        public override void Save(ref PdfStreamWriter pdf)
        {
            if (this.IsClosed)
                return;
            if (isReferenced)
                this.PreSave(ref pdf);

            saved = true;
        }
		#endregion
	}
}
