/*
 * Loads a WMF, EMF or EMF+ drawing and writes it into the PDF as a Form XObject that can be used
 * as a page template. ReadEmf copies the metafile bytes into metafileData, opens a System.Drawing
 * Metafile and hands it to ParseMetafile. ParseMetafile picks a parser from the header and, on
 * success, stores that parser's results in template and content. Write emits the object dictionary
 * (a /BBox of width by height, a /Resources dictionary built from template's lists, optional
 * /Annots) followed by the content stream. Close runs Write when WriteOnClose is set, and the
 * constructor sets it, so a parse should succeed before the document closes this object.
 */
using System;
using System.IO;
using System.Drawing.Imaging;

using solroRio.PDFWriter;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter.ToolKit
{
    public partial class EmfGraphics : PdfObject, IFormXObject, IPageTemplate
    {
        /// <summary>
        /// Form size: it becomes the upper corner of /BBox and is returned as the IPageTemplate
        /// width.
        /// </summary>
        internal float width;

        internal float height;

        /// <summary>
        /// Horizontal scale, starting at 1 and reported through MeasuredScaleX.
        /// </summary>
        internal float scaleX;

        internal float scaleY;

        internal bool adjustScale;

        internal bool embedFont;

        public bool UseClipping;

        private string name;

        public EmfGraphics(float width, float height, DocumentBase document, bool emdedfont)
            : base(document)
        {
            this.width = width;

            this.height = height;

            embedFont = emdedfont;

            scaleX = 1f;

            scaleY = 1f;

            // Close writes this object only while this flag is true.
            WriteOnClose = true;
        }

        float IPageTemplate.Height
        {
            get { return height; }
        }

        float IPageTemplate.Width
        {
            get { return width; }
        }

        public bool Closed
        {
            // Returns true in every case.
            get { return true; }
        }

        public bool UseColors
        {
            get { return true; }
        }

        public DocumentBase Document
        {
            get { return base.GetDocument(); }
        }

        /// <summary>
        /// Negates y with no page-height offset, so 25 becomes -25 and 0 stays 0.
        /// </summary>
        public float InvertY(float y)
        {
            return -1f * y;
        }

        public float MeasuredScaleX
        {
            get { return scaleX; }
        }

        public float MeasuredScaleY
        {
            get { return scaleY; }
        }

        /// <summary>
        /// Writes one complete indirect object: dictionary keys, the /Resources block, optional
        /// /Annots, /Length with an optional /Filter, and then the stream body.
        /// </summary>
        public override void Write(ref PdfStreamWriter writer)
        {
            // The offset is recorded before "N 0 obj" is written so the cross-reference entry
            // points at the object header.
            Document.SetObjectOffset(ObjectNumber, (int)writer.Position);

            writer.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
            writer.WriteLine("<<");
            writer.WriteLine("/Type /XObject ");
            writer.WriteLine("/Subtype /Form ");
            writer.WriteLine("/FormType 1");
            writer.WriteLine("/Matrix [1 0 0 1 0 0]");
            // With a width of 200 and a height of 100, the box spans from (0,0) to (200,100) in
            // form space, and the identity /Matrix above maps it unchanged.
            writer.WriteLine(string.Format("/BBox {0} ",
                PdfNumberFormat.FormatRect(0f, 0f, width, height)));

            WriteResources(ref template, ref writer);

            à593 annotations = template.à594;

            // /Annots is written only when there is at least one annotation, listing each as "N 0
            // R".
            if (annotations.Count > 0)
            {
                writer.Write("/Annots [ ");

                for (int i = 0; i < annotations.Count; i++)
                {
                    writer.Write(string.Format("{0} 0 R ", annotations[i].ObjectNumber));
                }

                writer.Write("] ");
            }

            // Compression is attempted before /Length is written, and the Compressed flag then
            // decides whether /Filter /FlateDecode is declared.
            content.Compress();

            if (content.Compressed)
            {
                writer.Write(string.Format("/Length {0} /Filter /FlateDecode ",
                    content.Length));
            }
            else
            {
                writer.Write(string.Format("/Length {0} ", content.Length));
            }

            writer.WriteLine(">>");

            // The object number and the document's encryption setting go to WriteStream along with
            // the writer.
            content.WriteStream(writer, ObjectNumber, base.GetDocument().encryption);

            writer.WriteLine("endobj");
        }

        /// <summary>
        /// Writes one "/key N 0 R" entry per item and no enclosing dictionary; for example, a
        /// non-image item with no ObjectName, Name "Sh0" and object number 7 gives "/Sh0 7 0 R".
        /// </summary>
        private static void WriteResourceList(à593 list, ref PdfStreamWriter writer)
        {
            PdfObject item;

            for (int i = 0; i < list.Count; i++)
            {
                item = list[i];

                // Images go by their resource name, shadings and shading patterns by Name (as the writer's pages list them).
                writer.WriteLine(string.Format("/{0} {1} 0 R ", item is PDFImage ? ((PDFImage)item).r : (item.ObjectName ?? item.Name), item.ObjectNumber));
            }
        }

        /// <summary>
        /// Builds the /Resources dictionary from template's lists. /ProcSet is always written, and
        /// every other subdictionary appears only when its list has entries.
        /// </summary>
        internal static void WriteResources(ref à88 template, ref PdfStreamWriter writer)
        {
            writer.WriteLine("/Resources <<");
            writer.WriteLine("/ProcSet[/PDF/Text/ImageC]");

            à593 list = template.à597;

            if (list.Count > 0)
            {
                writer.WriteLine("/ExtGState << ");
                WriteResourceList(list, ref writer);
                writer.WriteLine(">>");
            }

            list = template.à598;

            if (list.Count > 0)
            {
                writer.WriteLine("/XObject << ");
                WriteResourceList(list, ref writer);
                writer.WriteLine(">>");
            }

            list = template.à599;

            if (list.Count > 0)
            {
                writer.WriteLine("/Font << ");
                WriteResourceList(list, ref writer);
                writer.WriteLine(">>");
            }

            PDFLayers layers = template.à600;

            if (layers.Size > 0)
            {
                writer.WriteLine("/Properties << ");

                for (int i = 0; i < layers.Size; i++)
                {
                    // Each layer key is derived from its own object number, so layer object 15
                    // becomes "/L15 15 0 R".
                    writer.WriteLine(string.Format("/L{0} {0} 0 R ", ((PdfObject)layers[i]).ObjectNumber));
                }

                writer.WriteLine(">>");
            }

            // Two lists share one /ColorSpace dictionary; it is written when either list has
            // entries, and both lists are then emitted into it.
            if (template.à602.Count > 0 || template.à601.Count > 0)
            {
                writer.WriteLine("/ColorSpace << ");
                WriteResourceList(template.à602, ref writer);
                WriteResourceList(template.à601, ref writer);
                writer.WriteLine(">>");
            }

            list = template.à603;

            if (list.Count > 0)
            {
                writer.WriteLine("/Shading << ");
                WriteResourceList(list, ref writer);
                writer.WriteLine(">>");
            }

            // The two pattern lists are merged into one /Pattern dictionary in the same way as the
            // colour spaces.
            if (template.à605.Count > 0 || template.à604.Count > 0)
            {
                writer.WriteLine("/Pattern << ");
                WriteResourceList(template.à605, ref writer);
                WriteResourceList(template.à604, ref writer);
                writer.WriteLine(">>");
            }

            writer.WriteLine(">>");
        }

        public override string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Returns at once if the object is already closed; otherwise it writes when WriteOnClose
        /// is set and marks the object as written.
        /// </summary>
        public override void Close(ref PdfStreamWriter writer)
        {
            if (base.IsClosed)
                return;

            if (WriteOnClose)
                Write(ref writer);

            Written = true;
        }

        public bool ReadEmf(string fileName)
        {
            bool result = false;

            try
            {
                // Any failure, including a file that cannot be opened, gives false. The metafile
                // is disposed before returning.
                // The record walker reads the bytes (MetafileEnumerator).
                metafileData = File.ReadAllBytes(fileName);
                using (Metafile metafile = new Metafile(fileName))
                {
                    result = ParseMetafile(metafile);
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The stream is read from its current position to its end into metafileData, and the
        /// Metafile is built from a MemoryStream over that copy.
        /// </summary>
        public bool ReadEmf(Stream inputstream)
        {
            bool result = false;

            try
            {
                metafileData = ReadAllBytes(inputstream);
                using (Metafile metafile = new Metafile(new MemoryStream(metafileData)))
                {
                    result = ParseMetafile(metafile);
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The rest of the stream from its current position.
        /// </summary>
        internal static byte[] ReadAllBytes(Stream input)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                // CopyTo reads until the end of the input, so an input already at its end yields
                // an empty array.
                input.CopyTo(copy);
                return copy.ToArray();
            }
        }

        /// <summary>
        /// The header is tested in the order WMF, EMF, EMF+ and only the first match is tried. If
        /// that parser fails, false is returned without trying another; if no test matches, false
        /// is returned and template and content are left unchanged.
        /// </summary>
        internal bool ParseMetafile(Metafile metafile)
        {
            MetafileHeader header = metafile.GetMetafileHeader();

            if (header.IsWmf())
            {
                WmfGraphics wmf = new WmfGraphics(this);

                if (wmf.PlayMetafile(metafile))
                {
                    // The WMF parser's results replace template and content only after
                    // PlayMetafile has reported success.
                    template = wmf.hr;
                    content = wmf.ht;
                    return true;
                }

                return false;
            }

            if (header.IsEmf())
            {
                EmfParser emf = new EmfParser(this);

                if (emf.PlayMetafile(metafile))
                {
                    template = emf.hr;
                    content = emf.ht;
                    return true;
                }

                return false;
            }

            if (header.IsEmfPlus())
            {
                EmfPlusParser emfPlus = new EmfPlusParser(this);

                if (emfPlus.Parse(metafile))
                {
                    template = emfPlus.currentResource;
                    content = emfPlus.cb;
                    return true;
                }

                return false;
            }

            return false;
        }
    }
}
