using System;
using System.Drawing;

using solroRio.PDFWriter;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// PDF1.5中定义,多段线批注显示由通过线段连接的一系列顶点组成的线。
    /// </summary>
    public class PdfPolylineAnnot : PdfAnnot
    {
        /// <summary>
        /// 意图。
        /// </summary>
        private AnnotIntent intent;
        /// <summary>
        /// 顶点
        /// </summary>
        private float[] vertices;
        /// <summary>
        /// 页高
        /// </summary>
        private float pageHeight;
        /// <summary>
        /// 起点LineEndStyles
        /// </summary>
        private LineEndStyles startLineCap;
        /// <summary>
        /// 终点LineEndStyles
        /// </summary>
        private LineEndStyles endLineCap;

        /// <summary>
        /// 构造多段线批注
        /// </summary>
        /// <param name="annotIntent">意图</param>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        /// <param name="bound">注释矩形。</param>
        /// <param name="vertices">顶点</param>
        /// <param name="color">批注颜色</param>
        /// <param name="open">是否开启</param>
        public PdfPolylineAnnot(AnnotIntent annotIntent, string title, string content, PdfRectangle bound, float[] vertices, RGBColor color, bool open)
            : base(null, bound, color)
        {
            this.intent = annotIntent;
            this.TitleText = Helper.IsNullOrWhiteSpace(title) ? string.Empty : title;
            this.ContentText = Helper.IsNullOrWhiteSpace(content) ? string.Empty : content;
            this.vertices = vertices;

            this.Open = open;
            this.Icon = AnnotIcon.Note;
            this.startLineCap = LineEndStyles.None;
            this.endLineCap = LineEndStyles.None;
        }
        /// <summary>
        /// 创建多段线批注
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        /// <param name="bound">注释矩形。</param>
        /// <param name="vertices">顶点</param>
        /// <param name="color">批注颜色</param>
        /// <param name="open">是否开启</param>
        public PdfPolylineAnnot(string title, string content, PdfRectangle bound, float[] vertices, RGBColor color, bool open)
            : this(AnnotIntent.None, title, content, bound, vertices, color, open)
        {
        }
        /// <summary>
        /// 意图。
        /// </summary>
        public AnnotIntent AnnotIntent
        {
            get
            {
                return this.intent;
            }
            set
            {
                this.intent = value;
            }
        }
        /// <summary>
        /// 顶点
        /// </summary>
        public float[] Vertices
        {
            get
            {
                return this.vertices;
            }
            set
            {
                this.vertices = value;
            }
        }
        /// <summary>
        /// LineEndStyles
        /// </summary>
        public LineEndStyles StartLineCap
        {
            get
            {
                return this.startLineCap;
            }
            set
            {
                this.startLineCap = value;
            }
        }
        /// <summary>
        /// LineEndStyles
        /// </summary>
        public LineEndStyles EndLineCap
        {
            get
            {
                return this.endLineCap;
            }
            set
            {
                this.endLineCap = value;
            }
        }

        internal override PdfAnnot CreateReplyBase(PdfAnnot input)
        {
            PdfPolylineAnnot result = (PdfPolylineAnnot)base.CreateReplyBase(input);
            result.intent = this.intent;
            result.vertices = this.vertices;
            result.pageHeight = this.pageHeight;
            result.startLineCap = this.startLineCap;
            result.endLineCap = this.endLineCap;
            return result;
        }

        internal override void AddToPage(ref Lib lib, ref PDF pdf)
        {
            this.pageHeight = lib.GetPGHeight(0f);
            base.AddToPage(ref lib, ref pdf);

            if (lib.Tagged)
            {
                lib.structured = true;
                if (this.StructElement == null)
                {
                    this.StructElement = new PdfStructElement
                    {
                        StructType = "Annot"
                    };

                    string altenateText = "Polyline Annot";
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
        /// 写入批注对象
        /// </summary>
        /// <param name="stream">Write</param>
        public override void Write(ref PdfStreamWriter stream)
        {
            base.WriteAnnotBase(ref stream);

            this.WritePopup(ref stream);

            PdfDictionary apDictionary = new PdfDictionary();
            this.WriteCommon(ref stream, ref apDictionary);

            PdfEncryption encryption = document.encryption;
            if (encryption != null)
            {
                encryption.SetObjectIds(this.Number, 0);
            }

            document.WriteOffset(Number, (int)stream.Position);
            stream.WriteLine(string.Format("{0} 0 obj", Number));
            stream.WriteLine("<<");
            stream.WriteLine("/Type /Annot ");
            stream.WriteLine("/Subtype /PolyLine ");

            if (intent == solroRio.PDFWriter.AnnotIntent.PolyLineDimension)
            {
                stream.WriteLine("/IT /PolyLineDimension ");
            }

            if (vertices != null && vertices.Length > 1)
            {
                stream.Write("/Vertices [ ");

                for (int i = 0, j = vertices.Length - 1; i < j; i += 2)
                {
                    stream.Write(string.Format("{0} {1} ", PdfNumberFormat.Format(vertices[i], false), PdfNumberFormat.Format(pageHeight - vertices[i + 1], false)));
                }
                stream.WriteLine("] ");
            }
            if (startLineCap != LineEndStyles.None || endLineCap != LineEndStyles.None)
            {
                stream.Write(string.Format("/LE [/{0} /{1}] ", PdfNumberFormat.FormatName(startLineCap), PdfNumberFormat.FormatName(endLineCap)));
            }
            WriteAnnot(ref stream, ref encryption);

            if (apDictionary.Items.Count > 0)
            {
                stream.WriteLine("/AP ");
                apDictionary.Write(ref stream, ref encryption);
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
