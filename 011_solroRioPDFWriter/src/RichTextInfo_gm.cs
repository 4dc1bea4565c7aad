/*
 * Items of rich-text input. The abstract base describes plain text with empty text and URI, no
 * style, left alignment and zero spacing, and subclasses override only what they carry.
 * InputPara_gm marks a paragraph break with its alignment and spacing, and InputLine_gm keeps the
 * same data but reports a line break instead.
 */
namespace solroRio.PDFWriter
{
    using Element;
    using Graphics;

    abstract class InputInfo_gm
    {
        internal InputInfo_gm()
        {
        }

        internal virtual RichInput_gm Type_gm
        {
            get
            {
                return RichInput_gm.Text_gm;
            }
        }

        /// <summary>
        /// This is empty rather than null, so items that hold no text can still be read as text
        /// without a null check.
        /// </summary>
        internal virtual string Text_gm
        {
            get
            {
                return string.Empty;
            }
        }

        internal virtual StyleBase Style_gm
        {
            get
            {
                return null;
            }
        }

        internal virtual string URI_gm
        {
            get
            {
                return string.Empty;
            }
        }

        internal virtual TextAlignment Alignment_gm
        {
            get
            {
                return TextAlignment.Left;
            }
        }

        internal virtual float Spacing_gm
        {
            get
            {
                return 0.0F;
            }
        }
    }

    class InputPara_gm : InputInfo_gm
    {
        float _space_pm;

        TextAlignment _alignment_pm;

        /// <summary>
        /// Alignment and spacing are stored without checks, so a negative spacing is returned as
        /// given.
        /// </summary>
        internal InputPara_gm(TextAlignment align_pm, float space_pm)
            : base()
        {
            _space_pm = space_pm;
            _alignment_pm = align_pm;
        }

        internal override RichInput_gm Type_gm
        {
            get
            {
                return RichInput_gm.NewPara_gm;
            }
        }

        internal override TextAlignment Alignment_gm
        {
            get
            {
                return _alignment_pm;
            }
        }

        internal override float Spacing_gm
        {
            get
            {
                return _space_pm;
            }
        }
    }

    class InputLine_gm : InputPara_gm
    {
        /// <summary>
        /// Both values pass through unchanged, and only Type_gm differs from a paragraph break.
        /// </summary>
        internal InputLine_gm(TextAlignment align_pm, float space_pm)
            : base(align_pm, space_pm)
        {
        }

        internal override RichInput_gm Type_gm
        {
            get
            {
                return RichInput_gm.NewLine_gm;
            }
        }
    }
}
