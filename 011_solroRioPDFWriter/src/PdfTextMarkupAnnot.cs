/*
 * Builds a text markup annotation whose /Subtype is the TextMarkup value, with a QuadPoints array
 * that marks the area it covers. When no quad points are passed in, Fill builds one quad from the
 * bound, and setting Bound rebuilds it. à55 turns every y in the quad points, in place, through
 * lib.à489 before the PdfTextAnnot base pass, then handles the "Annot" structure element. Write
 * emits the user-set annotations, popup, appearance, quad points and shared entries.
 */
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;
using System;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// 文本注释标记从PDF1.3开始的12.5.6.10节.
    /// </summary>
    public class PdfTextMarkupAnnot : PdfTextAnnot
    {
        /// <summary>
        /// 12.5.6.10，要显示的文本标记的类型
        /// </summary>
        private TextMarkup textMarkup;

        /// <summary>
        /// QuadPoints数组(长度为8倍数)，矩形坐标，与Rect相同。
        /// 该项是必需的，<seealso cref="PdfTextMarkupAnnot.Bound"/> not equal Empty
        /// </summary>
        private float[] quadPoints;
        /// <summary>
        /// quadPoints stays null, so Write omits /QuadPoints until it is set.
        /// </summary>
        internal PdfTextMarkupAnnot()
        {
        }
        /// <summary>
        /// 构造PdfTextMarkupAnnot
        /// </summary>
        /// <param name="textMarkup">12.5.6.10，要显示的文本标记的类型</param>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        /// <param name="bound">注释矩形。</param>
        /// <param name="quadPoints">QuadPoints数组(长度为8倍数)，矩形坐标，与Rect相同。</param>
        /// <param name="color">批注颜色</param>
        /// <param name="open">是否开启</param>
        public PdfTextMarkupAnnot(TextMarkup textMarkup, string title, string content, PdfRectangle bound, float[] quadPoints, RGBColor color, bool open)
            : base(null,title, content, bound, color, open, AnnotIcon.Note)
        {
            // The caller's array is kept, not copied, so the in-place y conversion in à55 also
            // changes the caller's array. It is not checked against the bound.
            this.textMarkup = textMarkup;
            this.quadPoints = quadPoints;
        }
        /// <summary>
        /// 构造PdfTextMarkupAnnot
        /// </summary>
        /// <param name="textMarkup">>12.5.6.10节中定义，要显示的文本标记的类型</param>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        /// <param name="bound">注释矩形</param>
        /// <param name="color">批注颜色</param>
        /// <param name="open">是否开启</param>
        public PdfTextMarkupAnnot(TextMarkup textMarkup, string title, string content, PdfRectangle bound,RGBColor color, bool open)
            : base(null,title, content, bound, color, open, AnnotIcon.Note)
        {
            this.textMarkup = textMarkup;
            // Without explicit quad points, one quad is derived from the bound.
            this.Fill();
        }
        /// <summary>
        /// 12.5.6.10节中定义，要显示的文本标记的类型
        /// </summary>
        public TextMarkup TextMarkup
        {
            get
            {
                return this.textMarkup;
            }
            set
            {
                this.textMarkup = value;
            }
        }
        /// <summary>
        /// QuadPoints数组(长度为8倍数)，矩形坐标，与Rect相同。
        /// </summary>
        public float[] QuadPoints
        {
            get
            {
                return this.quadPoints;
            }
            set
            {
                this.quadPoints = value;
            }
        }
        /// <summary>
        /// <para>See <seealso cref="PdfAnnotBase.Bound"/></para>
        /// <para>调用<seealso cref="PdfTextMarkupAnnot.Fill"/>方法更新<seealso cref="PdfTextMarkupAnnot.QuadPoints"/></para>
        /// </summary>
        public override PdfRectangle Bound
        {
            get
            {
                return this.BoundRect;
            }
            set
            {
                // Setting Bound always rebuilds QuadPoints from the new rectangle and replaces any
                // array set before.
                this.BoundRect = value;
                this.Fill();
            }
        }
        /// <summary>
        /// Points go left-bottom, right-bottom, left-top, right-top. For example, Left 10, Bottom
        /// 20, Right 110, Top 40 gives [10, 20, 110, 20, 10, 40, 110, 40].
        /// </summary>
        private void Fill()
        {
            this.quadPoints = new float[] { this.BoundRect.Left, this.BoundRect.Bottom, this.BoundRect.Right, this.BoundRect.Bottom, this.BoundRect.Left, this.BoundRect.Top, this.BoundRect.Right, this.BoundRect.Top };
        }

        internal override PdfAnnot CopyTo(PdfAnnot input)
        {
            // The cast needs base.CopyTo to return a PdfTextMarkupAnnot.
            PdfTextMarkupAnnot result = (PdfTextMarkupAnnot)base.CopyTo(input);
            result.textMarkup = this.textMarkup;
            // The copy gets quad points of its own: drawing turns their y values in place.
            result.quadPoints = this.quadPoints == null ? null : (float[])this.quadPoints.Clone();
            return result;
        }

        internal override void à55(ref à88 lib, ref à14 pdf)
        {
            bool renderToContent = lib.à1216;
            if (renderToContent)
            {
                lib.structured = true;
            }
            // Only arrays of 8, 16, 24 and so on values are converted. Each odd index, a y, is
            // replaced by lib.à489 of itself, while the x values at even indices stay unchanged.
            if (this.quadPoints != null && this.quadPoints.Length >= 8 && this.quadPoints.Length % 8 == 0)
            {
                for (int i = 1; i < this.quadPoints.Length; i += 2)
                    this.quadPoints[i] = lib.à489(this.quadPoints[i]);
            }
            // This is PdfTextAnnot's pass, which itself attaches a "Text Annot" element when
            // lib.à1216 is true and StructElement is null.
            base.à55(ref lib, ref pdf);

            if (renderToContent)
            {
                // "TextMarkup Annot" is created only if StructElement is still null after the base
                // pass. It goes into Title or AlternateText depending on
                // document.SkipAnnotAltText.
                if (this.StructElement == null)
                {
                    this.StructElement = new PdfStructElement
                    {
                        StructType = "Annot"
                    };
                    string altenateText = "TextMarkup Annot";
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
                // Registration happens only while cacheIndex is -1, so an index already stored by
                // the base pass is kept.
                if (this.StructElement != null && cacheIndex == -1)
                {
                    this.cacheIndex = lib.à596.StructTreeRoot.AddToParentTree(this.StructElement);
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
            // These run before the offset is recorded, so anything they write precedes this
            // object's header.
            base.GetAnnotationsSetByUser(ref stream);

            this.WritePopup(ref stream);

            PdfDictionary apDictionary = new PdfDictionary();
            this.GetAppearance(ref stream, ref apDictionary);

            PdfEncryption encryption = document.encryption;
            if (encryption != null)
            {
                encryption.SetObjectIds(this.ObjectNumber, 0);
            }

            document.SetObjectOffset(ObjectNumber, (int)stream.Position);
            stream.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
            stream.WriteLine("<<");
            stream.WriteLine("/Type /Annot ");
            // /Subtype is the TextMarkup value as string.Format renders it.
            stream.WriteLine(string.Format("/Subtype /{0}", TextMarkup));


            // Same length rule as in à55: a null array, fewer than 8 values or a length that is
            // not a multiple of 8 leaves /QuadPoints out, so 12 values write nothing.
            if (this.quadPoints != null && this.quadPoints.Length >= 8 && this.quadPoints.Length % 8 == 0)
            {
                stream.WriteLine(string.Format("/QuadPoints {0}", PdfNumberFormat.FormatArray(this.quadPoints)));
            }

            WriteEntries(ref stream, ref encryption);

            // /AP is written only when the appearance dictionary received items.
            if (apDictionary.Items.Count > 0)
            {
                stream.WriteLine("/AP ");
                apDictionary.Write(ref stream, ref encryption);
            }
            // /StructParent is written only for incremental output, using the cacheIndex stored
            // during à55.
            if (document.isIncremental)
            {
                stream.WriteLine(string.Format("/StructParent {0} ", this.cacheIndex));
            }
            stream.WriteLine(">>");
            stream.WriteLine("endobj");
        }
    }
}
