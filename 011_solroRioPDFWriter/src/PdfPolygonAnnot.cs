using System;

using solroRio.PDFWriter;
using solroRio.PDFWriter.Graphics;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// 多边形批注
    /// PDF 1.5 中定义，多边形批注显示了一个多边形框，其顶点通过线段连接起来。第一个和最后一个顶点是连接的，除非多边形是用一个开放的弓形来完成的。多边形框的内部数据、连接线的颜色和粗细、内部和任何关联的区别均可在注释字典中以指定的方式指定。
    /// 多边形清单对象中的一个条目引用多边形，指示顶点的水平和垂直坐标，首先是顶点，沿左下角的逆时针方向工作。该数组包含数字对象，每两个数字对象连续构成一个点的对象。
    /// </summary>
    public class PdfPolygonAnnot : PdfAnnot
    {
        /// <summary>
        /// 意图
        /// </summary>
        private AnnotIntent intent;
        /// <summary>
        /// 定多边形的顶点的坐标
        /// </summary>
        private float[] vertices;
        /// <summary>
        /// 页高
        /// </summary>
        private float pageHeight;
        internal PdfPolygonAnnot()
        {
        }
        /// <summary>
        /// 创建多边形批注
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        /// <param name="bound">注释矩形。</param>
        /// <param name="color">批注颜色</param>
        /// <param name="open">是否开启</param>
        public PdfPolygonAnnot(string title, string content, PdfRectangle bound, RGBColor color, bool open)
            : this(AnnotIntent.None, title, content, bound, null, color, open)
        {
        }

        /// <summary>
        /// 创建多边形批注,
        /// </summary>
        /// <param name="annotIntent">意图</param>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        /// <param name="bound">注释矩形。</param>
        /// <param name="vertices">定多边形的顶点的坐标</param>
        /// <param name="color">批注颜色</param>
        /// <param name="open">是否开启</param>
        public PdfPolygonAnnot(AnnotIntent annotIntent, string title, string content, PdfRectangle bound, float[] vertices, RGBColor color, bool open)
            : base(null,bound, color)
        {
            this.intent = annotIntent;
            this.TitleText = Helper.IsNullOrWhiteSpace(title) ? string.Empty : title;
            this.ContentText = Helper.IsNullOrWhiteSpace(content) ? string.Empty : content;
            this.vertices = vertices;

            this.Open = open;
            this.Icon = AnnotIcon.Note;
        }
        /// <summary>
        /// 意图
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
        /// 多边形的顶点的坐标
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

        internal override PdfAnnot CreateReplyBase(PdfAnnot input)
        {
            PdfPolygonAnnot result = (PdfPolygonAnnot)base.CreateReplyBase(input);
            result.intent = this.intent;
            result.vertices = this.vertices;
            result.pageHeight = this.pageHeight;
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

                    string altenateText = "Polygon Annot";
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
            stream.WriteLine("/Subtype /Polygon ");

            if (intent == solroRio.PDFWriter.AnnotIntent.PolygonCloud)
            {
                stream.WriteLine("/IT /PolygonCloud ");
                stream.WriteLine("/BE <</I 2.0 /S /C>> ");
            }
            else if (intent == solroRio.PDFWriter.AnnotIntent.PolygonDimension)
            {
                stream.WriteLine("/IT /PolygonDimension ");
            }

            if (vertices != null && vertices.Length > 1)
            {
                stream.Write("/Vertices [ ");

                for (int i = 0, j = vertices.Length - 1; i < j; i += 2)
                {
                    stream.Write(string.Format("{0} {1} ", PdfNumberFormat.Format(vertices[i], false), PdfNumberFormat.Format(pageHeight - vertices[i + 1], false)));
                }
                stream.Write(string.Format("{0} {1} ", PdfNumberFormat.Format(vertices[0], false), PdfNumberFormat.Format(pageHeight - vertices[1], false)));
                stream.WriteLine("] ");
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
