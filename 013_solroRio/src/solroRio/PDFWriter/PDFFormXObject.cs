/*
 * Builds a PDF form XObject that collects drawing commands in Content and the objects they refer
 * to in Ressource, then serializes itself as one indirect stream object. Write records the
 * object's offset for the cross-reference table and emits the dictionary: type, identity matrix, a
 * bounding box from width and height, the resource dictionary built by GenerateRessource, and
 * optional annotation references. It then compresses the content and writes the stream. Close
 * writes only when the object is not closed and WriteOnClose is set, and it marks the object
 * written either way. Explicit IPageTemplate members expose the size.
 */
using System;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;


namespace solroRio.PDFWriter
{
    /// <summary>
	/// Summary description for PdfFormXObject.
	/// </summary>
    public class PdfFormXObject : PdfObject, IFormXObject, IPageTemplate
    {     
        /// <summary>
        /// zugewiesene Ressourcen
        /// </summary>
        internal à88 Ressource;

        /// <summary>
        /// zugewiesener Content
        /// </summary>
        internal à14 Content;

        /// <summary>
        /// Width and height in PDF units, used for the /BBox and for IPageTemplate.Width and
        /// Height.
        /// </summary>
        internal float _width;
        internal float _height;        
        /// <summary>
        /// Scale factors stay at 1.0 unless internal code changes them, and MeasuredScaleX and
        /// MeasuredScaleY report them unchanged.
        /// </summary>
        internal float _xScale=1.0f;
        internal float _yScale=1.0f;

        internal bool _closed;
        internal bool _colorspace=false;

        public bool UseClipping;

        private static string[] stateParams;

        private string _name;


        /// <summary>
        /// Both scales start at 1.0. WriteOnClose is set true so that Close writes this object. Drawing goes into
        /// Content with its resources in Ressource (y measured down from the form's top edge); a subclass may replace both.
        /// </summary>
        public PdfFormXObject(float width,float height,DocumentBase document, bool emdedfont) : base(document)
        {
            _width=width;
            _height=height;
            _colorspace = emdedfont;
            _xScale = 1.0F;
            _yScale = 1.0F;
            WriteOnClose=true;
            Ressource = new à88(this);
            Content = new à14();
        }

        #region Methods

        /// <summary>
		/// write new contents when all methods are called
        /// </summary>
		public override void Close(ref PdfStreamWriter stOut)
		{
            // An already closed object is skipped entirely, so repeated Close calls do not write
            // it again.
            if(IsClosed)
                return;

            else if(WriteOnClose)
                Write(ref stOut);

			// This flag is set even when WriteOnClose is false and nothing was written.
			Written=true;
		}

        public override void Write(ref PdfStreamWriter stOut)
        {
            // The xref entry takes the writer's position before the header is written, so it points at
            // the offset where "ObjectNumber 0 obj" begins.
            Document.SetObjectOffset(ObjectNumber, (int)stOut.Position);
            // The object is addressed by its number with generation 0, which is also the form
            // every "n 0 R" reference to it uses.
            stOut.WriteLine(ObjectNumber + " 0 obj");
            stOut.Write("<<");
            stOut.Write("/Type /XObject ");
            stOut.Write("/Subtype /Form ");
            stOut.Write("/FormType 1");

            //Transformationsmatrix
            stOut.Write("/Matrix [1 0 0 1 0 0]");

            float scalefactor = _yScale;
            if(scalefactor != 1.0f && _closed)
                scalefactor *= 1.06f;

            // The box spans the origin to the form's size, so a 200 by 100 form gets 0 0 200 100
            // in the format PdfNumberFormat produces.
            stOut.Write(string.Format("/BBox {0} ", PdfNumberFormat.FormatRect(0,0,_width, _height)));

            // Resources are written inline inside this object's dictionary, not as a separate
            // object.
            GenerateRessource(ref Ressource, ref stOut);

            //Annots?
            var annots = Ressource.à594;
            // /Annots is written only when annotations exist, as references such as "7 0 R 9 0 R
            // ".
            if(annots.Count > 0)
            {
                stOut.WriteLine("/Annots [ ");
                for(int i=0; i<annots.Count; i++)
                {
                    stOut.Write(annots[i].ObjectNumber + " 0 R ");
                }
                stOut.Write("] ");
            }

            //content only compressedstream 
            Content.Compress();
            if(Content.Compressed)
            {
                stOut.WriteLine("/Length " + Content.Length +" /Filter /FlateDecode ");
            }
            else
            {
                stOut.WriteLine("/Length " + Content.Length +" ");
            }

            // The dictionary must close before the stream body that WriteStream emits.
            stOut.WriteLine(">>");
            //write content
            Content.WriteStream(stOut, ObjectNumber, base.GetDocument().encryption);

            stOut.WriteLine("endobj");          
        }

