using System;
using System.Drawing;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// 文本批注
    /// PDF 32000-1:2008中的12.5.6.4 节:文本批注。
    /// 设置文档的Foxit或PDFium定义的flaP>1。
    /// </summary>
    public class PdfTextAnnot : PdfAnnot
    {
        internal PdfTextAnnot()
        {
        }

        /// <summary>
        /// 创建文本批注。
        /// PDF 32000-1:2008中的12.5.6.4 节:文本批注。
        /// 设置文档的Foxit或PDFium定义的flaP>1
        /// </summary>
        /// <param name="document">关联的文档</param>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        /// <param name="bound">注释矩形。</param>
        /// <param name="color">>批注颜色</param>
        /// <param name="open">是否开启</param>
        /// <param name="icon">批注图标</param>
        public PdfTextAnnot(DocumentBase document, string title, string content, PdfRectangle bound, RGBColor color, bool open, AnnotIcon icon)
          : base(document, bound, color)
        {
            this.TitleText = Helper.IsNullOrWhiteSpace(title) ? string.Empty : title;
            this.ContentText = Helper.IsNullOrWhiteSpace(content) ? string.Empty : content;
            this.Open = open;
            this.Icon = icon;
        }

        /// <summary>
        /// 创建文本批注。
        /// PDF 32000-1:2008中的12.5.6.4 节:文本批注。
        /// 设置文档的Foxit或PDFium定义的flaP>1
        /// </summary>
        /// <param name="document">关联的文档</param>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        /// <param name="bound">注释矩形。</param>
        /// <param name="color">批注颜色</param>
        /// <param name="open">是否开启</param>
        /// <param name="icon">批注图标</param>
        public PdfTextAnnot(DocumentBase document, string title, string content, RectangleF bound, RGBColor color, bool open, AnnotIcon icon)
            : this(document, title, content, new PdfRectangle(bound), color, open, icon)
        {
        }

        internal override void AddToPage(ref Lib lib, ref PDF pdf)
        {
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
                    string altenateText = "Text Annot";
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
            PdfEncryption encryption = document.encryption;

            if (encryption != null)
            {
                encryption.SetObjectIds(this.Number, 0);
            }
            base.Write(ref stream);

            stream.WriteLine("/Subtype /Text");
            WriteAnnot(ref stream, ref encryption);

            if (document.isIncremental)
            {
                stream.WriteLine(string.Format("/StructParent {0} ", this.cacheIndex));
            }

            stream.WriteLine(">>");
            stream.WriteLine("endobj");
        }

        internal override void WriteAnnot(ref PdfStreamWriter stream, ref PdfEncryption encryption)
        {
            base.WriteAnnot(ref stream, ref encryption);
        }
    }

    /// <summary>
    /// 内嵌图像
    /// </summary>
    public class PdfInlineImage : Element.PdfObject
    {
        internal MemoryStreamWriter ImageData;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PdfInlineImage()
        {
            this.ImageData = new MemoryStreamWriter();
            this.dictionary = new PdfDictionary();
        }
    }

    /// <summary>
    /// 用户接口,
    /// PDF12.2中定义
    /// </summary>
    public class ViewerPreferences
    {
        private bool hideToolbar;
        private bool hideMenubar;
        private bool hideWindowUI;
        /// <summary>
        /// 隐藏工具条
        /// </summary>
        public bool HideToolbar
        {
            get
            {
                return this.hideToolbar;
            }
            set
            {
                this.hideToolbar = value;
            }
        }
        /// <summary>
        /// 隐藏菜单条
        /// </summary>
        public bool HideMenubar
        {
            get
            {
                return this.hideMenubar;
            }
            set
            {
                this.hideMenubar = value;
            }
        }

        /// <summary>
        /// 隐藏UI
        /// </summary>
        public bool HideWindowUI
        {
            get
            {
                return this.hideWindowUI;
            }
            set
            {
                this.hideWindowUI = value;
            }
        }
    }

    /// <summary>
    /// 批注关键字
    /// </summary>
    public class AnnotKeys
    {
        /// <summary>
        /// 类型
        /// </summary>
        public const string Type = "Subtype";
        /// <summary>
        /// 批注矩形。
        /// </summary>
        public const string Rectangle = "Rect";
        /// <summary>
        /// 文本批注
        /// UTF-16BigEndian
        /// </summary>
        public const string Contents = "Contents";
        /// <summary>
        /// 批注页面对象
        /// </summary>
        public const string Page = "P";
        /// <summary>
        /// 唯一名称
        /// </summary>
        public const string AnnotName = "NM";
        /// <summary>
        /// 修改日期
        /// </summary>
        public const string ModifiedDate = "M";
        /// <summary>
        /// 批注标志
        /// </summary>
        public const string Flags = "F";
        /// <summary>
        ///  标题
        /// UTF-16BigEndian
        /// </summary>
        public const string Title = "T";
        public const string RichText = "RC";
        /// <summary>
        /// 创建批注的时间
        /// </summary>
        public const string CreationDate = "CreationDate";
        /// <summary>
        /// 主题
        /// UTF-16BigEndian
        /// </summary>
        public const string Subject = "Subj";
        /// <summary>
        /// 意图
        /// </summary>
        public const string Intent = "IT";
        /// <summary>
        /// 开启
        /// </summary>
        public const string Open = "Open";
        /// <summary>
        /// 图标名称
        /// </summary>
        public const string IconName = "Name";
        /// <summary>
        /// 状态
        /// </summary>
        public const string State = "State";
        public const string StateModel = "StateModel";
        /// <summary>
        /// 文件说明
        /// </summary>
        public const string FileSpecification = "FS";

        /// <summary>
        /// 父批注
        /// </summary>
        public const string ReplyToParent = "IRT";
        public const string RelationType = "RT";
        //以下是自定义的Key
        /// <summary>
        /// 父批注
        /// </summary>
        public const string ReplyToParentID = "IRT_ID";
        /// <summary>
        /// 父批注内容
        /// </summary>
        public const string ReplyToParentContent = "IRT_CONTENT";
        public const string SeqNo = "SEQ_NO";
    }
}
