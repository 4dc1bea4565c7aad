using System;

using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// 橡皮图章批注
    /// </summary>
    public class PdfRubberStampAnnot : PdfTextAnnot
    {
        /// <summary>
        /// 橡皮图章的类型
        /// </summary>
        private RubberStamp rubberStamp;

        /// <summary>
        /// 构造橡皮图章批注
        /// </summary>
        /// <param name="rubberStamp">橡皮图章的类型</param>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        /// <param name="bound">注释矩形</param>
        /// <param name="color">批注颜色</param>
        public PdfRubberStampAnnot(RubberStamp rubberStamp, string title, string content, PdfRectangle bound,RGBColor color)
            : base(null,title, content, bound, color,false, AnnotIcon.Note)
        {
            this.rubberStamp = rubberStamp;
        }
        /// <summary>
        /// 橡皮图章的类型
        /// </summary>
        public RubberStamp RubberStamp
        {
            get
            {
                return this.rubberStamp;
            }
            set
            {
                this.rubberStamp = value;
            }
        }

        internal override void AddToPage(ref Lib lib, ref PDF pdf)
        {
            bool renderToContent = lib.Tagged;
            if (renderToContent)
            {
                lib.structured = true;
            }
            base.AddToPage(ref lib, ref pdf);

            if (renderToContent)
            {
                if (this.StructElement == null)
                {
                    this.StructElement = new PdfStructElement
                    {
                        StructType = "Annot"
                    };
                    string altenateText = "RubberStamp Annot";
                    if (document.SkipAnnotAltText)
                    {
                        this.StructElement.Title = altenateText;
                    }
                    else
                    {
                        this.StructElement.AlternateText = altenateText;
                    }
                }
                this.StructElement = lib.AttachStructElement(this, this.StructElement, false);
                if (this.StructElement != null && cacheIndex == -1)
                {
                    this.cacheIndex = lib.Document.StructTreeRoot.AddKid(this.StructElement);
                }

                lib.structured = false;
            }
        }
        /// <summary>
        /// 写入对象
        /// </summary>
        /// <param name="stream">Write</param>
        public override void Write(ref PdfStreamWriter stream)
        {
            PdfDictionary apDictionary=new PdfDictionary();
            this.WriteCommon(ref stream,ref apDictionary);
            
            PdfEncryption encryption = document.encryption;
            if (encryption != null)
            {
                encryption.SetObjectIds(this.Number, 0);
            }

            document.WriteOffset(Number,(int)stream.Position);
            stream.WriteLine(string.Format("{0} 0 obj",Number));
            stream.WriteLine("<<");
            stream.WriteLine("/Type /Annot ");
            stream.WriteLine("/Subtype /Stamp");
            stream.WriteLine(string.Format("/Name /{0}", this.rubberStamp));

            WriteAnnot(ref stream, ref encryption);

            if (apDictionary.Items.Count > 0)
            {
                stream.WriteLine("/AP ");
                apDictionary.Write(ref stream,ref encryption);
            }
            if (document.isIncremental)
            {
                stream.WriteLine(string.Format("/StructParent {0} ", this.cacheIndex));
            }
            stream.WriteLine(">>");
            stream.WriteLine("endobj");
        }
    }
}