        /// <summary>
        /// Ressourcen generieren
        /// </summary>
        internal static void GenerateRessource(ref à88 ressource, ref PdfStreamWriter stOut)
        {
            //Ressource
            à593 res;
            PdfObject ro;
            // The fixed ProcSet is written first, and every later category is written only when
            // its list is non-empty, so an empty resource set yields just the ProcSet inside
            // /Resources.
            stOut.Write("/Resources <<");
            stOut.Write("/ProcSet[/PDF/Text/ImageC]");
            //Alpha Values - ExtGState
            res = ressource.à597;
            if(res.Count > 0)
            {
                stOut.Write("/ExtGState << ");
                for(int i=0;i<res.Count;i++)
                {
                    ro = (PdfObject)res[i];
                    // Each entry binds the name the content stream uses to an indirect reference,
                    // for example "/GS1 5 0 R".
                    stOut.Write("/" + ResourceName(ro) + " " + ro.ObjectNumber + " 0 R ");
                }
                stOut.Write(">>");
            }

            //XObject
            res = ressource.à598;
            if(res.Count > 0)
            {
                stOut.Write("/XObject << ");
                for(int i =0;i<res.Count;i++)
                {
                    ro = (PdfObject)res[i];
                    stOut.Write("/" + ResourceName(ro) + " " + ro.ObjectNumber + " 0 R ");
                }
                stOut.Write(">>");
            }	

            //Fontressourcen
            res = ressource.à599;
            if(res.Count > 0)
            {
                stOut.Write("/Font << ");
                for(int i =0;i<res.Count;i++)
                {
                    ro = (PdfObject)res[i];
                    stOut.Write("/" + ResourceName(ro) + " " + ro.ObjectNumber + " 0 R ");
                }
                stOut.Write(">>");
            }

            //Layer
            PDFLayers Layer = ressource.à600;
            if(Layer.Size > 0)
            {
                stOut.Write("/Properties << ");
                for(int i =0;i<Layer.Size;i++)
                {
                    // Layers are named from their own object number, so layer object 12 becomes
                    // "/L12 12 0 R".
                    stOut.Write("/L"+ ((PdfObject)Layer[i]).ObjectNumber + " " + ((PdfObject)Layer[i]).ObjectNumber + " 0 R ");
                }
                stOut.Write(">>");
            }
            //ColorSpace if used           
            if(ressource.à602.Count > 0 || ressource.à601.Count > 0)
            {
                stOut.Write("/ColorSpace << ");
                res = ressource.à602;
                for(int i =0;i<res.Count;i++)
                {
                    ro = (PdfObject)res[i];
                    stOut.Write("/" + ResourceName(ro) + " " + ro.ObjectNumber + " 0 R ");
                }
                res = ressource.à601;
                for(int i =0;i<res.Count;i++)
                {
                    ro = (PdfObject)res[i];
                    stOut.Write("/" + ResourceName(ro) + " " + ro.ObjectNumber + " 0 R ");
                }
                stOut.Write(">>");
            }
            //Shading
            res = ressource.à603;
            if(res.Count > 0)
            {
                stOut.Write("/Shading << ");
                for(int i=0;i<res.Count;i++)
                {
                    ro = (PdfObject)res[i];
                    stOut.Write("/" + ResourceName(ro) + " " + ro.ObjectNumber + " 0 R ");
                }
                stOut.Write(">>");
            }
            //Pattern 
            if(ressource.à605.Count > 0 || ressource.à604.Count > 0)
            {
                stOut.Write("/Pattern << ");
                res = ressource.à605;
                for(int i=0;i<res.Count;i++)
                {
                    ro = (PdfObject)res[i];
                    stOut.Write("/" + ResourceName(ro) + " " + ro.ObjectNumber + " 0 R ");
                }
                res = ressource.à604;
                for(int i=0;i<res.Count;i++)
                {
                    ro = (PdfObject)res[i];
                    stOut.Write("/" + ResourceName(ro) + " " + ro.ObjectNumber + " 0 R ");
                }
                stOut.Write(">>");
            }
            // Closes the /Resources dictionary that was opened at the start.
            stOut.Write(">>");
        }

        /// <summary>
        /// The name a resource is listed under: an image by its resource name, the others by the name the content uses.
        /// </summary>
        private static string ResourceName(PdfObject ro)
        {
            // For non-images, ObjectName is used when it is set, and Name when ObjectName is null.
            return ro is PDFImage ? ((PDFImage)ro).r : (ro.ObjectName ?? ro.Name);
        }
        #endregion Methods 

        #region Properties

        #region IPageTemplate
        /// <summary>
        /// Explicit implementation, so these sizes are visible only through an IPageTemplate
        /// reference.
        /// </summary>
        float IPageTemplate.Height
        {
            get {
                return _height;
            }
        }

        float IPageTemplate.Width
        {
            get {
                return _width;
            }
        }       
        #endregion

        /// <summary>
        /// Closed ?
        /// </summary>
        public bool Closed {
            get {
                return true;
            }
        }

        /// <summary>
        /// Name of the object
        /// </summary>
        public override string Name {
            get {
                return _name;
            }

            set {
                _name = value;
            }
        }

        /// <summary>
        /// Colors ?
        /// </summary>
        public bool UseColors {
            get {
                return true;
            }
        }

        /// <summary>
        /// Get Document of Template
        /// </summary>
        public DocumentBase Document {
            get {
                return base.GetDocument();
            }
        }

        /// <summary>
        /// Negates y, so 25 becomes -25. Subclasses may override this for another axis convention.
        /// </summary>
        public virtual float InvertY(float y)
        {
            return -1.0f * y;
        }

        /// <summary>
        /// Horizontal scale
        /// </summary>
        public float MeasuredScaleX
        {
            get {
                return _xScale;
            }
        }

        /// <summary>
        /// Vertical scale
        /// </summary>
        public float MeasuredScaleY
        {
            get {
                return _yScale;
            }
        }
        #endregion Properties 
    }
}
